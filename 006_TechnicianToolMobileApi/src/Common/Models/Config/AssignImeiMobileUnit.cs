/*
 * Groups a MobileUnit with its device type, configuration status, IMEI assignment status and
 * request status text; it has no logic of its own.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class AssignImeiMobileUnit
    {
        public MobileUnit MobileUnit { get; set; }

        public MobileDeviceType MobileDeviceType { get; set; }

        public ConfigurationStatus ConfigurationStatus { get; set; }

        public AssignImeiStatus AssignImeiStatus { get; set; }

        public string RequestConfigStatus { get; set; }
    }
}
