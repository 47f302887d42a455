using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth.Interfaces;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Models.Bluetooth;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Droid.Classes.Bluetooth;
using TechnicianTool.Droid.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Java pattern class for connecting GUI to service. 
    /// </summary>
    public class BluetoothLEServiceConnection
        : BroadcastReceiver, IServiceConnection, IBluetoothLEManager
    {
        /// <summary>
        /// Receives binding callbacks and the service's broadcasts, and forwards
        /// IBluetoothLEManager calls to the bound service only while IsConnected.
        /// </summary>
        private BluetoothConnectionView BluetoothConnectionView;
        private ISharedBluetoothLEService _sharedBluetoothLeService;

        public BluetoothLEBinder Binder { get; set; }
        public bool IsConnected { get; set; }

        /// <summary>
        /// Starts unbound; IsConnected becomes true only in OnServiceConnected.
        /// </summary>
        public BluetoothLEServiceConnection(BluetoothConnectionView bluetoothConnectionView)
        {
            BluetoothConnectionView = bluetoothConnectionView;
            Binder = null;
            IsConnected = false;
            _sharedBluetoothLeService = Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>();
        }

        public void OnServiceConnected(ComponentName componentName, IBinder service)
        {
            try
            {
                Binder = service as BluetoothLEBinder;
                // Both the binder type and its Service must be present; otherwise nothing is
                // forwarded and the view is not asked to connect.
                IsConnected = (Binder != null && Binder.Service != null);
                if (IsConnected) BluetoothConnectionView?.OnBluetoothServiceConnected();
            }
            catch (Exception ex)
            {
                // Cancellations and timeouts are dropped silently; any other error is passed to
                // ErrorHandler.
                if (ex.GetType() != typeof(System.Threading.Tasks.TaskCanceledException) &&
                    ex.GetType() != typeof(TimeoutException))
                    ErrorHandler.HandleError($"ServiceManager OnServiceConnected error", ex, GetType().Name,
                        nameof(OnServiceConnected));
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            // Only the shared cached reference is cleared; this object's Binder and IsConnected
            // keep their values.
            BluetoothLE.ServiceConnection = null;
        }

        /// <summary>
        /// Respond to BR events received by the GUI 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="intent"></param>
        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            if (string.IsNullOrEmpty(action)) return;
            switch (action)
            {
                case "com.xamarin.bluetooth.le.ACTION_GATT_DISCONNECTED":
                    // Pending BLE operations are cancelled before the user is prompted, so
                    // awaiting reads and writes do not keep waiting on a dropped link.
                    _sharedBluetoothLeService?.CancelBLETokens();
                    // Notify UI to update
                    BluetoothConnectionView.OnGattDisconnected();
                    break;
                case BluetoothAdapter.ActionStateChanged:
                    // int.MinValue as the default means a missing extra never matches State.Off.
                    var newState = intent.GetIntExtra(BluetoothAdapter.ExtraState, int.MinValue);
                    if (newState == (int) State.Off)
                        BluetoothConnectionView.OnBluetoothOff();
                    break;
            }
        }


        public List<BluetoothGattCharacteristic> GattCharacteristics
        {
            // Never returns null: an empty list is returned while unbound, and assignments made
            // while unbound are dropped.
            get => !IsConnected ? new List<BluetoothGattCharacteristic>() : Binder.Service.GattCharacteristics;
            set
            {
                if (IsConnected)
                {
                    Binder.Service.GattCharacteristics = value;
                }
            }
        }

        public BluetoothGatt BluetoothGatt
        {
            // Null while unbound.
            get => IsConnected ? Binder.Service.BluetoothGatt : null;
            set
            {
                if (IsConnected)
                {
                    Binder.Service.BluetoothGatt = value;
                }
            }
        }

        #region IBluetoothLEManager methods

        public async Task Dispose()
        {
            Binder?.Service?.Dispose();
        }

        public void StartScan(string serviceUuid)
        {
            Binder?.Service?.StartScan(serviceUuid);
        }

        public void StopScan()
        {
            Binder?.Service?.StopScan();
        }

        public async Task<Dictionary<DeviceParameter, string>> GetParameters(
            List<DeviceParameter> parametersToFetch, CancellationToken cancelToken)
        {
            try
            {
                // While unbound this returns an empty dictionary, so callers cannot tell "not
                // bound" from "nothing returned".
                return IsConnected ? await Binder.Service.GetParameters(parametersToFetch, cancelToken) :
                    new Dictionary<DeviceParameter, string>();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Dictionary<DeviceParameter, string>> SaveParameters(
            List<Parameter> parametersToSave, CancellationToken cancelToken)
        {
            return IsConnected
                ? await Binder.Service.SaveParameters(parametersToSave, cancelToken)
                : new Dictionary<DeviceParameter, string>();
        }

        /// <summary>
        /// The manager connects and discovers the services in one go; the view is then told the
        /// services are discovered.
        /// </summary>
        public async Task<bool> Connect()
        {
            ConnectionState = IsConnected && await Binder.Service.Connect() ? State.Connected : State.Disconnected;
            if (ConnectionState == State.Connected)
                BluetoothConnectionView?.OnGattServicesDiscovered();
            return ConnectionState == State.Connected;
        }

        public async Task<bool> Disconnect()
        {
            ConnectionState = State.Disconnected;
            return IsConnected && await Binder.Service.Disconnect();
        }

        public async Task Unbind()
        {
            // Does nothing while unbound.
            if (IsConnected)
            {
                // Cancelled first so in-flight operations stop before the link is disconnected.
                _sharedBluetoothLeService?.CancelBLETokens();
                // Each teardown step has its own try, so a failure in one does not skip the
                // disconnect, unbind and cache reset that follow.
                try
                {
                    Android.App.Application.Context.UnregisterReceiver(this);
                }
                // Otherwise we will get the exp Receiver not registered
                catch (Exception)
                {
                    // Doing nothing, Should NOT get this exception.
                }

                try
                {
                    await Disconnect();
                }
                // Possible disconnect exception we don't care about
                // The user navigated away from the service connected view
                // and then hits back in navigation
                catch (Exception)
                {
                    // Doing nothing, Should NOT get this exception.
                }

                try
                {
                    Android.App.Application.Context.UnbindService(this);
                }
                // Possible unbind exception we don't need to worry about
                // The user hits back from a service connected screen and then
                // Unintentionally goes right back to the service connected screen
                catch (Exception)
                {
                    // Doing nothing, Should NOT get this exception.
                }

                // As last attempt, no matter what happens, let us make sure this cached variable
                // is nulled out since the service no longer exists
                BluetoothLE.ServiceConnection = null;
            }
        }

        #endregion

        #region The older calls of the views, served by the manager above

        public State ConnectionState { get; set; } = State.Disconnected;

        public void SetGattCharacteristics()
        {
            if (IsConnected) Binder.Service.SetGattCharacteristics();
        }

        /// <summary>
        /// Drops the link to the unit; the service stays bound, so a retry connects again through it.
        /// </summary>
        public void DisconnectFromAsset()
        {
            Task.Run(Disconnect);
        }

        /// <summary>
        /// Reads the parameters queued in the shared service; the values reach the views as a
        /// BluetoothDataMessage. "Success" means the read has started.
        /// </summary>
        public string GetParameterData()
        {
            if (!IsConnected) return State.Disconnected.ToString();
            var parameters = Mvx.Resolve<ISharedBluetoothLeService>().DeviceParameters.Select(p => p.ParameterEntity).ToList();
            Task.Run(async () => Publish(await GetParameters(parameters, CancellationToken.None)));
            return "Success";
        }

        /// <summary>
        /// Writes the queued parameters that carry items, then reads every queued parameter back
        /// for the views. "Success" means the write has started.
        /// </summary>
        public string SaveParameterValues()
        {
            if (!IsConnected) return State.Disconnected.ToString();
            var queued = Mvx.Resolve<ISharedBluetoothLeService>().DeviceParameters;
            var toSave = queued.Where(p => p.ParameterItems != null).Select(p => new Parameter
            {
                Name = p.ParameterEntity,
                Fields = p.ParameterItems.Select(i => new ParameterField(i.Type, i.Value, i.Length)).ToList()
            }).ToList();
            Task.Run(async () =>
            {
                await SaveParameters(toSave, CancellationToken.None);
                Publish(await GetParameters(queued.Select(p => p.ParameterEntity).ToList(), CancellationToken.None));
            });
            return "Success";
        }

        private void Publish(Dictionary<DeviceParameter, string> values)
        {
            BluetoothConnectionView?.PublishMessage(JsonConverterBase<Dictionary<DeviceParameter, string>>.Serialize(values));
        }

        #endregion
    }
}
