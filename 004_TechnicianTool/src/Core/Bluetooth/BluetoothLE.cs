/*
 * Holds one static, settable reference to the Bluetooth LE manager, shared across the process.
 */
using TechnicianTool.Core.Bluetooth.Interfaces;

namespace TechnicianTool.Core.Bluetooth
{
    public static class BluetoothLE
    {
        public static IBluetoothLEManager ServiceConnection;
    }
}
