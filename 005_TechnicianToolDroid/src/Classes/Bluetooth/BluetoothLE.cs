/*
 * Holds one static Bluetooth LE service connection that all callers share; it is null until
 * assigned.
 */
namespace TechnicianTool.Droid.Classes.Bluetooth
{
    public static class BluetoothLE
    {
        public static  BluetoothLEServiceConnection ServiceConnection;
    }
}
