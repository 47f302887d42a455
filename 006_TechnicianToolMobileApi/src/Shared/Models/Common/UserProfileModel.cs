/*
 * Holds the logged-in user's type and that user's permissions, keyed by a long id.
 */
using System.Collections.Generic;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Mobile.Api.Shared.Models.Common
{
    public class UserProfileModel
    {
        public UserType LoggedInUser { get; set; }
        public Dictionary<long, PermissionModel> Permissions { get; set; }
    }
}
