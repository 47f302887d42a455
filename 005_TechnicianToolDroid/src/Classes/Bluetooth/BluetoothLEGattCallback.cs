/*
 * Turns Android GATT callbacks into events on a BluetoothLEService: connection changes are also
 * broadcast as intent actions, and characteristic reads are joined into one payload. A payload
 * comes as repeated reads of the same characteristic, each with a 6-byte header and up to 122 data
 * bytes. The callback re-reads until the declared total length is reached, then raises
 * CharacteristicRead with the decoded string.
 */
using Android.Bluetooth;
using Android.Runtime;
using System;
using TechnicianTool.Core;
using TechnicianTool.Core.Extensions;

namespace TechnicianTool.Droid.Classes.Bluetooth
{
    public class BluetoothLEGattCallback : BluetoothGattCallback
    {
        private const int PacketSize = 122;

        private BluetoothLEService service;

        // The payload so far and the counters, kept from one read to the re-read it asks for.
        private byte[] bytes;
        private int indexInByteArray = 0;
        private int indexByte = 0;

        public BluetoothLEGattCallback(BluetoothLEService s)
        {
            service = s;
        }

        public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, [GeneratedEnum] ProfileState newState)
        {
            // Other states, such as connecting, are ignored.
            if (newState == ProfileState.Connected || newState == ProfileState.Disconnected)
            {
                string intentAction = (newState == ProfileState.Connected) ?
                                           "com.xamarin.bluetooth.le.ACTION_GATT_CONNECTED" : "com.xamarin.bluetooth.le.ACTION_GATT_DISCONNECTED";
                service.BroadcastUpdate(intentAction);

                service.ConnectionStateChanged?.Invoke(this, newState);
            }
        }

        public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
        {
            service.ServicesDiscovered?.Invoke(this, status);
        }

        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            try
            {
                // A new payload starts in an empty buffer.
                if (indexByte == 0)
                {
                    // The buffer holds 512 bytes, so a longer payload makes the copy throw and the
                    // catch below reports it.
                    bytes = new byte[512];
                }
                byte[] leData = characteristic.GetValue();
                // Bytes 3 and 2 are swapped because Java BigInteger reads big-endian, so offsets
                // 2–3 hold the total length low byte first. Offsets 4–5 hold this chunk's length
                // the same way, and data starts at offset 6.
                byte[] valueFull = new byte[2] { leData[3], leData[2] };

                short jsonLength = new Java.Math.BigInteger(valueFull).ShortValue();

                byte[] valueHalf = new byte[2] { leData[5], leData[4] };

                short leDataLength = new Java.Math.BigInteger(valueHalf).ShortValue();

                // A chunk shorter than PacketSize is taken as the last one, so indexByte jumps to
                // the total. Example, total 300: two full reads copy 122 each (indexByte 122, then
                // 244) and each asks for a re-read; the third copies the remaining 56 and the
                // event fires.
                if (leDataLength < PacketSize)
                {
                    for (int i = 0; i < leDataLength; i++)
                    {
                        bytes[indexInByteArray++] = leData[6 + i];
                    }
                    indexByte = jsonLength;
                    indexInByteArray = 0;
                }
                else if (jsonLength - indexByte >= PacketSize)
                {
                    for (int i = 0; i < PacketSize; i++)
                    {
                        bytes[indexInByteArray++] = leData[6 + i];
                    }
                    indexByte += PacketSize;
                    // Re-reading the same characteristic brings the next chunk back into this
                    // method.
                    gatt.ReadCharacteristic(characteristic);
                }
                else
                {
                    // Copies only the bytes still owed by the total, even if the chunk header
                    // claims more.
                    for (int i = 0; i < jsonLength - indexByte; i++)
                    {
                        bytes[indexInByteArray++] = leData[6 + i];
                    }
                    indexByte += jsonLength - indexByte;
                    indexInByteArray = 0;
                }

                if (jsonLength == indexByte)
                {
                    // Resetting indexByte makes the next read start a fresh buffer.
                    indexByte = 0;
                    service.CharacteristicRead?.Invoke(this, bytes.ByteArrayToString(jsonLength));
                }

            }
            catch (Exception e)
            {
                ErrorHandler.HandleError("Bluetooth OnCharacteristicRead error", e, GetType().Name, nameof(OnCharacteristicRead));
            }
        }

        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
        {
            try
            {
                base.OnCharacteristicWrite(gatt, characteristic, status);
                // Reports success whatever the status argument holds.
                service.CharacteristicWritten?.Invoke(this, true);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError("Bluetooth OnCharacteristicWrite error", e, GetType().Name, nameof(OnCharacteristicWrite));
            }
        }
    }
}
