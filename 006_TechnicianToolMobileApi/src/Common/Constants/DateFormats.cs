namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Defines the standard date format used in Prirator. e.g. server communication
    /// </summary>
    public static class DateFormats
    {
        /// <summary>
        /// The iso date format with offset
        /// </summary>
        public const string ISO_DATE_FORMAT_WITH_OFFSET = "yyyy-MM-ddTHH:mm:sszzz";
        
        /// <summary>
        /// The iso date format
        /// </summary>
        public const string ISO_DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// The iso date only format
        /// </summary>
        public const string ISO_DATE_ONLY_FORMAT = "yyyy-MM-dd";

    }
}
