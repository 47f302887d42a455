/*
 * Sign-out request naming the server base URL and the session key to end.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.SalesForce
{
    /// <summary>
    ///     Logout Request
    /// </summary>
    public class SalesForceLogoutRequest
    {
        public SalesForceLogoutRequest()
        {
        }

        public string ServerBaseUrl { get; set; }
        public string SessionKey { get; set; }
        /// <summary>
        /// Defaults to true, as on the login request.
        /// </summary>
        public bool IsSoapRequest { get; set; } = true;
    }
}
