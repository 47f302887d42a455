/*
 * Result of an authentication attempt, with a status, an account id, a token and the user's full
 * name.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class AuthenticationResultModel
    {
        public AuthenticateResultStatus Status { get; set; }

        public long AccountId { get; set; }

        public string AuthToken { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// Derived from Status alone; it is true only when Status equals
        /// AuthenticateResultStatus.Success.
        /// </summary>
        public bool Success
        {
            get { return Status == AuthenticateResultStatus.Success; }
        }
    }
}
