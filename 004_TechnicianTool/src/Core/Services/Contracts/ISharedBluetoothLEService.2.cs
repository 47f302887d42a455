using System;
using System.Threading;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Messages.Bluetooth;

namespace TechnicianTool.Core.Services.Contracts
{
    /// <summary>
    /// Connection state shared across view models. It holds the cancellation sources for
    /// calibration and diagnostics.
    /// </summary>
    public interface ISharedBluetoothLEService
    {
        bool NavigateAfterReconnect { get; set; }

        CancellationTokenSource CalibrationCancelTokenSource { get; set; }

        CancellationTokenSource DiagnosticsCancelTokenSource { get; set; }

        bool IsInitialized { get; set; }

        string DeviceAddress { get; set; }

        string DeviceName { get; set; }

        bool SkipBLEScanning { get; set; }

        MvxSubscriptionToken ConnectionStateMessageToken { get; set; }

        /// <summary>
        /// Keep the returned subscription in ConnectionStateMessageToken so that unsubscribing can
        /// release it.
        /// </summary>
        void ConnectionStateMessageSubscribe(Action<ConnectionStateMessage> action);

        void ConnectionStateMessageUnsubscribe();
        /// <summary>
        /// Confirms the reconnect.
        /// </summary>
        /// <param name="isTryAgain">This dialog can be shown for an initial connect or to try an previously
        /// failed action again.  In the former case, set to false, in the later case set to true.</param>
        /// <param name="yesAction">Yes action.</param>
        /// <param name="noAction">No action.</param>
        /// <param name="onDismissed">Specifies the action to take when this dialog is dismissed.  This
        /// action is only executed if the user taps outside of the dialog.</param>
        void ConfirmReconnect(Action yesAction,
                              Action noAction,
                              bool isTryAgain = false,
                              Action onDismissed = null);

        void CancelCalibrationToken();

        void CancelDiagnosticsToken();

        /// <summary>
        /// Cancels both the calibration and diagnostics tokens.
        /// </summary>
        void CancelBLETokens();
    }
}
