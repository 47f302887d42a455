/*
 * Handles BLE scan results for a device list view. An advertisement carrying service data under
 * one of two known UUIDs yields an IMEI and a device type, and each new IMEI is added to the list.
 * When that IMEI matches the one the view model is looking for, scanning stops and the device
 * address is stored in the shared Bluetooth service for the later connect. List and view-model
 * work runs on the activity's UI thread.
 */
using Android.Bluetooth.LE;
using TechnicianTool.Core.Services.Contracts;
using MvvmCross.Platform;
using Android.App;
using Android.Runtime;
using System.Net;
using System.Globalization;
using System.Linq;
using Android.OS;
using TechnicianTool.Core.Extensions;

namespace TechnicianTool.Droid.Classes.Bluetooth
{
    public class BluetoothLEScanCallback: ScanCallback
    {
        BluetoothDeviceListView _view;

        public BluetoothLEScanCallback(BluetoothDeviceListView activity)
        {
            _view = activity;
        }

        public override void OnScanFailed([GeneratedEnum] ScanFailure errorCode)
        {
            base.OnScanFailed(errorCode);
        }

        public override void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result)
        {
            base.OnScanResult(callbackType, result);

            // Drops results with no view, activity or scan record. It also drops advertisements
            // whose flags lack the bit with value 2.
            if (_view == null || _view.Activity == null || result == null || result.ScanRecord == null || (result.ScanRecord.AdvertiseFlags & 2) == 0)
            {
                return;
            }

            _view.Activity.RunOnUiThread(() =>
            {
                if (result.ScanRecord.ServiceData == null || result.ScanRecord.ServiceData.Keys.Count == 0)
                {
                    return;
                }

                var serviceData = result.ScanRecord.ServiceData;
                byte[] byteArray = null;
                bool foundAddress = false;
                string imeiHex = "";
                string deviceTypeName = "";

                // If both UUIDs are present, the 4000 check wins. The two kinds pass 7 and 8
                // respectively to ByteArrayToString.
                if (serviceData.ContainsKey(ParcelUuid.FromString(Common.Constants.GattAttributes.DEVICE_NAME_SERVICE_4000)))
                {
                    foundAddress = true;
                    byteArray = result.ScanRecord.GetServiceData(ParcelUuid.FromString(Common.Constants.GattAttributes.DEVICE_NAME_SERVICE_4000));
                    imeiHex = byteArray != null && byteArray.Count() > 0 ? byteArray.ByteArrayToString(7) : "";
                    deviceTypeName = "TalsaTix4000";
                }
                
                else if (serviceData.ContainsKey(ParcelUuid.FromString(Common.Constants.GattAttributes.DEVICE_NAME_SERVICE_6000)))
                {
                    foundAddress = true;
                    byteArray = result.ScanRecord.GetServiceData(ParcelUuid.FromString(Common.Constants.GattAttributes.DEVICE_NAME_SERVICE_6000));
                    imeiHex = byteArray != null && byteArray.Count() > 0 ? byteArray.ByteArrayToString(8) : "";
                    deviceTypeName = "TalsaTix6000";
                }

                // If there is service data for neither UUID, the result is ignored.
                if (!foundAddress)
                    return;

                string imei = DecodeIMEI(imeiHex);

                var hasAdded = AddToDeviceList(imei, deviceTypeName, result.Device.Address);

                // Only the first sighting of an IMEI is checked against the target, because
                // duplicates are not added to the list.
                if (hasAdded)
                {
                    CheckIMEI(imei, result.Device.Address);
                }
            });
        }

        private bool AddToDeviceList(string imei, string deviceTypeName, string deviceAddress)
        {
            bool hasAdded = false;

            if (!_view.ViewModel.IMEI_ExistsInList(imei))
            {
                _view.AddDeviceToList(deviceTypeName, deviceAddress, imei);
                hasAdded = true;
            }

            return hasAdded;
        }

        private void CheckIMEI(string imei, string deviceAddress)
        {
            // On a match, scanning stops before the address is stored. The connection dialog is
            // skipped if no navigation view instance exists.
            if (_view.ViewModel._deviceIMEI == imei)
            {

                _view.StopScanning();

                var _sharedBluetoothLeService = Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>();

                _sharedBluetoothLeService.DeviceAddress = deviceAddress;

                ((TechnicianTool.Droid.BluetoothDeviceListView)_view)
                    .ViewModel.IsLoading = false;

                if (TechnicianTool.Droid.NavigationView.Instance != null)
                {
                    TechnicianTool.Droid.NavigationView.Instance.ShowBLEConnectionDialog(true);
                }
            }
        }

        /// <summary>
        /// Reads the hex text as a 64-bit number with its byte order reversed and returns it in
        /// decimal. For example, the 14 characters "01000000000000" are padded to
        /// "0100000000000000"; on a little-endian host the byte swap gives 0x1, which is returned
        /// as "1".
        /// </summary>
        private string DecodeIMEI(string serviceData)
        {
            if (string.IsNullOrEmpty(serviceData))
            {
                return "";
            }

            if (serviceData.Length == 14)
            {
                serviceData = serviceData + "00";
            }

            string hexValue = IPAddress.HostToNetworkOrder((long)long.Parse(serviceData, NumberStyles.HexNumber)).ToString("X");

            ulong decVal = (ulong)ulong.Parse(hexValue, NumberStyles.HexNumber);

            return decVal.ToString();
        }
    }
}
