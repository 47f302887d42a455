/*
 * Summary of a device's configuration group for an organisation and asset, with the status and
 * update date kept as text.
 */
using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
	public class ConfigGroupSummaryModel
	{
		/// <summary>
		/// Sets DiagnosisType to Api, so new instances report Api rather than the enum's default
		/// value.
		/// </summary>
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
