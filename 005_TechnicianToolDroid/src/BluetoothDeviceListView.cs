/*
 * Fragment that scans for BLE devices and shows them in a bound list. When the view is created it
 * binds three view-model flags to setters that rebuild or stop the scan, chooses the scan callback
 * for the API level, and asks for coarse location permission. OnResume clears the list and starts
 * a scan only when Bluetooth is on and permission allows it, and OnPause stops the scan. The scan
 * callback fills the list through AddDeviceToList, and each call re-sizes the list and reloads
 * view model data.
 */
using System;

using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using Android.Bluetooth;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Bluetooth.LE;
using Java.Util;
using Android.Content;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using MvvmCross.Platform;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Common;
using TechnicianTool.Droid.Classes.Bluetooth;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using TechnicianTool.Core.Converters;
using MvvmCross.Binding.Droid.Views;
using Java.Lang;

namespace TechnicianTool.Droid
{
	[MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
	[Register("techniciantool.droid.BluetoothDeviceListView")]
	public class BluetoothDeviceListView : MvxFragment
	{
		private View _view;
		/// <summary>
		/// Coarse location is the only permission requested, and both request paths use it.
		/// </summary>
		private readonly string[] Permissions =
		{
			Manifest.Permission.AccessCoarseLocation
		};
		private MvxListView _listView;
		private LeDeviceListAdapter _adapter;
		static readonly int REQUEST_ENABLE_BT = 1;
		private BluetoothAdapter mBluetoothAdapter;
		private Android.OS.Handler mHandler;
		static readonly long SCAN_PERIOD = 60000;
		/// <summary>
		/// The Bluetooth-enable request and the permission request both use code 1. They arrive
		/// through separate callbacks, OnActivityResult and the permission result.
		/// </summary>
		readonly static int REQUEST_LOCATION = 1;
		private Api21BleScanCallback _api21ScanCallback;
		private Api18BleScanCallback _api18ScanCallback;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);

			_view = this.BindingInflate(Resource.Layout.bluetooth_device_list_layout, null);
			_listView = _view.FindViewById<MvxListView>(Resource.Id.listView);
			_adapter = new LeDeviceListAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
			_listView.Adapter = _adapter;

			var prgBarHorizontal = _view.FindViewById<ProgressBar>(Resource.Id.prgHorizontal);
			prgBarHorizontal.IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);

			var swipeRefreshLayout = _view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swiperefresh);
			swipeRefreshLayout.SetColorSchemeResources(
			Resource.Color.cyan,
			Resource.Color.primary,
			Resource.Color.lightBlue,
			Resource.Color.accent);
			swipeRefreshLayout.RefreshCommand = ViewModel.RefreshCommand;

			// The view's MustStartScan receives the view model's MustStopScan, so a true value
			// stops the scan.
			var set = this.CreateBindingSet<BluetoothDeviceListView, BluetoothDeviceListViewModel>();
			set.Bind(this).For(v => v.HasFetched).To(vm => vm.HasFetched);
			set.Bind(this).For(v => v.IsFetchingData).To(vm => vm.IsFetchingData);
			set.Bind(this).For(v => v.MustStartScan).To(vm => vm.MustStopScan);
			set.Apply();
			
			BluetoothManager bluetoothManager = (BluetoothManager)_view.Context.GetSystemService(Context.BluetoothService);
			mBluetoothAdapter = bluetoothManager.Adapter;

			mHandler = new Handler();
			// The fragment still opens without an adapter. ScanLeDevice and OnResume check for
			// null and do nothing.
			if (mBluetoothAdapter == null)
			{
				Toast.MakeText(Context, Resource.String.ble_not_supported, ToastLength.Short).Show();
			}

			// Only one callback is created. ScanLeDevice chooses the API by the same version test.
			if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Lollipop)
				_api21ScanCallback = new Api21BleScanCallback(this);
			else
				_api18ScanCallback = new Api18BleScanCallback(this);


			if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessCoarseLocation) !=
	Permission.Granted)
			{
				// If Android says a rationale should be shown, a dialog explains the request and
				// its Allow button requests the permission. Otherwise the permission is requested
				// at once.
				if (ActivityCompat.ShouldShowRequestPermissionRationale(Activity, Manifest.Permission.AccessCoarseLocation))
				{
					Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Context);
					alert.SetTitle("Permissions");
					alert.SetMessage("We need access to the location service for this step to work correctly.");
					alert.SetPositiveButton("Allow", (senderAlert, args) => {
						ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_LOCATION);
					});


					Dialog dialog = alert.Create();
					dialog.Show();
				}
				else
				{
					ActivityCompat.RequestPermissions(Activity, Permissions, REQUEST_LOCATION);
				}
			}


			return _view;
		}

        public override void OnResume()
		{
			base.OnResume();
			ViewModel.NextEnabled = false;
			// Scanning is skipped entirely when the shared service sets SkipBLEScanning.
			if (mBluetoothAdapter != null && Mvx.Resolve<ISharedBluetoothLeService>().SkipBLEScanning == false)
			{
				// HasShownBTEnabledMsg stops the enable prompt from being shown again after the
				// user has cancelled it once.
				if (mBluetoothAdapter.IsEnabled == false && !HasShownBTEnabledMsg)
				{
					Intent enableBtIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
					StartActivityForResult(enableBtIntent, REQUEST_ENABLE_BT);
				}

				// When Bluetooth is off, this pass only asks for it to be enabled. Scanning starts
				// on a resume where the adapter reports that it is enabled.
				if (mBluetoothAdapter.IsEnabled)
				{
					// Before Android 6.0 permissions are granted at install, so the runtime check
					// is needed only from M on.
					if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.M || ContextCompat.CheckSelfPermission(Context, Manifest.Permission.AccessCoarseLocation) == Permission.Granted)
					{
						ViewModel.CLearDeviceList();
						ScanLeDevice(true);
						ViewModel.IsLoading = true;
					}
				}
			}
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			// Cancelling the enable request shows a snackbar that stays until OK is pressed, and
			// OK navigates back to the asset install summary.
			if (requestCode == REQUEST_ENABLE_BT && resultCode == (int)Result.Canceled)
			{
				Snackbar.Make(_view, "You are unable to continue because bluetooth is not enabled.",
					Snackbar.LengthIndefinite)
					.SetAction("OK", v => {
						ViewModel.GoBackToAssetInstallSummaryViewModel();
					})
					.SetActionTextColor((int)Colors.TalsaTixGreen)
			  .Show();

				HasShownBTEnabledMsg = true;
			}
			else
			{
#pragma warning disable CS0618 // Type or member is obsolete
				base.OnActivityResult(requestCode, resultCode, data);
#pragma warning restore CS0618 // Type or member is obsolete
			}

		}

		public override void OnPause()
		{
			// Stops the scan so that no callbacks arrive while the fragment is paused.
			ScanLeDevice(false);
			base.OnPause();
		}

		/// <summary>
		/// Sums the measured height of each row plus the dividers between rows, so the list can be
		/// sized to show every row. Example: 3 rows of 100 px with a 2 px divider give 300 + 2·2 =
		/// 304.
		/// </summary>
		public void SetListViewHeightBasedOnChildren()
		{
			int desiredWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);
			int totalHeight = 0;
			View view = null;
			for (int i = 0; i < _adapter.Count; i++)
			{
				// Passes the last view back as convertView, so the adapter can reuse one view to
				// measure every row.
				view = _adapter.GetView(i, view, _listView);
				if (i == 0)
					view.LayoutParameters = new ViewGroup.LayoutParams(desiredWidth, ViewGroup.LayoutParams.WrapContent);

				view.Measure(desiredWidth, 0);
				totalHeight += view.MeasuredHeight;
			}
		
			var param = _listView.LayoutParameters;
			param.Height = totalHeight + (_listView.DividerHeight * (_adapter.Count - 1));
			_listView.LayoutParameters = param;
		}

		/// <summary>
		/// The Lollipop-and-later scanner is null-checked, because BluetoothLeScanner is null while
		/// Bluetooth is turned off.
		/// </summary>
		public void ScanLeDevice(bool enable)
		{
			if (mBluetoothAdapter != null)
			{
				if (enable)
				{
					if ((int)Android.OS.Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
						mBluetoothAdapter.StartLeScan(_api18ScanCallback);
					else
						mBluetoothAdapter.BluetoothLeScanner?.StartScan(_api21ScanCallback);
				}
				else
				{
					if ((int)Android.OS.Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
						mBluetoothAdapter.StopLeScan(_api18ScanCallback);
					else
						mBluetoothAdapter.BluetoothLeScanner?.StopScan(_api21ScanCallback);
				}
			}
		}


		public void StopScanning()
		{
			ScanLeDevice(false);
		}

		public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
		{
			// Adds the device on the UI thread, using its advertised name and an empty IMEI.
			Activity.RunOnUiThread(() => ViewModel.AddDeviceToList(device.Name, device.Address, ""));
		}


		public void AddDeviceToList(string deviceName, string deviceAddress, string imei)
		{
			ViewModel.AddDeviceToList(deviceName, deviceAddress, imei);
			// Setting HasFetched runs its setter, so every added device re-measures the list and
			// reloads the view model.
			HasFetched = true;
		}

		private DiagnosticsViewModel _diagnosticsViewModel;
		/// <summary>
		/// This is null when the bound view model is of another type, and the cast is then retried
		/// on each access.
		/// </summary>
		public DiagnosticsViewModel DiagnosticsViewModel => _diagnosticsViewModel ?? (_diagnosticsViewModel = base.ViewModel as DiagnosticsViewModel);

		private BluetoothDeviceListViewModel viewModel;

		/// <summary>
		/// The View Model for this view
		/// </summary>
		public new BluetoothDeviceListViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as BluetoothDeviceListViewModel);
		private bool _hasFetched = false;
		public bool HasFetched
		{
			get { return _hasFetched; }
			set
			{
				_hasFetched = value;
				// Only true triggers the work. Setting it to false just stores the value.
				if (_hasFetched)
				{
					SetListViewHeightBasedOnChildren();
					_view.RequestLayout();
					ViewModel.ReLoadData();
				}
			}
		}
		public bool HasShownBTEnabledMsg { get; set; }
		private bool _isFetchingData = false;
		public bool IsFetchingData
		{
			get { return _isFetchingData; }
			set
			{
				_isFetchingData = value;
				// A refresh request stops the scan, clears the list and starts a new scan. It then
				// resets the view model flag, so a later refresh can set it to true again.
				if (value == true)
				{
					if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
						mBluetoothAdapter.StopLeScan(_api18ScanCallback);
					else
					{

						mBluetoothAdapter.BluetoothLeScanner?.StopScan(_api21ScanCallback);
					}
					ViewModel.CLearDeviceList();
					ScanLeDevice(false);
					ScanLeDevice(true);
					ViewModel.IsFetchingData = false;
					ViewModel.IsLoading = true;
				}
			}
		}
		private bool _abortDiscovery;
		public bool AbortDiscovery
		{
			get { return _abortDiscovery; }
			set
			{
				_abortDiscovery = value;
				// Cancels classic discovery only, and only when discovery is running.
				if (value == true && mBluetoothAdapter.IsDiscovering)
				{
					mBluetoothAdapter.CancelDiscovery();
				}

			}
		}

		/// <summary>
		/// Stores into _mustStopScan. A true value stops the BLE scan and also cancels any classic
		/// discovery that is running.
		/// </summary>
		public bool MustStartScan
		{
			get { return _mustStopScan; }
			set
			{
				_mustStopScan = value;
				if (value == true)
				{
					ScanLeDevice(false);
					if (mBluetoothAdapter.IsDiscovering)
					{
						mBluetoothAdapter.CancelDiscovery();
					}
				}
			}
		}

		private bool _mustStopScan;
	}
}
