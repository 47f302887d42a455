/*
 * Typed diagnostic readout of a mobile unit. Counts, distances and speeds are ints, unit times are
 * DateTime values, each calibration pairs a date with pulses, and configuration lines come as a
 * list. The driver update dates and the config upload date stay as text.
 */
using System;
using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
	public class DiagnosticDataModelOld
	{
		public string UnitType { get; set; }

		public string CanPickDriverUpdateDate { get; set; }

		public string CanPickDriverVersion { get; set; }

		public string CanScriptDeviceName { get; set; }

		public string ConfigUploadDate { get; set; }

		public string ConfigurationGroup { get; set; }

		public string GprsContext { get; set; }

		public string Imei { get; set; }

		public string Imsi { get; set; }

		public string MobileDeviceDriverUpdateDate { get; set; }

		public string MobileDeviceDriverVersion { get; set; }

		public long MobileUnitId { get; set; }

		public string Msisdn { get; set; }

		/// <summary>
		/// Date and pulse count travel together in one object here, while the asset diagnostic
		/// model keeps calibration value and date as separate properties.
		/// </summary>
		public CalibrationStatusModel RpmCalibration { get; set; }

		public CalibrationStatusModel SpeedCalibration { get; set; }

		/// <summary>
		/// DateTime carries no zone, unlike the ZonedDateTime fields of the asset diagnostic model.
		/// </summary>
		public DateTime RawUnitDateTime { get; set; }

		public DateTime AssetSiteTime { get; set; }

		public string VehicleMode { get; set; }

		public long DriverId { get; set; }

		public int LastTripDistance { get; set; }

		public DateTime LastTripDateTime { get; set; }

		public int CurrentSubTripDistance { get; set; }

		public int Odometer { get; set; }

		public int EngineHours { get; set; }

		public int GPSVelocity { get; set; }

		public int GPSNumberOfSatellites { get; set; }

		public int GPSAgeOfData { get; set; }

		public int GSMQualityStatus { get; set; }

		public string APN { get; set; }

		public int Speed { get; set; }

		public int RPM { get; set; }

		/// <summary>
		/// Not initialised, so it stays null until assigned.
		/// </summary>
		public List<ConfigGroupLineDetailModel> LineDetail { get; set; }
	}
}
