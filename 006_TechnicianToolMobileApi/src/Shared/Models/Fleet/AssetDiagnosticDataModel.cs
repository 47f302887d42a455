/*
 * Collects one asset's unit diagnostics: unit clock times, trip distances, odometer and engine
 * hours, driver versions, GPS, GSM and SIM identifiers, speed and RPM calibration, and its
 * configuration lines. The constructor's Initialise call gives every date field a new
 * ZonedDateTime, every measurement field a new UnitModel and the line list an empty List. A
 * freshly built instance can therefore be read and serialised without null checks on those fields.
 * Text fields such as DriverName, Imei and Rpm start as null.
 */
using System.Collections.Generic;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;

namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class AssetDiagnosticDataModel
    {
        public AssetDiagnosticDataModel()
        {
            Initialise();
        }

        /// <summary>
        /// Runs only from the constructor. Assigning null to the strings matches their default
        /// value; the lines that allocate objects are what keep date and unit fields from being
        /// null.
        /// </summary>
        void Initialise()
        {
             UnitDateTime = new ZonedDateTime();
             AdjustedUnitDateTime = new ZonedDateTime();
             VehicleMode = null;
             DriverName = null;
             // The measurement properties are declared as IUnitModel, but each one starts as a
             // concrete UnitModel instance.
             LastTripDistance = new UnitModel();
             LastTripDate = new ZonedDateTime();
             CurrentSubTripDistance = new UnitModel();
             Odometer = new UnitModel();
             EngineHours = new UnitModel();
             IsEngineHoursEnabled = false;
             CanScriptDeviceName = null;
             CanPicDriverVersion = null;
             CanPicDriverUpdateDate = new ZonedDateTime();
             MobileDeviceDriverVersion = null;
             MobileDeviceDriverUpdateDate = new ZonedDateTime();
             LastConfigUpdateDate = new ZonedDateTime();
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
             SpeedCalibrationDate = new ZonedDateTime();
             Rpm = null;
             RpmCalibration = null;
             RpmCalibrationDate = new ZonedDateTime();
             GroupCollection = new List<ConfigGroupLineDetailModel>();
           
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

        /// <summary>
        /// Starts false, so engine hours are reported as disabled until a caller sets this flag.
        /// </summary>
        public bool IsEngineHoursEnabled { get; set; }

        public string CanScriptDeviceName { get; set; }

        public string CanPicDriverVersion { get; set; }

        public ZonedDateTime CanPicDriverUpdateDate { get; set; }

        public string MobileDeviceDriverVersion { get; set; }

        public ZonedDateTime MobileDeviceDriverUpdateDate { get; set; }

        public ZonedDateTime LastConfigUpdateDate { get; set; }

        public IUnitModel GpsVelocity { get; set; }

        /// <summary>
        /// Satellite count, data age and signal quality are held as text rather than as numbers.
        /// </summary>
        public string GpsNumOfSatellites { get; set; }

        public string GpsAgeOfData { get; set; }

        public string GsmQualityStatus { get; set; }

        public string Apn { get; set; }

        public string Msisdn { get; set; }

        public string Imsi { get; set; }

        public string Imei { get; set; }

        public IUnitModel Speed { get; set; }

        /// <summary>
        /// Speed and RPM calibrations are text values, each paired with its own calibration date.
        /// </summary>
        public string SpeedCalibration { get; set; }

        public ZonedDateTime SpeedCalibrationDate { get; set; }

        public string Rpm { get; set; }

        public string RpmCalibration { get; set; }

        public ZonedDateTime RpmCalibrationDate { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add lines without creating the list first.
        /// </summary>
        public List<ConfigGroupLineDetailModel> GroupCollection { get; set; }
    }
}
