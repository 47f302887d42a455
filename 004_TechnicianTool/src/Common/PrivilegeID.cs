using TechnicianTool.Mobile.Api.Common.Constants;

namespace TechnicianTool.Common
{
    /// <summary>
    /// The permissions the asset menu asks IDataService.IsAuthorised about, by their Mobile API ids.
    /// </summary>
    public enum PrivilegeID : long
    {
        EditAssetPhoto = Permissions.CAN_UPDATE_ASSETS,
        AllowMobileSettingUpdatesFromToolBox = Permissions.CAN_UPDATE_MOBILE_DEVICE_SETTINGS
    }
}
