/*
 * Lists the outcomes a permission request can report, including sending the user to settings.
 */
namespace TechnicianTool.Common.Enums
{
    public enum PermissionResponse
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown,
        TakenToSettings
    }
}
