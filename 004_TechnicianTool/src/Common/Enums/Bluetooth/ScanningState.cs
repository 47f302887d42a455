/*
 * Tracks the state of a Bluetooth scan: not yet started, running, or stopped.
 */
namespace TechnicianTool.Common.Enums.Bluetooth
{
    public enum ScanningState
    {
        Initial,
        Scanning,
        Stopped
    }
}
