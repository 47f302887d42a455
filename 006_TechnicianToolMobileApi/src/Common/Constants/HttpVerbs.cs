namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// ToHttpMethod switches on these exact uppercase strings; any other text, including lowercase,
    /// throws.
    /// </summary>
    public static class HttpVerbs
    {
        /// <summary>
        /// The get
        /// </summary>
        public const string GET = "GET";

        /// <summary>
        /// The post
        /// </summary>
        public const string POST = "POST";

        /// <summary>
        /// The delete
        /// </summary>
        public const string DELETE = "DELETE";

        /// <summary>
        /// The put
        /// </summary>
        public const string PUT = "PUT";
    }
}
