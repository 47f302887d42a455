/*
 * Carries the asset and mobile device ids, the device type, the configuration group name, the
 * serial and IMEI numbers and a StarterCut string.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Config
{
    public class ConfigAdditionalDetailsModel
    {
        public long AssetId { get; set; }
        public long MobileDeviceId { get; set; }
        public string MobileDeviceType { get; set; }
        public string ConfigGroupName { get; set; }
        public string SerialNumber { get; set; }
        public string ImeiNumber { get; set; }
        public string StarterCut { get; set; }
    }
}
