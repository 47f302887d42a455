using System;
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Extensions;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Shared helpers for the diagnostics screen and the unit's parameter catalogue
    /// (parameters.xml).
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// The id of each parameter on the unit, in hex without "0x": the first two digits name
        /// the group (00 unit, 01 frequency and speed, 02 GPS, 03 power and inputs, 04 modem, 05
        /// vehicle, 1x settings), the last two the parameter. Each id has a Parameter element in
        /// parameters.xml.
        /// </summary>
        public static readonly Dictionary<DeviceParameter, string> DeviceParameterLookup = new Dictionary<DeviceParameter, string>
        {
            { DeviceParameter.FirmwareVersion, "0001" },
            { DeviceParameter.HarwareVersion, "0002" },
            { DeviceParameter.MagixBeaconId, "0003" },
            { DeviceParameter.ConfigVersion, "0004" },
            { DeviceParameter.Frequency1, "0101" },
            { DeviceParameter.Frequency2, "0102" },
            { DeviceParameter.System_Speed, "0103" },
            { DeviceParameter.System_Buzzer_Tone, "0104" },
            { DeviceParameter.System_RPM, "0105" },
            { DeviceParameter.MyNumberOfPulses, "0106" },
            { DeviceParameter.GPSData, "0201" },
            { DeviceParameter.GPSFixStatus, "0202" },
            { DeviceParameter.ExternalBatteryVoltage, "0301" },
            { DeviceParameter.InternalBatteryVoltage, "0302" },
            { DeviceParameter.AnalogValues, "0303" },
            { DeviceParameter.MSISDN, "0401" },
            { DeviceParameter.IMSI, "0402" },
            { DeviceParameter.IMEI, "0403" },
            { DeviceParameter.GSMQuality, "0404" },
            { DeviceParameter.VehicleMode, "0501" },
            { DeviceParameter.DriverID, "0502" },
            { DeviceParameter.SystemTime, "0503" },
            { DeviceParameter.FrequencyInput1Configuration, "1101" },
            { DeviceParameter.FrequencyInput2Configuration, "1102" },
            { DeviceParameter.SystemSelectedSpeedSource, "1103" },
            { DeviceParameter.APN, "1201" },
            { DeviceParameter.OdometerAbsoluteSet, "1301" },
            { DeviceParameter.EngineHoursAbsoluteSet, "1302" }
        };

        /// <summary>
        /// The calibration parameters are the same parameters on the unit as their DeviceParameter
        /// namesakes.
        /// </summary>
        public static readonly Dictionary<CalibrationParameter, string> CalibrationParameterLookup = new Dictionary<CalibrationParameter, string>
        {
            { CalibrationParameter.Frequency1, "0101" },
            { CalibrationParameter.Frequency2, "0102" },
            { CalibrationParameter.System_Speed, "0103" },
            { CalibrationParameter.SystemSelectedSpeedSource, "1103" }
        };

        /// <summary>
        /// Empty text is shown as "N/A".
        /// </summary>
        public static string ReturnDefaultIfEmpty(string value)
        {
            return value.ReturnDefaultIfEmpty();
        }

        /// <summary>
        /// Maps a Field's type attribute (uint8 to uint64, int8 to int32, datetime, degree16,
        /// degree32, bool, binary, string) to its DeviceParameterType; any other name is Undefined.
        /// </summary>
        public static DeviceParameterType MapXmlAttributeToEnumType(string type)
        {
            switch (type.ToLower())
            {
                case "uint8":
                case "uint16":
                case "uint32":
                case "uint64":
                    return DeviceParameterType.Unsigned;
                case "int8":
                case "int16":
                case "int32":
                    return DeviceParameterType.Signed;
                case "datetime":
                    return DeviceParameterType.Datetime;
                case "degree16":
                    return DeviceParameterType.Degree16;
                case "degree32":
                    return DeviceParameterType.Degree32;
                case "bool":
                    return DeviceParameterType.Bool;
                case "binary":
                    return DeviceParameterType.Binary;
                case "string":
                    return DeviceParameterType.String;
                default:
                    return DeviceParameterType.Undefined;
            }
        }

        /// <summary>
        /// A number's length in bits comes from its type name (uint32 is 32; datetime 32, bool 8).
        /// A size attribute, given for string buffers in bytes, decides over the type. A length
        /// with no DeviceParameterTypeLenth member is Undefined.
        /// </summary>
        public static DeviceParameterTypeLenth MapXmlAttributeToEnumLength(string type, string size)
        {
            string length;
            switch (type.ToLower())
            {
                case "datetime":
                    length = "32";
                    break;
                case "bool":
                    length = "8";
                    break;
                default:
                    length = new string(type.Where(char.IsDigit).ToArray());
                    break;
            }

            if (!int.TryParse(string.IsNullOrEmpty(size) ? length : size, out int value) || value < 0 || !Enum.IsDefined(typeof(DeviceParameterTypeLenth), value))
            {
                return DeviceParameterTypeLenth.Undefined;
            }

            return (DeviceParameterTypeLenth)value;
        }
    }
}
