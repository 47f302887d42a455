/*
 * Summarises one device's configuration group for an organisation and asset. The constructor sets
 * DiagnosisType to Api, so a new instance reports Api until a caller assigns another value;
 * DateUpdated is held as a string, not a date.
 */
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Config
{
    public class ConfigGroupSummaryModel
    {
        public ConfigGroupSummaryModel()
        {
            DiagnosisType = DeviceDiagnosisType.Api;
        }
       
        public long OrgId { get; set; }

        public long AssetId { get; set; }

        public long MobileDeviceId { get; set; }

        public string MobileDeviceType { get; set; }

        public DeviceDiagnosisType DiagnosisType { get; set; }

        public string DeviceSerial { get; set; }

        public string ConfigurationGroup { get; set; }

        public string ConfigurationStatus { get; set; }

        public string DateUpdated { get; set; }
      
    }
}
