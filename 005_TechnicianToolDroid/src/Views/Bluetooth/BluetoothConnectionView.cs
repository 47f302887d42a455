/*
 * Shows a full-screen, cancellable dialog while a Bluetooth LE link to the selected asset device
 * is set up. OnStart starts Connect unless a connection is already loading. Connect binds the
 * BluetoothLEService when the shared service connection is not yet connected, or else calls
 * ConnectToDevice, and then registers that connection as a receiver for GATT-disconnect and
 * adapter-state broadcasts. ConnectToDevice either moves on and closes the dialog, or offers a
 * reconnect through PromptReconnect. The view model's IsCancelled and IsLoading flags are the
 * shared state that lets cancel, retry and late results agree.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using TechnicianTool.Common.Enums;
using TechnicianTool.Common.Enums.Bluetooth;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes.Bluetooth;
using TechnicianTool.Droid.Classes.Helpers;
using TechnicianTool.Droid.Views.Navigation;

namespace TechnicianTool.Droid.Views.Bluetooth
{
    [Activity]
    [Register("techniciantool.droid.views.bluetooth.BluetoothConnectionView")]
    public class BluetoothConnectionView : MvxDialogFragment
    {
        private View _view;

        private TextView _connectingToTextView;
        private TextView _deviceNameTextView;
        private TextView _deviceIMEITextView;

        /// <summary>
        /// Resolved once in the constructor; it publishes ConnectionStateMessage when a successful
        /// connect should not navigate.
        /// </summary>
        private IMvxMessenger _messenger;
        /// <summary>
        /// Keeps PromptReconnect to one open reconnect prompt at a time; the prompt's final
        /// callback clears it again.
        /// </summary>
        private bool _isConfirmVisible;

        public BluetoothConnectionView()
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _isConfirmVisible = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView();

            return _view;
        }

        /// <summary>
        /// Runs when the dialog is cancelled, including by a touch outside it, which SetupDialog
        /// enables. IsCancelled is set first so that a connection finishing later is torn down in
        /// ConnectToDevice instead of navigating. The disconnect and the navigation to the asset
        /// install summary run on background tasks and are not awaited.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            BluetoothConnectionViewModel.IsCancelled = true;
            UnregisterReceiver();

            Task.Run(async () =>
            {
                await BluetoothLE.ServiceConnection.Disconnect();
            });

            Task.Run(async () => await NavigationHelper.Navigate<AssetInstallSummaryViewModel>());

            base.OnCancel(dialog);
        }

        /// <summary>
        /// Inflation must come first because SetupDialog, the FindViewById lookups and the bindings
        /// all work on _view, and the controls must be found before InitBindings binds them.
        /// </summary>
        private void InitView()
        {
            _view = this.BindingInflate(Resource.Layout.View_BluetoothConnection, null);

            SetupDialog();
            InitViewControls();
            InitBindings();
        }

        /// <summary>
        /// IsCancelled is cleared on every start so that an earlier cancel does not suppress this
        /// attempt. When IsLoading is already true a connect is in progress, so no second one is
        /// started.
        /// </summary>
        public override void OnStart()
        {
            BluetoothConnectionViewModel.IsCancelled = false;
            base.OnStart();

            if (!BluetoothConnectionViewModel.IsLoading)
            {
                Task.Run(async () => { await Connect(); });
            }
        }

        /// <summary>
        /// Direct cast of the MvvmCross view model: it yields null when none is set and throws
        /// InvalidCastException for any other type.
        /// </summary>
        private BluetoothConnectionViewModel BluetoothConnectionViewModel
        {
            get { return (BluetoothConnectionViewModel)this.ViewModel; }
        }

        private void InitBindings()
        {
            var bindingSet = this.CreateBindingSet<BluetoothConnectionView, BluetoothConnectionViewModel>();

            bindingSet.Bind(_connectingToTextView).For(textView => textView.Text).To(vm => vm.Title);
            bindingSet.Bind(_deviceNameTextView).For(textView => textView.Text).To(vm => vm.DeviceName);
            bindingSet.Bind(_deviceIMEITextView).For(textView => textView.Text).To(vm => vm.DeviceIMEI);

            bindingSet.Apply();
        }

        private void InitViewControls()
        {
            _connectingToTextView = _view.FindViewById<TextView>(Resource.Id.ConnectingToTextview);
            _deviceNameTextView = _view.FindViewById<TextView>(Resource.Id.DeviceNameTextview);
            _deviceIMEITextView = _view.FindViewById<TextView>(Resource.Id.DeviceIMEITextView);
        }

        /// <summary>
        /// The transparent background and MatchParent size make the dialog cover the screen.
        /// Outside touches cancel it, which leads to OnCancel.
        /// </summary>
        private void SetupDialog()
        {
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog.SetCanceledOnTouchOutside(true);
        }

        /// <summary>
        /// Listens for the GATT-disconnected action and for adapter state changes, delivering both
        /// to the shared service connection, which is itself the receiver.
        /// </summary>
        private void RegisterReceiver()
        {
            var intents = new System.Collections.Generic.List<string>()
            {
                "com.xamarin.bluetooth.le.ACTION_GATT_DISCONNECTED",
                BluetoothAdapter.ActionStateChanged
            };

            var intentFilter = IntentHelper.GetIntentFilter(intents);

            try
            {
                Application.Context.RegisterReceiver((BluetoothLE.ServiceConnection as BluetoothLEServiceConnection), intentFilter);
            }
            catch (Exception ex)
            {
                //Error solved registering receiver twice if connection is established
            }
        }

        /// <summary>
        /// Clears open alerts, tells the user that Bluetooth is off and returns to the asset
        /// install summary on a background task.
        /// </summary>
        public void OnBluetoothOff()
        {
            BluetoothConnectionViewModel.UserInteraction.DismissAlerts();
            Toast.MakeText(Application.Context, LanguageResolver.BluetoothNotEnabledText, ToastLength.Long).Show();
            Task.Run(async () => await NavigationHelper.Navigate<AssetInstallSummaryViewModel>());
        }

        /// <summary>
        /// IsLoading is set before anything else so that OnStart and PromptReconnect see a connect
        /// in progress. The service connection is created lazily with this view and kept in the
        /// static BluetoothLE holder for reuse. When it is not connected, the service is bound with
        /// AutoCreate and ConnectToDevice is not called here. When it is connected, the device
        /// connection is attempted directly. The receiver is registered after either path.
        /// </summary>
        private async Task Connect()
        {
            BluetoothConnectionViewModel.IsLoading = true;

            if (BluetoothLE.ServiceConnection == null)
            {
                BluetoothLE.ServiceConnection = new BluetoothLEServiceConnection(this);
            }

            if (!(BluetoothLE.ServiceConnection as BluetoothLEServiceConnection).IsConnected)
            {
                try
                {
                    var gattServiceIntent = new Intent(Application.Context, typeof(BluetoothLEService));
                    Application.Context.BindService(gattServiceIntent, (BluetoothLE.ServiceConnection as BluetoothLEServiceConnection), Bind.AutoCreate);
                }
                catch (Exception ex)
                {
                    ErrorHandler.HandleError("Bind BluetoothLeService error", ex, GetType().Name, "Connect");
                }
            }
            else
            {
                await ConnectToDevice();
            }

            RegisterReceiver();
        }

        /// <summary>
        /// Dismissal goes through the navigation view's singleton instance; when that instance is
        /// null nothing happens.
        /// </summary>
        public void DismissDialog()
        {
            if (NavigationView.Instance != null)
            {
                NavigationView.Instance.DismissBLEConnectionDialog();
            }
        }

        public void UnregisterReceiver()
        {
            try
            {
                Application.Context.UnregisterReceiver((BluetoothLE.ServiceConnection as BluetoothLEServiceConnection));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Acts only when a view model exists, the data service marks the asset as a Bluetooth
        /// device and a device address is known. Otherwise it returns without touching IsLoading or
        /// the dialog.
        /// </summary>
        public async Task ConnectToDevice()
        {
            if (BluetoothConnectionViewModel != null && BluetoothConnectionViewModel.DataService.IsAssetBluetoothDevice
                 && !string.IsNullOrEmpty(BluetoothConnectionViewModel.SharedBluetoothLeService.DeviceAddress))
            {
                var connected = await BluetoothLE.ServiceConnection.Connect();

                if (connected)
                {
                    // A connect that succeeds after the user cancelled is undone in the else
                    // branch: the receiver is removed and the link is disconnected.
                    if (!BluetoothConnectionViewModel.IsCancelled)
                    {
                        // Navigate chooses between opening diagnostics and only announcing the
                        // Connected state to messenger subscribers.
                        if (BluetoothConnectionViewModel.Navigate)
                        {
                            BluetoothConnectionViewModel.NavigateToDiagnostics();
                        }
                        else
                        {
                            _messenger.Publish(new ConnectionStateMessage(ConnectionState.Connected));
                        }

                        BluetoothConnectionViewModel.IsLoading = false;
                        DismissDialog();
                    }
                    else
                    {
                        UnregisterReceiver();
                        await BluetoothLE.ServiceConnection.Disconnect();
                    }
                }
                else
                {
                    // A failure after cancellation is ignored; otherwise the user is asked whether
                    // to retry.
                    if (!BluetoothConnectionViewModel.IsCancelled)
                    {
                        PromptReconnect();
                    }
                }
            }
        }

        /// <summary>
        /// ConfirmReconnect is given three things. The first two are a confirm action and a decline
        /// action, which only record the choice in confirmed. Then comes the current IsLoading
        /// value, and finally an action that acts on the recorded choice.
        /// </summary>
        public void PromptReconnect()
        {
            if (!_isConfirmVisible)
            {
                _isConfirmVisible = true;

                var confirmed = false;

                BluetoothConnectionViewModel.SharedBluetoothLeService.ConfirmReconnect(() =>
                {
                    confirmed = true;
                }, () =>
                {
                    confirmed = false;
                }, BluetoothConnectionViewModel.IsLoading, async () =>
                {
                    // The visible flag is cleared before acting so that a later failure can prompt
                    // again. On confirm, a load in progress retries Connect; otherwise the
                    // connection dialog is shown again. On decline, the attempt is marked
                    // cancelled and the dialog is closed if loading. The user then goes back when
                    // they came from the menu, or otherwise to the asset install summary.
                    BluetoothConnectionViewModel.UserInteraction.DismissAlerts();
                    _isConfirmVisible = false;

                    if (confirmed)
                    {
                        if (BluetoothConnectionViewModel.IsLoading)
                        {
                            await Connect();
                        }
                        else
                        {
                            await Task.Run(() =>
                            {
                                NavigationView.Instance?.ShowBLEConnectionDialog(false);
                            });
                        }
                    }
                    else
                    {
                        BluetoothConnectionViewModel.IsCancelled = true;

                        if (BluetoothConnectionViewModel.IsLoading)
                        {
                            DismissDialog();
                        }

                        if (Mvx.IoCProvider.Resolve<IDataService>().NavigateFromMenu)
                        {
                            await BluetoothConnectionViewModel.DoBack();
                        }
                        else
                        {
                            await NavigationHelper.Navigate<AssetInstallSummaryViewModel>();
                        }
                    }
                });
            }
        }
    }
}
