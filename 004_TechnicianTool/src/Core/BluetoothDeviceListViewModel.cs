/*
 * Shows the Bluetooth devices found by a scan and drives the view's controls through bindable
 * flags. Devices are stored in the shared data service's BLEDevices list and copied into the
 * observable BluetoothDevices collection by FetchBluetoothDevices. On the way, AddDeviceToList
 * drops any entry whose address is already listed, ignoring case. HasTableItems and
 * HasNoTableItems are always set as opposites, so the view can show either the list or an
 * empty-state message. The commands do no scanning here; they only set flags such as ReScan,
 * StopScan and MustStopScan and navigate. Initialize must run before FetchBluetoothDevices,
 * because it guarantees BLEDevices is a non-null empty list.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Common.Enums.Bluetooth;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using System.Net.NetworkInformation;
using TechnicianTool.Core.Models;
using MvvmCross.Platform.UI;
using Newtonsoft.Json;
using TechnicianTool.Mobile.Api.Client;

namespace TechnicianTool.Core
{
    public class BluetoothDeviceListViewModel : MessengerBaseViewModel
    {

        #region Constructor
        /// <summary>
        /// Marks the shared data service as being in discovery mode. SwitchHasTableItems checks
        /// that flag before offering a rescan, and DoBack turns it off again.
        /// </summary>
        public BluetoothDeviceListViewModel(IMvxMessenger messenger) : base(messenger)
        {
            DiscoveredCount = 0;
            Mvx.Resolve<IDataService>().IsDiscoveryViewModel = true;
        }

        #endregion

        #region Commands

        public ICommand DeviceSelectCommand
        {
            // Each command is created on first access and then reused, so bindings always get the
            // same instance.
            get => _deviceSelectCommand ?? (_deviceSelectCommand = new MvxAsyncCommand<BluetoothDeviceViewModel>(DoDeviceSelect));
        }

        public ICommand NextCommand
        {
            get => _nextCommand ?? (_nextCommand = new MvxAsyncCommand(DoNext));
        }

        public ICommand BackCommand
        {
            get => _backCommand ?? (_backCommand = new MvxAsyncCommand(DoBack));
        }

        public ICommand ReScanCommand
        {
            get => _reScanCommand ?? (_reScanCommand = new MvxAsyncCommand(DoScan));
        }

        public bool ViewDestroyCalled
        {
            get { return _viewDestroyCalled; }
            set
            {
                _viewDestroyCalled = value;
                RaisePropertyChanged(() => ViewDestroyCalled);
            }
        }

        /// <summary>
        /// The flag is raised before the base teardown runs, so observers are notified while the
        /// view-model is still intact.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            ViewDestroyCalled = true;
            base.ViewDestroy(viewFinishing);
        }

        public bool MustStopScan
        {
            get { return _mustStopScan; }
            set
            {
                _mustStopScan = value;
                RaisePropertyChanged(() => MustStopScan);
            }
        }


        /// <summary>
        /// Setting any value, true or false, navigates to DiagnosticsViewModel. The assigned value
        /// is not stored, and the getter returns the backing field unchanged.
        /// </summary>
        public bool NavigateToDiagnostics
        {
            get { return _navigateToDiagnostics; }
            set
            {

                NavigationService.Navigate<DiagnosticsViewModel>();
            }
        }

        /// <summary>
        /// Reads and writes MustAutoConnect on the shared data service, so changes made elsewhere
        /// through that service show up here. Setting true also copies _deviceAddress into the
        /// shared Bluetooth LE service.
        /// </summary>
        public bool MustConnectToIMEI
        {
            get { return Mvx.Resolve<IDataService>().MustAutoConnect; }
            set
            {
                _mustConnectToIMEI = value;
                Mvx.Resolve<IDataService>().MustAutoConnect = value;
                RaisePropertyChanged(() => MustConnectToIMEI);

                if (value)
                {
                    Mvx.Resolve<ISharedBluetoothLeService>().DeviceAddress = _deviceAddress;

                }
            }
        }
        #endregion
        /// <summary>
        /// Created on first access, so callers never see null; the same instance is kept and later
        /// only cleared.
        /// </summary>
        public ObservableCollection<BluetoothDeviceViewModel> BluetoothDevices
        {
            get
            {
                if (_bluetoothDevices == null)
                {
                    _bluetoothDevices = new ObservableCollection<BluetoothDeviceViewModel>();
                }
                return _bluetoothDevices;
            }
        }

        public bool IsFetchingData
        {
            get { return _isFetchingData; }
            set
            {
                _isFetchingData = value;
                RaisePropertyChanged(() => IsFetchingData);
            }
        }
        public bool StopScan
        {
            get { return _stopScan; }
            set
            {
                _stopScan = value;
                RaisePropertyChanged(() => StopScan);
            }
        }
        public bool ReloadTableView
        {
            get { return _reloadTableView; }
            set
            {
                _reloadTableView = value;
                RaisePropertyChanged(() => ReloadTableView);
            }
        }

        public string Count { get => string.Format(LanguageResolver.OrderCountLabel); }

        public BluetoothDeviceViewModel SelectedDevice { get; set; }

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                RaisePropertyChanged(() => SearchString);
            }
        }

        /// <summary>
        /// Keeps NextColor in step with the enabled state: green when true, the disabled green when
        /// false.
        /// </summary>
        public bool NextEnabled
        {
            get => _nextEnabled;
            set
            {

                _nextEnabled = value;
                NextColor = value ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;
                RaisePropertyChanged(() => NextEnabled);
            }
        }

        public string ScanButtonLabel
        {
            get { return _scanButtonLabel; }
            set
            {
                _scanButtonLabel = value;
                RaisePropertyChanged(() => ScanButtonLabel);
            }
        }

        public string StatusLabel
        {
            get { return _statusLabel; }
            set
            {
                _statusLabel = value;
                RaisePropertyChanged(() => StatusLabel);
            }
        }

        public string NextButtonLabel => LanguageResolver.Next.ToUpperInvariant();

        public string BackButtonLabel => LanguageResolver.Back.ToUpperInvariant();

        public MvxColor NextColor
        {
            get => _nextColor;
            set
            {
                _nextColor = value;
                RaisePropertyChanged(() => NextColor);
            }
        }

        public bool HasTableItems
        {
            get => _hasTableItems;
            set
            {
                _hasTableItems = value;
                RaisePropertyChanged(() => HasTableItems);
            }
        }

        public bool HasNoTableItems
        {
            get => _hasNoTableItems;
            set
            {
                _hasNoTableItems = value;
                RaisePropertyChanged(() => HasNoTableItems);
            }
        }

        public bool ReScan
        {
            get => _reScan;
            set
            {
                _reScan = value;
                RaisePropertyChanged(() => ReScan);
            }
        }

        public string NoTalsatixDeviceText
        {
            get => LanguageResolver.NoTalsatixDeviceText;
        }


        /// <summary>
        /// Wraps the serialized hex string in a BluetoothDataMessage and publishes it to every
        /// messenger subscriber of that message type.
        /// </summary>
        public void FetchDataFromDevice(string hexStringSerialized)
        {
            Messenger.Publish(new BluetoothDataMessage(hexStringSerialized));
        }



        /// <summary>
        /// Makes sure the shared BLEDevices list exists and is empty, creating it if null, and then
        /// empties the bound collection too. This is what lets FetchBluetoothDevices iterate
        /// BLEDevices without a null check.
        /// </summary>
        public void DeviceListClear()
        {
            var dataService = Mvx.Resolve<IDataService>();
            if (dataService.BLEDevices == null)
            {
                dataService.BLEDevices = new List<BluetoothDeviceViewModel>();
            }
            else
            {
                Mvx.Resolve<IDataService>().BLEDevices.Clear();
            }
            BluetoothDevices.Clear();
        }



        /// <summary>
        /// Resets the shared list and the auto-connect flag before the screen shows. Setting
        /// MustConnectToIMEI to false also writes false to the data service's MustAutoConnect.
        /// </summary>
        public override Task Initialize()
        {

            DeviceListClear();

            MustConnectToIMEI = false;

            if (Mvx.Resolve<IDataService>().DeviceIMEI != null)
            {

                _deviceIMEI = Mvx.Resolve<IDataService>().DeviceIMEI;
            }
            else
            {
                // With no IMEI in the data service, the user gets an alert, _deviceIMEI keeps its
                // previous value, and initialization still continues.
                Mvx.Resolve<IUserInteraction>().Alert("No IMEI specified", null, "Searching for BLE Tracking Devices", LanguageResolver.Ok);
            }
            return base.Initialize();
        }



        /// <summary>
        /// Rebuilds the bound collection from the shared BLEDevices list and recomputes the
        /// empty-state flags from the result. For example, entries with addresses "AA:01" and
        /// "aa:01" collapse into one row, keeping the first entry's name and IMEI.
        /// </summary>
        public void FetchBluetoothDevices()
        {
            // Starts in the empty state; AddDeviceToList flips both flags as soon as one device is
            // added.
            HasTableItems = false;
            HasNoTableItems = true;
            List<BluetoothDeviceViewModel> deviceList = Mvx.Resolve<IDataService>().BLEDevices;
            BluetoothDevices.Clear();

            // A null BLEDevices throws here, so DeviceListClear or Initialize must have run first.
            foreach (var device in deviceList)
            {
                var deviceName = device.DeviceName;
                var deviceImei = device.DeviceIMEI;
                AddDeviceToList(deviceName, device.DeviceAddress, deviceImei);
            }
            if (BluetoothDevices.Count > 0)
            {
                HasTableItems = true;
                HasNoTableItems = false;
            }
            else
            {
                HasTableItems = false;
                HasNoTableItems = true;
            }
            HasFetched = true;

        }
        /// <summary>
        /// Adds a row only when no listed device has the same address. Duplicates are ignored
        /// silently, without any change notification.
        /// </summary>
        public void AddDeviceToList(string deviceName, string deviceAddress, string IMEI)
        {


            if (!ExistsInList(deviceAddress))
            {
                // Null or empty names are shown as "Tracking Device".
                if (string.IsNullOrEmpty(deviceName))
                    deviceName = "Tracking Device";

                BluetoothDevices
                    .Add(
                        new BluetoothDeviceViewModel
                        {
                            DeviceName = deviceName,
                            DeviceAddress = deviceAddress,
                            DeviceIMEI = IMEI
                        }
                );


                HasTableItems = true;
                HasNoTableItems = false;
                // Raises a change for the whole collection on top of the collection's own add
                // event, for bindings that watch the property.
                RaisePropertyChanged(() => BluetoothDevices);
            }
            
        }

        /// <summary>
        /// Compares addresses in lower case and stops at the first match; an empty collection
        /// returns false. A null address, either passed in or stored on a listed device, throws
        /// NullReferenceException.
        /// </summary>
        public bool ExistsInList(string address)
        {
            var result = false;
            foreach (var device in BluetoothDevices)
            {
                result = device.DeviceAddress.ToLower() == address.ToLower();
                if (result)
                    break;
            }
            return result;
        }
        /// <summary>
        /// Works the same way as ExistsInList but on DeviceIMEI, so a listed device with a null
        /// IMEI throws once it is reached.
        /// </summary>
        public bool IMEI_ExistsInList(string imei)
        {
            var result = false;
            foreach (var device in BluetoothDevices)
            {

                result = device.DeviceIMEI.ToLower() == imei.ToLower();
                if (result)
                    break;
               
            }
            return result;
        }



        /// <summary>
        /// Only re-raises the change notification; no data is read again from the shared list.
        /// </summary>
        public void ReLoadData()
        {

            RaisePropertyChanged(() => BluetoothDevices);
        }

        /// <summary>
        /// When the list is empty and the data service is still in discovery mode, asks the user
        /// whether to rescan. DoConfirmRescanning handles the answer.
        /// </summary>
        public void SwitchHasTableItems()
        {
            if (BluetoothDevices != null && BluetoothDevices.Count > 0)
            {

                HasTableItems = true;
                HasNoTableItems = false;
            }
            else
            {
                HasTableItems = false;
                HasNoTableItems = true;
                if (Mvx.Resolve<IDataService>().IsDiscoveryViewModel)
                {
                    Mvx.Resolve<IUserInteraction>().Confirm(LanguageResolver.BluetoothDevicesNotFound, DoConfirmRescanning, LanguageResolver.NoDevicesNotFound, LanguageResolver.Yes.ToUpperInvariant(), LanguageResolver.No.ToUpperInvariant());
                }

            }
        }

        /// <summary>
        /// Answering no closes this view-model. Answering yes does nothing here; the dialog simply
        /// goes away.
        /// </summary>
        private void DoConfirmRescanning(bool completed)
        {
            if (!completed)
            {
                NavigationService.Close(this);
            }
        }

        private async Task DoDeviceSelect(BluetoothDeviceViewModel device)
        {
        }
        public override async Task RefreshData()
        {
        }

        /// <summary>
        /// Clears only the bound collection and leaves the shared BLEDevices list untouched, unlike
        /// DeviceListClear.
        /// </summary>
        public void CLearDeviceList()
        {
            BluetoothDevices.Clear();
            RaisePropertyChanged(() => BluetoothDevices);
        }
        /// <summary>
        /// Setting IsSelected to false also resets each row's background to white.
        /// </summary>
        private void ClearSelections()
        {
            foreach (var device in BluetoothDevices)
            {
                device.IsSelected = false;
            }
        }

        /// <summary>
        /// Leaves discovery mode first, so a later empty-list check no longer offers a rescan, and
        /// raises both stop flags before awaiting the close.
        /// </summary>
        private async Task DoBack()
        {

            Mvx.Resolve<IDataService>().IsDiscoveryViewModel = false;
            StopScan = true;
            MustStopScan = true;

            await NavigationService.Close(this);
        }
        /// <summary>
        /// Only raises ReScan and sets IsLoading for the view to react to; nothing is awaited.
        /// </summary>
        private async Task DoScan()
        {
            ReScan = true;
            IsLoading = true;
        }

        private async Task DoNext()
        {
            await NavigationService.Navigate< DiagnosticsViewModel>();
        }

        /// <summary>
        /// Raises StopScan before navigating, so observers can stop scanning before the next screen
        /// opens.
        /// </summary>
        public async Task GoBackToAssetInstallSummaryViewModel()
        {

            StopScan = true;
            await NavigationService.Navigate<AssetInstallSummaryViewModel>();
        }

        /// <summary>
        /// Set to zero in the constructor and not changed anywhere else in this class.
        /// </summary>
        public int DiscoveredCount;
        public string _tracerString;
        public string _deviceIMEI;
        public string _deviceAddress;
        private IMvxAsyncCommand<BluetoothDeviceViewModel> _deviceSelectCommand;
        private IMvxAsyncCommand _nextCommand;
        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _reScanCommand;
        private bool _viewDestroyCalled;
        private bool _mustStopScan;
        private bool _navigateToDiagnostics;
        private bool _mustConnectToIMEI;
        private ObservableCollection<BluetoothDeviceViewModel> _bluetoothDevices;
        private bool _isFetchingData;
        private bool _stopScan;
        private bool _reloadTableView;
        private string _searchString;
        private bool _nextEnabled;
        private string _scanButtonLabel;
        private string _statusLabel;
        private bool _hasTableItems;
        private bool _hasNoTableItems;
        private bool _reScan;
        /// <summary>
        /// Starts with the disabled colour, which matches the default false value of _nextEnabled.
        /// </summary>
        private MvxColor _nextColor = Colors.TalsaTixGreenDisabled;
    }
}
