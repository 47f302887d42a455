/*
 * Holds shared UI enums for device form factor, platform, inventory list cell kinds and the screen
 * a navigation started from. PlatformTypeEnum starts at 1, so its default value, 0, matches none
 * of its members.
 */
namespace TechnicianTool.Common
{
    public enum DeviceTypeEnum : int
    {
        Phone,
        Tablet,
        Pad,
    }

    public enum PlatformTypeEnum
    {
        iOS = 1,
        Android = 2,
        Phone = 3,
        Store = 4
    }

    public enum InventoryItemCellType
    {
        Header,
        SubHeader,
        DataItem,
        AddItem,
        Separator,
        ListItem,
        Spacer,
    }

    public enum NavigationFrom
    {
        NavMenu,
        AllFavourites,
        FavouriteAssets,
        FavouriteDrivers,
        FavouriteAssetDetail,
        FavouriteDriverDetail,
        Trip,
        SubTrip,
        Events,
        Notifications,
        Selections,
    }
}
