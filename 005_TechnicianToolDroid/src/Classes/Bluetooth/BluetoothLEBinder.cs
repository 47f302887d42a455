/*
 * An Android Binder subclass that only carries a BluetoothLEService reference, which is set at
 * construction and can be replaced later.
 */
using Android.OS;

namespace TechnicianTool.Droid.Classes.Bluetooth
{
    public class BluetoothLEBinder: Binder
    {
        public BluetoothLEService Service { get; set; }

        public BluetoothLEBinder(BluetoothLEService service)
        {
            Service = service;
        }
    }
}
