/*
 * Install summary for one mobile device, listing configuration group lines against the device's
 * id, name and IMEI number.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    using System.Collections.Generic;
    using TechnicianTool.Mobile.Api.Common.Enums;

    public class InstallSummaryModel
    {
        public InstallSummaryModel()
        {
            // DiagnosisType defaults to Api unless a caller sets another value.
            DiagnosisType = DeviceDiagnosisType.Api;
        }

        public long MobileDeviceId { get; set; }

        public string MobileDeviceName { get; set; }

        public string IMEINumber { get; set; }

        public DeviceDiagnosisType DiagnosisType { get; set; }

        public List<ConfigGroupLineDetailModel> InstallSummary { get; set; }
    }
}
