/*
 * Extension helpers that format DateTimeOffset and DateTime values as ISO-style text and build a
 * ZonedDateTime from a DateTimeOffset.
 */
namespace TechnicianTool.Mobile.Api.Common.Extensions
{
    using System;
    using TechnicianTool.Mobile.Api.Common.Models.Common;

    internal static class ZonedDateTimeExtension
    {
        internal static ZonedDateTime ToZoneDateTime(this DateTimeOffset value)
        {
            // IsoDateTimeString keeps the value's own offset, while UtcIsoDateTimeString is the
            // UTC time written without an offset. The short code is left empty.
            return new ZonedDateTime
            {
                IsoDateTimeString = value.ToIsoString(),
                TimeZoneShortCode = string.Empty,
                UtcIsoDateTimeString = value.UtcDateTime.ToIsoString()
            };
        }


        internal static string ToIsoString(this DateTimeOffset value, bool includeOffset = true)
        {
            // The zzz specifier appends the offset as +hh:mm; passing false drops it, leaving
            // local wall-clock time only.
            if (includeOffset)
            {
                return value.ToString("yyyy-MM-ddTHH:mm:sszzz");
            }

            return value.ToString("yyyy-MM-ddTHH:mm:ss");
        }

        internal static string ToIsoString(this DateTime value)
        {
            return value.ToString("yyyy-MM-ddTHH:mm:ss");
        }
    }
}
