/*
 * Flat diagnostic readout of an asset's unit in which every value, including distances, counts,
 * speeds and times, is held as a string. Any value needed for arithmetic or comparison must be
 * parsed first, and nothing here checks or normalises the text.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
	public class DiagnosticDataModelAll
	{
		public string RawUnitTime { get; set; }

		public string AssetSiteTime { get; set; }

		public string VehicleMode { get; set; }

		/// <summary>
		/// DriverId is text here, while the typed diagnostic model holds it as a long.
		/// </summary>
		public string DriverId { get; set; }

		public string LastTripDistance { get; set; }

		public string LastTripTime { get; set; }

		public string CurrentSubTripDistance { get; set; }

		public string Odometer { get; set; }

		public string EngineHours { get; set; }

		//unit details

		public string CanScriptDeviceName { get; set; }

		/// <summary>
		/// Matches MobileDeviceDriverVersion in the asset diagnostic model under a shorter name.
		/// </summary>
		public string DeviceDriverVersion { get; set; }

		public string DeviceDriverUpdateTime { get; set; }

		public string CanPicDriverVersion { get; set; }

		public string CanPicDriverUpdateTime { get; set; }

		public string LastConfigUpdateTime { get; set; }

		public string GpsVelocity { get; set; }

		public string GpsNumOfSatellites { get; set; }

		public string GpsAgeOfData { get; set; }

		public string GsmQualityStatus { get; set; }

		public string Apn { get; set; }

		public string Msisdn { get; set; }

		public string Imsi { get; set; }

		public string Imei { get; set; }

		public string Speed { get; set; }

		public string SpeedCalibration { get; set; }

		public string SpeedCalibrationTime { get; set; }

		public string Rpm { get; set; }

		public string RpmCalibration { get; set; }

		public string RpmCalibrationTime { get; set; }
	}
}
