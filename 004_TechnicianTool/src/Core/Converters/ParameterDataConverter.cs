/*
 * Decodes the hex dumps a unit returns for each device or calibration parameter into display
 * strings and model objects, and also encodes values back into a hex payload. Each parameter's hex
 * string is a run of fixed-size fields whose order, type and length come from ParameterStructure.
 * ExtractParameterString cuts those fields off the front of a working copy one by one, and
 * ReverseAndConvert or ConvertString turns each field into text. The Convert and ConvertGPSData
 * methods write their results into whichever view model the chosen constructor stored, so a
 * converter must be built with the view model its method writes to. The calibration, APN and
 * fix-status methods return new objects and need no view model. GetSaveParamHexString runs the
 * other way, turning typed values into little-endian hex padded to a fixed width.
 */
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Core.Converters
{
    public class ParameterDataConverter
    {
        /// <summary>
        /// Target of every assignment in Convert(Dictionary&lt;DeviceParameter, string&gt;); only
        /// the DiagnosticsViewModel constructor sets it, so with any other constructor that method
        /// has nothing to write to.
        /// </summary>
        private DiagnosticsViewModel _diagnosticVM;
        /// <summary>
        /// Use this constructor before calling Convert for device parameters; ConvertGPSData needs
        /// the maps constructor instead.
        /// </summary>
        public ParameterDataConverter(DiagnosticsViewModel diagnosticVm)
        {
            _diagnosticVM = diagnosticVm;
        }

        /// <summary>
        /// Target of ConvertGPSData, set only by the constructor below.
        /// </summary>
        private ViewModels.Diagnostics.DiagnosticsMapsViewModel _mapsVM;

        /// <summary>
        /// For the asset's map: ConvertGPSData writes the unit's position into it.
        /// </summary>
        public ParameterDataConverter(ViewModels.Diagnostics.DiagnosticsMapsViewModel mapsVm)
        {
            _mapsVM = mapsVm;
        }

        /// <summary>
        /// Reads the latitude and longitude fields of the GPS dump into the map view model's
        /// LatitudeValue and LongitudeValue; the other fields are only stepped over.
        /// </summary>
        public void ConvertGPSData(Dictionary<DeviceParameter, string> hexStrings)
        {
            // The indexer requires a GPSData entry; if the dictionary lacks that key, the lookup
            // throws KeyNotFoundException before any field is read.
            var parameterHexString = hexStrings[DeviceParameter.GPSData];
            // Every field is extracted, including those that are not stored, because each
            // extraction moves the read position along the hex string; skipping one would shift
            // all later fields.
            foreach (var structureItem in new ParameterStructure().ParameterStructureList[DeviceParameter.GPSData])
            {
                // No length is passed, so an Unsigned field here is parsed as 32-bit. The
                // coordinate arrives as a decimal string and is parsed again as a double below.
                var convertedValue = ReverseAndConvert(ExtractParameterString(ref parameterHexString, (int)structureItem.Item2), structureItem.Item1);
                double degrees;
                // A field that does not parse as a double leaves the previous coordinate on the
                // map view model unchanged.
                if (structureItem.Item3.ToLower().Contains("latitude") && double.TryParse(convertedValue, out degrees))
                {
                    _mapsVM.LatitudeValue = degrees;
                }
                else if (structureItem.Item3.ToLower().Contains("longitude") && double.TryParse(convertedValue, out degrees))
                {
                    _mapsVM.LongitudeValue = degrees;
                }
            }
        }

        /// <summary>
        /// Stores no view model; use it only with the methods that return their result, such as
        /// GetApnData, the calibration converters and GetSaveParamHexString.
        /// </summary>
        public ParameterDataConverter()
        {
        }

        /// <summary>
        /// Decodes each parameter in the dictionary and writes the results straight onto the
        /// diagnostics view model. Every key must have an entry in ParameterStructure, even keys
        /// the switch ignores, or the whole call throws part-way through, after earlier keys have
        /// already been written.
        /// </summary>
        public void Convert(Dictionary<DeviceParameter, string> hexStrings)
        {
            // A fresh ParameterStructure is built on each call and looked up by parameter key.
            var parameterStructure = new ParameterStructure();

            foreach (var parameter in hexStrings)
            {
                var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;
                var convertedValue = string.Empty;

                if (structureList == null)
                {
                    throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                }

                // Working copy that ExtractParameterString shortens field by field; the dictionary
                // value itself stays untouched.
                var parameterHexString = parameter.Value;

                switch (parameter.Key)
                {
                    case DeviceParameter.GPSData:

                        foreach (var structureItem in structureList)
                        {
                            // Field names are lower-cased and matched by substring, and the first
                            // matching branch in the chain below wins.
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                            if (structureItem.Item3.ToLower().Contains("latitude"))
                            {
                                _diagnosticVM.Latitude = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("longitude"))
                            {
                                _diagnosticVM.Longitude = convertedValue;
                            }

                            else if (structureItem.Item3.ToLower().Contains("speed"))
                            {
                                // If the text does not parse, speed stays 0 and a zero speed is
                                // shown.
                                double speed = 0;
                                double.TryParse(convertedValue, out speed);

                                // The user's measurement setting is resolved from the MvvmCross
                                // container and parsed by name into MeasurementType; a setting
                                // that is not a member name makes Enum.Parse throw.
                                var measurementConfig = (MeasurementType)Enum.Parse(typeof(MeasurementType), Mvx.Resolve<IUserSettings>().MeasurementType);
                                // The raw value is divided by 1000 to get km/h before it is
                                // converted to the user's unit, e.g. 72000 becomes 72 km/h, which
                                // is then converted to the unit GetSpeedUnit returns for the
                                // setting.
                                var speedConverted = UnitOfMeasureConverter.ConvertValue(System.Convert.ToDouble(speed /1000), "km/h", UnitOfMeasureConverter.GetSpeedUnit(measurementConfig));

                                // The int cast drops the fraction, e.g. a converted 44.7 is shown
                                // as 44.
                                var speedModel = new UnitModel
                                {
                                    Value = ((int)speedConverted).ToString(),
                                    Unit = UnitOfMeasureConverter.GetSpeedUnit(measurementConfig),
                                    ValueDataType = UnitModelDataType.Int
                                };

                                _diagnosticVM.GpsVelocity = speedModel;
                            }

                            else if (structureItem.Item3.ToLower().Contains("heading"))
                            {
                                _diagnosticVM.Heading = convertedValue;
                            }

                            else if (structureItem.Item3.ToLower().Contains("datetime"))
                            {
                                // The formatted GPS time is stored as is, then parsed back with
                                // the same "dd/MM/yyyy HH:mm:ss" pattern that ReverseAndConvert
                                // uses for Datetime fields.
                                _diagnosticVM.GPSDateTime = convertedValue;
                                var nowDateTime = DateTime.UtcNow;
                                var gpsDateTime = new DateTime();

                                if (DateTime.TryParseExact(convertedValue, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out gpsDateTime))
                                {
                                    // The age is the current UTC time minus the GPS time, e.g.
                                    // 10:00:00 now against a fix at 09:58:30 gives 00.00:01:30 in
                                    // the days.hours:minutes:seconds format below. An empty or
                                    // unparsable time leaves GpsAgeOfData unchanged.
                                    var ageData = nowDateTime - gpsDateTime;
                                    _diagnosticVM.GpsAgeOfData = ageData.ToString("dd\\.hh\\:mm\\:ss");
                                }
                            }
                            else if (structureItem.Item3.ToLower().Contains("hdop"))
                            {
                                _diagnosticVM.HDOP = Util.ReturnDefaultIfEmpty(convertedValue);
                            }
                            else if (structureItem.Item3.ToLower().Contains("fix status"))
                            {
                                // Codes 0 to 3 map to fixed lock labels and any other number shows
                                // "N/A".
                                var fixStatus = System.Convert.ToInt32(convertedValue);
                                switch (fixStatus)
                                {
                                    case 0:
                                        _diagnosticVM.LockState = "UNKNOWN";
                                        break;
                                    case 1:
                                        _diagnosticVM.LockState = "NO LOCK";
                                        break;
                                    case 2:
                                        _diagnosticVM.LockState = "2D";
                                        break;
                                    case 3:
                                        _diagnosticVM.LockState = "3D";
                                        break;
                                    default:
                                        _diagnosticVM.LockState = "N/A";
                                        break;
                                }
                            }
                            else if (structureItem.Item3.ToLower().Contains("satellite count"))
                            {
                                _diagnosticVM.GpsNumOfSatellites = Util.ReturnDefaultIfEmpty(convertedValue);
                            }
                            else if (structureItem.Item3.ToLower().Contains("altitude"))
                            {
                                _diagnosticVM.Altitude = Util.ReturnDefaultIfEmpty(convertedValue);
                            }
                        }
                        break;
                    case DeviceParameter.FirmwareVersion:

                        // Cleared first and rebuilt after the loop. Major, minor or build keep
                        // their previous values if the structure has no field for them.
                        _diagnosticVM.FirmwareVersion = string.Empty;

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                            if (structureItem.Item3.ToLower().Contains("build"))
                            {
                                _diagnosticVM.FirmwareBuild = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("minor"))
                            {
                                _diagnosticVM.FirmwareMinor = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("major"))
                            {
                                _diagnosticVM.FirmwareMajor = convertedValue;
                            }
                        }

                        // Joined as major.minor.build, e.g. fields 2, 5 and 130 give "2.5.130".
                        _diagnosticVM.FirmwareVersion = _diagnosticVM.FirmwareMajor + "." + _diagnosticVM.FirmwareMinor + "." + _diagnosticVM.FirmwareBuild;
                        break;

                    case DeviceParameter.MagixBeaconId:
                        // Here a field is extracted only when its name matches, so no earlier
                        // fields are consumed. The value is read from the start of the hex string,
                        // and the beacon id has to be the first field of its structure.
                        foreach (var structureItem in structureList)
                        {
                            if (structureItem.Item3.ToLower().Contains("beacon id"))
                            {
                                var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                                _diagnosticVM.OnboardMagixBeaconID = Util.ReturnDefaultIfEmpty(convertedValue);
                                // Leaves the field loop after the first matching field.
                                break;
                            }
                        }
                        break;
                    case DeviceParameter.ExternalBatteryVoltage:

                        foreach (var structureItem in structureList)
                        {
                            // Reads from the start of the hex string, as in the beacon case above.
                            if (structureItem.Item3.ToLower().Contains("externalvoltage"))
                            {
                                var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);
                                var voltage = System.Convert.ToInt32(convertedValue);
                                // The decoded integer is shown with a fixed " mV" suffix.
                                _diagnosticVM.ExternalBatteryVoltage = voltage.ToString() + " mV";
                                break;
                            }
                        }
                        break;

                    case DeviceParameter.Frequency1:

                        foreach (var structureItem in structureList)
                        {
                            // Extraction comes before the name test so that each non-hertz field
                            // still moves the read position.
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("hertz"))
                            {
                                // The field length is passed so that a SixtyFourBit unsigned field
                                // is parsed as UInt64 instead of UInt32.
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);

                                // Picks the first group row whose Line starts with "f1", ignoring
                                // case; if there is no such row, the decoded frequency is dropped.
                                var frequencyItem = _diagnosticVM.GroupCollection.FirstOrDefault(s => s.Line.ToLower().StartsWith("f1"));

                                if (frequencyItem != null)
                                {
                                    frequencyItem.VoltageValue = new UnitModel { Value = convertedValue + " Hz" };
                                }
                                break;
                            }
                        }

                        break;

                    case DeviceParameter.Frequency2:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("hertz"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);

                                var frequencyItem = _diagnosticVM.GroupCollection.FirstOrDefault(s => s.Line.ToLower().StartsWith("f2"));

                                if (frequencyItem != null)
                                {
                                    frequencyItem.VoltageValue = new UnitModel { Value = convertedValue + " Hz" };
                                }
                                break;
                            }
                        }

                        break;


                    case DeviceParameter.InternalBatteryVoltage:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            // Every field is decoded here, and the state branch uses this value.
                            convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                            if (structureItem.Item3.ToLower().Contains("voltage"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);
                                var voltageValue = System.Convert.ToInt32(convertedValue);
                                _diagnosticVM.InternalBatteryVoltage = voltageValue.ToString() + " mV";
                            }

                            else if (structureItem.Item3.ToLower().Contains("state"))
                            {
                                // Battery state codes 0 to 3 map to fixed labels and any other
                                // number shows "N/A".
                                var batteryState = System.Convert.ToInt32(convertedValue);

                                switch (batteryState)
                                {
                                    case 0:
                                        _diagnosticVM.InternalBatteryState = "OK";
                                        break;
                                    case 1:
                                        _diagnosticVM.InternalBatteryState = "NOT OK";
                                        break;
                                    case 2:
                                        _diagnosticVM.InternalBatteryState = "LOW";
                                        break;
                                    case 3:
                                        _diagnosticVM.InternalBatteryState = "FAULTY";
                                        break;
                                    default:
                                        _diagnosticVM.InternalBatteryState = "N/A";
                                        break;
                                }
                                // Ends the field loop once the state is read, so any fields after
                                // it are not decoded.
                                break;
                            }
                        }

                        break;


                    case DeviceParameter.APN:

                        foreach (var structureItem in structureList)
                        {
                            // APN fields are character buffers, so their structure length is a
                            // count of bytes, not of bits.
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2, true);

                            // ConvertString turns each byte into a character and stops at trailing
                            // zero padding.
                            convertedValue = ConvertString(extractedParameter);

                            // "apn" is tested first, so a field whose name contains both "apn" and
                            // "user" is stored as the APN.
                            if (structureItem.Item3.ToLower().Contains("apn"))
                            {
                                _diagnosticVM.Apn = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("user"))
                            {
                                _diagnosticVM.ApnUsername = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("password"))
                            {
                                _diagnosticVM.ApnPassword = convertedValue;
                            }
                        }
                        break;

                    case DeviceParameter.MSISDN:

                        foreach (var structureItem in structureList)
                        {
                            // MSISDN is also a byte-counted character buffer, like the APN fields.
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2, true);

                            if (structureItem.Item3.ToLower().Contains("msisdn"))
                            {
                                convertedValue = ConvertString(extractedParameter);
                                // Embedded NUL characters and double quotes are removed from the
                                // decoded text before it is stored.
                                _diagnosticVM.Msisdn = Util.ReturnDefaultIfEmpty(convertedValue.Replace("\0", string.Empty).Replace("\"", string.Empty));
                            }
                        }
                        break;

                    case DeviceParameter.IMSI:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("imsi"))
                            {
                                // The length is passed, so a SixtyFourBit field is read as UInt64;
                                // with no length passed, the value would go through UInt32.
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.Imsi = Util.ReturnDefaultIfEmpty(convertedValue);
                            }
                        }
                        break;

                    case DeviceParameter.IMEI:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("imei"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.Imei = Util.ReturnDefaultIfEmpty(convertedValue);
                            }
                        }
                        break;

                    case DeviceParameter.VehicleMode:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("trip state"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                // Only the exact text "1" means in trip; any other value,
                                // including an empty one, shows "Out of trip".
                                _diagnosticVM.VehicleMode = convertedValue == "1" ? "In trip" : "Out of trip";
                            }
                        }
                        break;

                    case DeviceParameter.DriverID:
                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("driver id"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.DriverName = Util.ReturnDefaultIfEmpty(convertedValue);
                            }
                        }
                        break;

                    // Decodes the unit's speed, which the field name gives in meters per hour, for
                    // the group row named "speed".
                    case DeviceParameter.System_Speed:
                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("meters per hour"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                double speed = System.Convert.ToDouble(convertedValue);

                                // Matches a row whose Line is exactly "speed" in any case; if none
                                // exists, the value is dropped.
                                var speedParameter = _diagnosticVM.GroupCollection.FirstOrDefault(s => s.Line.ToLower() == "speed");

                                if (speedParameter != null)
                                {
                                    var measurementConfig = (MeasurementType)Enum.Parse(typeof(MeasurementType), Mvx.Resolve<IUserSettings>().MeasurementType);
                                    // Same meters-per-hour to km/h step as the GPS speed: the
                                    // value is divided by 1000, converted to the user's unit and
                                    // then truncated to an int.
                                    var speedConverted = UnitOfMeasureConverter.ConvertValue(System.Convert.ToDouble(speed /1000), "km/h", UnitOfMeasureConverter.GetSpeedUnit(measurementConfig));

                                    speedParameter.VoltageValue = new UnitModel
                                    {
                                        Value = ((int)speedConverted).ToString(),
                                        Unit = UnitOfMeasureConverter.GetSpeedUnit(measurementConfig),
                                        ValueDataType = UnitModelDataType.Int
                                    };
                                }
                                break;
                            }
                        }
                        break;
                    case DeviceParameter.System_RPM:
                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("revolutions per minute"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);

                                // The RPM value is shown as decoded, with no scaling, on the row
                                // whose Line is exactly "rpm".
                                var rpmItem = _diagnosticVM.GroupCollection.FirstOrDefault(s => s.Line.ToLower() == "rpm");

                                if (rpmItem != null)
                                {
                                    rpmItem.VoltageValue = new UnitModel
                                    {
                                        Value = convertedValue,
                                        Unit = "rpm",
                                        ValueDataType = UnitModelDataType.Int
                                    };
                                }
                                break;
                            }
                        }
                        break;
                    case DeviceParameter.System_Buzzer_Tone:
                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("hertz"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                System.Convert.ToInt32(convertedValue);
                            }
                        }
                        break;

                    case DeviceParameter.ConfigVersion:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            // Only the field whose name contains "default" is kept, and the loop
                            // ends there.
                            if (structureItem.Item3.ToLower().Contains("default"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);

                                _diagnosticVM.ConfigVersion = convertedValue;
                                break;
                            }
                        }
                        break;

                    case DeviceParameter.GSMQuality:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("rssi good"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                // "1" shows "Good"; any other value shows "Poor".
                                _diagnosticVM.GsmQualityStatus = convertedValue == "1" ? "Good" : "Poor";
                                break;
                            }
                        }
                        break;

                    case DeviceParameter.AnalogValues:
                        // The counter follows the field position, so the first field pairs with
                        // row "i1", the second with "i2", and so on.
                        int i = 1;
                        foreach (var structureItem in structureList)
                        {
                            var analogInputLineText = $"i{i}";
                            var analogTypeParameter = _diagnosticVM.GroupCollection.FirstOrDefault(s => s.Line.ToLower().StartsWith(analogInputLineText));
                            // Extracted on every pass, matched or not, so the field offsets stay
                            // aligned with the counter.
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            // The field name must equal the row label exactly, ignoring case, and
                            // a row whose Line starts with that label must exist.
                            if (analogTypeParameter != null && structureItem.Item3.ToLower() == analogInputLineText)
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                analogTypeParameter.VoltageValue = new UnitModel { Value = convertedValue + " mV" };
                            }

                            i++;
                        }
                        break;
                    case DeviceParameter.HarwareVersion:

                        foreach (var structureItem in structureList)
                        {
                            // Every field is extracted in order, and each name test below is
                            // independent, so one field can set more than one property if its name
                            // contains several of the keys.
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("hardware pcb iteration"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.HardwarePCBIteration = convertedValue;
                            }

                            if (structureItem.Item3.ToLower().Contains("hardware pcb version"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.HardwarePCBVersion = convertedValue;
                            }

                            if (structureItem.Item3.ToLower().Contains("hardware platform"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                // The decimal string goes through Int16 and back, and an empty
                                // value becomes "0"; a value above 32767 makes ToInt16 throw
                                // OverflowException.
                                _diagnosticVM.HardwarePlatform = string.IsNullOrEmpty(convertedValue) ? "0" : System.Convert.ToInt16(convertedValue).ToString();
                            }

                            if (structureItem.Item3.ToLower().Contains("bootloader version - build"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.BootloaderVersionBuild = convertedValue;
                            }

                            if (structureItem.Item3.ToLower().Contains("bootloader version - minor"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.BootloaderVersionMinor = convertedValue;
                            }

                            if (structureItem.Item3.ToLower().Contains("bootloader version major"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                _diagnosticVM.BootloaderVersionMajor = convertedValue;
                            }
                        }
                        // Joined as platform.pcbVersion.pcbIteration, e.g. platform 3, version 1
                        // and iteration 4 give "3.1.4".
                        _diagnosticVM.HardwareVersion = _diagnosticVM.HardwarePlatform + "." + _diagnosticVM.HardwarePCBVersion + "." + _diagnosticVM.HardwarePCBIteration;
                        break;

                    case DeviceParameter.SystemTime:
                        if (structureList != null && structureList.Count > 0)
                        {
                            // Finds the field by its exact name, but reads bytes from the start of
                            // the hex string. The result is right only when the datetime field is
                            // first in the structure.
                            var structureItem = structureList.FirstOrDefault(x => x.Item3.ToLower() == "datetime");

                            if (structureItem != null)
                            {
                                var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);
                                // ReverseAndConvert gives the Unix-seconds Datetime format
                                // "dd/MM/yyyy HH:mm:ss", and it is labelled as UTC below.
                                var utcTime = Util.ReturnDefaultIfEmpty(ReverseAndConvert(extractedParameter, structureItem.Item1));

                                if (!string.IsNullOrEmpty(utcTime))
                                {
                                    _diagnosticVM.RawUnitTime = utcTime + " (UTC)";
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes only the APN parameter into a new ApnData, in the same way as the APN case of
        /// Convert, and touches no view model. Every key in the dictionary still needs a structure
        /// entry or the call throws.
        /// </summary>
        public ApnData GetApnData(Dictionary<DeviceParameter, string> hexStrings)
        {
            var apnData = new ApnData();
            var parameterStructure = new ParameterStructure();

            foreach (var parameter in hexStrings)
            {
                var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;
                var convertedValue = string.Empty;

                if (structureList == null)
                {
                    throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                }

                var parameterHexString = parameter.Value;

                switch (parameter.Key)
                {
                    case DeviceParameter.APN:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2, true);

                            convertedValue = ConvertString(extractedParameter);

                            if (structureItem.Item3.ToLower().Contains("apn"))
                            {
                                apnData.ApnName = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("user"))
                            {
                                apnData.Username = convertedValue;
                            }
                            else if (structureItem.Item3.ToLower().Contains("password"))
                            {
                                apnData.Password = convertedValue;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return apnData;
        }

        /// <summary>
        /// Walks every field of a frequency-input configuration in order and fills the four known
        /// settings. Each value goes through the UInt32 or UInt16 parse, which throws
        /// OverflowException if the decoded number does not fit and FormatException if it is empty.
        /// </summary>
        private FrequencyInputConfiguration GetFrequencyInputConfig(KeyValuePair<DeviceParameter, string> parameter, List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>> parameterStructure, string parameterHexString)
        {
            var freqInputConfig = new FrequencyInputConfiguration();

            foreach (var structureItem in parameterStructure)
            {
                // The working string is a local copy, so the caller's hex string is not shortened.
                var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                if (structureItem.Item3.ToLower().Contains("conversion multiplier"))
                {
                    freqInputConfig.ConversionMultiplier = System.Convert.ToUInt32(ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2));
                }
                else if (structureItem.Item3.ToLower().Contains("conversion divisor"))
                {
                    freqInputConfig.ConversionDivisor = System.Convert.ToUInt16(ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2));
                }
                else if (structureItem.Item3.ToLower().Contains("input low trigger level"))
                {
                    freqInputConfig.InputLowTriggerLevel = System.Convert.ToUInt16(ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2));
                }
                else if (structureItem.Item3.ToLower().Contains("input high trigger level"))
                {
                    freqInputConfig.InputHighTriggerLevel = System.Convert.ToUInt16(ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2));
                }
            }

            return freqInputConfig;
        }

        /// <summary>
        /// Returns the first hertz value from a Frequency1 or Frequency2 entry that parses as an
        /// int, in dictionary order. If none parses, it returns the last value decoded from any of
        /// those entries, or an empty string when there was none.
        /// </summary>
        public string ConvertCalibrationFrequency(Dictionary<DeviceParameter, string> hexStrings)
        {
            var parameterStructure = new ParameterStructure();
            string convertedValue = string.Empty;

            foreach (var parameter in hexStrings)
            {
                var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;

                if (structureList == null)
                {
                    throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                }

                var parameterHexString = parameter.Value;

                switch (parameter.Key)
                {
                    case DeviceParameter.Frequency1:
                    case DeviceParameter.Frequency2:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            // Every field is decoded so that the value returned at the end is the
                            // last one read.
                            convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                            if (structureItem.Item3.ToLower().Contains("hertz"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                // A hertz value that does not parse, such as one beyond the int
                                // range, is passed over, and the loop goes on to later fields.
                                if (int.TryParse(convertedValue, out int calibrationFrequency))
                                {
                                    convertedValue = calibrationFrequency.ToString();
                                    return convertedValue;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

            }

            return convertedValue;
        }

        /// <summary>
        /// Returns the decoded value of the first field whose name contains "pulses" in a
        /// MyNumberOfPulses entry. Otherwise it returns the last field decoded, or an empty string.
        /// </summary>
        public string ConvertCalibrationPulse(Dictionary<DeviceParameter, string> hexStrings)
        {
            var parameterStructure = new ParameterStructure();
            string convertedValue = string.Empty;

            foreach (var parameter in hexStrings)
            {
                var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;

                if (structureList == null)
                {
                    throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                }

                var parameterHexString = parameter.Value;

                switch (parameter.Key)
                {
                    case DeviceParameter.MyNumberOfPulses:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                            if (structureItem.Item3.ToLower().Contains("pulses"))
                            {
                                return convertedValue;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return convertedValue;
        }
        

        /// <summary>
        /// Builds a CalibrationConfigData from the speed-source and frequency-input configuration
        /// parameters. A null or empty dictionary gives an object with default values.
        /// </summary>
        public CalibrationConfigData ConvertCalibrationConfigData(Dictionary<DeviceParameter, string> parameters)
        {
            var calibrationConfigData = new CalibrationConfigData();

            if (parameters != null && parameters.Count > 0)
            {
                // This ParameterStructure is built only for the keys that were passed in.
                var parameterStructure = new ParameterStructure(parameters.Select(x => x.Key).ToList());

                foreach (var parameter in parameters)
                {
                    var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;
                    var convertedValue = string.Empty;

                    if (structureList == null)
                    {
                        throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                    }

                    if (structureList != null && structureList.Count > 0)
                    {
                        string parameterHexString = parameter.Value;

                        switch (parameter.Key)
                        {
                            case DeviceParameter.SystemSelectedSpeedSource:
                                foreach (var structureItem in structureList)
                                {
                                    string extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                                    if (structureItem.Item3.ToLower().Contains("selected speed source"))
                                    {
                                        convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);

                                        // Enum.Parse accepts the decimal string as the enum's
                                        // numeric value. An empty value makes it throw
                                        // ArgumentException.
                                        calibrationConfigData.SystemSource = (SystemSource)Enum.Parse(typeof(SystemSource), convertedValue);
                                    }
                                }
                                break;
                            case DeviceParameter.FrequencyInput1Configuration:
                            case DeviceParameter.FrequencyInput2Configuration:
                                // If both frequency-input configurations are present, the one
                                // enumerated last replaces the other.
                                calibrationConfigData.FrequencyInputConfiguration = GetFrequencyInputConfig(parameter, structureList, parameterHexString);
                                break;
                        }
                    }
                }
            }

            return calibrationConfigData;
        }

        /// <summary>
        /// Returns the frequency-input configuration from whichever of input 1 or input 2 is in the
        /// dictionary. If both are there, the one enumerated last wins, and with neither an empty
        /// configuration is returned.
        /// </summary>
        public FrequencyInputConfiguration ConvertFrequencyInputConfig(Dictionary<DeviceParameter, string> parameters)
        {
            var freqInputConfig = new FrequencyInputConfiguration();

            if (parameters != null && parameters.Count > 0)
            {
                var parameterStructure = new ParameterStructure(parameters.Select(x => x.Key).ToList());

                foreach (var parameter in parameters)
                {
                    var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;
                    var convertedValue = string.Empty;
                    if (structureList == null)
                    {
                        throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                    }

                    if (structureList != null && structureList.Count > 0)
                    {
                        string parameterHexString = parameter.Value;

                        switch (parameter.Key)
                        {
                            case DeviceParameter.FrequencyInput1Configuration:
                            case DeviceParameter.FrequencyInput2Configuration:
                                freqInputConfig = GetFrequencyInputConfig(parameter, structureList, parameterHexString);
                                break;
                        }
                    }
                }
            }

            return freqInputConfig;
        }

        /// <summary>
        /// Returns the unit's GPS fix status from the first "fix status" field it finds, and
        /// UNKNOWN when the dictionary is null, empty or has no such field.
        /// </summary>
        public GPSFixStatus ConvertGPSFixStatus(Dictionary<DeviceParameter, string> parameters)
        {
            if (parameters != null && parameters.Count > 0)
            {
                var parameterStructure = new ParameterStructure(parameters.Select(x => x.Key).ToList());

                foreach (var parameter in parameters)
                {
                    var structureList = parameterStructure.ParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.ParameterStructureList[parameter.Key] : null;
                    var convertedValue = string.Empty;
                    if (structureList == null)
                    {
                        throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                    }

                    if (structureList != null && structureList.Count > 0)
                    {
                        string parameterHexString = parameter.Value;

                        switch (parameter.Key)
                        {
                            case DeviceParameter.GPSFixStatus:

                                foreach (var structureItem in structureList)
                                {
                                    if (structureItem.Item3.ToLower().Contains("fix status"))
                                    {
                                        // As in other cases that extract only on a match, the
                                        // value is read from the start of the hex string.
                                        var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                                        convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1);

                                        // Enum.Parse turns a numeric string into the matching
                                        // GPSFixStatus value, and a number with no named member
                                        // still becomes a GPSFixStatus.
                                        return (GPSFixStatus)Enum.Parse(typeof(GPSFixStatus), Util.ReturnDefaultIfEmpty(convertedValue));
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            return GPSFixStatus.UNKNOWN;
        }

        /// <summary>
        /// Decodes calibration parameters into a CalibrationData: the hertz field of either
        /// frequency becomes Divisor and the meters-per-hour speed becomes Dividend.
        /// </summary>
        public CalibrationData Convert(Dictionary<CalibrationParameter, string> hexStrings)
        {
            var calibratonData = new CalibrationData();
            // The true argument makes ParameterStructure fill CalibrationParameterStructureList,
            // which is what this method looks up.
            var parameterStructure = new ParameterStructure(true);

            foreach (var parameter in hexStrings)
            {
                var structureList = parameterStructure.CalibrationParameterStructureList.ContainsKey(parameter.Key) ? parameterStructure.CalibrationParameterStructureList[parameter.Key] : null;
                var convertedValue = string.Empty;

                if (structureList == null)
                {
                    throw new Exception(string.Format("Please add the structure for the parameter {0}", parameter.Key.ToString()));
                }

                var parameterHexString = parameter.Value;

                switch (parameter.Key)
                {
                    case CalibrationParameter.Frequency1:
                    case CalibrationParameter.Frequency2:

                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("hertz"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                if (int.TryParse(convertedValue, out int calibrationFrequency))
                                {
                                    // A hertz value that does not parse as an int leaves Divisor
                                    // unchanged. With both frequencies present, the one enumerated
                                    // last wins.
                                    calibratonData.Divisor = calibrationFrequency;
                                }
                                break;
                            }
                        }
                        break;

                    case CalibrationParameter.System_Speed:
                        foreach (var structureItem in structureList)
                        {
                            var extractedParameter = ExtractParameterString(ref parameterHexString, (int)structureItem.Item2);

                            if (structureItem.Item3.ToLower().Contains("meters per hour"))
                            {
                                convertedValue = ReverseAndConvert(extractedParameter, structureItem.Item1, structureItem.Item2);
                                // Convert.ToInt32 throws if the decoded speed is empty or does not
                                // fit in an int.
                                calibratonData.Dividend = System.Convert.ToInt32(convertedValue);
                                break;
                            }
                        }
                        break;
                }
            }

            return calibratonData;
        }

        /// <summary>
        /// Takes the next field off the front of the hex string and shortens the string by the same
        /// amount. For numbers the length is in bits and is divided by 4 to get hex digits: a
        /// 32-bit field takes 8 digits. For string buffers the length is in bytes, two hex digits
        /// each.
        /// </summary>
        private string ExtractParameterString(ref string parameterHexString, int parameterLength, bool isStringBuffer = false)
        {
            string parameter = string.Empty;

            // If the string is shorter than the field, Substring throws. The exception is
            // swallowed, an empty field is returned, and the string is left unshortened.
            try
            {
                // An empty or null hex string gives an empty field, and ReverseAndConvert turns an
                // empty field into an empty value.
                if (!string.IsNullOrEmpty(parameterHexString))
                {
                    if (!isStringBuffer)
                    {
                        // For example, a 16-bit field on "2c01ff00" returns "2c01" and leaves
                        // "ff00" for the next field.
                        parameter = parameterHexString.Substring(0, parameterLength / 4);
                        parameterHexString = parameterHexString.Remove(0, parameterLength / 4);
                    }
                    else
                    {
                        // For example, a 4-byte buffer takes 8 hex digits.
                        parameter = parameterHexString.Substring(0, parameterLength * 2);
                        parameterHexString = parameterHexString.Remove(0, parameterLength * 2);
                    }
                }
            }
            catch (Exception)
            {

            }

            return parameter;
        }

        /// <summary>
        /// Joins the items into one hex payload in list order. Items that are null, untyped or of
        /// non-positive length are skipped. Each item is padded on the right with '0' to Length hex
        /// digits, and an item already longer than Length is kept at full length.
        /// </summary>
        public string GetSaveParamHexString(List<ParameterItem> parameterItems)
        {
            string fullHexString = string.Empty;

            foreach (var item in parameterItems)
            {
                if (item == null || item.Type == null || item.Length <= 0)
                {
                    continue;
                }

                string paramHexString = string.Empty;

                if (item.Type == typeof(string))
                {
                    // Each character is written as its code in lowercase hex, first character
                    // first, e.g. "ab" gives "6162".
                    var val = item.Value;
                    for (int i = 0; i < val.Length; i++)
                    {
                        char chars = val[i];
                        paramHexString += $"{((int)chars):x}";
                    }
                }
                else if (item.Type == typeof(uint))
                {
                    // Numbers are written in hex and then byte-reversed to little-endian, e.g. 300
                    // gives "12c", then "2c01", which pads to "2c010000" for a Length of 8.
                    paramHexString = ReverseString(System.Convert.ToUInt32(item.Value).ToString("x"));
                }
                else if (item.Type == typeof(ushort))
                {
                    // Types other than string, uint and ushort add only the zero padding.
                    paramHexString = ReverseString(System.Convert.ToUInt16(item.Value).ToString("x"));
                }

                // pad the hex string to a fixed length     
                fullHexString += paramHexString.PadRight(item.Length, '0');
            }

            return fullHexString;
        }

        /// <summary>
        /// Reverses the byte order of a hex string by taking digit pairs from the right. An
        /// odd-length string gets its leftover leading digit as a zero-padded last byte. A null or
        /// empty value gives an empty string.
        /// </summary>
        public string ReverseString(string value)
        {
            string reversedString = string.Empty;

            if (!string.IsNullOrEmpty(value) && value.Length > 0)
            {
                string tempValue = value;

                while (true)
                {
                    // Worked example, "12c": the length is 1, so "2c" is taken and "1" is left;
                    // then the length is -1, so "01" is added, giving "2c01".
                    int length = tempValue.Length - 2;

                    // There is 2 hex string digits in each byte
                    // So take two hex string digits at a time, reverse them and append to our reversed string                    
                    if (length > -1)
                    {
                        // The pair is read from value, not tempValue. This works because tempValue
                        // is always a prefix of value.
                        reversedString += value.Substring(length, 2);
                        tempValue = value.Substring(0, length);
                    }
                    else
                    {
                        // odd number string, add the last hex string digit with leading 0
                        reversedString += "0" + value.Substring(0, 1);
                        tempValue = string.Empty;
                    }

                    if (string.IsNullOrEmpty(tempValue))
                    {
                        break;
                    }
                }
            }

            return reversedString;
        }

        /// <summary>
        /// Writes each character's code as lowercase hex in order, with no byte reversal and no
        /// padding, e.g. "AB" gives "4142".
        /// </summary>
        public string GetStringHex(string value)
        {
            StringBuilder hexString = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char chars = value[i];
                hexString.Append(System.Convert.ToInt32(chars).ToString("x"));
            }
            return hexString.ToString();
        }

        /// <summary>
        /// Turns a little-endian hex field into display text. It first reverses the byte pairs into
        /// big-endian order, then parses by type. An empty field gives an empty string, and so do
        /// Bool, Binary and types with no case.
        /// </summary>
        private string ReverseAndConvert(string extractedParameter, DeviceParameterType parameterType, DeviceParameterTypeLenth parameterLength = DeviceParameterTypeLenth.Zero)
        {
            string convertedVal = string.Empty;
            StringBuilder reversedParameter = new StringBuilder();

            if (!string.IsNullOrEmpty(extractedParameter))
            {
                // For example, "10270000" is read back as "00002710", which an Unsigned field
                // shows as "10000".
                int currentPos = extractedParameter.Length - 2; //There is 2 hex string digits in each byte
                                                                //So take two hex string digits at a time and reverse it
                while (currentPos >= 0)
                {
                    reversedParameter.Append(extractedParameter.Substring(currentPos, 2));

                    currentPos -= 2;
                }

                switch (parameterType)
                {
                    case DeviceParameterType.Bool:
                    case DeviceParameterType.Binary:
                        break;
                    case DeviceParameterType.Datetime:
                        // The value is Unix seconds added to 1970-01-01, e.g. "10000000" is 16
                        // seconds and gives "01/01/1970 00:00:16".
                        var convertedDateTime = System.Convert.ToUInt32(reversedParameter.ToString(), 16);
                        var dateTime = (new DateTime(1970, 1, 1)).AddSeconds((double)convertedDateTime);
                        convertedVal = dateTime.ToString("dd/MM/yyyy HH:mm:ss");
                        break;
                    case DeviceParameterType.Signed:
                        // The reversed hex is read as a two's-complement 32-bit value, so
                        // "ffffffff" gives "-1".
                        convertedVal = System.Convert.ToInt32(reversedParameter.ToString(), 16).ToString();
                        break;
                    case DeviceParameterType.Unsigned:
                        // Only callers that pass the field length can reach the UInt64 path. Any
                        // other Unsigned field goes through UInt32, which throws OverflowException
                        // for a value above 32 bits.
                        if (parameterLength == DeviceParameterTypeLenth.SixtyFourBit)
                        {
                            convertedVal = System.Convert.ToUInt64(reversedParameter.ToString(), 16).ToString();
                        }
                        else
                        {
                            convertedVal = System.Convert.ToUInt32(reversedParameter.ToString(), 16).ToString();
                        }
                        break;
                    case DeviceParameterType.Degree32:
                        // The signed raw value is scaled by 180/2^31, so 0x40000000 gives 90
                        // degrees and negative raw values give negative degrees.
                        var degree32 = System.Convert.ToInt32(reversedParameter.ToString(), 16) * (180.0 / Math.Pow(2, 31));
                        convertedVal = degree32.ToString();
                        break;
                    case DeviceParameterType.Degree16:
                        // The unsigned raw value is scaled by 180/2^15, so 0x4000 gives 90 degrees
                        // and results run from 0 up to just under 360.
                        var degree16 = System.Convert.ToUInt16(reversedParameter.ToString(), 16) * (180.0 / Math.Pow(2, 15));
                        convertedVal = degree16.ToString();
                        break;
                    default:
                        break;
                }
            }

            return convertedVal;
        }

        /// <summary>
        /// Turns each two-digit byte into its character, in order. At a "00" byte, if every
        /// remaining digit is '0', it stops there and the trailing padding is dropped; otherwise
        /// the zero is kept as a NUL character and decoding goes on.
        /// </summary>
        private string ConvertString(string extractedParameter)
        {
            var fieldValue = new StringBuilder();
            for (int currentPos = 0; currentPos <= extractedParameter.Length - 2; currentPos += 2)
            {
                var strValue = extractedParameter.Substring(currentPos, 2);
                // Worked examples: "41420000" gives "AB", but "41004200" gives "A", NUL, "B",
                // because the remaining digits after the first "00" are not all zero.
                if (strValue == "00")
                {
                    var lastStringIndex = extractedParameter.Substring(currentPos, extractedParameter.Length - currentPos);
                    var lastByte = lastStringIndex.Distinct();
                    if (lastByte.Count() == 1 && lastByte.FirstOrDefault() == '0')
                    {
                        return fieldValue.ToString();
                    }

                    int intCharValue = System.Convert.ToInt32(strValue, 16);
                    fieldValue.Append(char.ConvertFromUtf32(intCharValue));
                }
                else
                {
                    int intCharValue = System.Convert.ToInt32(strValue, 16);
                    fieldValue.Append(char.ConvertFromUtf32(intCharValue));
                }
            }
            return fieldValue.ToString();
        }

        /// <summary>
        /// Holds the same three pieces that GetSaveParamHexString reads from each item: a type, a
        /// string value and a length.
        /// </summary>
        public class SaveParameterValue
        {
            public Type Type { get; set; }
            public string Value { get; set; }
            public int Length { get; set; }
        }
    }
}
