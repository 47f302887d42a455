/*
 * Drives the menu page for one chosen asset: it sets which menu entries are usable, checks what
 * the user may edit, and opens the pages for work orders, asset search, settings, trips,
 * diagnostics and sign-out. Prepare stores the asset, clears the mobile device type and checks two
 * privileges one after the other. Each ViewAppearing then starts GetMobileDeviceName in the
 * background; it loads the install summary while the device type is empty, then calls
 * DisableCheckAssignImei to set the menu flags. MenuButtonsEnabled acts as a lock for the
 * navigation handlers here: it starts false, so taps do nothing until the device lookup unlocks
 * it, and each handler clears it before navigating and sets it back afterwards, so a second tap
 * cannot start another navigation meanwhile.
 */
using AutoMapper;
using Microsoft.AppCenter.Analytics;
using MobileUnitConfig;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Common.Enums;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Common.Enums;
using TechnicianTool.Mobile.Api.Common.Models.Config;
using TechnicianTool.Mobile.Api.Common.Models.Common;


namespace TechnicianTool.Core.ViewModels.MenuPage
{
    public partial class AssetMenuViewModel : MessengerBaseViewModel, IMvxViewModel<SelectedAsset>
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IUserSettings _userSettings;
        private IUserInteraction _userInteraction;


        /// <summary>
        /// The data service is resolved from the MvvmCross IoC container rather than taken as a
        /// parameter, so it is whichever IDataService is registered there.
        /// </summary>
        public AssetMenuViewModel(IMvxLogProvider logProvider,
                                  IMvxNavigationService navigationService,
                                  IMvxMessenger messenger,
                                  IUserSettings userSettings,
                                  IAssetDetailsViewModel assetDetailsViewModel,
                                  IUserInteraction userInteraction)
        : base(logProvider, navigationService)
        {
            AssetDetailsViewModel = assetDetailsViewModel;
            _dataService = Mvx.IoCProvider.Resolve<IDataService>();
            _userInteraction = userInteraction;
            this.navigationService = navigationService;
            _userSettings = userSettings;
            AssetDetailsViewModel = _assetDetailsViewModel;
        }

        /// <summary>
        /// Set true by DisableCheckAssignImei after the menu flags change, as a signal the bound
        /// view can react to.
        /// </summary>
        bool _refreshView;
        public bool RefreshView
        {
            get { return _refreshView; }
            set { _refreshView = value; RaisePropertyChanged(() => RefreshView); }
        }


        IAssetDetailsViewModel _assetDetailsViewModel;

        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get => _assetDetailsViewModel;
            set
            {
                _assetDetailsViewModel = value; RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }
        /// <summary>
        /// Clearing MobileDeviceType here makes the next GetMobileDeviceName fetch the install
        /// summary, instead of taking the branch that only recalculates the menu. The two privilege
        /// checks run in sequence, and each writes one permission flag on AssetDetailsViewModel.
        /// </summary>
        public async void Prepare(SelectedAsset selectedAssetObject)
        {
            _selectedAsset = selectedAssetObject.selectedAsset;
            AssetDetailsViewModel.MobileDeviceType = string.Empty;
            AssetDetailsViewModel.ImageUrl = selectedAssetObject.selectedAsset.ImageUrl;

            await IsAuthorisedToUpdateAsset();
            await IsAuthorisedToAccessUpdateMobileSettings();
        }

        #region Overrides

        /// <summary>
        /// NavigateFromMenu is set on the data service before the fetch starts. FetchDataAsync runs
        /// on a thread-pool task that is not awaited, so the page appears before the install
        /// summary arrives, and on a first visit the handlers stay locked until the fetch finishes.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            Mvx.IoCProvider.Resolve<IDataService>().NavigateFromMenu = true;
            Task.Run(async () => { await FetchDataAsync(); });
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }

            
        }
        #endregion

        #region Additional Properties


        bool _MenuButtonsEnabled;
        public bool MenuButtonsEnabled
        {
            get { return _MenuButtonsEnabled; }
            set { _MenuButtonsEnabled = value; RaisePropertyChanged(() => MenuButtonsEnabled); }
        }

        /// <summary>
        /// Set by DisableCheckAssignImei; when it is false, DeviceTripsAsync shows the
        /// FeatureNotAvailable toast instead of navigating.
        /// </summary>
        bool _menuItemEnable_Trips;
        public bool MenuItemEnable_Trips
        {
            get { return _menuItemEnable_Trips; }
            set { _menuItemEnable_Trips = value; RaisePropertyChanged(() => MenuItemEnable_Trips); }
        }

        bool _menuItemEnable_Diagnostics;
        public bool MenuItemEnable_Diagnostics
        {
            get { return _menuItemEnable_Diagnostics; }
            set { _menuItemEnable_Diagnostics = value; RaisePropertyChanged(() => MenuItemEnable_Diagnostics); }
        }

        AssetViewModel _selectedAsset;
        public AssetViewModel SelectedAsset
        {
            get { return _selectedAsset; }
            set { _selectedAsset = value; RaisePropertyChanged(() => SelectedAsset); }
        }
        #endregion

        #region command
        /// <summary>
        /// Each command is created on first read and cached in the fields at the end of the class,
        /// so bindings always get the same instance.
        /// </summary>
        public ICommand ChangeAssetCommand
        {
            get
            {
                return _changeAssetCommand ??
                    (_changeAssetCommand = new MvxAsyncCommand(ChangeAssetAsync));
            }
        }

        public ICommand AddMobileDeviceCommand
        {
            get
            {
                return _addMobileDeviceCommand ??
                    (_addMobileDeviceCommand = new MvxAsyncCommand(AddMobileDeviceAsync));
            }
        }

        public ICommand ChangeMobileDeviceCommand

        {
            get
            {
                return _changeMobileDeviceCommand ??
                    (_changeMobileDeviceCommand = new MvxAsyncCommand(ChangeMobileDevice));
            }
        }

        public ICommand RemoveMobileDeviceCommand
        {
            get
            {
                return _removeMobileDeviceCommand ??
                    (_removeMobileDeviceCommand = new MvxAsyncCommand(RemoveMobileDevice));
            }
        }

        public ICommand DiagnosticsCommand
        {
            get
            {
                return _diagnosticsCommand ??
                    (_diagnosticsCommand = new MvxAsyncCommand(DiagnosticsAsync));
            }
        }

        public ICommand ConfigurationCommand
        {
            get
            {
                return _configurationCommand ??
                     (_configurationCommand = new MvxAsyncCommand(DeviceConfiguration));
            }
        }

        public ICommand TripsCommand
        {
            get
            {
                return _tripsCommand ??
                    (_tripsCommand = new MvxAsyncCommand(DeviceTripsAsync));
            }
        }

        public ICommand LogsCommand
        {
            get
            {
                return _logsCommand ??
                    (_logsCommand = new MvxAsyncCommand(DeviceLogs));
            }
        }

        public ICommand ReportCommand
        {
            get
            {
                return _reportCommand ??
                    (_reportCommand = new MvxAsyncCommand(DeviceReport));
            }
        }

        public ICommand ResourcesCommand
        {
            get
            {
                return _resourcesCommand ??
                    (_resourcesCommand = new MvxAsyncCommand(Resources));
            }
        }

        public ICommand SettingsCommand
        {
            get
            {
                return _settingsCommand ??
                    (_settingsCommand = new MvxAsyncCommand(SettingsAsync));
            }
        }

        public ICommand SignoutCommand
        {
            get
            {
                return _signOutCommand ??
                  (_signOutCommand = new MvxAsyncCommand(ReAuthenticate));
            }
        }

        /// <summary>
        /// Maps a button name to its handler. The checks are separate ifs, but the names all
        /// differ, so at most one handler runs and an unknown name does nothing. "addMenu" opens
        /// the work-order page through AddMobileDeviceAsync, and "trips" uses TripsAsync, which
        /// skips the MenuItemEnable_Trips check that DeviceTripsAsync makes.
        /// </summary>
        public async Task DoAsyncTask(string menuButtonName)
        {
            if (menuButtonName.Equals("addMenu"))
            {
                await AddMobileDeviceAsync();
            }
            if (menuButtonName.Equals("diagnostics"))
            {
                await DiagnosticsAsync();
            }

            if (menuButtonName.Equals("settings"))
            {
                await SettingsAsync();
            }

            if (menuButtonName.Equals("trips"))
            {
                await TripsAsync();
            }

            if (menuButtonName.Equals("signOut"))
            {
                await ReAuthenticate();
            }
        }


        /// <summary>
        /// Follows the same lock pattern as the other handlers: MenuButtonsEnabled is cleared
        /// before Navigate and set back only after its task completes.
        /// </summary>
        public async Task AddMobileDeviceAsync()
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            await navigationService.Navigate(typeof(MyWorkOrderViewModel));
            MenuButtonsEnabled = true;
            return;
        }

        public async Task ChangeAssetAsync()
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            await navigationService.Navigate(typeof(AssetSearchViewModel));
            MenuButtonsEnabled = true;
        }

        public async Task SettingsAsync()
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            await navigationService.Navigate(typeof(SettingsViewModel));
            MenuButtonsEnabled = true;
        }

        /// <summary>
        /// Loads the pre-diagnostics data for the asset's environment, organisation and id, and
        /// does nothing more unless the asset model has a site. The config group's diagnosis type
        /// picks the route: Bluetooth devices go to the Bluetooth device list, while any other
        /// type, or a missing config group, goes to DiagnosticsViewModel. Exceptions are caught and
        /// not rethrown, and the finally block lowers IsLoading and unlocks the buttons on every
        /// exit, including the early return.
        /// </summary>
        public async Task DiagnosticsAsync()
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            IsLoading = true;
            try
            {
                var getConfigDetails = await _dataService.GetPreDiagnosticsDataModel(_selectedAsset.AssetDetailsViewModel.Environment, _selectedAsset.AssetDetailsViewModel.OrganisationId, _selectedAsset.AssetId);
                if (getConfigDetails.assetModel.Site != null)
                {
                    // The null-conditional chain yields null when the config group is missing;
                    // null is not equal to Bluetooth, so the flag becomes false.
                    _dataService.IsAssetBluetoothDevice = getConfigDetails?.configGroupSummaryModel?.DiagnosisType == DeviceDiagnosisType.Bluetooth ? true : false;


                    // The data service keeps the IMEI from the install summary, while the asset
                    // takes the IMEI from the asset model; the Bluetooth check below reads the
                    // data service's value.
                    _dataService.DeviceIMEI = getConfigDetails?.installSummaryModel?.IMEINumber;
                    SelectedAsset.IMEI = getConfigDetails.assetModel.Imei;
                    AssetDetailsViewModel.UpdateDetails(SelectedAsset);

                    _dataService.MobileDeviceType = getConfigDetails?.installSummaryModel.MobileDeviceName;

                    if (_dataService.IsAssetBluetoothDevice)
                    {
                        // A Bluetooth diagnosis needs the install IMEI; without it an alert is
                        // shown and the method returns without navigating.
                        if (Mvx.IoCProvider.Resolve<IDataService>().DeviceIMEI == null)
                        {
                            Mvx.IoCProvider.Resolve<IUserInteraction>().Alert(LanguageResolver.NoIMEI, null, null, LanguageResolver.Ok);
                            return;
                        }
                        // The shared Bluetooth service is told not to skip scanning and is given
                        // the asset description as the device name before the list page opens.
                        Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>().SkipBLEScanning = false;
                        Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>().DeviceName = getConfigDetails.assetModel.Description;
                        await navigationService.Navigate(typeof(BluetoothDeviceListViewModel));
                        MenuButtonsEnabled = true;
                    }
                    else
                    {
                        await navigationService.Navigate(typeof(DiagnosticsViewModel));
                        MenuButtonsEnabled = true;
                    }
                }

            }
            catch (Exception ex)
            {
                var m = ex.Message;
                MenuButtonsEnabled = true;
            }
            finally
            {
                IsLoading = false;
                MenuButtonsEnabled = true;
            }
        }

        /// <summary>
        /// Hands sign-out to NavigationViewModel, passing this page's navigation service.
        /// </summary>
        public async Task ReAuthenticate()
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            await NavigationViewModel.Logout(navigationService);
            MenuButtonsEnabled = true;
        }

        public async Task TripsAsync()
        {
            if (!MenuButtonsEnabled) { return; }
            MenuButtonsEnabled = false;
            await navigationService.Navigate(typeof(TripsViewModel));
            MenuButtonsEnabled = true;
        }

        /// <summary>
        /// Unlike TripsAsync, this also needs MenuItemEnable_Trips. The lock is checked first, so
        /// the toast appears only while the buttons are unlocked, and showing it leaves
        /// MenuButtonsEnabled unchanged. The finally block unlocks the buttons whether the
        /// navigation succeeds or throws.
        /// </summary>
        public async Task DeviceTripsAsync()
        {
            if (!MenuButtonsEnabled) { return; }
            if (!MenuItemEnable_Trips) {
                Mvx.IoCProvider.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.FeatureNotAvailable, TechnicianTool.Common.ToastGravity.Top, 2000);
                return; }
            MenuButtonsEnabled = false;
            IsLoading = true;
            try
            {
                await navigationService.Navigate(typeof(TripsViewModel));
                IsLoading = false;
                MenuButtonsEnabled = true;
            }
            catch (Exception ex)
            {
                var m = ex.Message;
                IsLoading = false;
            }
            finally
            {
                MenuButtonsEnabled = true;
            }


        }

        /// <summary>
        /// Each privilege check converts a PrivilegeID to int, passes it to IsAuthorised, and
        /// stores the awaited result on AssetDetailsViewModel.
        /// </summary>
        private async Task IsAuthorisedToAccessUpdateMobileSettings()
        {
            AssetDetailsViewModel.CanAccessUpdateMobileSettings = await _dataService.IsAuthorised((int)TechnicianTool.Common.PrivilegeID.AllowMobileSettingUpdatesFromToolBox);
        }
        private async Task IsAuthorisedToUpdateAsset()
        {
            AssetDetailsViewModel.CanEditAssetPhotoPermission = await _dataService.IsAuthorised((int)TechnicianTool.Common.PrivilegeID.EditAssetPhoto);
        }
        /// <summary>
        /// Only delegates to GetMobileDeviceName; ViewAppearing starts it on each appearance.
        /// </summary>
        public async Task FetchDataAsync()
        {
            await GetMobileDeviceName();
        }

        /// <summary>
        /// The install summary is fetched only while the device type is empty. Once a type is
        /// known, only the menu state is recalculated. The menu state is recalculated only when a
        /// summary with a device name comes back; otherwise loading ends and the buttons unlock.
        /// </summary>
        public async Task GetMobileDeviceName()
        {
            if (string.IsNullOrEmpty(AssetDetailsViewModel.MobileDeviceType))
            {
                IsLoading = true;
                var install = await _dataService.GetInstallSummary();
                if (install != null)
                {
                    // A summary without a device name leaves the type empty, so the menu is not
                    // recalculated here and the next appearance fetches again.
                    if (install.MobileDeviceName != null)
                    {
                        AssetDetailsViewModel.MobileDeviceType = install.MobileDeviceName;
                        // An empty IMEI from the summary does not overwrite an IMEI already set on
                        // AssetDetailsViewModel.
                        if (!string.IsNullOrEmpty(install.IMEINumber))
                            AssetDetailsViewModel.IMEI = install.IMEINumber;
                        DisableCheckAssignImei();
                        IsLoading = false;
                    }
                }
                // Reached on every path through the fetch branch, so loading ends and the buttons
                // unlock even when the summary is null.
                IsLoading = false;
                MenuButtonsEnabled = true;
            }
            else
            {
                DisableCheckAssignImei();
                IsLoading = false;
            }
        }


        /// <summary>
        /// Sets which entries are usable from the device type and the IMEI. When AssignImeiMapper
        /// accepts the type, CanAssignImei becomes true, and Trips and Diagnostics are enabled only
        /// if an IMEI is present; an accepted type with an empty IMEI disables both. Any other type
        /// leaves CanAssignImei false and enables both. Every path ends with the buttons unlocked
        /// and RefreshView raised.
        /// </summary>
        public void DisableCheckAssignImei()
        {
            AssetDetailsViewModel.CanAssignImei = false;
            if (AssignImeiMapper.CanAssignIMEI(AssetDetailsViewModel.MobileDeviceType))
            {
                AssetDetailsViewModel.CanAssignImei = true; ;
                if (string.IsNullOrEmpty(AssetDetailsViewModel.IMEI))
                {
                    MenuItemEnable_Trips = false;
                    MenuItemEnable_Diagnostics = false;
                }
                else
                {
                    MenuItemEnable_Trips = true;
                    MenuItemEnable_Diagnostics = true;
                }
            }
            else
            {
                MenuItemEnable_Trips = true;
                MenuItemEnable_Diagnostics = true;
            }
            MenuButtonsEnabled = true;
            RefreshView = true;
        }
        #endregion
        #region Private
        /// <summary>
        /// Backing fields for the lazily created commands above; each stays null until its property
        /// is first read.
        /// </summary>
        MvxAsyncCommand _changeAssetCommand;
        MvxAsyncCommand _addMobileDeviceCommand;
        MvxAsyncCommand _changeMobileDeviceCommand;
        MvxAsyncCommand _removeMobileDeviceCommand;
        MvxAsyncCommand _diagnosticsCommand;
        MvxAsyncCommand _configurationCommand;
        MvxAsyncCommand _tripsCommand;
        MvxAsyncCommand _logsCommand;
        MvxAsyncCommand _reportCommand;
        MvxAsyncCommand _resourcesCommand;
        MvxAsyncCommand _settingsCommand;
        MvxAsyncCommand _signOutCommand;
        #endregion
    }
}
