/*
 * Builds Parameter objects for device save requests and lists which parameters to fetch. Each
 * Create method checks its input first. If the check fails, it returns a new Parameter with no
 * name or fields set rather than null, so callers get an object either way. The fetch helpers
 * return the diagnostic set, which excludes the frequency input configurations, and the GPS
 * parameter on its own.
 */
using System;
using System.Collections.Generic;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Models.Bluetooth;

namespace TechnicianTool.Core.Helpers.Bluetooth
{
    public static class DeviceParameterHelper
    {
        /// <summary>
        /// Fields are added in a fixed order: multiplier, divider, low trigger level, high trigger
        /// level. Each value is turned into decimal text with its type recorded.
        /// </summary>
        public static Parameter CreateFreqInputConfigSaveParam(
            DeviceParameter frequencyInputConfigParameter,
            uint multiplier,
            ushort divider,
            ushort inputLowTriggerLevel,
            ushort inputHighTriggerLevel)
        {
            var saveParam = new Parameter();
            // Only the two frequency input configuration parameters are accepted. Passing any
            // other DeviceParameter returns the empty Parameter from above.
            if (frequencyInputConfigParameter == DeviceParameter.FrequencyInput1Configuration ||
                frequencyInputConfigParameter == DeviceParameter.FrequencyInput2Configuration)
            {
                saveParam = new Parameter
                {
                    Name = frequencyInputConfigParameter,
                    Fields = new List<ParameterField>
                    {
                        new ParameterField(typeof(uint), Convert.ToString(multiplier), 8),
                        new ParameterField(typeof(ushort), Convert.ToString(divider), 4),
                        new ParameterField(typeof(ushort), Convert.ToString(inputLowTriggerLevel), 4),
                        new ParameterField(typeof(ushort), Convert.ToString(inputHighTriggerLevel), 4)
                    }
                };
            }
            return saveParam;
        }

        public static Parameter CreateAPNSaveParam(
            string apnName,
            string username,
            string password)
        {
            var saveParam = new Parameter();
            // The parameter is built only when username and password are both set or both empty.
            // One without the other returns an empty Parameter. apnName itself is not checked.
            if ((!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password)) ||
                (string.IsNullOrEmpty(username) && string.IsNullOrEmpty(password)))
            {
                saveParam = new Parameter
                {
                    Name = DeviceParameter.APN,
                    Fields = new List<ParameterField>
                    {
                        new ParameterField(typeof(string), apnName, 130),
                        new ParameterField(typeof(string), username, 42),
                        new ParameterField(typeof(string), password, 42)
                    }
                };
            }

            return saveParam;
        }

        public static Parameter CreateOdometerSaveParam(string setValue)
        {
            var saveParam = new Parameter();
            // setValue must parse as a uint. "12345" is accepted, while "-1", "1.5" or anything
            // above 4294967295 returns an empty Parameter. The parsed number is turned back into
            // text, so "007" is stored as "7".
            if (!string.IsNullOrEmpty(setValue) && uint.TryParse(setValue, out uint setValueNum))
            {
                saveParam = new Parameter
                {
                    Name = DeviceParameter.OdometerAbsoluteSet,
                    Fields = new List<ParameterField>
                    {
                        new ParameterField(typeof(uint), Convert.ToString(setValueNum), 8)
                    }
                };
            }
            return saveParam;
        }

        public static Parameter CreateEngineHoursSaveParam(string setValue)
        {
            var saveParam = new Parameter();
            // Same check as the odometer helper: only text that parses as a uint is accepted, and
            // it is re-rendered from the number, so leading zeros are dropped.
            if (!string.IsNullOrEmpty(setValue) && uint.TryParse(setValue, out uint setValueNum))
            {
                saveParam = new Parameter
                {
                    Name = DeviceParameter.EngineHoursAbsoluteSet,
                    Fields = new List<ParameterField>
                    {
                        new ParameterField(typeof(uint), Convert.ToString(setValueNum), 8)
                    }
                };
            }
            return saveParam;
        }

        public static List<DeviceParameter> GetDiagnosticParametersToFetch()
        {
            // Get all device parameters except for configuration ones as those
            // will be fetched singly
            var diaganosticParametersToFetch = new List<DeviceParameter>();
            // Enum.GetValues returns members sorted by their underlying value, so the list keeps
            // that order. It holds every DeviceParameter except the two frequency input
            // configurations, including members such as APN and OdometerAbsoluteSet that the save
            // helpers use.
            var allDeviceParameters = Enum.GetValues(typeof(DeviceParameter));
            foreach (DeviceParameter item in allDeviceParameters)
            {
                if (item != DeviceParameter.FrequencyInput1Configuration &&
                    item != DeviceParameter.FrequencyInput2Configuration)
                {
                    diaganosticParametersToFetch.Add(item);
                }
            }
            return diaganosticParametersToFetch;
        }

        public static DeviceParameter GetGPSParameter()
        {
            return DeviceParameter.GPSData;
        }
    }
}
