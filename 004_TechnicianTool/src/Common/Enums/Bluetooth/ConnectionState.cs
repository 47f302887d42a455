/*
 * Lists Bluetooth link states, then adapter power states. Disconnected comes first, so it is the
 * default.
 */
namespace TechnicianTool.Common.Enums.Bluetooth
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,

        Off,
        TurningOn,
        On,
        TurningOff,
        Initial,
        CharacteristicsFound

    }
}
