/*
 * Keeps the Bluetooth session state that several view models share: messenger subscriptions, the
 * parameters to fetch with their processed flags, hex strings per parameter, pending save text,
 * and the connected device's address and name. Each message type has a token property. Its
 * subscribe method drops any existing subscription before adding a new weak one, and its
 * unsubscribe method clears the token, so this service holds at most one subscription per type.
 * Reconnect prompts go through the user interaction service, with titles formatted from the data
 * service's device type.
 */
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.Services
{
    public class SharedBluetoothLeService : ISharedBluetoothLeService
    {
        private IMvxMessenger _messenger;
        private IUserInteraction _userInteraction;
        private IDataService _dataService;

        /// <summary>
        /// Backing field for HexStrings, left null until the first read.
        /// </summary>
        Dictionary<DeviceParameter, string> _hexStrings;
     
    #region CONSTUCTOR
        /// <summary>
        /// Messenger, user interaction and data service are resolved from the Mvx container here,
        /// so they must be registered before this service is created.
        /// </summary>
        public SharedBluetoothLeService()
        {
            DeviceParameters = new List<BluetoothParameterModel>();
            ParameterStringToSave = string.Empty;
            ParameterSavedMessage = string.Empty;
            _messenger = Mvx.Resolve<IMvxMessenger>();
            _userInteraction = Mvx.Resolve<IUserInteraction>();
            _dataService = Mvx.Resolve<IDataService>();
            this.DataMessageToken = null;
            this.ConnectionStateMessageToken = null;
        }      
        #endregion

        #region Messages and events
        public MvxSubscriptionToken ConnectionManagerMessageToken { get; set; }

        public void ConnectionManagerMessageSubscribe(Action<ConnectionManagerMessage> action)
        {
            ConnectionManagerMessageUnsubscribe();
            // A weak subscription means the messenger by itself does not keep the handler's target
            // alive.
            ConnectionManagerMessageToken = _messenger.Subscribe<ConnectionManagerMessage>(action, MvxReference.Weak);
        }

        public void ConnectionManagerMessageUnsubscribe()
        {
            if (ConnectionManagerMessageToken != null)
            {
                _messenger.Unsubscribe<ConnectionManagerMessage>(ConnectionManagerMessageToken);
                ConnectionManagerMessageToken = null;
            }
        }

        // Broadcast data messages to subscriber (like CalibrationViewModel)
        public MvxSubscriptionToken DataMessageToken { get; set; }

        public void DataMessageSubscribe(Action<BluetoothDataMessage> action)
        {
            DataMessageUnsubscribe();
            DataMessageToken = _messenger.Subscribe<BluetoothDataMessage>(action, MvxReference.Weak);
        }

        public void DataMessageUnsubscribe()
        {
            if (DataMessageToken != null)
            {
                _messenger.Unsubscribe<BluetoothDataMessage>(DataMessageToken);
                DataMessageToken = null;
            }
        }

        // Broadcast connection state messages to subscriber (like DashboardViewModel)
        public MvxSubscriptionToken ConnectionStateMessageToken { get; set; }

        public void ConnectionStateMessageSubscribe(Action<ConnectionStateMessage> action)
        {
            ConnectionStateMessageUnsubscribe();
            ConnectionStateMessageToken = _messenger.Subscribe<ConnectionStateMessage>(action, MvxReference.Weak);
        }

        public void ConnectionStateMessageUnsubscribe()
        {
            if (ConnectionStateMessageToken != null)
            {
                _messenger.Unsubscribe<ConnectionStateMessage>(ConnectionStateMessageToken);
                ConnectionStateMessageToken = null;
            }
        }

        /// <summary>
        /// Subscribes only a type that has no token yet; if one exists, the earlier handler stays
        /// and the handler passed here for that type is ignored.
        /// </summary>
        public void SubscribeToMessages(Action<BluetoothDataMessage> OnDataReceived, Action<ConnectionStateMessage> OnConnectionStateChanged)
        {
            if (this.DataMessageToken == null)
            {
                DataMessageSubscribe(msg =>
                {
                    OnDataReceived(msg);
                });
            }
            if(this.ConnectionStateMessageToken == null)
            {
                ConnectionStateMessageSubscribe(msg =>
                {
                    OnConnectionStateChanged(msg);
                });
            }
        }

        /// <summary>
        /// Ends both the data and the connection state subscriptions but leaves the connection
        /// manager subscription in place.
        /// </summary>
        public void UnsubscribeFromMessages()
        {
            DataMessageUnsubscribe();
            ConnectionStateMessageUnsubscribe();
        }

        #endregion

        /// <summary>
        /// The calibration service's NavigateTo sets this to false before it opens a calibration
        /// screen.
        /// </summary>
        public bool DisconnectOnNavigate { get; set; }

        public bool IsBluetoothLoading { get; set; }

        public bool IsBluetoothRefreshing { get; set; }

        /// <summary>
        /// Created on the first read, so callers always get a dictionary rather than null.
        /// </summary>
        public Dictionary<DeviceParameter, string> HexStrings
        {
            get
            {
                if (_hexStrings == null)
                {
                    _hexStrings = new Dictionary<DeviceParameter, string>();
                }
                return _hexStrings;
            }
        }

        /// <summary>
        /// Each requested parameter gets a fresh entry with IsProcessed false and no items. The
        /// list is assigned to the container-resolved service, and duplicates are kept as separate
        /// entries.
        /// </summary>
        public void SetDeviceParamerters(List<DeviceParameter> parametersToFetch)
        {
            var bluetoothParameters = new List<BluetoothParameterModel>();
            foreach (var parameter in parametersToFetch)
            {
                bluetoothParameters.Add(new BluetoothParameterModel { ParameterEntity = parameter });
            }

            Mvx.Resolve<ISharedBluetoothLeService>().DeviceParameters = bluetoothParameters;
        }

        public DeviceActionType DeviceAction { get; set; }

        public string EnteredID { get; set; }

        public bool IsInitialized { get; set; }

        public DeviceParameter CurrentDeviceParameter { get; set; }

        public bool SkipBLEScanning { get; set; }

        public List<BluetoothParameterModel> DeviceParameters { get; set; }

        /// <summary>
        /// First throws InvalidOperationException when CurrentDeviceParameter has no entry; with
        /// duplicates, only the first matching entry is marked.
        /// </summary>
        public void MarkCurrentParameterAsProcessed()
        {
            var param = DeviceParameters
                .First(x => x.ParameterEntity == CurrentDeviceParameter);

            param.IsProcessed = true;
        }

        /// <summary>
        /// Returns both save strings to the empty state that the constructor sets.
        /// </summary>
        public void ResetSaveParameters()
        {
            this.ParameterStringToSave = string.Empty;
            this.ParameterSavedMessage = string.Empty;
        }

        public string ParameterStringToSave { get; set; }

        public string ParameterSavedMessage { get; set; }

        public string DeviceAddress { get; set; }

        public string DeviceName { get; set; }

        /// <summary>
        /// When isTryAgain is false, shows the reconnect prompt with the connection-lost title;
        /// when true, shows the try-again prompt with the could-not-connect title.
        /// </summary>
        public void ConfirmReconnect(Action yesAction, Action noAction, bool isTryAgain = false, Action onDismissed = null)
        {
            if (!isTryAgain)
            {
                Confirm(LanguageResolver.ReconnectPromptText, string.Format(LanguageResolver.ConnectionToAssetLostText,_dataService.MobileDeviceType),
                    yesAction, noAction, onDismissed);
            }
            else
            {
                Confirm(LanguageResolver.TryAgainPromptText, string.Format(LanguageResolver.CouldNotConnectAssetText, _dataService.MobileDeviceType),
                    yesAction, noAction, onDismissed);
            }
        }

        /// <summary>
        /// The message goes first and the title later in the user interaction call. A yes answer
        /// runs confirmAction, any other answer runs declineAction, and onDismissed is passed
        /// through unchanged.
        /// </summary>
        private void Confirm(string message, string title, Action confirmAction, Action declineAction, Action onDismissed = null)
        {
            _userInteraction.Confirm(message,
                answer =>
                {
                    if (answer)
                    {
                        confirmAction.Invoke();
                    }
                    else
                    {
                        declineAction.Invoke();
                    }
                }, title, LanguageResolver.Yes, LanguageResolver.No, onDismissed);
        }
    }
}
