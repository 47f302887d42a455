namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Contains exception message constants which are thrown by the api
    /// </summary>
    public static class ExceptionMessages
    {
        /// <summary>
        /// The unauthenticated
        /// </summary>
        public static readonly string UNAUTHENTICATED = "account not resolved";

        /// <summary>
        /// The unauthorized
        /// </summary>
        public static readonly string UNAUTHORIZED = "unauthorizedaccessexception";
    }
}
