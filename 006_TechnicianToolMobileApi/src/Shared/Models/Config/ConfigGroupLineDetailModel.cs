/*
 * Describes one wire line in a configuration group: its name, icon path, connection, voltage text
 * and sort order. OriginalConnection is kept next to Connection and the IsOverridden and
 * CanCalibrate flags.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Config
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
