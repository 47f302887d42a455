/*
 * Sign-in request carrying a username, a password, an integer Hash and the RememeberMe and
 * ResetToken flags.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class AuthenticationModel
    {
        public int Hash { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool RememeberMe { get; set; }

        public bool ResetToken { get; set; }
    }
}
