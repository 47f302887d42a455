/*
 * None, 0, is the default. TalsaTix4000 is 3 here, not 0 as in the Bluetooth DeviceType enum.
 */
namespace TechnicianTool.Common.Enums
{
    public enum TalsaTixDeviceType
    {
        None, // No connection
        FM,
        TalsaTix2000,
        TalsaTix4000,
        TalsaTix6000,
    }
}
