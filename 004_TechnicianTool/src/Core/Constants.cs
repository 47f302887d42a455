/*
 * Groups fixed string keys, unit suffixes, response and validator codes, and layout sizes under
 * nested static classes, so callers reach them by path, such as
 * Constants.MESAParameterKeys.Voltage.
 */
namespace TechnicianTool.Core
{
    public static class Constants
    {
        public static class MESAParameterKeys
        {
            /// <summary>
            /// Keys are lowercase and several contain spaces, which a plain string comparison
            /// treats as significant.
            /// </summary>
            public const string BeaconId = "beacon id";
            public const string ExternalVoltage = "externalvoltage";
            /// <summary>
            /// The unit strings begin with a space so they can be appended straight after a number,
            /// e.g. 12 + MegaVoltsUnit gives "12 mV".
            /// </summary>
            public const string MegaVoltsUnit = " mV";
            public const string Voltage = "voltage";
            public const string State = "state";
            public const string Hertz = "hertz";
            public const string HertzUnit = " Hz";
            public const string CONVERSION_MULTIPLIER = "conversion multiplier";
            public const string CONVERSION_DIVISOR = "conversion divisor";
            public const string INPUT_LOW_TRIGGER_LEVEL = "input low trigger level";
            public const string INPUT_HIGH_TRIGGER_LEVEL = "input high trigger level";
            public const string DATE_TIME = "datetime";
            public const string FixStatus = "fix status";
        }

        public const string XplatformVersion = "17.14";

        public static class MethodStringResponses
        {
            public const string SUCCESS = "Success";
        }

        public static class UnitOfSpeedAbbreviations
        {
            public const string KILOMETRE_PER_HOUR = "km/h";
            public const string MILES_PER_HOUR = "mi/h";
            public const string METRES = "m";
        }

        public static class CalibrationFields
        {
            public const string RpmUnit = "rpm";
        }

        public static class ValidatorErrorCodes
        {
            public const string NotEmpty = "notemptyvalidator";
            public const string Email = "emailvalidator";
        }

        /// <summary>
        /// Unlike the const members, these sizes are mutable static fields, so they can be changed
        /// at runtime and are read fresh on each use.
        /// </summary>
        public static float HeaderRowHeight = 40;
        public static float AssetDetailsContentHeight = 280;
        public static float AssetDetailsHeaderHeight = 50;
    }
}
