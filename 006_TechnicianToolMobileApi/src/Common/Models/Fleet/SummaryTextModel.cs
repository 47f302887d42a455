/*
 * A text template plus a list of token replacement entries.
 */
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class SummaryTextModel
	{
		public string Template { get; set; }

        public List<TextTemplateReplacementModel> TemplateReplacements { get; set; }
	}
}
