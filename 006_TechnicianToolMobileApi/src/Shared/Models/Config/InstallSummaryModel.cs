/*
 * Lists a mobile device's configuration lines together with its name and IMEI. DiagnosisType
 * starts as Api, while InstallSummary stays null until assigned.
 */
using System.Collections.Generic;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Shared.Models.Config
{
    public class InstallSummaryModel
    {
        public InstallSummaryModel()
        {
            DiagnosisType = DeviceDiagnosisType.Api;
        }

        public long MobileDeviceId { get; set; }

        public string MobileDeviceName { get; set; }

        public string IMEINumber { get; set; }

        public DeviceDiagnosisType DiagnosisType { get; set; }

        public List<ConfigGroupLineDetailModel> InstallSummary { get; set; }
    }
}
