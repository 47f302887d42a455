/*
 * Formats durations, dates and rounded numbers for display, and converts values between hours,
 * minutes and seconds. With no access modifier the class is internal, so its extension methods are
 * visible only inside this assembly. The duration helpers fall back to "00:00:00" for null or
 * zero. The date helpers all format with DateTimeFormat, counting elapsed seconds back from the
 * current local time. The number helpers round to one decimal place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TechnicianTool.Mobile.Api.Shared.Common
{
    static class HelperUtils
    {
        #region Public Fields
        /// <summary>
        /// In a custom pattern, "/" and ":" stand for the current culture's date and time
        /// separators, so the output changes with the device culture.
        /// </summary>
        public const string DateTimeFormat = "dd/MM/yyyy HH:mm:ss";
        /// <summary>
        /// This constant is named DateTime, which hides System.DateTime inside the class; that is
        /// why the methods below spell out System.DateTime.
        /// </summary>
        public const string DateTime = "dd/MM/yyyy";
        /// <summary>
        /// TimeSpan custom patterns need literal colons escaped, hence the backslashes.
        /// </summary>
        public const string TimeFormat = @"hh\:mm\:ss";
        #endregion

        #region Private Constants

        /// <summary>
        /// Both number helpers use this value, so changing it alters parsing and formatting
        /// together.
        /// </summary>
        private const int DoubleDecimalPlaces = 1; 

        #endregion

        #region MergeList
        /// <summary>
        /// A null mainList becomes empty. With a non-empty otherList, Union builds a new list and
        /// drops duplicates by default equality, including duplicates already in mainList: [1,1,2]
        /// and [2,3] give [1,2,3]. Otherwise mainList itself is returned unchanged, duplicates
        /// included, and the caller keeps sharing that instance.
        /// </summary>
        internal static IList<T> MergeLists<T>(IList<T> mainList, IList<T> otherList)
        {
            if (mainList == null)
                mainList = new List<T>();

            if (otherList != null && otherList.Count > 0)
                return mainList.Union(otherList).ToList();
            else
                return mainList;
        } 
        #endregion

        #region Extension Methods

        #region Time

        #region TimeSpan
        public static String ToTimeString(this TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
                return "00:00:00";
            else
                return ToTimeString(timeSpan.Value);
        }

        /// <summary>
        /// TimeSpan.ToString uses the constant format: 90 seconds gives "00:01:30", a day and two
        /// hours gives "1.02:00:00", and a negative span begins with "-".
        /// </summary>
        public static String ToTimeString(this TimeSpan timeSpan)
        {
            if (timeSpan == new TimeSpan(0,0,0))
                return "00:00:00";
            else
                return timeSpan.ToString();
        }
        #endregion

        #region Seconds
        public static String ToTimeString(this uint? seconds)
        {
            if (!seconds.HasValue)
                return "00:00:00";
            else
                return ToTimeString(seconds.Value);
        }

        /// <summary>
        /// The seconds are cast to int for the TimeSpan constructor, which carries them into
        /// minutes and hours: 3725 gives "01:02:05".
        /// </summary>
        public static String ToTimeString(this uint seconds)
        {
            if (seconds == 0)
                return "00:00:00";
            else
            {
                TimeSpan t = new TimeSpan(0,0,(int)seconds);
                return t.ToString();
            }
        }

        /// <summary>
        /// Counts back from the current time. An argument of 0 returns the current local time; 3600
        /// is turned into a one-hour span, negated, and passed to the TimeSpan overload, giving the
        /// time one hour ago.
        /// </summary>
        public static String ToDateTimeString(this uint seconds)
        {
            var ts =new TimeSpan();
            if (seconds == 0)
                return System.DateTime.Now.ToString(DateTimeFormat);
            else
            {
                ts = new TimeSpan(0,0, (int)seconds);
                ts = -(ts);
                return ToDateTimeString(ts);
               
            }
        }

        public static String ToDateTimeString(this TimeSpan time)
        {
            // Reads DateTime.Now on every call, so the result is local time and two calls a moment
            // apart can differ.
            System.DateTime d = System.DateTime.Now;
            d = d.Add(time);
            return d.ToString(DateTimeFormat);
        }

        public static String ToDateTimeString(this System.DateTime date)
        {
            return date.ToString(DateTimeFormat);
        }

        #endregion

        #region Unix Time

        public static System.DateTime UnixTimeToDateTime(this double unixTimeStamp)
        {
            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            // AddSeconds takes a double, so fractional seconds carry over; ToLocalTime then shifts
            // the UTC value into the device's zone, so 86400 gives one day past the epoch, shown
            // in local time.
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dtDateTime;
        }

        public static String UnixTimeToDateTimeString(this double unixTimeStamp)
        {
            return UnixTimeToDateTime(unixTimeStamp).ToString(DateTimeFormat);
        }
        #endregion

        #endregion

        public static double ToTechToolDouble(this string doubleString)
        {
            // Blank text and the literal "0" return 0 without any parsing.
            if (String.IsNullOrWhiteSpace(doubleString) || doubleString.Equals("0"))
                return 0;

            double val;
            // The result of TryParse is ignored: on failure val stays 0, so unparseable text also
            // returns 0. Parsing uses the current culture while ToTechToolString writes invariant
            // text, so a round trip works only when the decimal separators agree.
            double.TryParse(doubleString, out val);
            // Math.Round defaults to rounding half to even at one decimal: 2.25 becomes 2.2 and
            // 2.26 becomes 2.3.
            return Math.Round(val, DoubleDecimalPlaces);
        }

        public static string ToTechToolString(this double doubleValue)
        {
            try
            {
                if (doubleValue.Equals(0))
                    return "0";

                // The invariant culture writes "." as the decimal point, so 3.14159 becomes "3.1"
                // on every device.
                return Convert.ToString(Math.Round(doubleValue,DoubleDecimalPlaces),CultureInfo.InvariantCulture);
            }
            catch
            {
                // The fallback applies the same rounding and invariant formatting through
                // double.ToString.
                return Math.Round(doubleValue, DoubleDecimalPlaces).ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Unit Conversion
        public static class Conversion
        {
            /// <summary>
            /// Units are matched by exact, case-sensitive text against the Constants.Unit symbols:
            /// 90 from "min" to "h" gives 1.5, and 2 from "h" to "s" gives 7200.
            /// </summary>
            public static double ConvertTime(double fromValue, string fromUnit, string toUnit)
            {
                if (fromUnit == Constants.Unit.Hours)
                {
                    if (toUnit == Constants.Unit.Hours)
                    {
                        return fromValue;
                    }
                    else if (toUnit == Constants.Unit.Minutes)
                    {
                        return fromValue * 60;
                    }
                    else if (toUnit == Constants.Unit.Seconds)
                    {
                        return fromValue * 60 * 60;
                    }
                }
                else if (fromUnit == Constants.Unit.Minutes)
                {
                    if (toUnit == Constants.Unit.Hours)
                    {
                        return fromValue / 60;
                    }
                    else if (toUnit == Constants.Unit.Minutes)
                    {
                        return fromValue;
                    }
                    else if (toUnit == Constants.Unit.Seconds)
                    {
                        return fromValue * 60;
                    }
                }
                else if (fromUnit == Constants.Unit.Seconds)
                {
                    if (toUnit == Constants.Unit.Hours)
                    {
                        return fromValue / 60 / 60;
                    }
                    else if (toUnit == Constants.Unit.Minutes)
                    {
                        return fromValue / 60;
                    }
                    else if (toUnit == Constants.Unit.Seconds)
                    {
                        return fromValue;
                    }
                }
                // Reached when either unit is not "h", "min" or "s", null included, so callers
                // must expect this exception for any other unit.
                throw new NotImplementedException();
            }
        } 
        #endregion
    }
}
