/*
 * Groups device readings as text for display: a general status block, a GPS block and a list of
 * peripheral line states. The two blocks are structs, so reading GeneralStatus or GPSData returns
 * a copy. To change one field, copy the block out, set the field, and assign the whole struct
 * back.
 */
using TechnicianTool.Core.BluetoothEnums;
using System.Collections.Generic;

namespace TechnicianTool.Core.Models
{
    public class ParameterModel
    {
        /// <summary>
        /// Every status field is held as a string, including the voltages and the odometer, so any
        /// parsing or formatting happens outside this type.
        /// </summary>
        public struct GeneralStatusStruct
        {
            public string FirmwareVersion { get; set; }
            public string HardwareVersion { get; set; }
            public string BeaconId { get; set; }
            public string ExternalBatteryVoltage { get; set; }
            public string InternalBatteryVoltage { get; set; }
            public string InternalBatteryState { get; set; }
            public string APN { get; set; }
            public string APNUsername { get; set; }
            public string APNPassword { get; set; }
            public string MSISDN { get; set; }
            public string IMSI { get; set; }
            public string IMEI { get; set; }
            public string VehicleMode { get; set; }
            public string DriverID { get; set; }
            public string Odometer { get; set; }
            public string ConfigVersion { get; set; }
            public string GSMQuality { get; set; }
        }
        /// <summary>
        /// Position, speed and fix quality fields, also held as text; a default instance has every
        /// field null.
        /// </summary>
        public struct GPSDataStruct
        {
            public string Latitude { get; set; }
            public string Longitude { get; set; }
            public string Velocity { get; set; }
            public string Heading { get; set; }
            public string GPSDateTime { get; set; }
            public string HDOP { get; set; }
            public string LockState { get; set; }
            public string NumberOfSatellites { get; set; }
            public string Altitude { get; set; }
            public string AgeOfData { get; set; }
        }

        // Device configurations
        // General Status

        #region GENERAL STATUS PROPERTIES
        public GeneralStatusStruct GeneralStatus { get; set; }
        #endregion

        #region  GPS DATA
        public GPSDataStruct GPSData { get; set; }

        #endregion

        #region Peripheral Status

        public struct PeripheralStatus
        {
            public string Line { get; set; }
            public string Connection { get; set; }
            public string PeripheralStatusValue { get; set; }
        }
        
        /// <summary>
        /// Nothing here creates this list, so it stays null until assigned; because
        /// PeripheralStatus is a struct, items read from the list are copies.
        /// </summary>
        public List<PeripheralStatus> PeripheralStatusData { get; set; }


        #endregion

    }
}
