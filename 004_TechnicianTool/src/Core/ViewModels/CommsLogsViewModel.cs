/*
 * A screen model that loads and shows the last message statuses for five comms categories of the
 * asset in AssetDetailsViewModel: firmware, configuration, settings (mobile commands), odometer
 * and engine hours. Each category has its own collection, a loading flag, a fetched flag, a
 * show/hide toggle and a refresh command. Every refresh handler first clears that category's
 * fetched flag and then calls the matching Fetch method, because each Fetch method returns at once
 * while its flag is true. Initialize starts a refresh of all five categories, one after another,
 * and does not wait for it. The shared IsLoading flag is set and cleared by every fetch.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TechnicianTool.Core.Helpers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Results;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Common.Models.Config;

namespace TechnicianTool.Core.ViewModels
{
    /// <summary>
    /// Bound to the comms log page; it inherits IsLoading and the DoBack override point from
    /// MessengerBaseViewModel.
    /// </summary>
    public class CommsLogsViewModel : MessengerBaseViewModel
    {
        #region Private fields

        /// <summary>
        /// Source of every log collection; each category asks it for statuses of one CommsType.
        /// </summary>
        private readonly IDataService _dataService;

        /// <summary>
        /// Kept so DoBack can close this view model.
        /// </summary>
        private readonly IMvxNavigationService navigationService;

        private IUserInteraction _userInteraction;

        private CommsLogDataSet commsLogDataSet;

        /// <summary>
        /// Per-section busy flags, raised for the length of one fetch; IsLoading from the base
        /// class is set alongside each of them.
        /// </summary>
        private bool _isLoadingFirmware = false;
        private bool _isLoadingConfig = false;
        private bool _isLoadingSettings = false;
        private bool _isLoadingOdometer = false;
        private bool _isLoadingEngineHours = false;

        private IAssetDetailsViewModel _assetDetailsViewModel;

        /// <summary>
        /// Guard flags read at the top of each Fetch method; a true value makes that fetch return
        /// without calling the data service.
        /// </summary>
        private bool _hasFetchedFirmware = false;
        private bool _hasFetchedConfig = false;
        private bool _hasFetchedMobileCommands = false;
        private bool _hasFetchedOdometerCommands = false;
        private bool _hasFetchedEngineHoursCommands = false;
        private bool _hasFetchedCommsLogDataSet = false;

        /// <summary>
        /// Counts are held as display strings and start at "0".
        /// </summary>
        private string _firmwareLogsCount = "0";
        private string _configLogsCount = "0";
        private string _settingsLogsCount = "0";
        private string _odometerLogsCount = "0";
        private string _engineHoursLogsCount = "0";

        /// <summary>
        /// Collections are swapped whole on a successful fetch rather than filled item by item, so
        /// bindings follow the property change on the collection itself.
        /// </summary>
        private ObservableCollection<CommsLogViewModel> _firmwareLogs;
        private ObservableCollection<CommsLogViewModel> _configLogs;
        private ObservableCollection<CommsLogViewModel> _mobileCommandLogs;
        private ObservableCollection<CommsLogViewModel> _odometerLogs;
        private ObservableCollection<CommsLogViewModel> _engineHoursLogs;

        /// <summary>
        /// Section visibility state; all five start false and are flipped by the matching hide
        /// command.
        /// </summary>
        private bool _toggleFirmware;
        private bool _toggleConfiguration;
        private bool _toggleSettings;

        private bool _toggleOdometer;
        private bool _toggleEngineHours;

        /// <summary>
        /// Backing fields for lazily created commands; each stays null until its property is first
        /// read.
        /// </summary>
        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _firmwareHideCommand;
        private IMvxAsyncCommand _configHideCommand;
        private IMvxAsyncCommand _settingsHideCommand;

        private IMvxAsyncCommand _odometerHideCommand;
        private IMvxAsyncCommand _engineHoursHideCommand;

        private IMvxAsyncCommand _refreshAllCommand;
        private IMvxAsyncCommand _refreshConfigCommand;
        private IMvxAsyncCommand _refreshFirmwareCommand;
        private IMvxAsyncCommand _refreshSettingsCommand;

        private IMvxAsyncCommand _refreshOdometerCommand;
        private IMvxAsyncCommand _refreshEngineHoursCommand;
        #endregion

        #region ctor

        /// <summary>
        /// The asset details view model supplies the description and registration shown in the
        /// header.
        /// </summary>
        public CommsLogsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMvxMessenger messenger, IDataService dataService, IAssetDetailsViewModel assetDetailsViewModel, IUserInteraction userInteraction)
            : base(logProvider, navigationService)
        {
            this.AssetDetailsViewModel = assetDetailsViewModel;

            _dataService = dataService;
            _userInteraction = userInteraction;

            // Only these three collections are created here; OdometerLogs and EngineHoursLogs stay
            // null until their first successful fetch.
            FirmwareLogs = new ObservableCollection<CommsLogViewModel>();
            ConfigLogs = new ObservableCollection<CommsLogViewModel>();
            MobileCommandLogs = new ObservableCollection<CommsLogViewModel>();

            this.navigationService = navigationService;

            CommsLogViewModel commsLogViewModel = new CommsLogViewModel();
        }
        #endregion

        #region Methods
        /// <summary>
        /// The refresh runs on a thread-pool task that is not awaited, so base.Initialize returns
        /// and the view can appear while the five fetches are still running.
        /// </summary>
        public override Task Initialize()
        {
            Task.Run(async () =>
            {
                await DoRefreshAll();
            });
            return base.Initialize();
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the flags and collections are kept when the view
        /// goes away.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }
        #endregion

        #region Bindable Properties
        /// <summary>
        /// Busy state of the firmware section alone; set true at the start of FetchFirmwareLogs and
        /// false in its finally block.
        /// </summary>
        public bool IsLoadingFirmware
        {
            get { return _isLoadingFirmware; }
            set
            {
                _isLoadingFirmware = value;
                RaisePropertyChanged(() => IsLoadingFirmware);
            }
        }

        public bool IsLoadingConfig
        {
            get { return _isLoadingConfig; }
            set
            {
                _isLoadingConfig = value;
                RaisePropertyChanged(() => IsLoadingConfig);
            }
        }

        public bool IsLoadingSettings
        {
            get { return _isLoadingSettings; }
            set
            {
                _isLoadingSettings = value;
                RaisePropertyChanged(() => IsLoadingSettings);
            }
        }

        public bool IsLoadingOdometer
        {
            get { return _isLoadingOdometer; }
            set
            {
                _isLoadingOdometer = value;
                RaisePropertyChanged(() => IsLoadingOdometer);
            }
        }

        public bool IsLoadingEngineHours
        {
            get { return _isLoadingEngineHours; }
            set
            {
                _isLoadingEngineHours = value;
                RaisePropertyChanged(() => IsLoadingEngineHours);
            }
        }

        /// <summary>
        /// Setting it raises a change for this property only, not for DescriptionRegistration,
        /// which reads from it.
        /// </summary>
        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get { return _assetDetailsViewModel; }
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }

        /// <summary>
        /// Computed on each read: the asset description passed through StringHelper.Truncate with a
        /// limit of 22, then a space and the registration in parentheses. No change notification is
        /// raised for it.
        /// </summary>
        public string DescriptionRegistration
        {
            get { return StringHelper.Truncate(AssetDetailsViewModel.AssetDescription, 22) + " (" + AssetDetailsViewModel.Registration + ")"; }
        }

        /// <summary>
        /// Section and page titles come straight from LanguageResolver and are read-only.
        /// </summary>
        public string CommsLogPageTitle => LanguageResolver.CommsLogPageTitle;

        public string SettingsSectionTitle => LanguageResolver.SettingsSectionTitle;

        public string FirmwareSectionTitle => LanguageResolver.FirmwareSectionTitle;

        public string ConfigSectionTitle => LanguageResolver.ConfigSectionTitle;

        public string OdometerSectionTitle => LanguageResolver.OdometerSectionTitle;

        public string EngineHoursSectionTitle => LanguageResolver.EngineHoursSectionTitle;

        /// <summary>
        /// Returns the constant true, so the firmware section can always be toggled; the four
        /// CanToggle properties below do the same.
        /// </summary>
        public bool CanToggleFirmware
        {
            get
            {
                return true;
            }
        }

        public bool CanToggleConfig
        {
            get
            {
                return true;
            }
        }

        public bool CanToggleSettings
        {
            get
            {
                return true;
            }
        }

        public bool CanToggleOdometer
        {
            get
            {
                return true;
            }
        }

        public bool CanToggleEngineHours
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Written by FetchFirmwareLogs and by the firmware and refresh-all handlers; while true,
        /// FetchFirmwareLogs does nothing.
        /// </summary>
        public bool HasFetchedFirmware
        {
            get
            {
                return _hasFetchedFirmware;
            }
            set
            {
                _hasFetchedFirmware = value;
                RaisePropertyChanged(() => HasFetchedFirmware);
            }
        }

        public bool HasFetchedConfig
        {
            get
            {
                return _hasFetchedConfig;
            }
            set
            {
                _hasFetchedConfig = value;
                RaisePropertyChanged(() => HasFetchedConfig);
            }
        }

        /// <summary>
        /// Guard flag for the settings section, which loads CommsType.MobileCommands; the settings
        /// handlers and FetchSettingsLogs use this flag.
        /// </summary>
        public bool HasFetchedMobileCommands
        {
            get
            {
                return _hasFetchedMobileCommands;
            }
            set
            {
                _hasFetchedMobileCommands = value;
                RaisePropertyChanged(() => HasFetchedMobileCommands);
            }
        }

        public bool HasFetchedOdometerCommands
        {
            get
            {
                return _hasFetchedOdometerCommands;
            }
            set
            {
                _hasFetchedOdometerCommands = value;
                RaisePropertyChanged(() => HasFetchedOdometerCommands);
            }
        }

        public bool HasFetchedEngineHoursCommands
        {
            get
            {
                return _hasFetchedEngineHoursCommands;
            }
            set
            {
                _hasFetchedEngineHoursCommands = value;
                RaisePropertyChanged(() => HasFetchedEngineHoursCommands);
            }
        }

        /// <summary>
        /// Backs a bindable flag with the same change notification pattern as the other fetched
        /// flags.
        /// </summary>
        public bool HasFetchedCommsLogDataSet
        {
            get
            {
                return _hasFetchedCommsLogDataSet;
            }
            set
            {
                _hasFetchedCommsLogDataSet = value;
                RaisePropertyChanged(() => HasFetchedCommsLogDataSet);
            }
        }
        
        /// <summary>
        /// Replaced by FetchFirmwareLogs with the collection the data service returns.
        /// </summary>
        public ObservableCollection<CommsLogViewModel> FirmwareLogs
        {
            get { return _firmwareLogs; }
            set
            {
                _firmwareLogs = value;
                RaisePropertyChanged(() => FirmwareLogs);
            }
        }

        public ObservableCollection<CommsLogViewModel> ConfigLogs
        {
            get { return _configLogs; }
            set
            {
                _configLogs = value;
                RaisePropertyChanged(() => ConfigLogs);
            }
        }
 
        public ObservableCollection<CommsLogViewModel> MobileCommandLogs
        {
            get { return _mobileCommandLogs; }
            set
            {
                _mobileCommandLogs = value;
                RaisePropertyChanged(() => MobileCommandLogs);
            }
        }

        public ObservableCollection<CommsLogViewModel> OdometerLogs
        {
            get { return _odometerLogs; }
            set
            {
                _odometerLogs = value;
                RaisePropertyChanged(() => OdometerLogs);
            }
        }

        public ObservableCollection<CommsLogViewModel> EngineHoursLogs
        {
            get { return _engineHoursLogs; }
            set
            {
                _engineHoursLogs = value;
                RaisePropertyChanged(() => EngineHoursLogs);
            }
        }

        /// <summary>
        /// Flipped by FirmwareHideCommand; starts false.
        /// </summary>
        public bool ToggleFirmware
        {
            get { return _toggleFirmware; }
            set
            {
                _toggleFirmware = value;
                RaisePropertyChanged(() => ToggleFirmware);
            }
        }

        public bool ToggleConfiguration
        {
            get { return _toggleConfiguration; }
            set
            {
                _toggleConfiguration = value;
                RaisePropertyChanged(() => ToggleConfiguration);
            }
        }

        public bool ToggleSettings
        {
            get { return _toggleSettings; }
            set
            {
                _toggleSettings = value;
                RaisePropertyChanged(() => ToggleSettings);
            }
        }

        
        public bool ToggleOdometer
        {
            get { return _toggleOdometer; }
            set
            {
                _toggleOdometer = value;
                RaisePropertyChanged(() => ToggleOdometer);
            }
        }

        public bool ToggleEngineHours
        {
            get { return _toggleEngineHours; }
            set
            {
                _toggleEngineHours = value;
                RaisePropertyChanged(() => ToggleEngineHours);
            }
        }
        
        /// <summary>
        /// Raises a change when set, so a view bound to the count updates.
        /// </summary>
        public string FirmwareLogsCount
        {
            get { return _firmwareLogsCount; }
            set
            {
                _firmwareLogsCount = value;
                RaisePropertyChanged(() => FirmwareLogsCount);
            }
        }

        public string ConfigLogsCount
        {
            get { return _configLogsCount; }
            set
            {
                _configLogsCount = value;
                RaisePropertyChanged(() => ConfigLogsCount);
            }
        }

        public string SettingsLogsCount
        {
            get { return _settingsLogsCount; }
            set
            {
                _settingsLogsCount = value;
                RaisePropertyChanged(() => SettingsLogsCount);
            }
        }

        public string OdometerLogsCount
        {
            get { return _odometerLogsCount; }
            set
            {
                _odometerLogsCount = value;
                RaisePropertyChanged(() => OdometerLogsCount);
            }
        }

        public string EngineHoursLogsCount
        {
            get { return _engineHoursLogsCount; }
            set
            {
                _engineHoursLogsCount = value;
                RaisePropertyChanged(() => EngineHoursLogsCount);
            }
        }

        #region ICommands

        /// <summary>
        /// Each command is built on first access and cached in its field, so every binding gets the
        /// same instance.
        /// </summary>
        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);

        public ICommand FirmwareHideCommand => _firmwareHideCommand = _firmwareHideCommand ?? new MvxAsyncCommand(DoToggleFirmware);

        public ICommand ConfigHideCommand => _configHideCommand = _configHideCommand ?? new MvxAsyncCommand(DoToggleConfig);

        public ICommand SettingsHideCommand => _settingsHideCommand = _settingsHideCommand ?? new MvxAsyncCommand(DoToggleSettings);

        public ICommand OdometerHideCommand => _odometerHideCommand = _odometerHideCommand ?? new MvxAsyncCommand(DoToggleOdometer);

        public ICommand EngineHoursHideCommand => _engineHoursHideCommand = _engineHoursHideCommand ?? new MvxAsyncCommand(DoToggleEngineHours);

        /// <summary>
        /// Runs DoRefreshAll, the same sequence Initialize starts.
        /// </summary>
        public ICommand RefreshAllCommand => _refreshAllCommand = _refreshAllCommand ?? new MvxAsyncCommand(DoRefreshAll);

        public ICommand RefreshConfigCommand => _refreshConfigCommand = _refreshConfigCommand ?? new MvxAsyncCommand(DoRefreshConfig);

        public ICommand RefreshFirmwareCommand => _refreshFirmwareCommand = _refreshFirmwareCommand ?? new MvxAsyncCommand(DoRefreshFirmware);

        public ICommand RefreshSettingsCommand => _refreshSettingsCommand = _refreshSettingsCommand ?? new MvxAsyncCommand(DoRefreshSettings);

        public ICommand RefreshOdometerCommand => _refreshOdometerCommand = _refreshOdometerCommand ?? new MvxAsyncCommand(DoRefreshOdometer);

        public ICommand RefreshEngineHoursCommand => _refreshEngineHoursCommand = _refreshEngineHoursCommand ?? new MvxAsyncCommand(DoRefreshEngineHours);
        #endregion

        #endregion

        #region Command handlers

        /// <summary>
        /// Closes this view model through the navigation service passed to the constructor.
        /// </summary>
        public override async Task DoBack()
        {
            await navigationService.Close(this);

        }

        /// <summary>
        /// Has no await, so it runs synchronously and returns a completed task after flipping the
        /// flag; the other four toggle handlers work the same way.
        /// </summary>
        public async Task DoToggleFirmware()
        {
            ToggleFirmware = !ToggleFirmware;
        }

        public async Task DoToggleConfig()
        {
            ToggleConfiguration = !ToggleConfiguration;
        }

        public async Task DoToggleSettings()
        {
            ToggleSettings = !ToggleSettings;
        }

        public async Task DoToggleOdometer()
        {
            ToggleOdometer = !ToggleOdometer;
        }

        public async Task DoToggleEngineHours()
        {
            ToggleEngineHours = !ToggleEngineHours;
        }

        /// <summary>
        /// Runs the five categories one after another in this order: firmware, settings, config,
        /// odometer, engine hours. Each fetch finishes before the next starts, so the shared
        /// IsLoading flag is only cleared once the current fetch ends. Clearing each fetched flag
        /// first is required; without it a fetch whose flag was left true would return without
        /// loading.
        /// </summary>
        public async Task DoRefreshAll()
        {
            HasFetchedFirmware = false;
            await FetchFirmwareLogs();

            HasFetchedMobileCommands = false;
            await FetchSettingsLogs();

            HasFetchedConfig = false;
            await FetchConfigurationLogs();

            HasFetchedOdometerCommands = false;
            await FetchOdometerLogs();

            HasFetchedEngineHoursCommands = false;
            await FetchEngineHoursLogs();
        }

        /// <summary>
        /// Forces a reload of firmware logs even if they were already fetched.
        /// </summary>
        public async Task DoRefreshFirmware()
        {
            HasFetchedFirmware = false;
            await FetchFirmwareLogs();
        }

        public async Task DoRefreshConfig()
        {
            HasFetchedConfig = false;
            await FetchConfigurationLogs();
        }

        /// <summary>
        /// The settings section is guarded by HasFetchedMobileCommands, so that is the flag cleared
        /// here.
        /// </summary>
        public async Task DoRefreshSettings()
        {
            HasFetchedMobileCommands = false;
            await FetchSettingsLogs();
        }

        public async Task DoRefreshOdometer()
        {
            HasFetchedOdometerCommands = false;
            await FetchOdometerLogs();
        }

        public async Task DoRefreshEngineHours()
        {
            HasFetchedEngineHoursCommands = false;
            await FetchEngineHoursLogs();
        }
        #endregion
    
        #region Load data

        /// <summary>
        /// Loads firmware statuses unless already fetched. On a non-null result the collection is
        /// replaced and the fetched flag stays true, so a later call without a prior reset does
        /// nothing. On a null result or an exception the old collection is kept and the flag is
        /// left as it was. The finally block always clears both loading flags.
        /// </summary>
        public async Task FetchFirmwareLogs()
        {
            if (this.HasFetchedFirmware)
                return;

            // IsLoading is shared by every section; whichever fetch ends sets it false, even if
            // another is still running.
            this.IsLoading = true;
            this.IsLoadingFirmware = true;

            try
            {
                // The enum value is cast to int because the data service takes the comms type as
                // an integer.
                ObservableCollection<CommsLogViewModel> commsLogs = await _dataService.GetLastMessageStatusesForTypes((int)CommsType.Firmware);
                // A null result leaves FirmwareLogs unchanged, so the section keeps showing its
                // previous entries.
                if (commsLogs != null)
                {
                    this.FirmwareLogs = commsLogs;
                    this.HasFetchedFirmware = true;
                }
                else
                {
                    this.IsLoading = false;
                    this.IsLoadingFirmware = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the data service are caught here and not rethrown, so a failed
                // fetch completes normally for callers such as DoRefreshAll.
                var msg = ex.Message;
                this.IsLoading = false;
                this.IsLoadingFirmware = false;
            }
            finally
            {
                // Runs on success, on a null result and after the catch, so the spinner never
                // stays on once the call returns.
                this.IsLoading = false;
                this.IsLoadingFirmware = false;
            }
        }

        /// <summary>
        /// Same steps as FetchFirmwareLogs for CommsType.Config, using ConfigLogs, IsLoadingConfig
        /// and HasFetchedConfig; on success the fetched flag stays true after the call.
        /// </summary>
        public async Task FetchConfigurationLogs()
        {
            if (this.HasFetchedConfig)
                return;

            this.IsLoading = true;
            this.IsLoadingConfig = true;

            try
            {
                ObservableCollection<CommsLogViewModel> commsLogs = await _dataService.GetLastMessageStatusesForTypes((int)CommsType.Config);
                if (commsLogs != null)
                {
                    this.ConfigLogs = commsLogs;
                    this.HasFetchedConfig = true;
                }
                else
                {
                    this.IsLoading = false;
                    this.IsLoadingConfig = false;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                this.IsLoading = false;
                this.IsLoadingConfig = false;
            }
            finally
            {
                this.IsLoading = false;
                this.IsLoadingConfig = false;
            }
        }

        /// <summary>
        /// Loads the settings section from CommsType.MobileCommands into MobileCommandLogs, with
        /// IsLoadingSettings as its busy flag.
        /// </summary>
        public async Task FetchSettingsLogs()
        {
            // The finally block below sets this flag false after every call, so on a later call
            // the guard does not skip.
            if (this.HasFetchedMobileCommands)
                return;

            this.IsLoading = true;
            this.IsLoadingSettings = true;

            try
            {
                ObservableCollection<CommsLogViewModel> commsLogs = await _dataService.GetLastMessageStatusesForTypes((int)CommsType.MobileCommands);
                if (commsLogs != null)
                {
                    // A successful load replaces MobileCommandLogs and sets the fetched flag,
                    // which finally then clears again.
                    this.MobileCommandLogs = commsLogs;
                    this.HasFetchedMobileCommands = true;
                }
                else
                {
                    this.IsLoading = false;
                    this.IsLoadingSettings = false;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                this.IsLoading = false;
                this.IsLoadingSettings = false;
            }
            finally
            {
                this.IsLoading = false;
                // Clears the fetched flag on every path, including success, so after this method
                // returns HasFetchedMobileCommands is always false.
                this.HasFetchedMobileCommands = false;
                this.IsLoadingSettings = false;
            }
        }
        

        /// <summary>
        /// Loads CommsType.Odometer statuses into OdometerLogs with IsLoadingOdometer as its busy
        /// flag; until the first non-null result OdometerLogs remains null.
        /// </summary>
        public async Task FetchOdometerLogs()
        {
            if (this.HasFetchedOdometerCommands)
                return;

            this.IsLoading = true;
            this.IsLoadingOdometer = true;

            try
            {
                ObservableCollection<CommsLogViewModel> commsLogs = await _dataService.GetLastMessageStatusesForTypes((int)CommsType.Odometer);
                if (commsLogs != null)
                {
                    this.OdometerLogs = commsLogs;
                    this.HasFetchedOdometerCommands = true;
                }
                else
                {
                    this.IsLoading = false;
                    this.IsLoadingOdometer = false;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                this.IsLoading = false;
                this.IsLoadingOdometer = false;
            }
            finally
            {
                this.IsLoading = false;
                // As in FetchSettingsLogs, the fetched flag is reset on every path, so the next
                // call always reaches the data service.
                this.HasFetchedOdometerCommands = false;
                this.IsLoadingOdometer = false;
            }
        }

        /// <summary>
        /// Loads CommsType.EngineHours statuses into EngineHoursLogs; the collection stays null
        /// until a non-null result arrives, and errors are caught without being rethrown.
        /// </summary>
        public async Task FetchEngineHoursLogs()
        {
            if (this.HasFetchedEngineHoursCommands)
                return;

            this.IsLoading = true;
            this.IsLoadingEngineHours = true;

            try
            {
                ObservableCollection<CommsLogViewModel> commsLogs = await _dataService.GetLastMessageStatusesForTypes((int)CommsType.EngineHours);
                if (commsLogs != null)
                {
                    this.EngineHoursLogs = commsLogs;
                    this.HasFetchedEngineHoursCommands = true;
                }
                else
                {
                    this.IsLoading = false;
                    this.IsLoadingEngineHours = false;
                }
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                this.IsLoading = false;
                this.IsLoadingEngineHours = false;
            }
            finally
            {
                this.IsLoading = false;
                // Resets HasFetchedEngineHoursCommands on every path, so each call to this method
                // fetches again regardless of earlier results.
                this.HasFetchedEngineHoursCommands = false;
                this.IsLoadingEngineHours = false;
            }
        }
        #endregion

    }
}
