/*
 * Asset and mobile device ids with the device's type, configuration group name, serial number,
 * IMEI and starter cut, all as plain settable properties.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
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
