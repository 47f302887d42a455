/*
 * Holds a user's permissions as PermissionModel entries keyed by a long id.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Common
{
    using System.Collections.Generic;

    using TechnicianTool.Mobile.Api.Common.Models.Fleet;

    public class UserProfileModel
    {
        public Dictionary<long, PermissionModel> Permissions { get; set; }
    }
}
