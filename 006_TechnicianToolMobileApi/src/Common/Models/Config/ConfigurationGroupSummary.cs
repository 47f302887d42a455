/*
 * A configuration group's id and name with an optional mobile unit count, which is null when
 * absent.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
	public class ConfigurationGroupSummary
	{
		public long ConfigurationGroupId { get; set; }

		public string ConfigurationGroupName { get; set; }

		public int? MobileUnitCount { get; set; }
	}
}
