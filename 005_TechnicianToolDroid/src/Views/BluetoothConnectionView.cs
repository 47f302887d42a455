/*
 * Dialog fragment that connects to an asset's Bluetooth LE device and closes once its GATT
 * services are found. OnStart runs Connect on a worker thread. Connect marks the view model as
 * loading, starts a timeout timer, binds or connects through the static ServiceConnection, and
 * then registers that connection as a broadcast receiver. The public On… methods handle connection
 * events: a service bind leads to an asset connect, and discovered services publish a Connected
 * message and close the dialog. A timeout or a dropped link asks the user to reconnect or go back.
 * IsConfirmVisible keeps that question from being shown twice at once.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common.Enums;
using TechnicianTool.Common.Enums.Bluetooth;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using static TechnicianTool.Droid.Classes.Bluetooth.BluetoothLE;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views
{
    [Activity]
    public class BluetoothConnectionView : MvxDialogFragment
    {
        private View _view;
        private TextView connectingToTextView;
        private TextView deviceNameTextView;
        private TextView deviceIMEITextView;
        IMvxMessenger _messenger;
        /// <summary>
        /// Set to true when a reconnect question is shown, and cleared by that question's last
        /// callback.
        /// </summary>
        bool IsConfirmVisible;

        public BluetoothConnectionView()
        {
            // The messenger is resolved from the MvvmCross container when the fragment is
            // constructed.
            _messenger = MvvmCross.Platform.Mvx.Resolve<IMvxMessenger>();
            IsConfirmVisible = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.BluetoothConnectionView, null);

            // SetupDialog uses the dialog created by the base call. InitViews must run before
            // InitBindings, because the bindings target the views it finds.
            SetupDialog();
            InitViews();
            InitBindings();
            return _view;
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            UnregisterReceiver();

            // Stopping the timer keeps the timeout handler from asking to reconnect after the user
            // has cancelled.
            BluetoothConnectionViewModel.StopTimer(CancelTimer_Elapsed);

            try
            {
                // A failed disconnect is logged but does not stop the cancel from completing.
                ServiceConnection.DisconnectFromAsset();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Disconnect from asset error", ex, GetType().Name, nameof(OnCancel));
            }

            // Back navigation is started on a worker thread and not awaited, so the dialog's
            // cancel handling is not delayed.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await NavigationHelper.Navigate<AssetInstallSummaryViewModel>(NavigationMode.Back);
            });

            base.OnCancel(dialog);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Connect sets IsLoading and Finish clears it, so a restart while a connection is in
            // progress does not start a second attempt.
            if (!BluetoothConnectionViewModel.IsLoading)
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await Connect();
                });
            }
        }

        private void InitBindings()
        {
            var bindingSet = this.CreateBindingSet<BluetoothConnectionView, BluetoothConnectionViewModel>();

            bindingSet.Bind(connectingToTextView).For(textView => textView.Text).To(vm => vm.Title);
            bindingSet.Bind(deviceNameTextView).For(tv => tv.Text).To(vm => vm.DeviceName);
            bindingSet.Bind(deviceIMEITextView).For(tv => tv.Text).To(vm => vm.DeviceIMEI);

            bindingSet.Apply();
        }

        private void InitViews()
        {
            connectingToTextView = _view.FindViewById<TextView>(Resource.Id.connectingToTextView);
            deviceNameTextView = _view.FindViewById<TextView>(Resource.Id.deviceNameTextView);
            deviceIMEITextView = _view.FindViewById<TextView>(Resource.Id.deviceIMEITextView);
        }

        private void SetupDialog()
        {
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            Dialog.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Touching outside the dialog cancels it, which runs OnCancel.
            Dialog.SetCanceledOnTouchOutside(true);
        }

        private void RegisterReceiver()
        {
            List<string> intentsActions = new List<string>();
            intentsActions.Add("com.xamarin.bluetooth.le.ACTION_GATT_CONNECTED");
            intentsActions.Add("com.xamarin.bluetooth.le.ACTION_GATT_DISCONNECTED");
            intentsActions.Add("com.xamarin.bluetooth.le.ACTION_GATT_SERVICES_DISCOVERED");
            intentsActions.Add("com.xamarin.bluetooth.le.ACTION_DATA_UI");
            intentsActions.Add("com.xamarin.bluetooth.le.ACTION_MSG_UI");

            // Bluetooth adapter state changes are received along with the GATT actions listed
            // above.
            intentsActions.Add(BluetoothAdapter.ActionStateChanged);

            var intentFilter = IntentHelper.GetIntentFilter(intentsActions);
            try
            {
                // Registration errors are ignored. This includes a repeat registration when
                // Connect runs again after a retry.
                Android.App.Application.Context.RegisterReceiver(ServiceConnection, intentFilter);
            }
            catch (Exception)
            {
                //ignored
            }
        }

        public void OnBluetoothOff()
        {
            Android.Widget.Toast.MakeText(Android.App.Application.Context, LanguageResolver.BluetoothNotEnabledText, Android.Widget.ToastLength.Long).Show();
            // The state is marked disconnected before navigating back to the install summary.
            ServiceConnection.ConnectionState = Android.Bluetooth.State.Disconnected;
            System.Threading.Tasks.Task.Run(async () =>
            {
                await NavigationHelper.Navigate<AssetInstallSummaryViewModel>(NavigationMode.Back);
            });

        }

        private async System.Threading.Tasks.Task Connect()
        {
            // IsLoading is set before the timer starts, so OnStart and OnGattDisconnected treat
            // the attempt as in progress.
            BluetoothConnectionViewModel.IsLoading = true;
            BluetoothConnectionViewModel.StartTimer(CancelTimer_Elapsed);
            await System.Threading.Tasks.Task.Run(() =>
            {
                // The connection is created only when none exists. Later dialogs reuse the one
                // built with an earlier view instance.
                if (ServiceConnection == null)
                {
                    ServiceConnection = new BluetoothLEServiceConnection(this);
                }

                // Three cases: an unbound service is bound with AutoCreate; an existing connection
                // only stops the timer; a bound service that is not connected connects to the
                // asset directly.
                if (!ServiceConnection.IsConnected)
                {
                    try
                    {
                        Intent gattServiceIntent = new Intent(Android.App.Application.Context, typeof(BluetoothLEService));
                        Android.App.Application.Context.BindService(gattServiceIntent, ServiceConnection, Bind.AutoCreate);
                    }
                    catch (Exception ex)
                    {
                        ErrorHandler.HandleError("Bind BluetoothLeService error", ex, GetType().Name, nameof(Connect));
                        // Stopping the timer here means no timeout prompt follows a failed bind.
                        BluetoothConnectionViewModel.StopTimer(CancelTimer_Elapsed);
                    }
                }
                else if (ServiceConnection.ConnectionState == Android.Bluetooth.State.Connected)
                {
                    BluetoothConnectionViewModel.StopTimer(CancelTimer_Elapsed);
                }
                else
                {
                    ConnectToAsset();
                }


                // The receiver is registered after each of the three cases above.
                RegisterReceiver();
            });

        }

        private void CancelTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping the timer first makes the timeout handler run once per attempt.
            BluetoothConnectionViewModel.StopTimer(CancelTimer_Elapsed);

            // If the connection was made before the timer fired, nothing else happens.
            if (ServiceConnection.ConnectionState != Android.Bluetooth.State.Connected)
            {
                try
                {
                    ServiceConnection.DisconnectFromAsset();
                }
                catch (Exception ex)
                {
                    ErrorHandler.HandleError("Disconnect from asset error", ex, GetType().Name, nameof(CancelTimer_Elapsed));
                }

                if (!IsConfirmVisible)
                {
                    IsConfirmVisible = true;
                    // Retry calls Connect again, which restarts the timer. The other choice closes
                    // the dialog and goes back. The last callback clears the flag, so a later
                    // timeout can ask again.
                    BluetoothConnectionViewModel.SharedBluetoothLeService.ConfirmReconnect(async () =>
                    {
                        await Connect();
                    },
                    () =>
                    {
                        DismissDialog();

                        System.Threading.Tasks.Task.Run(async () =>
                        {
                            await NavigationHelper.Navigate<AssetInstallSummaryViewModel>(NavigationMode.Back);
                        });
                    }, true, () =>
                    {
                        IsConfirmVisible = false;
                    });

                }
            }
        }

        public void DismissDialog()
        {
            // If there is no NavigationView instance, nothing is dismissed.
            if (NavigationView.Instance != null)
            {
                NavigationView.Instance.DismissBLEConnectionDialog();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public void UnregisterReceiver()
        {
            // The call throws if the receiver is not registered, for example when the dialog is
            // cancelled before Connect registers it. That is ignored so cancelling still proceeds.
            try
            {
                Android.App.Application.Context.UnregisterReceiver(ServiceConnection);
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Runs after the Bluetooth service is bound, and continues the connect that Connect
        /// started.
        /// </summary>
        public void OnBluetoothServiceConnected()
        {
            ConnectToAsset();
        }

        private void ConnectToAsset()
        {
            // The asset is connected only when the view model exists, the asset is a Bluetooth
            // device, and an address is set. Otherwise nothing happens until the timer fires.
            if (BluetoothConnectionViewModel != null &&
                BluetoothConnectionViewModel.DataService.IsAssetBluetoothDevice &&
                !String.IsNullOrEmpty(BluetoothConnectionViewModel.SharedBluetoothLeService.DeviceAddress))
            {
                try
                {
                    ServiceConnection.Connect();
                }
                catch (Exception ex)
                {
                    ErrorHandler.HandleError("Connect to asset error", ex, GetType().Name, nameof(ConnectToAsset));
                }
            }
        }

        public void OnGattServicesDiscovered()
        {
            // Discovery events are ignored unless the connection state is Connected.
            if (ServiceConnection.ConnectionState == Android.Bluetooth.State.Connected)
            {
                BluetoothConnectionViewModel.StopTimer(CancelTimer_Elapsed);

                // Characteristics are loaded only when none are stored yet.
                if (ServiceConnection.GattCharacteristics == null || ServiceConnection.GattCharacteristics.Count == 0)
                {
                    ServiceConnection.SetGattCharacteristics();
                }

                // Subscribers learn about the connection before the dialog closes.
                _messenger.Publish(new ConnectionStateMessage(ConnectionState.Connected));
                Finish();

            }
        }

        public void OnGattDisconnected()
        {
            // No question is shown while a connection is in progress or another question is
            // already open.
            if (!IsConfirmVisible &&
                !BluetoothConnectionViewModel.IsLoading)
            {
                IsConfirmVisible = true;
                BluetoothConnectionViewModel.SharedBluetoothLeService.ConfirmReconnect(() =>
                {
                    // Retry opens the connection dialog again, which reconnects through OnStart.
                    NavigationView.Instance?.ShowBLEConnectionDialog(false);
                },
                () =>
                {
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        await NavigationHelper.Navigate<AssetInstallSummaryViewModel>(NavigationMode.Back);
                    });

                }, false, () =>
                {
                    IsConfirmVisible = false;
                });
            }
        }

        public void PublishMessage(string message)
        {
            _messenger.Publish(new BluetoothDataMessage(message));
        }

        /// <summary>
        /// A direct cast, so a view model of another type throws InvalidCastException.
        /// </summary>
        private BluetoothConnectionViewModel BluetoothConnectionViewModel => (BluetoothConnectionViewModel)ViewModel;

        private void Finish()
        {
            if (BluetoothConnectionViewModel.Navigate)
            {
                BluetoothConnectionViewModel.NavigateToDiagnostics();
            }
            // Clearing IsLoading lets a later OnStart connect again and lets a disconnect prompt
            // the user.
            BluetoothConnectionViewModel.IsLoading = false;

            DismissDialog();
        }
    }
}
