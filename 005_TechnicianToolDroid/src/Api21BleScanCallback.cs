/*
 * Handles BLE scan results on Lollipop and later for the device list fragment. Each advertisement
 * that carries one of three known service-data UUIDs is decoded into an IMEI string, added to the
 * fragment's list once, and compared with the view model's target IMEI. A match stops scanning,
 * stores the device address and flags the view model to connect, and after that later results are
 * ignored. All list and view model updates run inside a RunOnUiThread callback.
 */
using System;
using System.Net;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Nio;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using TechnicianTool.Common;
using TechnicianTool.Core;
using TechnicianTool.Droid.Classes.Bluetooth;

namespace TechnicianTool.Droid
{
	public class Api21BleScanCallback : ScanCallback
	{
		BluetoothDeviceListView _activity;
		public Api21BleScanCallback(BluetoothDeviceListView activity)
		{
			_activity = activity;
		}

		public override void OnScanFailed([GeneratedEnum] ScanFailure errorCode)
		{
			base.OnScanFailed(errorCode);
		}

		public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
		{
			base.OnScanResult(callbackType, result);
			// Results are dropped when the fragment has no activity, or once a target device has
			// been found and MustConnectToIMEI is set.
			if (_activity.Activity != null && (_activity.ViewModel.MustConnectToIMEI == false))
			{
				_activity.Activity.RunOnUiThread(() =>
				{
					// Both flag bits 0x02 and 0x04 must be set, and the advertisement must carry
					// at least one service-data entry. The UUIDs are then tried in order, so only
					// the first match is used.
					if ((result.ScanRecord.AdvertiseFlags & 6) == 6 && result.ScanRecord.ServiceData != null && result.ScanRecord.ServiceData.Keys.Count > 0)
					{
						if (result.ScanRecord.ServiceData.ContainsKey(ParcelUuid.FromString(GattAttributes.DEVICE_NAME_SERVICE_4000)))
						{
							string serviceDataStr = BitmapHelpers.ByteArrayToString(result.ScanRecord.GetServiceData(ParcelUuid.FromString(GattAttributes.DEVICE_NAME_SERVICE_4000)), 7);
							ConvertIMEI("TalsaTix4000", serviceDataStr, result);
						}
						else if (result.ScanRecord.ServiceData.ContainsKey(ParcelUuid.FromString(GattAttributes.DEVICE_NAME_SERVICE_6000)))
						{
							string serviceDataStr = BitmapHelpers.ByteArrayToString(result.ScanRecord.GetServiceData(ParcelUuid.FromString(GattAttributes.DEVICE_NAME_SERVICE_6000)), 8);
							ConvertIMEI("TalsaTix6000", serviceDataStr, result);
						}
						else if (result.ScanRecord.ServiceData.ContainsKey(ParcelUuid.FromString(GattAttributes.DEVICE_NAME_SERVICE_6001)))
						{
							// Service 6001 is listed under the same "TalsaTix6000" label as
							// service 6000.
							string serviceDataStr = BitmapHelpers.ByteArrayToString(result.ScanRecord.GetServiceData(ParcelUuid.FromString(GattAttributes.DEVICE_NAME_SERVICE_6001)), 8);
							ConvertIMEI("TalsaTix6000", serviceDataStr, result);
						}
						
					}
				});
			}
		}

		private void ConvertIMEI(string deviceIdStr, string str, ScanResult result)
		{
			string imei = string.Empty;
			imei = ServiceDataToIMEI(str);

			// A device is added only the first time its IMEI appears, so repeated advertisements
			// from it do not create duplicate rows.
			if (_activity.ViewModel.IMEI_ExistsInList(imei) == false)
			{
				_activity.AddDeviceToList(deviceIdStr, result.Device.Address, imei);
				if (_activity.ViewModel._deviceIMEI == imei)
				{
					// Setting MustStopScan reaches the view's MustStartScan binding, which stops
					// the scan.
					_activity.ViewModel.MustStopScan = true;
					_activity.ViewModel._deviceAddress = result.Device.Address;
					_activity.ViewModel.MustConnectToIMEI = true;
					_activity.ViewModel.IsLoading = false;

					if (NavigationView.Instance != null)
					{
						NavigationView.Instance.ShowBLEConnectionDialog(true);
					}
				}
			}
		}

		/// <summary>
		/// Reads the hex string as one 64-bit value, reverses its byte order and returns it in
		/// decimal.
		/// </summary>
		private string ServiceDataToIMEI(string serviceData)
		{
			// A 14-digit string is padded to 16 hex digits, which is 8 bytes.
			if (serviceData.Length == 14)
			{
				serviceData = serviceData + "00";

			}

			// Example: "01000000000000" is padded to "0100000000000000". On a little-endian host
			// HostToNetworkOrder swaps that to 0x1, and the result is "1". Input of more than 16
			// hex digits makes Int64.Parse throw.
			ulong value = System.UInt64.Parse(System.Net.IPAddress.HostToNetworkOrder(System.Int64.Parse(serviceData, System.Globalization.NumberStyles.HexNumber)).ToString("X"), System.Globalization.NumberStyles.HexNumber);
			string res = value.ToString();
			Console.Write(res);
			return res;
		}
	}
}
