/*
 * Holds Bluetooth LE state: device address and name, loading and refresh flags, and the list of
 * device parameters to read or write, with the current parameter and action. Each messenger
 * subscription comes as a Subscribe method, a token property and an Unsubscribe method.
 * SubscribeToMessages takes the data and connection-state handlers together. MvvmCross ends a
 * subscription when its MvxSubscriptionToken is disposed.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Models;

namespace TechnicianTool.Core.Services.Contracts
{
    public interface ISharedBluetoothLeService
    {
        /// <summary>
        /// Holds one string per DeviceParameter. The property is get-only, but the dictionary's
        /// entries can still change through the returned reference.
        /// </summary>
        Dictionary<DeviceParameter, string> HexStrings { get; }

        DeviceActionType DeviceAction { get; set; }

        string EnteredID { get; set; }

        DeviceParameter CurrentDeviceParameter { get; set; }

        List<BluetoothParameterModel> DeviceParameters { get; set; }

        void MarkCurrentParameterAsProcessed();

        void ResetSaveParameters();

        string ParameterStringToSave { get; set; }

        string ParameterSavedMessage { get; set; }
        
        void SetDeviceParamerters(List<DeviceParameter> parametersToFetch);

        bool IsInitialized { get; set; }

        bool IsBluetoothLoading { get; set; }

        bool IsBluetoothRefreshing { get; set; }

        bool DisconnectOnNavigate { get; set; }

        string DeviceAddress { get; set; }

        string DeviceName { get; set; }

        bool SkipBLEScanning { get; set; }

        MvxSubscriptionToken DataMessageToken { get; set; }

        void DataMessageSubscribe(Action<BluetoothDataMessage> action);

        void DataMessageUnsubscribe();

        MvxSubscriptionToken ConnectionStateMessageToken { get; set; }

        void ConnectionStateMessageSubscribe(Action<ConnectionStateMessage> action);

        void ConnectionStateMessageUnsubscribe();

        void SubscribeToMessages(Action<BluetoothDataMessage> OnDataReceived, Action<ConnectionStateMessage> OnConnectionStateChanged);

        void UnsubscribeFromMessages();
        
        /// <summary>
        /// isTryAgain defaults to false and onDismissed to null, so a caller can pass only the yes
        /// and no actions.
        /// </summary>
        void ConfirmReconnect(System.Action yesAction, System.Action noAction, bool isTryAgain = false, System.Action onDismissed = null);
        
        MvxSubscriptionToken ConnectionManagerMessageToken { get; set; }

        void ConnectionManagerMessageSubscribe(Action<ConnectionManagerMessage> action);

        void ConnectionManagerMessageUnsubscribe();
    }
}
