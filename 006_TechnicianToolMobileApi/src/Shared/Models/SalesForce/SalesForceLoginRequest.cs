/*
 * Sign-in request holding the server base URL, user credentials, client id and secret, and
 * organisation id.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.SalesForce
{
    public class SalesForceLoginRequest
    {
        public SalesForceLoginRequest()
        {
        }

        public string ServerBaseUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public string OrganisationId { get; set; }

        /// <summary>
        /// Defaults to true, so a caller must set it to false to choose the other request form.
        /// </summary>
        public bool IsSoapRequest { get; set; } = true;
    }
}
