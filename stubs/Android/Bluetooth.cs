// Stand-in for Android.Bluetooth and Android.Bluetooth.LE. The seam for a stand-in unit: the adapter
// (BluetoothAdapter.DefaultAdapter) holds the remote devices in range in RemoteDevices; a scan reports each of
// them with its ScanRecord about once a second; a BluetoothGatt made by ConnectGatt forwards connect, service
// discovery, characteristic reads and writes and MTU requests to its BluetoothDevice, whose virtual methods a
// stand-in unit overrides, and calls the app's BluetoothGattCallback back on a background thread, one operation
// at a time, as Android does. A plain BluetoothDevice accepts no connection. The adapter puts the stand-in units of
// TelematicsUnits.json (TelematicsUnit.cs) in range when first used and again on Reset; a host or test may add more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth.LE;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Util;

namespace Android.Bluetooth
{
    public enum State
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
        Off = 10,
        TurningOn = 11,
        On = 12,
        TurningOff = 13,
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
    }

    public enum ProfileType
    {
        Gatt = 7,
        GattServer = 8,
    }

    public enum GattStatus
    {
        Success = 0,
        ReadNotPermitted = 2,
        WriteNotPermitted = 3,
        InsufficientAuthentication = 5,
        RequestNotSupported = 6,
        InvalidOffset = 7,
        InvalidAttributeLength = 13,
        InsufficientEncryption = 15,
        ConnectionCongested = 143,
        Failure = 257,
    }

    public enum BluetoothTransports
    {
        Auto = 0,
        Bredr = 1,
        Le = 2,
    }

    [Flags]
    public enum GattProperty
    {
        Broadcast = 1,
        Read = 2,
        WriteNoResponse = 4,
        Write = 8,
        Notify = 16,
        Indicate = 32,
    }

    [Flags]
    public enum GattPermission
    {
        Read = 1,
        Write = 16,
    }

    public enum GattServiceType
    {
        Primary = 0,
        Secondary = 1,
    }

    public sealed class BluetoothManager : Java.Lang.Object
    {
        internal static readonly BluetoothManager Instance = new BluetoothManager();
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;

        /// <summary>The devices this phone has an open GATT connection to.</summary>
        public IList<BluetoothDevice> GetConnectedDevices(ProfileType profile) =>
            BluetoothAdapter.DefaultAdapter.RemoteDevices.Where(d => d.Connections.Any(g => g.ConnectionState == ProfileState.Connected)).ToList();
    }

    /// <summary>The phone's Bluetooth radio. It is on unless the host turns it off (Disable).</summary>
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";
        public const string ExtraPreviousState = "android.bluetooth.adapter.extra.PREVIOUS_STATE";

        readonly object gate = new object();
        readonly List<BluetoothDevice> remoteDevices = new List<BluetoothDevice>();
        bool enabled = true;

        BluetoothAdapter()
        {
            BluetoothLeScanner = new BluetoothLeScanner(this);
            remoteDevices.AddRange(TelematicsUnit.Load());
        }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>The remote devices in range (stand-in seam: a host or test adds its stand-in units here).</summary>
        public IList<BluetoothDevice> RemoteDevices { get { lock (gate) return remoteDevices.ToList(); } }
        public void AddRemoteDevice(BluetoothDevice device) { lock (gate) remoteDevices.Add(device); }
        public void RemoveRemoteDevice(BluetoothDevice device) { device.Disconnect(); lock (gate) remoteDevices.Remove(device); }

        public bool IsEnabled => enabled;
        public State State => enabled ? State.On : State.Off;
        public string Address => "02:00:00:00:00:00";
        /// <summary>
        /// A fixed name in this stub, whereas Android gives the name set for the phone's radio.
        /// </summary>
        public string Name => "Stand-in phone";
        /// <summary>
        /// Always false here, even after StartDiscovery, unlike Android, which reports true while a
        /// classic discovery runs.
        /// </summary>
        public bool IsDiscovering => false;
        /// <summary>
        /// No discovery starts and no found-device broadcasts follow in this stub; the result only
        /// says whether the radio is on.
        /// </summary>
        public bool StartDiscovery() => enabled;
        public bool CancelDiscovery() => true;

        /// <summary>Null while Bluetooth is off, as on Android.</summary>
        public BluetoothLeScanner BluetoothLeScanner { get => enabled ? scanner : null; private set => scanner = value; }
        BluetoothLeScanner scanner;

        public bool Enable() => SetEnabled(true);
        public bool Disable() => SetEnabled(false);

        /// <summary>
        /// The switch is immediate and synchronous in this stub, and the broadcast only goes
        /// between On and Off; Android turns the radio on or off asynchronously and passes through
        /// TurningOn and TurningOff.
        /// </summary>
        bool SetEnabled(bool value)
        {
            if (enabled == value) return true;
            enabled = value;
            if (!value)
            {
                scanner.StopAll();
                foreach (var d in RemoteDevices) d.Disconnect();
            }
            var intent = new Intent(ActionStateChanged);
            intent.PutExtra(ExtraState, (int)(value ? State.On : State.Off));
            intent.PutExtra(ExtraPreviousState, (int)(value ? State.Off : State.On));
            Application.Context.SendBroadcast(intent);
            return true;
        }

        internal void Reset()
        {
            scanner.StopAll();
            foreach (var d in RemoteDevices) d.Disconnect();
            lock (gate) { remoteDevices.Clear(); remoteDevices.AddRange(TelematicsUnit.Load()); }
            enabled = true;
        }

        /// <summary>The device in range with that address, else a device that cannot be reached.</summary>
        public BluetoothDevice GetRemoteDevice(string address) =>
            RemoteDevices.FirstOrDefault(d => string.Equals(d.Address, address, StringComparison.OrdinalIgnoreCase)) ?? new BluetoothDevice(address, null);

        public bool StartLeScan(ILeScanCallback callback) => enabled && scanner.Start(callback, r => callback.OnLeScan(r.Device, r.Rssi, r.ScanRecord.GetBytes()));
        public void StopLeScan(ILeScanCallback callback) => scanner.Stop(callback);

        public interface ILeScanCallback
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }
    }

    /// <summary>A remote device. Stand-in units derive from it and override the virtual methods, which run on a
    /// background thread, one GATT operation at a time per connection.</summary>
    public class BluetoothDevice : Java.Lang.Object
    {
        readonly List<BluetoothGatt> connections = new List<BluetoothGatt>();

        public BluetoothDevice(string address, string name) { Address = address; Name = name; }

        public string Address { get; }
        public string Name { get; }
        public virtual int Rssi => -60;

        /// <summary>What the device advertises (null: it does not advertise).</summary>
        public virtual ScanRecord ScanRecord => null;

        /// <summary>Accepts a connection (false: the connection attempt fails).</summary>
        public virtual bool OnConnect(BluetoothGatt gatt) => false;

        /// <summary>The device's GATT services.</summary>
        public virtual IList<BluetoothGattService> OnDiscoverServices(BluetoothGatt gatt) => new List<BluetoothGattService>();

        /// <summary>A read of the characteristic: the device sets its value (SetValue) and answers a status.</summary>
        public virtual GattStatus OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) => GattStatus.ReadNotPermitted;

        /// <summary>A write of the value to the characteristic.</summary>
        public virtual GattStatus OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, byte[] value) => GattStatus.WriteNotPermitted;

        /// <summary>The largest MTU the device takes.</summary>
        public virtual int MaxMtu => 517;

        /// <summary>The connection ended (by either side).</summary>
        public virtual void OnDisconnected(BluetoothGatt gatt) { }

        internal List<BluetoothGatt> Connections { get { lock (connections) return connections.ToList(); } }
        internal void Track(BluetoothGatt gatt, bool open) { lock (connections) { if (open) connections.Add(gatt); else connections.Remove(gatt); } }

        /// <summary>The device drops its connections (the app is told Disconnected), as when it goes out of range.</summary>
        public void Disconnect()
        {
            foreach (var gatt in Connections) gatt.LinkLost();
        }

        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback) => ConnectGatt(context, autoConnect, callback, BluetoothTransports.Auto);

        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback, BluetoothTransports transport)
        {
            // The autoConnect and transport arguments are ignored in this stub: one attempt is
            // made and a device out of range fails at once, whereas Android with autoConnect set
            // keeps waiting until the device comes into range.
            var gatt = new BluetoothGatt(this, callback);
            gatt.Connect();
            return gatt;
        }

        public override string ToString() => Address;
    }

    /// <summary>The app's side of a GATT connection; each call is answered later through the callback.</summary>
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        readonly BluetoothGattCallback callback;
        readonly object gate = new object();
        Task queue = Task.CompletedTask;
        bool closed;
        List<BluetoothGattService> services = new List<BluetoothGattService>();

        internal BluetoothGatt(BluetoothDevice device, BluetoothGattCallback callback)
        {
            Device = device;
            this.callback = callback;
        }

        public BluetoothDevice Device { get; }
        internal ProfileState ConnectionState { get; private set; } = ProfileState.Disconnected;
        public IList<BluetoothGattService> Services { get { lock (gate) return services.ToList(); } }
        public BluetoothGattService GetService(UUID uuid) => Services.FirstOrDefault(s => s.Uuid.Equals(uuid));

        void Later(Action action)
        {
            lock (gate)
                queue = queue.ContinueWith(_ =>
                {
                    Thread.Sleep(5);
                    if (closed) return;
                    try { action(); }
                    catch (Exception e) { Console.Error.WriteLine("BluetoothGatt: " + e); }
                }, TaskScheduler.Default);
        }

        bool InRange => BluetoothAdapter.DefaultAdapter.IsEnabled && BluetoothAdapter.DefaultAdapter.RemoteDevices.Contains(Device);

        public bool Connect()
        {
            if (closed) return false;
            Later(() =>
            {
                if (ConnectionState == ProfileState.Connected) return;
                if (InRange && Device.OnConnect(this))
                {
                    ConnectionState = ProfileState.Connected;
                    Device.Track(this, true);
                    callback?.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Connected);
                }
                else
                    callback?.OnConnectionStateChange(this, (GattStatus)133, ProfileState.Disconnected);
            });
            return true;
        }

        public void Disconnect()
        {
            Later(() =>
            {
                if (ConnectionState != ProfileState.Connected) return;
                Drop();
                callback?.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected);
            });
        }

        internal void LinkLost()
        {
            Later(() =>
            {
                if (ConnectionState != ProfileState.Connected) return;
                Drop();
                callback?.OnConnectionStateChange(this, (GattStatus)8, ProfileState.Disconnected);
            });
        }

        void Drop()
        {
            ConnectionState = ProfileState.Disconnected;
            Device.Track(this, false);
            Device.OnDisconnected(this);
        }

        /// <summary>Ends the connection silently: no more callbacks come.</summary>
        public void Close()
        {
            lock (gate)
            {
                if (closed) return;
                queue = queue.ContinueWith(_ => { if (ConnectionState == ProfileState.Connected) Drop(); }, TaskScheduler.Default);
                closed = true;
            }
        }

        public bool DiscoverServices()
        {
            if (closed || ConnectionState != ProfileState.Connected) return false;
            Later(() =>
            {
                var found = Device.OnDiscoverServices(this).ToList();
                lock (gate) services = found;
                callback?.OnServicesDiscovered(this, GattStatus.Success);
            });
            return true;
        }

        public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (closed || ConnectionState != ProfileState.Connected || characteristic == null) return false;
            Later(() =>
            {
                var status = Device.OnCharacteristicRead(this, characteristic);
                callback?.OnCharacteristicRead(this, characteristic, status);
            });
            return true;
        }

        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            if (closed || ConnectionState != ProfileState.Connected || characteristic == null) return false;
            var value = characteristic.GetValue()?.ToArray() ?? new byte[0];
            Later(() =>
            {
                var status = Device.OnCharacteristicWrite(this, characteristic, value);
                callback?.OnCharacteristicWrite(this, characteristic, status);
            });
            return true;
        }

        public bool RequestMtu(int mtu)
        {
            if (closed || ConnectionState != ProfileState.Connected) return false;
            Later(() => callback?.OnMtuChanged(this, Math.Min(mtu, Device.MaxMtu), GattStatus.Success));
            return true;
        }
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState) { }
        public virtual void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status) { }
        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
        public virtual void OnMtuChanged(BluetoothGatt gatt, int mtu, [GeneratedEnum] GattStatus status) { }
    }

    public class BluetoothGattService : Java.Lang.Object
    {
        readonly List<BluetoothGattCharacteristic> characteristics = new List<BluetoothGattCharacteristic>();
        public BluetoothGattService(UUID uuid, GattServiceType serviceType) { Uuid = uuid; Type = serviceType; }
        public UUID Uuid { get; }
        public GattServiceType Type { get; }
        public IList<BluetoothGattCharacteristic> Characteristics => characteristics.ToList();
        public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            characteristic.Service = this;
            characteristics.Add(characteristic);
            return true;
        }
        public BluetoothGattCharacteristic GetCharacteristic(UUID uuid) => characteristics.FirstOrDefault(c => c.Uuid.Equals(uuid));
    }

    public class BluetoothGattCharacteristic : Java.Lang.Object
    {
        byte[] value;
        public BluetoothGattCharacteristic(UUID uuid, GattProperty properties, GattPermission permissions) { Uuid = uuid; Properties = properties; Permissions = permissions; }
        public UUID Uuid { get; }
        public GattProperty Properties { get; }
        public GattPermission Permissions { get; }
        public BluetoothGattService Service { get; internal set; }
        public byte[] GetValue() { lock (this) return value; }
        public bool SetValue(byte[] value) { lock (this) this.value = value; return true; }

        /// <summary>The text as UTF-8 bytes; null sets no value.</summary>
        public bool SetValue(string value) => SetValue(value == null ? null : System.Text.Encoding.UTF8.GetBytes(value));
        public string GetStringValue(int offset)
        {
            var v = GetValue();
            return v == null || offset > v.Length ? null : System.Text.Encoding.UTF8.GetString(v, offset, v.Length - offset);
        }
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1,
        FirstMatch = 2,
        MatchLost = 4,
    }

    public enum ScanFailure
    {
        AlreadyStarted = 1,
        ApplicationRegistrationFailed = 2,
        InternalError = 3,
        FeatureUnsupported = 4,
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult([GeneratedEnum] ScanCallbackType callbackType, ScanResult result) { }
        public virtual void OnBatchScanResults(IList<ScanResult> results) { }
        public virtual void OnScanFailed([GeneratedEnum] ScanFailure errorCode) { }
    }

    public sealed class ScanResult : Java.Lang.Object
    {
        public ScanResult(BluetoothDevice device, ScanRecord scanRecord, int rssi) { Device = device; ScanRecord = scanRecord; Rssi = rssi; }
        public BluetoothDevice Device { get; }
        public ScanRecord ScanRecord { get; }
        public int Rssi { get; }
    }

    /// <summary>An advertisement: flags, 16-bit service data, the device name.</summary>
    public sealed class ScanRecord : Java.Lang.Object
    {
        public ScanRecord(int advertiseFlags, IDictionary<ParcelUuid, byte[]> serviceData, string deviceName)
        {
            AdvertiseFlags = advertiseFlags;
            ServiceData = serviceData ?? new Dictionary<ParcelUuid, byte[]>();
            DeviceName = deviceName;
        }

        public int AdvertiseFlags { get; }
        public IDictionary<ParcelUuid, byte[]> ServiceData { get; }
        public string DeviceName { get; }
        public byte[] GetServiceData(ParcelUuid serviceDataUuid) => serviceDataUuid != null && ServiceData.TryGetValue(serviceDataUuid, out var d) ? d : null;

        /// <summary>The advertisement as sent over the air (AD structures).</summary>
        public byte[] GetBytes()
        {
            var bytes = new List<byte> { 2, 0x01, (byte)AdvertiseFlags };
            foreach (var kv in ServiceData)
            {
                int uuid16 = Convert.ToInt32(kv.Key.ToString().Substring(4, 4), 16);
                bytes.Add((byte)(3 + kv.Value.Length));
                bytes.Add(0x16);
                bytes.Add((byte)uuid16);
                bytes.Add((byte)(uuid16 >> 8));
                bytes.AddRange(kv.Value);
            }
            if (DeviceName != null)
            {
                var name = System.Text.Encoding.UTF8.GetBytes(DeviceName);
                bytes.Add((byte)(1 + name.Length));
                bytes.Add(0x09);
                bytes.AddRange(name);
            }
            return bytes.ToArray();
        }
    }

    /// <summary>While a scan runs, each advertising device in range is reported on the UI thread about once a second.</summary>
    public sealed class BluetoothLeScanner : Java.Lang.Object
    {
        readonly BluetoothAdapter adapter;
        readonly Dictionary<object, Action<ScanResult>> scans = new Dictionary<object, Action<ScanResult>>();

        internal BluetoothLeScanner(BluetoothAdapter adapter) { this.adapter = adapter; }

        public void StartScan(ScanCallback callback)
        {
            if (!Start(callback, r => callback.OnScanResult(ScanCallbackType.AllMatches, r)))
                Looper.MainLooper.Post(() => callback.OnScanFailed(ScanFailure.AlreadyStarted));
        }

        public void StopScan(ScanCallback callback) => Stop(callback);

        internal bool Start(object key, Action<ScanResult> report)
        {
            lock (scans)
            {
                if (scans.ContainsKey(key)) return false;
                scans[key] = report;
            }
            Looper.MainLooper.Post(() => Round(key, report), 100);
            return true;
        }

        void Round(object key, Action<ScanResult> report)
        {
            lock (scans) if (!scans.TryGetValue(key, out var current) || current != report) return;
            foreach (var device in adapter.RemoteDevices)
                if (device.ScanRecord is ScanRecord record)
                    report(new ScanResult(device, record, device.Rssi));
            Looper.MainLooper.Post(() => Round(key, report), 1000);
        }

        internal void Stop(object key) { lock (scans) scans.Remove(key); }
        internal void StopAll() { lock (scans) scans.Clear(); }
    }
}
