/*
 * Shared format strings and fixed values for the client, grouped in nested static classes.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class Constants
    {
        internal static class DateFormats
        {
            /// <summary>
            /// zzz writes the UTC offset with a colon, such as +02:00.
            /// </summary>
            public const string IsoDateFormatWithOffset = "yyyy-MM-ddTHH:mm:sszzz";
            public const string IsoDateFormat = "yyyy-MM-ddTHH:mm:ss";
            public const string IsoDateOnlyFormat = "yyyy-MM-dd";
        }

        internal static class SalesForce
        {
            public const string ApiVersion = "v43.0";

            public const string UserAgent = "TalsaTix.SalesForce.Api.Client";

            /// <summary>
            /// "s" is the standard .NET sortable pattern, which yields the same shape as
            /// IsoDateFormat.
            /// </summary>
            public const string DateFormat = "s";
        }
    }
}
