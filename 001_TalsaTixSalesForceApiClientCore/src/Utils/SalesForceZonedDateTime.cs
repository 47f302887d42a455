/*
 * Converts Salesforce date and time values into a SalesForceZonedDateTime holding a local ISO
 * string, an offset-free UTC ISO string and an empty time zone code. It also adds small string
 * helpers for lenient number parsing and case-insensitive comparison. Dates arrive in three
 * shapes: DateTime values, which are treated as UTC; a yyyy-MM-dd date with an HH:mm time; and the
 * long text dates read by GetSalesForceDate. Parse failures do not throw to the caller; depending
 * on the method they come back as null, an empty object or zero.
 */
using System;
using System.Globalization;
using System.Linq;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    /// <summary>
    /// A salesforce zoned date time class
    /// </summary>
  public  class SalesForceZonedDateTime
    {
        /// <summary>
        /// Gets or sets the isodate time string.
        /// </summary>
        /// <value>The isodate time string.</value>
        public string IsoDateTimeString { get; set; }

        /// <summary>
        /// The conversions below set this to an empty string, or leave it null for a null input.
        /// </summary>
        public string TimeZoneShortCode { get; set; }

        /// <summary>
        /// The same instant as IsoDateTimeString expressed in UTC, written without an offset.
        /// </summary>
        public string UtcIsoDateTimeString { get; set; }
    }

    /// <summary>
    /// Extension methods that build SalesForceZonedDateTime values and read or compare Salesforce
    /// string fields.
    /// </summary>
    public static class SalesForceZonedDateTimeExtension
    {
        /// <summary>
        /// Converts to zoneddatetime.
        /// </summary>
        /// <returns>The to zoneddatetime.</returns>
        /// <param name="value">Value.</param>
        public static SalesForceZonedDateTime ToZonedDateTime(this DateTimeOffset value)
        {
            // With an offset of +02:00, the UTC string shows a clock time two hours earlier than
            // the local string and has no offset suffix.
            return new SalesForceZonedDateTime() { IsoDateTimeString = value.ToIsoString(), TimeZoneShortCode = "", UtcIsoDateTimeString = value.UtcDateTime.ToIsoString() };
        }

        /// <summary>
        /// SpecifyKind relabels the value as UTC without shifting it. A local or unspecified time
        /// keeps its clock reading and gets offset +00:00, so both strings then show the same time.
        /// </summary>
        public static SalesForceZonedDateTime ToZonedDateTime(this DateTime dateTime)
        {
            return ToZonedDateTime((DateTimeOffset)DateTime.SpecifyKind(dateTime, DateTimeKind.Utc));
        }

        /// <summary>
        /// A null input yields an object whose three properties are all null rather than an
        /// exception.
        /// </summary>
        public static SalesForceZonedDateTime ToZonedDateTime(this DateTime? dateTime)
        {
            if (!dateTime.HasValue)
                return new SalesForceZonedDateTime();
            return ToZonedDateTime(dateTime.Value);
        }

        /// <summary>
        /// Converts to isodatetime string.
        /// </summary>
        /// <returns>The to isodatetime string.</returns>
        /// <param name="value">Value.</param>
        public static string ToIsoString(this DateTimeOffset value, bool includeOffset = true)
        {
            // Seconds precision only; fractional seconds are dropped. With includeOffset, the zzz
            // part adds the offset as +hh:mm.
            if (includeOffset)
                return value.ToString("yyyy-MM-ddTHH:mm:sszzz");

            return value.ToString("yyyy-MM-ddTHH:mm:ss");
        }

        /// <summary>
        /// Writes no offset, whatever the DateTime's Kind is.
        /// </summary>
        public static string ToIsoString(this DateTime value)
        {
            return value.ToString("yyyy-MM-ddTHH:mm:ss");
        }

        /// <summary>
        /// Returns 0 for null, blank, non-numeric, decimal or out-of-range text, because TryParse
        /// leaves its out value at 0 when it fails. For example, 12.5 gives 0 here, unlike ToInt.
        /// </summary>
        public static long ToLong(this string longString)
        {
            try
            {
                Int64 salesForceValue;
                Int64.TryParse(longString, out salesForceValue);
                return salesForceValue;
            }
            catch (Exception)
            {
                try
                {
                    long.TryParse(longString, out var value);
                    return value;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public static int ToInt(this string intString)
        {
            try
            {
                // Going through double lets decimal text parse: 12.5 becomes 12 and 13.5 becomes
                // 14, because Convert.ToInt32 rounds halves to the even number. Null text gives 0.
                // Values beyond the int range throw and fall through to the TryParse attempt,
                // which also fails and returns 0.
                return Convert.ToInt32(Convert.ToDouble(intString, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                
            }
            catch (Exception)
            {
                try
                {
                    Int32.TryParse(intString, out var salesForceValue);
                    return salesForceValue;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Blank input is false even when compareWith is also blank; otherwise this is a
        /// current-culture, case-insensitive match.
        /// </summary>
        public static bool IsNotNullAndIsEqualTo(this string inputString, string compareWith)
        {
            return !string.IsNullOrWhiteSpace(inputString) &&
                   string.Equals(inputString, compareWith, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Unlike IsNotNullAndIsEqualTo, two nulls compare equal here.
        /// </summary>
        public static bool IsEqualTo(this string inputString, string compareWith)
        {
            return string.Equals(inputString, compareWith,
                StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns false when either string is blank, so an empty search text never matches. Both
        /// sides are lowercased before the substring check.
        /// </summary>
        public static bool ContainsIgnoreCase(this string inputString, string isContainedString)
        {
            if (string.IsNullOrWhiteSpace(inputString) || string.IsNullOrWhiteSpace(isContainedString))
                return false;
            return inputString.ToLower().Contains(isContainedString.ToLower());
        }


        /// <summary>
        /// Parses the salesforce date time and returns sf date zone time object.
        /// </summary>
        /// <returns>The to SF date time zone.</returns>
        /// <param name="date">Date.</param>
        /// <param name="time">Time.</param>
        public static SalesForceZonedDateTime ToZonedDateTime(this string date, string time)
        {
            try
            {
                // A blank date returns null, while a date that fails to parse returns an empty
                // object, so missing input and bad input give different results.
                if (string.IsNullOrWhiteSpace(date))
                    return null;
                // The combined date and time built below is parsed; a date such as
                // "2024-03-05 00:00:00-0930" becomes "2024-03-05 0930", which does not match the format.
                string originalDate = date;
                if (!string.IsNullOrWhiteSpace(time))
                {
                    // The joined text must fit yyyy-MM-dd HH:mm, so time has to be HH:mm. When
                    // time is blank, date must already contain an HH:mm part to parse.
                    date = $@"{date} {time}";
                }
                var result =
                    DateTime.ParseExact(date.Replace(" 00:00:00-", " ").Trim(), "yyyy-MM-dd HH:mm",
                        CultureInfo.InvariantCulture);
                // ParseExact gives an unspecified-kind DateTime, which the DateTime overload
                // treats as UTC.
                return result.ToZonedDateTime();
            }
            catch (ArgumentNullException)
            {
            }
            catch (FormatException){
                
            }
            return new SalesForceZonedDateTime();
        }

        /// <summary>
        /// Combines a long-form date with an optional time into one DateTime to the minute. No date
        /// gives null even when a time is present. A missing or unreadable time gives the date at
        /// midnight, and seconds from the time are dropped.
        /// </summary>
        internal static DateTime? GetSalesForceDate(string dateString, string timeString)
        {
            var fitmentDate = GetFitmentDate(dateString);
            if(!fitmentDate.HasValue)
                return null;
            var fitmentTime = GetFitmentTime(timeString);
            if (!fitmentTime.HasValue)
                return fitmentDate;
            return new DateTime(fitmentDate.Value.Year, fitmentDate.Value.Month, fitmentDate.Value.Day,
                fitmentTime.Value.Hour, fitmentTime.Value.Minute, 0);
        }

        private static DateTime? GetFitmentDate(string dateString)
        {
            if (string.IsNullOrWhiteSpace(dateString))
                return null;
            // Expects text such as "Tue Mar 05 2024 00:00:00 GMT+0000", which becomes "Tue Mar 05
            // 2024"; plain "Tue Mar 05 2024" also parses.
            var trimmedDateString = dateString.Split(new[] { " 00:00:00 GMT" }, StringSplitOptions.None)[0].Trim();
            try
            {
                // Any other shape, such as an ISO date, returns null.
                return DateTime.ParseExact(trimmedDateString, "ddd MMM dd yyyy", CultureInfo.InvariantCulture);
            }
            catch (ArgumentNullException)
            {
                return null;
            }
            catch (FormatException){
                return null;
            }

        }

        private static DateTime? GetFitmentTime(string timeString)
        {
            if (string.IsNullOrWhiteSpace(timeString))
                return null;

            DateTime time;
            // What if timeString contains a proper DateTime?
            if (DateTime.TryParse(timeString, out time))
                return time;

            try
            {                
                // When TryParse fails, four digits are read as HHmm, so 0930 gives 09:30.
                return DateTime.ParseExact(timeString, "HHmm", CultureInfo.InvariantCulture);
            }
            catch (ArgumentNullException)
            {
                return null;
            }
            catch (FormatException){

                return null;
            }                

        }
    }
}
