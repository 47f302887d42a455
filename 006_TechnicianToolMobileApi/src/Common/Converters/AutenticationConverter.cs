using TechnicianTool.Mobile.Api.Common.Models.Fleet;

namespace TechnicianTool.Mobile.Api.Common.Converters
{
    /// <summary>
    /// Methods on <see cref="AuthenticationModel"/>
    /// </summary>
    public static class AutenticationConverter
    {
        /// <summary>
        /// Generates a User Auth Hash using the Username and Password
        /// </summary>
        public static int ToUserAuthHash(this AuthenticationModel model)
        {
            // Username and password are joined into one string before hashing; a null part counts
            // as empty in the join.
            return (model.Username + model.Password).GetHashCode();
        }
    }
}
