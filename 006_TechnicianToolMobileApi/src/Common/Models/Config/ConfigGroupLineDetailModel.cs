/*
 * One line of a configuration group on a mobile unit: its connection and original connection, wire
 * name and icon path, voltage as text, a sort order, and flags for override and calibration.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
	public class ConfigGroupLineDetailModel
	{
		public long ConfigurationGroupId { get; set; }

		public string ConfigurationGroupName { get; set; }

		public string Connection { get; set; }

		public bool IsOverridden { get; set; }

		public long MobileUnitId { get; set; }

		public int SortOrder { get; set; }

		public string WireIconPath { get; set; }

		public string WireName { get; set; }

		public string VoltageValue { get; set; }

		public bool CanCalibrate { get; set; }

		public string OriginalConnection { get; set; }
	}
}
