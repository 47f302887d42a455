namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// JsonContentType is the same text HttpApiClientBase writes literally for its Accept header
    /// and request body.
    /// </summary>
    public static class ContentType
    {
        /// <summary>
        /// The json content type
        /// </summary>
        public const string JsonContentType = "application/json";

        /// <summary>
        /// The text content type
        /// </summary>
        public const string TextContentType = "text";
    }
}
