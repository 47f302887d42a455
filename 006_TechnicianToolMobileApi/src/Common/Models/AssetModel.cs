/*
 * Plain data shapes for the mobile API: a base type with a string Id, holders for the mobile
 * server's URL and headers, a liveness response that echoes client and server timestamps, and a
 * diagnostic snapshot of an asset's tracking unit. Only the diagnostic model does work when
 * created: it fills its date and measurement fields with fresh placeholder objects, so readers
 * find them non-null.
 */
using System;
using TechnicianTool.Mobile.Api.Common.Models.Common;
using TechnicianTool.Mobile.Api.Common.Models.Config;

namespace TechnicianTool.Mobile.Api.Common.Models
{
	/// <summary>
	/// Derived models inherit Id as a string, so numeric database keys must be turned into text by
	/// whoever fills it.
	/// </summary>
	public abstract class CommonModelBase
	{
		/// <summary>
		/// Gets/Sets the  id representing the row being retrieved within the database table
		/// </summary>
		public string Id { get; set; }
	}

	public class ServerScope
	{

		public ServerDetail TechnicianToolMobile { get; set; }

		/// <summary>
		/// Leaves TechnicianToolMobile null, so callers using this constructor must assign it
		/// before reading its Url.
		/// </summary>
		public ServerScope()
		{

		}
		/// <summary>
		/// The mobile argument becomes the Url of a new ServerDetail held in TechnicianToolMobile.
		/// </summary>
		public ServerScope(string salesForce, string mobile, string fleet, string deviceConfig, string priratorServices)
		{
			TechnicianToolMobile = new ServerDetail(mobile);
		}

	}

	public class ServerDetail
	{

		public string Url { get; set; }

		/// <summary>
		/// Starts as an empty dictionary, so headers can be added at once without a null check; the
		/// constructor never replaces it.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> Headers { get; set; } = new System.Collections.Generic.Dictionary<string, string>();

		/// <summary>
		/// The url is stored as given, with no trimming, validation or null check.
		/// </summary>
		public ServerDetail(string url)
		{
			Url = url;

		}


	}
}

namespace TechnicianTool.Mobile.Api.Common.Models.HelloWorld
{
	/// <summary>
	/// This provides the modal used when checking the Service is alive
	/// </summary>
	public class Alive
	{
		/// <summary>
		/// The server timestamp
		/// </summary>
		public DateTimeOffset ServerTimestamp { get; set; }
		/// <summary>
		/// The client timestamp which has been passed to the server and is now being returned to represent a round trip record
		/// </summary>
		public DateTimeOffset ClientTimestamp { get; set; }

		/// <summary>
		/// Arguments entries/records passed via either the body or the querystring
		/// </summary>
		public string Args { get; set; }
		/// <summary>
		/// The Uri of the Route to the request
		/// </summary>
		public string Route { get; set; }
	}
}

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{

	/// <summary>
	/// Diagnostic snapshot of one asset's unit; the constructor runs Initialise, so every date and
	/// measured value starts as an object rather than null.
	/// </summary>
	public class AssetDiagnosticDataModel
	{

		public AssetDiagnosticDataModel()
		{
			Initialise();
		}
		private void Initialise()
		{

			// Each date field gets its own ZonedDateTime built from the same three arguments, so
			// changing one field's object never alters another.
			UnitDateTime = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			AdjustedUnitDateTime = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			// Text fields are set to null explicitly, which matches their default; only the
			// object-typed fields get real starting values here.
			VehicleMode = null;
			DriverName = null;
			// Measured values start as empty UnitModel instances, though the properties accept any
			// IUnitModel assigned later.
			LastTripDistance = new UnitModel();
			LastTripDate = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			CurrentSubTripDistance = new UnitModel();
			Odometer = new UnitModel();
			EngineHours = new UnitModel();
			IsEngineHoursEnabled = false;
			CanScriptDeviceName = null;
			CanPicDriverVersion = null;
			CanPicDriverUpdateDate = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			MobileDeviceDriverVersion = null;
			MobileDeviceDriverUpdateDate = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			LastConfigUpdateDate = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			GpsVelocity = new UnitModel();
			GpsNumOfSatellites = null;
			GpsAgeOfData = null;
			GsmQualityStatus = null;
			Apn = null;
			Msisdn = null;
			Imsi = null;
			Imei = null;
			Speed = new UnitModel();
			SpeedCalibration = null;
			SpeedCalibrationDate = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			Rpm = null;
			RpmCalibration = null;
			RpmCalibrationDate = new ZonedDateTime("-", "yyyy{0}MM{0}dd", "HH:mm:ss");
			// Starts as an empty list, so callers can add line details or enumerate it without a
			// null check.
			GroupCollection = new System.Collections.Generic.List<ConfigGroupLineDetailModel>();
		}

		public ZonedDateTime UnitDateTime { get; set; }

		public ZonedDateTime AdjustedUnitDateTime { get; set; }

		public string VehicleMode { get; set; }

		public string DriverName { get; set; }

		public IUnitModel LastTripDistance { get; set; }

		public ZonedDateTime LastTripDate { get; set; }

		public IUnitModel CurrentSubTripDistance { get; set; }

		public IUnitModel Odometer { get; set; }

		public IUnitModel EngineHours { get; set; }

		public bool IsEngineHoursEnabled { get; set; }

		public string CanScriptDeviceName { get; set; }

		public string CanPicDriverVersion { get; set; }

		public ZonedDateTime CanPicDriverUpdateDate { get; set; }

		public string MobileDeviceDriverVersion { get; set; }

		public ZonedDateTime MobileDeviceDriverUpdateDate { get; set; }

		public ZonedDateTime LastConfigUpdateDate { get; set; }

		public IUnitModel GpsVelocity { get; set; }

		public string GpsNumOfSatellites { get; set; }

		public string GpsAgeOfData { get; set; }

		public string GsmQualityStatus { get; set; }

		public string Apn { get; set; }

		public string Msisdn { get; set; }

		public string Imsi { get; set; }

		public string Imei { get; set; }

		public IUnitModel Speed { get; set; }

		public string SpeedCalibration { get; set; }

		public ZonedDateTime SpeedCalibrationDate { get; set; }

		public string Rpm { get; set; }

		public string RpmCalibration { get; set; }

		public ZonedDateTime RpmCalibrationDate { get; set; }

		public System.Collections.Generic.List<ConfigGroupLineDetailModel> GroupCollection { get; set; }

	}

}
