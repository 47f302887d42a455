/*
 * Holds toast placement and style enums, and device-type string constants whose values are the
 * same as their own names.
 */
namespace TechnicianTool.Common
{
    public enum ToastGravity
    {
        Top,
        Bottom,
        Center
    }

    public enum ToastType
    {
        Message,
        Error,
        Warning
    }

    public static class DeviceType
    {
        public const string TalsaTix4000 = "TalsaTix4000";
        public const string TalsaTix6000 = "TalsaTix6000";
    }
}
