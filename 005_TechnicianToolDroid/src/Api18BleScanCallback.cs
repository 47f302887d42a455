/*
 * Receives scan callbacks from the pre-Lollipop BluetoothAdapter LE scan API; the device list view
 * creates it and passes it to StartLeScan and StopLeScan.
 */
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.OS;
using Java.Lang;
using TechnicianTool.Droid.Classes.Bluetooth;

namespace TechnicianTool.Droid
{
	public class Api18BleScanCallback : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
	{
		object _activity;
		public Api18BleScanCallback(object activity)
		{

			_activity = activity;
		}
		public void OnLeScan(BluetoothDevice bleDevice, int rssi, byte[] scanRecord)
		{
			var advertisedData = scanRecord.ToString();
		}
	}
}
