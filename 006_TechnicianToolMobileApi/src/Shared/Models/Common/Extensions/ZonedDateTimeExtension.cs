/*
 * Formats DateTimeOffset and DateTime values as ISO-style strings with the invariant culture and
 * wraps them in a ZonedDateTime for API calls.
 */
using System.Globalization;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common.Extensions
{
    internal static class ZonedDateTimeExtension
    {
        /// <summary>
        /// Returns a Date Time with ISO strings to be used for Api Calls
        /// </summary>
        internal static ZonedDateTime ToZoneDateTime(this System.DateTimeOffset value)
        {
            ZonedDateTime zDateTime = new ZonedDateTime();
            zDateTime.IsoDateTimeString = value.ToIsoString();
            zDateTime.TimeZoneShortCode = "";
            // The UTC string goes through the DateTime overload, so it carries no offset: a value
            // at 10:00:00 with offset +02:00 gives ...T10:00:00+02:00 locally and ...T08:00:00 in
            // UTC.
            zDateTime.UtcIsoDateTimeString = value.UtcDateTime.ToIsoString();

            return zDateTime;
        }

        internal static string ToIsoString(this System.DateTimeOffset value, bool includeOffset = true)
        {
            // zzz appends the offset, for example +02:00; with includeOffset false the output
            // matches the DateTime overload.
            if (includeOffset)
                return value.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
            else
                return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Never includes an offset or zone, whatever the value's Kind.
        /// </summary>
        internal static string ToIsoString(this System.DateTime value)
        {
            return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        
    }
}
