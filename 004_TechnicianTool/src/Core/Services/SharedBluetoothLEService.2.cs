/*
 * Serves the Bluetooth screens with two cancellation sources they create and cancel, a reconnect
 * flag, and forwarded properties whose values live in the resolved ISharedBluetoothLeService. All
 * dependencies are resolved from the MvvmCross IoC container in the constructor, so they must be
 * registered before the first instance is built. Screens subscribe to ConnectionStateMessage
 * through ConnectionStateMessageSubscribe; the token is kept on the shared object, so a
 * subscription from any screen ends the previous one. Reconnect prompts go through
 * IUserInteraction, and the user's answer is routed back into actions the caller supplies.
 */
using System;
using System.Threading;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.Messages.Bluetooth;

namespace TechnicianTool.Core.Services
{
    /// <summary>
    /// Bluetooth state shared across screens: cancellation token sources, reconnect prompts, and
    /// one connection-state subscription. The state both services hold is kept by
    /// ISharedBluetoothLeService, so a value written through either is read through both.
    /// </summary>
    public class SharedBluetoothLEService : ISharedBluetoothLEService
    {
        private IMvxMessenger _messenger;
        private IUserInteraction _userInteraction;
        private IDataService _dataService;
        private ISharedBluetoothLeService _shared;
        public SharedBluetoothLEService()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _userInteraction = Mvx.IoCProvider.Resolve<IUserInteraction>();
            _dataService = Mvx.IoCProvider.Resolve<IDataService>();
            _shared = Mvx.IoCProvider.Resolve<ISharedBluetoothLeService>();
            NavigateAfterReconnect = false;
        }

        /// <summary>
        /// Each instance keeps its own source here, not on the shared object; the map screen's
        /// GetRefreshedGPSData swaps in a new one on every fetch.
        /// </summary>
        public CancellationTokenSource DiagnosticsCancelTokenSource { get; set; }
        public bool NavigateAfterReconnect { get; set; }
        public CancellationTokenSource CalibrationCancelTokenSource { get; set; }
        public MvxSubscriptionToken ConnectionStateMessageToken { get => _shared.ConnectionStateMessageToken; set => _shared.ConnectionStateMessageToken = value; }

        /// <summary>
        /// Unsubscribing first leaves at most one live subscription, so the earlier action stops
        /// receiving messages. The token is stored so that it can be unsubscribed later.
        /// </summary>
        public void ConnectionStateMessageSubscribe(Action<ConnectionStateMessage> action)
        {
            ConnectionStateMessageUnsubscribe();
            ConnectionStateMessageToken = _messenger.Subscribe(action);
        }

        /// <summary>
        /// Does nothing when no token is stored; clearing the token to null keeps a second call
        /// from unsubscribing again.
        /// </summary>
        public void ConnectionStateMessageUnsubscribe()
        {
            if (ConnectionStateMessageToken != null)
            {
                _messenger.Unsubscribe<ConnectionStateMessage>(ConnectionStateMessageToken);
                ConnectionStateMessageToken = null;
            }
        }

        public bool IsInitialized { get => _shared.IsInitialized; set => _shared.IsInitialized = value; }

        public bool SkipBLEScanning { get => _shared.SkipBLEScanning; set => _shared.SkipBLEScanning = value; }

        public string DeviceAddress { get => _shared.DeviceAddress; set => _shared.DeviceAddress = value; }

        public string DeviceName { get => _shared.DeviceName; set => _shared.DeviceName = value; }

        /// <summary>
        /// With isTryAgain false the lost-connection prompt is shown; with true, the
        /// could-not-connect prompt. In both, MobileDeviceType fills the format placeholder and
        /// onDismissed is passed straight through.
        /// </summary>
        public void ConfirmReconnect(Action yesAction, Action noAction, bool isTryAgain=false, Action onDismissed = null)
        {
            if(!isTryAgain)
            {
                Confirm(LanguageResolver.ReconnectPromptText,
                        string.Format(LanguageResolver.ConnectionToAssetLostText, _dataService.MobileDeviceType),
                        yesAction,
                        noAction,
                        onDismissed);

            }
            else
            {
                Confirm(LanguageResolver.TryAgainPromptText,
                        string.Format(LanguageResolver.CouldNotConnectAssetText, _dataService.MobileDeviceType),
                        yesAction,
                        noAction,
                        onDismissed);
            }
        }

        /// <summary>
        /// Yes runs confirmAction and any other answer runs declineAction, so whichever one is
        /// picked must not be null. The button labels come from LanguageResolver.
        /// </summary>
        private void Confirm(string message, string title, Action confirmAction, Action declineAction, Action onDismissed = null)
        {
            _userInteraction.Confirm(
                message,
                confirmed =>
                {
                    if (confirmed)
                    {
                        confirmAction();
                    }
                    else
                    {
                        declineAction();
                    }
                },
                title, LanguageResolver.Yes, LanguageResolver.No, onDismissed: onDismissed);
        }

        /// <summary>
        /// Does nothing when there is no source or cancellation was already requested. Cancel(true)
        /// lets the first exception thrown by a registered callback propagate out of this call.
        /// </summary>
        public void CancelCalibrationToken()
        {
            if (CalibrationCancelTokenSource != null)
            {
                var tokenSource = this.CalibrationCancelTokenSource.Token;
                if (!CalibrationCancelTokenSource.Token.IsCancellationRequested)
                {
                    CalibrationCancelTokenSource.Cancel(true);
                }
            }
        }

        public void CancelDiagnosticsToken()
        {
            if(DiagnosticsCancelTokenSource != null)
            {
                var tokenSource = this.DiagnosticsCancelTokenSource.Token;
                if(!DiagnosticsCancelTokenSource.Token.IsCancellationRequested)
                {
                    DiagnosticsCancelTokenSource.Cancel(true);
                }
            }
        }

        /// <summary>
        /// Calibration is cancelled first; if that throws, the diagnostics source is not cancelled.
        /// </summary>
        public void CancelBLETokens()
        {
            CancelCalibrationToken();
            CancelDiagnosticsToken();
        }
    }
}
