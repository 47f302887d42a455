/*
 * Extension helpers that turn time spans, second counts and Unix timestamps into display strings,
 * convert doubles to and from text with two decimal places, merge lists, and convert between
 * hours, minutes and seconds. The date conversions read the local clock and time zone, so their
 * results depend on the device running them. Doubles are written and read with the invariant
 * culture, so the text reads back the same whatever the device culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TechnicianTool.Mobile.Api.Common.Utils
{
    public static class HelperUtils
    {
        /// <summary>
        /// DateTime.ToString applies this under the current culture, which replaces "/" with its
        /// date separator and ":" with its time separator.
        /// </summary>
        public const string DateTimeFormat = "dd/MM/yyyy HH:mm:ss";
        /// <summary>
        /// Because this constant is named DateTime, the simple name DateTime inside this class
        /// means the string, which is why the code spells out System.DateTime.
        /// </summary>
        public const string DateTime = "dd/MM/yyyy";
        /// <summary>
        /// A TimeSpan custom format with escaped colons. Here hh means hours 0 to 23, so a span of
        /// 1 day 2 hours prints as 02:00:00.
        /// </summary>
        public const string TimeFormat = @"hh\:mm\:ss";

        private const int DoubleDecimalPlaces = 2;

        /// <summary>
        /// A null mainList becomes an empty list. When otherList has items, Union returns a new
        /// list with duplicates from both sides removed, in first-seen order: [1,2,2] and [2,3]
        /// give [1,2,3]. When otherList is null or empty, mainList itself comes back with its
        /// duplicates kept, as [1,2,2].
        /// </summary>
        internal static IList<T> MergeLists<T>(IList<T> mainList, IList<T> otherList)
        {
            if (mainList == null)
            {
                mainList = new List<T>();
            }

            if (otherList != null && otherList.Count > 0)
            {
                return mainList.Union(otherList).ToList();
            }

            return mainList;
        }
        public static string ToTimeString(this TimeSpan? timeSpan)
        {
            if (timeSpan == null)
            {
                return "00:00:00";
            }

            return ToTimeString(timeSpan.Value);
        }

        public static string ToTimeString(this TimeSpan timeSpan)
        {
            // The zero check gives the same text TimeSpan.ToString would. Other spans use the
            // constant format: 90 minutes gives 01:30:00, and minus five seconds gives -00:00:05.
            if (timeSpan == new TimeSpan(0, 0, 0))
            {
                return "00:00:00";
            }

            return timeSpan.ToString();
        }

        public static string ToTimeString(this uint? seconds)
        {
            if (seconds == null)
            {
                return "00:00:00";
            }

            return ToTimeString(seconds.Value);
        }

        public static string ToTimeString(this uint seconds)
        {
            if (seconds <= 0)
            {
                return "00:00:00";
            }

            // Casting to int wraps values above int.MaxValue to negative numbers. Example: 3725
            // seconds gives "01:02:05", and 90000 gives "1.01:00:00", as the TimeSpan overload.
            var result = new TimeSpan(0, 0, (int)seconds);

            return result.ToString();
        }

        public static string ToDateTimeString(this uint seconds)
        {
            if (seconds <= 0)
            {
                return System.DateTime.Now.ToString(DateTimeFormat);
            }

            // The count is subtracted from the current local time, so 3600 yields the moment one
            // hour ago, formatted with DateTimeFormat.
            return ToDateTimeString(-new TimeSpan(0, 0, (int)seconds));
        }

        public static string ToDateTimeString(this TimeSpan time)
        {
            var dateTime = System.DateTime.Now;
            dateTime = dateTime.Add(time);

            return dateTime.ToString(DateTimeFormat);
        }

        public static string ToDateTimeString(this System.DateTime date)
        {
            return date.ToString(DateTimeFormat);
        }

        public static System.DateTime UnixTimeToDateTime(this double unixTimeStamp)
        {
            // Counts seconds from the Unix epoch as UTC, then ToLocalTime moves the result into
            // the device's time zone; 86400 gives one day after the epoch, in local time.
            var dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();

            return dtDateTime;
        }

        public static string UnixTimeToDateTimeString(this double unixTimeStamp)
        {
            var date = UnixTimeToDateTime(unixTimeStamp);

            return date.ToString(DateTimeFormat);
        }

        public static double ToTechToolDouble(this string doubleString)
        {
            if (string.IsNullOrWhiteSpace(doubleString) || doubleString.Equals("0"))
            {
                return 0;
            }

            // A failed parse leaves 0 and raises no error. Parsing uses the invariant culture, so
            // the dot decimal written by ToTechToolString reads the same on every device.
            double.TryParse(doubleString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var doubleResult);

            // Math.Round here rounds half to even, unlike ToTechToolString, so the text "0.125"
            // reads as 0.12 while the value 0.125 is written as "0.13". The text "1,234.567"
            // parses because thousands separators are allowed, and rounds to 1234.57.
            return Math.Round(doubleResult, DoubleDecimalPlaces);
        }

        public static string ToTechToolString(this double doubleValue)
        {
            try
            {
                // Exact zero, negative zero included, is written as "0".
                if (doubleValue.Equals(0))
                {
                    return "0";
                }

                // Rounds half away from zero and prints with the invariant culture, so 1234.5678
                // gives "1234.57" with no thousands separator.
                return Convert.ToString(Math.Round(doubleValue, DoubleDecimalPlaces, MidpointRounding.AwayFromZero), CultureInfo.InvariantCulture);
            }
            catch
            {
                // This fallback rounds half to even instead.
                return Math.Round(doubleValue, DoubleDecimalPlaces).ToString(CultureInfo.InvariantCulture);
            }
        }

        public static class Conversion
        {
            /// <summary>
            ///Converts a value from one unit to another.
            /// </summary>
            /// <param name="fromValue">Value</param>
            /// <param name="fromUnit">Unit of the value given</param>
            /// <param name="toUnit">Return value's unit</param>
            /// <returns></returns>
            public static double ConvertTime(double fromValue, string fromUnit, string toUnit)
            {
                // Units must be exactly "h", "min" or "s", case-sensitive. For example, 90 from
                // "min" to "h" returns 1.5, and 2 from "h" to "s" returns 7200. Any other unit,
                // null included, falls through to the ArgumentException.
                switch (fromUnit)
                {
                    case "h":
                        switch (toUnit)
                        {
                            case "h":
                                return fromValue;
                            case "min":
                                return fromValue * 60;
                            case "s":
                                return fromValue * 60 * 60;
                        }

                        break;
                    case "min":
                        switch (toUnit)
                        {
                            case "h":
                                return fromValue / 60;
                            case "min":
                                return fromValue;
                            case "s":
                                return fromValue * 60;
                        }

                        break;
                    case "s":
                        switch (toUnit)
                        {
                            case "h":
                                return fromValue / 60 / 60;
                            case "min":
                                return fromValue / 60;
                            case "s":
                                return fromValue;
                        }

                        break;
                }

                throw new ArgumentException("Unsupported time unit conversion.");
            }
        }
    }
}
