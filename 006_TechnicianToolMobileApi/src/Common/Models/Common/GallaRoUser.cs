/*
 * User wrapper whose constructor assigns a fresh UserProfile, so Profile starts non-null.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    public class GallaRoUser
    {
        public GallaRoUser()
        {
            var userProfile = new UserProfile();
            Profile = userProfile;
        }

        public UserProfile Profile { get; set; }
    }
}
