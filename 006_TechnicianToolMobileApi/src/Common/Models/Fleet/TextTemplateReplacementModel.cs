/*
 * One template token with its replacement value, value type and unit, and a flag for whether the
 * value is translated.
 */
using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class TextTemplateReplacementModel
    {
		public string Token { get; set; }

		public string Value { get; set; }

		public CommonClassType ValueType { get; set; }

		public string ValueUnit { get; set; }

		public bool TranslateValue { get; set; }
    }
}
