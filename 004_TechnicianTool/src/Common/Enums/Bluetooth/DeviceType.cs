namespace TechnicianTool.Common.Enums.Bluetooth
{
    /// <summary>
    /// Same names as the TechnicianTool.Common.DeviceType string constants. TalsaTix4000 is 0.
    /// </summary>
    public enum DeviceType
    {
        TalsaTix4000,
        TalsaTix6000
    }
}
