/*
 * Drives one BLE link to a device on Android. Connect takes the target address from the shared
 * Bluetooth service, opens a GATT client, discovers services and keeps just two characteristics of
 * the device's service. Each GATT operation becomes awaitable: a TaskCompletionSource handler is
 * subscribed to the matching BluetoothLEService event, the operation is started, the code waits
 * with a timeout, and the handler is unsubscribed in finally. Parameters go through the two
 * characteristics: a key written to the ID characteristic selects the parameter that the value
 * characteristic then reads or writes. Operations must run one at a time, because each handler
 * accepts the first event of its kind.
 */
using System;

using Android.Bluetooth;

using Android.Content;
using System.Threading.Tasks;
using System.Collections.Generic;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core;
using TechnicianTool.Common.Constants;
using TechnicianTool.Core.BluetoothEnums;
using Android.Runtime;
using System.Linq;
using static TechnicianTool.Core.Util;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.Helpers.Bluetooth;
using TechnicianTool.Core.Models.Bluetooth;
using System.Threading;
using TechnicianTool.Core.Converters;
using MvvmCross.Platform;
using Android.App;

namespace TechnicianTool.Droid.Classes.Bluetooth
{
    public class BluetoothLEManager : Core.Bluetooth.Interfaces.IBluetoothLEManager
    {
        /// <summary>
        /// These UUIDs are lower-case because GetParameters and SaveParameters lower-case the
        /// discovered UUID before comparing. The ID characteristic receives the parameter key, and
        /// the value characteristic carries its data.
        /// </summary>
        private const string DeviceIdCharacteristicUuid = "f4d708b6-0200-0000-0000-3e1d05defe78";
        private const string DeviceValueCharacteristicUuid = "f4d708b6-0300-0000-0000-3e1d05defe78";

        private BluetoothLEService _bluetoothLeService;
        private ISharedBluetoothLEService _sharedBluetoothLeService;

        /// <summary>
        /// SetGattCharacteristics fills this list after service discovery. It is empty until then
        /// and null after Dispose; in both cases parameter calls return an empty dictionary.
        /// </summary>
        public List<BluetoothGattCharacteristic> GattCharacteristics { get; set; }
        private Android.Bluetooth.BluetoothManager BluetoothManager { get; set; }
        private BluetoothAdapter BluetoothAdapter { get; set; }
        /// <summary>
        /// ConnectGatt creates this client and CloseGattClient sets it back to null, so it is null
        /// before the first connect and after Disconnect.
        /// </summary>
        public BluetoothGatt BluetoothGatt { get; set; }
        /// <summary>
        /// The GATT helpers only test this for null, so they return early once Dispose clears it.
        /// ConnectGatt hands the platform a fresh callback instance instead of this one.
        /// </summary>
        private BluetoothLEGattCallback BluetoothGattCallback { get; set; }

        public BluetoothLEManager(BluetoothLEService bluetoothLeService)
        {
            GattCharacteristics = new List<BluetoothGattCharacteristic>();
            BluetoothGattCallback = new BluetoothLEGattCallback(_bluetoothLeService);

            // The shared service supplies the address that Connect uses. The scan callback sets
            // that address when it finds the wanted device.
            _sharedBluetoothLeService = Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>();
            _bluetoothLeService = bluetoothLeService;

            // The result is ignored. If Initialize fails, BluetoothAdapter stays null, so
            // ConnectGatt and WriteCharacteristic later return false instead of throwing.
            Initialize();
        }

        public async Task<bool> Connect()
        {
            bool connected = false;

            // With no address, nothing is attempted; this is the case, for example, before any
            // scan has matched a device.
            if (string.IsNullOrEmpty(_sharedBluetoothLeService.DeviceAddress))
            {
                return false;
            }

            try
            {
                // Each stage must succeed before the next one runs. A false from connecting or
                // discovery leaves the result false without throwing.
                bool gattConnected = await ConnectGatt(_sharedBluetoothLeService.DeviceAddress);

                if (gattConnected)
                {
                    bool servicesDiscovered = await GetGattServices();

                    if (servicesDiscovered)
                    {
                        // Characteristics are collected only here, so parameter calls made before
                        // a full connect find an empty list.
                        SetGattCharacteristics();

                        connected = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A timeout from any stage ends quietly as false. Other exceptions, including
                // those rethrown by ConnectGatt and GetGattServices, are reported first.
                if (ex.GetType() != typeof(TimeoutException))
                    ErrorHandler.HandleError("Connect to device error", ex, GetType().Name, nameof(Connect));
            }

            return connected;
        }

        public async Task<bool> Disconnect()
        {
            var tcs = new TaskCompletionSource<bool>();

            // The result is true only if the first state change after the request is Disconnected.
            EventHandler<ProfileState> ConnectionStateChangedHandler = (sender, state) =>
            {
                tcs.TrySetResult(state == ProfileState.Disconnected);
            };
            try
            {
                // The handler is subscribed before Disconnect is issued, so a fast state change
                // cannot fire before it is attached.
                _bluetoothLeService.ConnectionStateChanged += ConnectionStateChangedHandler;
                BluetoothGatt.Disconnect();

                // The wait is capped at 10000 ms. A TimeoutException lands in the catch and yields
                // false without an error report.
                await TaskHelper.WaitForTaskWithTimeout(tcs.Task, 10000);

                return await tcs.Task;
            }
            catch (Exception ex)
            {
                if (ex.GetType() != typeof(TimeoutException))
                    ErrorHandler.HandleError("Disconnect from device error", ex, GetType().Name, nameof(Disconnect));

                return await Task.FromResult(false);
            }
            finally
            {
                // The handler is unsubscribed on every path, so handlers do not pile up on the
                // long-lived service across calls.
                _bluetoothLeService.ConnectionStateChanged -= ConnectionStateChangedHandler;
                // Closed once the link is down (or the wait has ended), so no callback is lost.
                CloseGattClient();
            }
        }

        /// <summary>
        /// Queries each requested parameter in list order and returns a map from parameter to
        /// response. Entries whose exchange fails are left out rather than stored as empty.
        /// </summary>
        public async Task<Dictionary<DeviceParameter, string>> GetParameters(List<DeviceParameter> parametersToFetch, CancellationToken cancelToken)
        {
            Dictionary<DeviceParameter, string> parameters = new Dictionary<DeviceParameter, string>();

            // Empty input, or no characteristics (not connected, or after Dispose), gives an empty
            // dictionary.
            if (parametersToFetch == null || parametersToFetch.Count == 0 || GattCharacteristics == null || GattCharacteristics.Count == 0)
            {
                return parameters;
            }

            try
            {
                // Discovered UUIDs are lower-cased, so matching against the lower-case constants
                // does not depend on case.
                var idCharacteristic = GattCharacteristics.Find(x => x.Uuid.ToString().ToLower() == DeviceIdCharacteristicUuid);
                var valCharacteristic = GattCharacteristics.Find(x => x.Uuid.ToString().ToLower() == DeviceValueCharacteristicUuid);

                if (idCharacteristic == null || valCharacteristic == null)
                {
                    return parameters;
                }

                // The loop runs on the thread pool. A token that is already cancelled stops it
                // before the first parameter.
                await Task.Run(async () =>
                {
                    foreach (var parameterToFetch in parametersToFetch)
                    {
                        string parameterKey = string.Empty;
                        // The looked-up key is written to the ID characteristic, and the value
                        // characteristic is read right after.
                        DeviceParameterLookup.TryGetValue(parameterToFetch, out parameterKey);

                        idCharacteristic.SetValue(parameterKey);

                        string response = string.Empty;

                        try
                        {
                            // The write must finish before the read, because both wait on single
                            // shared events. The write's bool result is not checked.
                            await WriteCharacteristic(idCharacteristic, cancelToken);
                            string read = await ReadCharacteristic(valCharacteristic, cancelToken);
                            response = read;
                        }
                        catch (Exception exp)
                        {
                            // Cancellation aborts the whole loop; any other failure, timeouts
                            // included, skips just this parameter. Only the exact
                            // TaskCanceledException type counts as cancellation.
                            if (exp.GetType() == typeof(TaskCanceledException))
                                throw exp;

                            continue;
                        }

                        // A parameter listed twice is queried twice and keeps the later response.
                        // For example, [A, A] yields one entry holding the second read.
                        if (parameters != null && parameters.ContainsKey(parameterToFetch))
                        {
                            parameters[parameterToFetch] = response;
                        }
                        else
                        {
                            parameters.Add(parameterToFetch, response);
                        }
                    }
                }, cancelToken);

            }
            catch (Exception ex)
            {
                // Cancellation propagates to the caller. Other errors are reported, and the
                // entries gathered so far are returned.
                if (ex.GetType() == typeof(TaskCanceledException))
                    throw ex;

                ErrorHandler.HandleError("BluetoothLEManager GetParameters error", ex, GetType().Name, nameof(GetParameters));
            }

            return parameters;
        }

        /// <summary>
        /// Saves each parameter with two GATT writes, the key and then the encoded data. It then
        /// reads all the parameters back, so the returned values come from the device and not from
        /// parametersToSave.
        /// </summary>
        public async Task<Dictionary<DeviceParameter, string>> SaveParameters(List<Parameter> parametersToSave, CancellationToken cancelToken)
        {
            Dictionary<DeviceParameter, string> parameters = new Dictionary<DeviceParameter, string>();

            if (GattCharacteristics == null || GattCharacteristics.Count == 0 || parametersToSave == null || parametersToSave.Count == 0)
            {
                return parameters;
            }

            try
            {
                var idCharacteristic = GattCharacteristics.Find(x => x.Uuid.ToString().ToLower() == DeviceIdCharacteristicUuid);
                var valCharacteristic = GattCharacteristics.Find(x => x.Uuid.ToString().ToLower() == DeviceValueCharacteristicUuid);

                if (idCharacteristic == null || valCharacteristic == null)
                {
                    return parameters;
                }

                await Task.Run(async () =>
                {
                    foreach (var parameterToSave in parametersToSave)
                    {
                        // Null entries are skipped in the write loop.
                        if (parameterToSave != null)
                        {
                            string parameterKey;
                            DeviceParameterLookup.TryGetValue(parameterToSave.Name, out parameterKey);

                            idCharacteristic.SetValue(parameterKey);
                            // The key is written first, to select the target parameter before its
                            // data goes to the value characteristic.
                            await WriteCharacteristic(idCharacteristic, cancelToken);

                            ParameterDataConverter parameterDataConverter = new ParameterDataConverter();
                            // Each field's type, value and length become a hex string, which is
                            // then turned into bytes together with the key.
                            var parameterDataHexString = parameterDataConverter.GetSaveParamHexString(parameterToSave.Fields.Select(f => new Core.Models.ParameterItem(f.Type, f.Value, f.Length)).ToList());
                            byte[] byteArray = DataHelper.ProcessDeviceResponse(parameterKey, parameterDataHexString);
                            valCharacteristic.SetValue(byteArray);

                            // Unlike GetParameters, a failed write here is not caught per item.
                            // The first error ends the loop and skips the read-back.
                            await WriteCharacteristic(valCharacteristic, cancelToken);
                        }
                    }
                }, cancelToken);

                // The read-back runs only after every write has finished, and it uses the same
                // parameter names.
                parameters = await GetParameters(parametersToSave.Select(x => x.Name).ToList(), cancelToken);
            }
            catch (Exception ex)
            {
                // Cancellation and timeouts propagate. Other errors are reported and an empty
                // dictionary is returned, because parameters is assigned only by the read-back.
                if (ex.GetType() == typeof(TaskCanceledException) || ex.GetType() == typeof(TimeoutException))
                    throw ex;

                ErrorHandler.HandleError("BluetoothLEManager SaveParameters error", ex, GetType().Name, nameof(SaveParameters));
            }

            return parameters;
        }

        /// <summary>
        /// Only drops references. Afterwards the null guards make the GATT helpers return early and
        /// parameter calls return empty. BluetoothGatt is not closed here; Disconnect does that.
        /// </summary>
        public async Task Dispose()
        {
            GattCharacteristics = null;
            BluetoothGattCallback = null;
            _sharedBluetoothLeService = null;
            BluetoothManager = null;
            BluetoothAdapter = null;
            _bluetoothLeService = null;
        }

        public void StartScan(string serviceUuid)
        {
            throw new NotImplementedException();
        }

        public void StopScan()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The field is always cleared, even when Close throws, so a later connect starts from a
        /// new client.
        /// </summary>
        private void CloseGattClient()
        {
            if (BluetoothGatt == null) return;

            try
            {
                BluetoothGatt.Close();
            }
            catch (Exception exp)
            {
                ErrorHandler.HandleError("BluetoothGatt close error", exp, GetType().Name, nameof(CloseGattClient));
            }

            BluetoothGatt = null;
        }

        private bool Initialize()
        {
            // A manager that was already obtained is reused, but the adapter is re-read from it on
            // every call.
            if (BluetoothManager == null)
            {
                // Uses the application context, so no Activity is needed.
                BluetoothManager = (Android.Bluetooth.BluetoothManager)Android.App.Application.Context.GetSystemService(Context.BluetoothService);

                if (BluetoothManager == null)
                {
                    return false;
                }
            }

            BluetoothAdapter = BluetoothManager.Adapter;

            if (BluetoothAdapter == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the value delivered by the service's CharacteristicRead event. The default wait
        /// is 4000 ms.
        /// </summary>
        private async Task<string> ReadCharacteristic(BluetoothGattCharacteristic characteristic, CancellationToken? cancelToken = null, int timeout = 4000)
        {
            // Without a client, a callback or a characteristic, returns an empty string instead of
            // reading.
            if (BluetoothGatt == null ||
                BluetoothGattCallback == null ||
                characteristic == null
                )
            {
                return await Task.FromResult(string.Empty);
            }

            var tcs = new TaskCompletionSource<string>();

            // The handler ignores which characteristic raised the event, so any read result that
            // arrives first completes this call. For this reason, reads must not overlap.
            EventHandler<string> characteristicReadHandler = (sender, characteristicValue) =>
            {
                tcs.TrySetResult(characteristicValue);
            };

            try
            {
                // Cancelling the token cancels the task source, so awaiting it throws
                // TaskCanceledException.
                cancelToken?.Register(() => tcs.TrySetCanceled());

                // The handler is subscribed before the read is issued, so an early callback is not
                // missed.
                _bluetoothLeService.CharacteristicRead += characteristicReadHandler;

                BluetoothGatt.ReadCharacteristic(characteristic);

                await TaskHelper.WaitForTaskWithTimeout(tcs.Task, timeout);

                string result = await tcs.Task;

                return result;
            }
            catch (Exception ex)
            {
                // Cancellation and timeouts are not reported, but like every other exception they
                // are rethrown, so callers decide how to treat them.
                if (ex.GetType() != typeof(TaskCanceledException) && ex.GetType() != typeof(TimeoutException))
                    ErrorHandler.HandleError("BluetoothLEManager ReadCharacteristic error", ex, GetType().Name, nameof(ReadCharacteristic));

                throw ex;
            }
            finally
            {
                _bluetoothLeService.CharacteristicRead -= characteristicReadHandler;
            }
        }

        /// <summary>
        /// The result is the bool carried by the CharacteristicWritten event. Returns false at once
        /// if the adapter, the callback or the client is missing.
        /// </summary>
        private async Task<bool> WriteCharacteristic(BluetoothGattCharacteristic characteristic, CancellationToken? cancelToken = null, int timeout = 4000)
        {
            if (BluetoothAdapter == null ||
                BluetoothGattCallback == null ||
                BluetoothGatt == null
                )
            {
                return await Task.FromResult(false);
            }

            var tcs = new TaskCompletionSource<bool>();

            // Like the read handler, this takes the first write event from any characteristic.
            EventHandler<bool> characteristicWrittenHandler = (sender, done) =>
            {
                tcs.TrySetResult(done);
            };

            try
            {
                cancelToken?.Register(() => tcs.TrySetCanceled());

                _bluetoothLeService.CharacteristicWritten += characteristicWrittenHandler;

                BluetoothGatt.WriteCharacteristic(characteristic);

                await TaskHelper.WaitForTaskWithTimeout(tcs.Task, timeout);

                bool result = await tcs.Task;

                return result;
            }
            catch (Exception ex)
            {
                if (ex.GetType() != typeof(TaskCanceledException) && ex.GetType() != typeof(TimeoutException))
                    ErrorHandler.HandleError("BluetoothLEManager WriteCharacteristic error", ex, GetType().Name, nameof(WriteCharacteristic));

                throw ex;
            }
            finally
            {
                _bluetoothLeService.CharacteristicWritten -= characteristicWrittenHandler;
            }
        }
        /// <summary>
        /// Asks the system manager for devices with a GATT connection and matches the address
        /// exactly. Returns false when there is no address or no manager.
        /// </summary>
        private bool IsGattConnected(string deviceAddress)
        {
            bool gattConnected = false;

            if (string.IsNullOrEmpty(deviceAddress) || BluetoothManager == null)
            {
                return gattConnected;
            }

            var connectedDevices = BluetoothManager.GetConnectedDevices(ProfileType.Gatt);

            if (connectedDevices != null && connectedDevices.Count > 0)
            {
                gattConnected = connectedDevices.FirstOrDefault(x => x.Address == deviceAddress) != null;
            }

            return gattConnected;
        }

        /// <summary>
        /// An already connected device returns true at once and keeps the current BluetoothGatt.
        /// Otherwise a new client is opened, and the first state change within 30000 ms decides the
        /// result.
        /// </summary>
        private async Task<bool> ConnectGatt(string deviceAddress, int timeout = 30000)
        {
            if (IsGattConnected(deviceAddress))
            {
                return await Task.FromResult(true);
            }

            if (BluetoothAdapter == null ||
                deviceAddress == null ||
                BluetoothGattCallback == null
            )
            {
                return await Task.FromResult(false);
            }

            var tcs = new TaskCompletionSource<bool>();


            EventHandler<ProfileState> ConnectionStateChangedHandler = (sender, state) =>
            {
                tcs.TrySetResult(state == ProfileState.Connected);
            };

            try
            {
                var device = BluetoothAdapter.GetRemoteDevice(deviceAddress);

                if (device == null)
                {
                    return await Task.FromResult(false);
                }

                _bluetoothLeService.ConnectionStateChanged += ConnectionStateChangedHandler;

                // autoConnect is false, so the connection is attempted directly over the LE
                // transport.
                BluetoothGatt = device.ConnectGatt(_bluetoothLeService, false, new BluetoothLEGattCallback(_bluetoothLeService), BluetoothTransports.Le);
                // The MTU request is sent right after the client opens, and its outcome is not
                // awaited.
                BluetoothGatt.RequestMtu(517);

                await TaskHelper.WaitForTaskWithTimeout(tcs.Task, timeout);

                bool result = await tcs.Task;

                return result;
            }
            catch (Exception ex)
            {
                // Rethrown so that Connect decides whether to report the error.
                throw ex;
            }
            finally
            {
                _bluetoothLeService.ConnectionStateChanged -= ConnectionStateChangedHandler;
            }
        }

        /// <summary>
        /// The result is true only if discovery reports GattStatus.Success within 15000 ms.
        /// </summary>
        private async Task<bool> GetGattServices(int timeout = 15000)
        {
            if (BluetoothGatt == null || BluetoothGattCallback == null)
            {
                return await Task.FromResult(false);
            }

            var tcs = new TaskCompletionSource<bool>();

            EventHandler<GattStatus> ServicesDiscoveredHandler = (sender, status) =>
            {
                tcs.TrySetResult(status == GattStatus.Success);
            };

            try
            {
                _bluetoothLeService.ServicesDiscovered += ServicesDiscoveredHandler;

                BluetoothGatt.DiscoverServices();

                await TaskHelper.WaitForTaskWithTimeout(tcs.Task, timeout);

                var result = await tcs.Task;

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _bluetoothLeService.ServicesDiscovered -= ServicesDiscoveredHandler;
            }
        }

        /// <summary>
        /// Rebuilds the list from the discovered services. It keeps only services whose UUID string
        /// equals the device service constant, and only the ID and value characteristics inside
        /// them. A null client leaves the list empty.
        /// </summary>
        public void SetGattCharacteristics()
        {
            GattCharacteristics = new List<BluetoothGattCharacteristic>();

            var bluetoothGattServices = BluetoothGatt?.Services;

            if (bluetoothGattServices != null)
            {
                var talsatixService = bluetoothGattServices.Where(x => x.Uuid.ToString() == GattAttributes.TALSATIX_DEVICE_SERVICE);

                foreach (var service in talsatixService)
                {
                    var characteristics = service.Characteristics;

                    foreach (var characteristic in characteristics)
                    {
                        // Compared without lower-casing, unlike the lookups in GetParameters and
                        // SaveParameters.
                        if (characteristic.Uuid.ToString() == DeviceIdCharacteristicUuid ||
                            characteristic.Uuid.ToString() == DeviceValueCharacteristicUuid)
                        {
                            GattCharacteristics.Add(characteristic);
                        }
                    }
                }
            }
        }
    }
}
