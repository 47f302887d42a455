/*
 * Declares the contract for a Bluetooth LE GATT manager. It covers initialising, connecting,
 * disconnecting, cancelling and closing, reading and writing characteristics, and exposing the
 * GATT object, its characteristics and the connection state. It also covers turning device
 * responses into bytes or text, and fetching or saving parameter values as a string result.
 */
using Android.Bluetooth;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using TechnicianTool.Core.BluetoothEnums;

namespace TechnicianTool.Droid.Classes.Bluetooth.Interfaces
{
    public interface IBluetoothLEManager
    {
        List<BluetoothGattCharacteristic> GattCharacteristics { get; set; }
        BluetoothGatt BluetoothGatt { get; set; }

        void ReadCharacteristic(BluetoothGattCharacteristic characteristic);
        /// <summary>
        /// When no action type is given, a write is tagged as DeviceActionType.Read.
        /// </summary>
        void WriteCharacteristic(BluetoothGattCharacteristic characteristic, DeviceActionType actionType=DeviceActionType.Read);
        bool Connect();
        void Disconnect();
        State ConnectionState { get; set; }
        byte[] ProcessDeviceResponse(string response);
        string DecodeResponse(string response);
        void SetGattCharacteristics();
        string GetParameterData();
        string SaveParameterValues();

        void Cancel();
        void Close();
        bool Initialize();
    }
}
