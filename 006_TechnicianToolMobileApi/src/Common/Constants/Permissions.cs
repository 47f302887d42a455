using System.Collections.Generic;

namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Contains constants for the feature permissions
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// The can login techtool mobile
        /// </summary>
        public const long CAN_LOGIN_TECHTOOL_MOBILE = 100001007L;

        #region assets permissions

        /// <summary>
        /// The can access assets
        /// </summary>
        public const long CAN_ACCESS_ASSETS = 400000011L;

        /// <summary>
        /// The can update assets
        /// </summary>
        public const long CAN_UPDATE_ASSETS = 400000014L;

        /// <summary>
        /// The can update assets data
        /// </summary>
        public const long CAN_UPDATE_ASSETS_DATA = 400000015L;

        #endregion

        #region org_sub_groups permissions

        /// <summary>
        /// The can access org sub groups
        /// </summary>
        public const long CAN_ACCESS_ORG_SUB_GROUPS = 300001000L;

        /// <summary>
        /// The can access org sub groups data
        /// </summary>
        public const long CAN_ACCESS_ORG_SUB_GROUPS_DATA = 300001021L;

        /// <summary>
        /// The can update org sub groups
        /// </summary>
        public const long CAN_UPDATE_ORG_SUB_GROUPS = 300001001L;

        #endregion

        #region asset_level_configs permissions

        /// <summary>
        /// The can compile asset level configs
        /// </summary>
        public const long CAN_COMPILE_ASSET_LEVEL_CONFIGS = 520000003L;

        /// <summary>
        /// The can upload asset level configs
        /// </summary>
        public const long CAN_UPLOAD_ASSET_LEVEL_CONFIGS = 520000004L;

        #endregion

        #region config_groups permissions

        /// <summary>
        /// The can access config groups
        /// </summary>
        public const long CAN_ACCESS_CONFIG_GROUPS = 500000005L;

        /// <summary>
        /// The can update config groups
        /// </summary>
        public const long CAN_UPDATE_CONFIG_GROUPS = 500000025L;

        #endregion

        #region mobile devices settings

        /// <summary>
        /// The can access mobile device settings
        /// </summary>
        public const long CAN_ACCESS_MOBILE_DEVICE_SETTINGS = 520000010L;

        /// <summary>
        /// The can update mobile device settings
        /// </summary>
        public const long CAN_UPDATE_MOBILE_DEVICE_SETTINGS = 520000011L;

        /// <summary>
        /// The can update mobile device apn details
        /// </summary>
        public const long CAN_UPDATE_MOBILE_DEVICE_APN_DETAILS = 500000222L;

        #endregion

        #region trips permissions

        /// <summary>
        /// The can access trip timeline
        /// </summary>
        public const long CAN_ACCESS_TRIP_TIMELINE = 1000000010L;

        #endregion

        #region Utils

        /// <summary>
        /// Gets the Foxtrot roles that Mobile should be logging in with.
        /// </summary>
        /// <value>
        /// The technician roles.
        /// </value>
        public static HashSet<long> TechnicianRoles => new HashSet<long> { (long)PermissionRolesFoxtrot.Can_Access_All_Assets, (long)PermissionRolesFoxtrot.Can_Access_Same_Root_Group_As_Assigned_Org_Group,
            (long)PermissionRolesFoxtrot.Can_Access_Only_Assigned_Assets,
            (long)PermissionRolesFoxtrot.Can_Access_Child_OrgGroup_And_Assets_Of_Assigned_OrgGroup,
            (long)PermissionRolesFoxtrot.Can_Access_Assets_Equal_Or_Above_Assigned_Org_Group};

        /// <summary>
        /// Gets the technician tool permissions.
        /// </summary>
        /// <value>
        /// The technician tool permissions.
        /// </value>
        public static List<long> TechnicianToolPermissions => new List<long>
        {
            CAN_LOGIN_TECHTOOL_MOBILE, CAN_ACCESS_ASSETS, CAN_UPDATE_ASSETS, CAN_UPDATE_ASSETS_DATA, CAN_ACCESS_ORG_SUB_GROUPS,
            CAN_ACCESS_ORG_SUB_GROUPS_DATA, CAN_UPDATE_ORG_SUB_GROUPS, CAN_COMPILE_ASSET_LEVEL_CONFIGS,
            CAN_UPLOAD_ASSET_LEVEL_CONFIGS, CAN_ACCESS_CONFIG_GROUPS, CAN_UPDATE_CONFIG_GROUPS, CAN_ACCESS_MOBILE_DEVICE_SETTINGS,
            CAN_UPDATE_MOBILE_DEVICE_SETTINGS, CAN_UPDATE_MOBILE_DEVICE_APN_DETAILS
        };

        /// <summary>
        /// Gets the technician can update permissions.
        /// </summary>
        /// <value>
        /// The technician can update permissions.
        /// </value>
        public static List<long> TechnicianCanUpdatePermissions => new List<long>
        {
            CAN_UPDATE_ASSETS, CAN_UPDATE_ORG_SUB_GROUPS, CAN_UPLOAD_ASSET_LEVEL_CONFIGS, CAN_UPDATE_CONFIG_GROUPS,
            CAN_UPDATE_MOBILE_DEVICE_SETTINGS, CAN_UPDATE_MOBILE_DEVICE_APN_DETAILS
        };

        #endregion
    }
}
