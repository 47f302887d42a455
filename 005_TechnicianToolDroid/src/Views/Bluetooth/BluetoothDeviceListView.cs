/*
 * Lists nearby Bluetooth LE devices by scanning while the fragment is resumed. OnCreateView builds
 * the list and its adapter, binds HasFetched and ViewDestroyCalled, and sets up the Bluetooth
 * adapter and the coarse-location permission. OnResume then asks for Bluetooth to be enabled and
 * checks the GPS provider. When Bluetooth is on and location access allows it, OnResume clears the
 * list and starts a low-latency scan with a BluetoothLEScanCallback. Devices passed to
 * AddDeviceToList go to the view model, and setting HasFetched resizes the list to its rows.
 * Scanning stops in OnPause and when the view model raises ViewDestroyCalled.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using TechnicianTool.Common.Enums;
using TechnicianTool.Core;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Droid.Classes.Bluetooth;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.Bluetooth
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.bluetooth.BluetoothDeviceListView")]
    public class BluetoothDeviceListView : MvxFragment
    {
        #region Fields

        /// <summary>
        /// Passed to StartActivityForResult with the enable-Bluetooth request and matched again in
        /// OnActivityResult.
        /// </summary>
        private const int BluetoothEnableRequestCode = 1001;

        private View _view;

        private MvxListView _listView;
        private BluetoothLEDeviceListAdapter _adapter;
        private BluetoothAdapter _bluetoothAdapter;
        private BluetoothLEScanCallback _scanCallback;

        /// <summary>
        /// Cache for the ViewModel property's cast.
        /// </summary>
        private BluetoothDeviceListViewModel viewModel;

        private bool _hasFetched;

        #endregion

        #region Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView();

            return _view;
        }

        /// <summary>
        /// The list and its adapter are created before InitBindings because applying the HasFetched
        /// binding can run its setter, which measures rows through _listView and _adapter.
        /// </summary>
        private void InitView()
        {
            HasOptionsMenu = true;

            _view = this.BindingInflate(Resource.Layout.View_BluetoothDeviceList, null);

            InitListView();
            InitProgressBar();
            InitBindings();

            InitBluetoothAdapter();
            CheckCoarseLocationPermission();
        }

        private void InitBluetoothAdapter()
        {
            var bluetoothManager = (BluetoothManager)_view.Context.GetSystemService("bluetooth");
            _bluetoothAdapter = bluetoothManager?.Adapter;

            // A null adapter means no BLE; OnResume then skips the Bluetooth checks and scanning.
            if (_bluetoothAdapter == null)
            {
                Toast.MakeText(Context, Resource.String.BLE_NotSupported, ToastLength.Short).Show();
            }
        }

        public override void OnAttach(Context context)
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnAttach(context);
        }

        private void InitProgressBar()
        {
            var progressBar = _view.FindViewById<ProgressBar>(Resource.Id.Spinner);
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);
        }

        private void InitListView()
        {
            _listView = _view.FindViewById<MvxListView>(Resource.Id.list);
            _adapter = new BluetoothLEDeviceListAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
            _listView.Adapter = _adapter;
        }

        private void InitBindings()
        {
            var bindingSet = this.CreateBindingSet<BluetoothDeviceListView, BluetoothDeviceListViewModel>();
            bindingSet.Bind(this).For(v => v.HasFetched).To(vm => vm.HasFetched);
            bindingSet.Bind(this).For(nameof(ViewDestroyCalled)).To(vm => vm.ViewDestroyCalled).OneWay();
            bindingSet.Apply();
        }

        /// <summary>
        /// NextEnabled is reset on every resume. Nothing else runs without an adapter or when the
        /// shared BLE service asks to skip scanning. The enable request stops once the user has
        /// declined, because declining sets HasShownBTEnabledMsg and coming back from that screen
        /// resumes the fragment again. Before API 23 location permission is granted at install, so
        /// only later versions check it before scanning. The list is cleared first so that devices
        /// from an earlier scan are not kept.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            ViewModel.NextEnabled = false;

            if (_bluetoothAdapter != null && !Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>().SkipBLEScanning)
            {
                if (!_bluetoothAdapter.IsEnabled && !HasShownBTEnabledMsg)
                {
                    Intent enableItent = new Intent(BluetoothAdapter.ActionRequestEnable);               
                    StartActivityForResult(enableItent, BluetoothEnableRequestCode);
                }

                CheckIfLocationServiceEnabled();

                if (_bluetoothAdapter.IsEnabled && ((int)Build.VERSION.SdkInt < 23 || PermissionsHelper.HasCoarseLocationPermission(Context)))
                {
                    ViewModel.CLearDeviceList();
                    StartScanning();
                    ((MessengerBaseViewModel)ViewModel).IsLoading = true;
                }
            }
        }

        /// <summary>
        /// Only the GPS provider is checked. When it is off, an indefinite snackbar appears whose
        /// OK action leaves for the asset install summary. Errors go to ErrorHandler instead of
        /// being thrown.
        /// </summary>
        private void CheckIfLocationServiceEnabled()
        {
            try
            {
                var locationService = (LocationManager)Context.GetSystemService(Context.LocationService);

                if (!locationService.IsProviderEnabled(LocationManager.GpsProvider))
                {
                    Snackbar.Make(_view, LanguageResolver.LocationServicesNotEnabledText, Snackbar.LengthIndefinite)
                        .SetAction(LanguageResolver.Ok, async (view) => await NavigationHelper.Navigate<AssetInstallSummaryViewModel>())
                        .SetActionTextColor((int)Colors.TalsaTixGreen)
                        .Show();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Location Service Enabled check error", ex, GetType().Name, "CheckIfLocationServiceEnabled");
            }
        }

        /// <summary>
        /// Asks for coarse location access when it is missing. The callback passed to the helper
        /// shows a snackbar whose OK action leads back to the asset install summary.
        /// </summary>
        private void CheckCoarseLocationPermission()
        {
            try
            {
                if (!PermissionsHelper.HasCoarseLocationPermission(Context))
                {
                    PermissionsHelper.RequestCoarseLocationPermission(Activity, Context, () =>
                    {
                        Snackbar.Make(_view, LanguageResolver.LocationServicesNoAccessText, Snackbar.LengthIndefinite)
                            .SetAction(LanguageResolver.Ok, async (view) => await NavigationHelper.Navigate<AssetInstallSummaryViewModel>())
                            .SetActionTextColor((int)Colors.TalsaTixGreen)
                            .Show();
                    });
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Coarse Location check error ", ex, GetType().Name, "CheckCoarseLocationPermission");
            }
        }


        /// <summary>
        /// A result code of 0 is the cancelled result, meaning the user declined to enable
        /// Bluetooth. The snackbar is shown, and HasShownBTEnabledMsg stops OnResume from asking
        /// again. Any other request or result goes to the base class.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode == BluetoothEnableRequestCode && resultCode == 0)
            {
                Snackbar.Make(_view, LanguageResolver.BluetoothNotEnabledText, Snackbar.LengthIndefinite)
                        .SetAction(LanguageResolver.Ok, async (view) => await NavigationHelper.Navigate<AssetInstallSummaryViewModel>())
                        .SetActionTextColor((int)Colors.TalsaTixGreen)
                        .Show();

                HasShownBTEnabledMsg = true;
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnPause()
        {
            StopScanning();
            base.OnPause();
        }

        /// <summary>
        /// Sets the list's height to fit all of its rows. For example, 3 rows of 60 px with a 2 px
        /// divider give 180 + 2 × 2 = 184 px. Each row is built through the adapter, reusing the
        /// previous row view, and is measured with the list width and an unspecified height. Only
        /// the first row gets explicit layout parameters.
        /// </summary>
        public void SetListViewHeightBasedOnChildren()
        {
            var totalWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);
            int totalHeight = 0;
            View view = null;
            for (int i = 0; i < _adapter.Count; i++)
            {
                view = _adapter.GetView(i, view, _listView);

                if (i == 0)
                {
                    view.LayoutParameters = new ViewGroup.LayoutParams(totalWidth, ViewGroup.LayoutParams.WrapContent);
                }

                view.Measure(totalWidth, 0);
                totalHeight += view.MeasuredHeight;
            }

            var itemsParams = _listView.LayoutParameters;
            itemsParams.Height = totalHeight + (_listView.DividerHeight * (_adapter.Count - 1));
            _listView.LayoutParameters = itemsParams;
        }

        /// <summary>
        /// Any running scan is stopped first so that only one callback is active. A null filter
        /// reports every advertising device, and the ?. skips the scan when the adapter returns no
        /// LE scanner.
        /// </summary>
        private void StartScanning()
        {
            if (_bluetoothAdapter != null)
            {
                if (_scanCallback != null)
                {
                    StopScanning();
                }

                _scanCallback = new BluetoothLEScanCallback(this);
                ScanSettings scanSettings = new ScanSettings.Builder().SetScanMode(Android.Bluetooth.LE.ScanMode.LowLatency).Build(); 
                _bluetoothAdapter.BluetoothLeScanner?.StartScan(null, scanSettings, _scanCallback);
            }
        }

        /// <summary>
        /// Clearing _scanCallback makes later calls do nothing until the next StartScanning. Any
        /// ongoing classic discovery is cancelled as well.
        /// </summary>
        public void StopScanning()
        {
            if (_bluetoothAdapter != null && _scanCallback != null)
            {
                _bluetoothAdapter.BluetoothLeScanner?.StopScan(_scanCallback);

                if (_bluetoothAdapter.IsDiscovering)
                {
                    _bluetoothAdapter.CancelDiscovery();
                }

                _scanCallback = null;
            }
        }

        /// <summary>
        /// Setting HasFetched afterwards resizes the list and reloads the view model's data for
        /// every added device.
        /// </summary>
        public void AddDeviceToList(string deviceName, string deviceAddress, string imei)
        {
            ViewModel.AddDeviceToList(deviceName, deviceAddress, imei);
            HasFetched = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the MvvmCross view model with as and caches the result. A null result is not
        /// cached, so the cast is tried again on the next read.
        /// </summary>
        public new BluetoothDeviceListViewModel ViewModel
        {
            get
            {
                return viewModel ?? (viewModel = base.ViewModel as BluetoothDeviceListViewModel);
            }
        }

        /// <summary>
        /// Setting it to true resizes the list to its rows, requests a new layout and reloads the
        /// view model's data. Setting it to false only stores the value.
        /// </summary>
        public bool HasFetched
        {
            get { return _hasFetched; }
            set
            {
                _hasFetched = value;

                if (_hasFetched)
                {
                    SetListViewHeightBasedOnChildren();
                    _view.RequestLayout();
                    ViewModel.ReLoadData();
                }
            }
        }

        public bool HasShownBTEnabledMsg { get; set; }

        /// <summary>
        /// Write-only target of a one-way binding; a true value from the view model stops scanning.
        /// </summary>
        public bool ViewDestroyCalled
        {
            set
            {
                if (value)
                {
                    StopScanning();
                }
            }
        }

        #endregion
    }
}
