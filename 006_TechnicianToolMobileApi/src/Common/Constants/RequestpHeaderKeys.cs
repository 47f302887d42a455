namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Contains key values for api request header
    /// </summary>
    public static class RequestpHeaderKeys
    {
        /// <summary>
        /// The prirator authentication token key
        /// </summary>
        public const string PriratorAuthTokenKey = "x-auth";

        /// <summary>
        /// The account unique key
        /// </summary>
        public const string AccountIdKey = "x-accountid";
    }
}
