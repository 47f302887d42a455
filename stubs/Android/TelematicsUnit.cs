// Stand-in for the telematics unit in the vehicle, a Bluetooth LE device. Each unit in TelematicsUnits.json (beside
// this assembly) is put in range by the stand-in BluetoothAdapter when it is first used and again on
// AndroidPlatform.Reset. A unit advertises flags 0x06 and its IMEI (little-endian, 7 bytes under service data 0x4000,
// 8 under 0x6000/0x6001), offers service f4d708b6-0100 with the ID (0200, write) and VALUE (0300, read/write)
// characteristics, and keeps the parameter key last written to ID (ASCII, e.g. "0403"). A read of VALUE answers
// [key byte 0][key byte 1][total data length LE16][this packet's length LE16][data], at most 122 data bytes a packet
// (a longer value goes out over successive reads); a write of VALUE (the same layout, one packet) stores its data
// for the key, answered from then on. Values are the data in wire form (hex); a list of values is stepped through, one a second
// since the unit came in range, as a driven vehicle's changing frequencies; a count ({"perSecond": n}) is a uint32 that goes up
// n a second since then, as its pulse count does. A unit with
// "answers": false never completes a connection: the attempt ends after 30 s with status 133, as Android gives up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using Android.Bluetooth.LE;
using Android.OS;
using Java.Util;

namespace Android.Bluetooth
{
    public class TelematicsUnit : BluetoothDevice
    {
        const int MaxData = 122;
        static readonly UUID ServiceUuid = UUID.FromString("f4d708b6-0100-0000-0000-3e1d05defe78");
        static readonly UUID IdUuid = UUID.FromString("f4d708b6-0200-0000-0000-3e1d05defe78");
        static readonly UUID ValueUuid = UUID.FromString("f4d708b6-0300-0000-0000-3e1d05defe78");

        readonly Dictionary<string, string[]> values;
        readonly Dictionary<string, uint> counts;
        readonly DateTime inRangeSince = DateTime.UtcNow;
        string key;
        int offset;

        public TelematicsUnit(string address, string name, ulong imei, string serviceData, bool answers, Dictionary<string, string[]> values, Dictionary<string, uint> counts = null) : base(address, name)
        {
            this.counts = counts ?? new Dictionary<string, uint>();
            Imei = imei;
            ServiceData = serviceData;
            Answers = answers;
            this.values = values;
        }

        public ulong Imei { get; }
        /// <summary>The 16-bit service data UUID it advertises its IMEI under: "4000", "6000" or "6001".</summary>
        public string ServiceData { get; }
        public bool Answers { get; }

        /// <summary>The units of the data file beside this assembly (none when there is no file).</summary>
        public static IEnumerable<TelematicsUnit> Load()
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(TelematicsUnit).Assembly.Location), "TelematicsUnits.json");
            if (!File.Exists(file)) yield break;
            using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            foreach (var u in doc.RootElement.GetProperty("units").EnumerateArray())
            {
                var p = u.TryGetProperty("parameters", out var ps) ? ps.EnumerateObject().ToList() : new List<JsonProperty>();
                yield return new TelematicsUnit(u.GetProperty("address").GetString(), u.GetProperty("name").GetString(), ulong.Parse(u.GetProperty("imei").GetString()),
                    u.GetProperty("serviceData").GetString(), !u.TryGetProperty("answers", out var a) || a.GetBoolean(),
                    p.Where(x => x.Value.ValueKind != JsonValueKind.Object).ToDictionary(x => x.Name.ToLowerInvariant(), x => x.Value.ValueKind == JsonValueKind.Array
                        ? x.Value.EnumerateArray().Select(v => v.GetString()).ToArray() : new[] { x.Value.GetString() }),
                    p.Where(x => x.Value.ValueKind == JsonValueKind.Object).ToDictionary(x => x.Name.ToLowerInvariant(), x => x.Value.GetProperty("perSecond").GetUInt32()));
            }
        }

        public override ScanRecord ScanRecord => new ScanRecord(0x06, new Dictionary<ParcelUuid, byte[]>
        {
            { ParcelUuid.FromString("0000" + ServiceData + "-0000-1000-8000-00805f9b34fb"), BitConverter.GetBytes(Imei).Take(ServiceData == "4000" ? 7 : 8).ToArray() },
        }, Name);

        public override bool OnConnect(BluetoothGatt gatt)
        {
            if (!Answers) Thread.Sleep(30000);
            return Answers;
        }

        public override IList<BluetoothGattService> OnDiscoverServices(BluetoothGatt gatt)
        {
            var service = new BluetoothGattService(ServiceUuid, GattServiceType.Primary);
            service.AddCharacteristic(new BluetoothGattCharacteristic(IdUuid, GattProperty.Write, GattPermission.Write));
            service.AddCharacteristic(new BluetoothGattCharacteristic(ValueUuid, GattProperty.Read | GattProperty.Write, GattPermission.Read | GattPermission.Write));
            return new List<BluetoothGattService> { service };
        }

        public override GattStatus OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            if (!characteristic.Uuid.Equals(ValueUuid) || key == null) return GattStatus.ReadNotPermitted;
            byte[] data;
            var seconds = (DateTime.UtcNow - inRangeSince).TotalSeconds;
            lock (values)
                data = values.TryGetValue(key, out var v) ? Convert.FromHexString(v[(int)seconds % v.Length])
                    : counts.TryGetValue(key, out var perSecond) ? BitConverter.GetBytes((uint)(perSecond * seconds)) : new byte[0];
            var length = Math.Min(MaxData, data.Length - offset);
            var packet = new byte[6 + length];
            packet[0] = Convert.ToByte(key.Substring(0, 2), 16);
            packet[1] = Convert.ToByte(key.Substring(2, 2), 16);
            BitConverter.GetBytes((ushort)data.Length).CopyTo(packet, 2);
            BitConverter.GetBytes((ushort)length).CopyTo(packet, 4);
            Array.Copy(data, offset, packet, 6, length);
            offset = offset + length < data.Length ? offset + length : 0;
            characteristic.SetValue(packet);
            return GattStatus.Success;
        }

        public override GattStatus OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, byte[] value)
        {
            if (characteristic.Uuid.Equals(IdUuid))
            {
                key = value.Length == 4 ? Encoding.ASCII.GetString(value).ToLowerInvariant() : null;
                offset = 0;
                return key != null ? GattStatus.Success : GattStatus.InvalidAttributeLength;
            }
            if (!characteristic.Uuid.Equals(ValueUuid) || key == null) return GattStatus.WriteNotPermitted;
            if (value.Length < 6) return GattStatus.InvalidAttributeLength;
            lock (values)
                values[key] = new[] { Convert.ToHexString(value, 6, Math.Min(BitConverter.ToUInt16(value, 4), value.Length - 6)).ToLowerInvariant() };
            return GattStatus.Success;
        }

        public override void OnDisconnected(BluetoothGatt gatt)
        {
            key = null;
            offset = 0;
        }
    }
}
