/*
 * Android bound service that owns a Bluetooth LE manager and forwards scanning, connecting, GATT
 * state and parameter reads and writes to it. OnCreate builds the manager and also publishes it to
 * Core.Bluetooth.BluetoothLE.ServiceConnection. Clients reach the service through the binder
 * returned by OnBind. OnDestroy drops both the binder and the manager; after that the property
 * setters and void calls do nothing, the getters return null, and Connect and Disconnect return
 * false. SendDataToUI and BroadcastUpdate turn an action name into a broadcast intent, which
 * receivers such as the GUI's BroadcastReceiver react to.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth.Interfaces;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models.Bluetooth;
using TechnicianTool.Droid.Classes.Bluetooth;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// The Name gives the Android component a fixed class name, so the manifest entry and bind
    /// intents do not depend on a generated one.
    /// </summary>
    [Service(Enabled = true, Name = "techniciantool.droid.BluetoothLEService")]
    public class BluetoothLEService
        : Service, IBluetoothLEManager
    {
        private BluetoothLEManager bluetoothLeManager;

        #region IBluetoothLEManager properties

        public EventHandler<string> CharacteristicRead { get; set; }
        public EventHandler<bool> CharacteristicWritten { get; set; }
        public EventHandler<GattStatus> ServicesDiscovered { get; set; }
        public EventHandler<ProfileState> ConnectionStateChanged { get; set; }

        #endregion

        #region overrides

        public override void OnCreate()
        {
            base.OnCreate();
            // A manager is created once per service instance and is given the service itself; 004
            // reaches it as its Bluetooth manager.
            Core.Bluetooth.BluetoothLE.ServiceConnection = bluetoothLeManager = new BluetoothLEManager(this);
        }

        public override IBinder OnBind(Intent intent)
        {
            // Each bind creates a fresh binder wrapping this instance and replaces the stored one;
            // clients reach the forwarding members below through it.
            Binder = new BluetoothLEBinder(this);
            return Binder;
        }

        public override bool OnUnbind(Intent intent)
        {
            return base.OnUnbind(intent);
        }

        public override void OnDestroy()
        {
            // Clearing the manager here makes every later forwarding call fall through its null
            // check instead of touching a torn-down GATT connection.
            Binder = null;
            bluetoothLeManager = null;
            base.OnDestroy();
        }

        #endregion

        private IBinder Binder { get; set; }

        /// <summary>
        /// The getter yields null rather than an empty list once the manager is gone, and the
        /// setter then silently drops the value.
        /// </summary>
        public List<BluetoothGattCharacteristic> GattCharacteristics
        {
            get => bluetoothLeManager?.GattCharacteristics;
            set
            {
                if (bluetoothLeManager != null)
                {
                    bluetoothLeManager.GattCharacteristics = value;
                }
            }
        }

        public BluetoothGatt BluetoothGatt
        {
            get => bluetoothLeManager?.BluetoothGatt;
            set
            {
                if (bluetoothLeManager != null)
                {
                    bluetoothLeManager.BluetoothGatt = value;
                }
            }
        }


        public void SetGattCharacteristics()
        {
            bluetoothLeManager?.SetGattCharacteristics();
        }

        public void SendDataToUI(string action, string extra)
        {
            var intent = new Intent(action);
            // Receivers read the payload back under this same extra key, so it must match on both
            // sides.
            intent.PutExtra("com.xamarin.bluetooth.le.EXTRA_DATA", extra);
            SendBroadcast(intent);
        }

        public void BroadcastUpdate(string action)
        {
            var intent = new Intent(action);
            SendBroadcast(intent);
        }

        public async Task<Dictionary<DeviceParameter, string>> GetParameters(
            List<DeviceParameter> parametersToFetch, CancellationToken cancelToken)
        {
            try
            {
                return await bluetoothLeManager?.GetParameters(parametersToFetch, cancelToken);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Dictionary<DeviceParameter, string>> SaveParameters(
            List<Parameter> parametersToSave, CancellationToken cancelToken)
        {
            return await bluetoothLeManager?.SaveParameters(parametersToSave, cancelToken);
        }

        #region IBluetoothLEManager methods

        public async Task Dispose()
        {
            bluetoothLeManager?.Dispose();
        }

        public void StartScan(string serviceUuid)
        {
            bluetoothLeManager?.StartScan(serviceUuid);
        }

        public void StopScan()
        {
            bluetoothLeManager?.StopScan();
        }

        public async Task<bool> Connect()
        {
            // The && short-circuits, so with no manager Connect is never attempted and false is
            // returned.
            return bluetoothLeManager != null && await bluetoothLeManager.Connect();
        }

        public async Task<bool> Disconnect()
        {
            return bluetoothLeManager != null && await bluetoothLeManager.Disconnect();
        }

        #endregion
    }
}
