/*
 * Lets the user choose measurement, consumption, date separator, date format and time format
 * settings, and writes them back to IUserSettings. Initialize parses the five stored strings into
 * enum fields. Each Fetch method then loads its option list from IDataService, picks the stored or
 * default entry as the current selection and sets its fetched flag; pairs of these flags drive
 * IsLoading. SaveCommand writes the selections back as enum names and pushes them through the data
 * service. Once IsAllSettings reports that the platform's lists are fetched, it leaves through
 * NavigateTo, which CancelCommand also uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using TechnicianTool.Common;
using TechnicianTool.Core.Models;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Core
{
    public class SettingsViewModel : MessengerBaseViewModel
    {
        #region Private Members

        private readonly IDataService _dataService;
        private readonly IUserSettings _userSettings;
        /// <summary>
        /// Fallback selections, used when the stored value is Unknown (measurement) or zero (date
        /// and time). Each must appear among the fetched options, otherwise FirstOrDefault leaves
        /// the current selection null.
        /// </summary>
        private readonly MeasurementType _defaultMeasurementType = MeasurementType.USImperial;
        private readonly DateSeparatorType _defaultDateSeparatorType = DateSeparatorType.SepForward;
        private readonly DateFormatType _defaultDateFormatType = DateFormatType.DateMMDDYYYY;
        private readonly TimeFormatType _defaultTimeFormatType = TimeFormatType.Time12Hour;

        /// <summary>
        /// Filled by InitUserSettings from the stored strings; until then, or when parsing stops
        /// early, each holds its enum's zero value.
        /// </summary>
        private MeasurementType _userSettingsMeasurementType;
        /// <summary>
        /// Never assigned, so it keeps the enum's zero value and is the consumption fallback used
        /// when the stored consumption type is Unknown.
        /// </summary>
        private ConsumptionType _defaultConsumptionType;
        private ConsumptionType _userSettingsConsumptionType;
        private DateSeparatorType _userSettingsDateSeparatorType;
        private DateFormatType _userSettingsDateFormatType;
        private TimeFormatType _userSettingsTimeFormatType;

        /// <summary>
        /// Set only after the matching list has loaded. IsAllSettings reads these flags, and so
        /// does the IsLoading hand-off between fetches.
        /// </summary>
        private bool _isMeasurementDataFetched;
        private bool _isConsumptionDataFetched;

        /// <summary>
        /// Selections bound to the pickers; they are null when no option matched, and DoSave then
        /// stores the Unknown name.
        /// </summary>
        private SettingViewModel _currentMeasurementType, _currentConsumptionType;
        private List<SettingViewModel> _measurementTypeData;
        private List<SettingViewModel> _consumptionTypeData;
        private List<SettingViewModel> _dateSeparatorTypeData;
        private SettingViewModel _currentDateSeparatorType;
        private bool _isDateSeparatorDataFetched;
        private List<SettingViewModel> _dateFormatTypeData;
        private SettingViewModel _currentDateFormatType;
        private bool _isDateFormatDataFetched;
        private List<SettingViewModel> _timeFormatTypeData;
        private SettingViewModel _currentTimeFormatType;
        private bool _isTimeFormatDataFetched;

        /// <summary>
        /// Backing fields for the lazily built Save and Cancel commands.
        /// </summary>
        private IMvxAsyncCommand _saveCommand;
        private IMvxAsyncCommand _cancelCommand;
        #endregion
        #region Constructor
        public SettingsViewModel(IMvxMessenger messenger) : base(messenger)
        {
            // Both services are resolved from the Mvx container at construction, so they must be
            // registered before this view model is created.
            _dataService = Mvx.Resolve<IDataService>();
            _userSettings = Mvx.Resolve<IUserSettings>();
        }

        public override Task Initialize()
        {
            // Parsing runs before the base initialization. The Fetch methods read the parsed
            // fields when choosing a selection, so they give the intended result only after this
            // has run.
            InitUserSettings();
            return base.Initialize();
        }
        #endregion
        #region Public Members
        /// <summary>
        /// Initializes the user settings.
        /// </summary>
        public void InitUserSettings()
        {
            try
            {
                // Enum.Parse is case-sensitive, throws on a null, empty or unmatched name, and
                // also accepts a numeric string. Parsing runs in order, so a bad consumption
                // string leaves consumption, date separator, date format and time format
                // unchanged, while measurement is already set.
                _userSettingsMeasurementType = (MeasurementType)Enum.Parse(typeof(MeasurementType), _userSettings.MeasurementType);
                _userSettingsConsumptionType = (ConsumptionType)Enum.Parse(typeof(ConsumptionType), _userSettings.ConsumptionType);
                _userSettingsDateSeparatorType = (DateSeparatorType)Enum.Parse(typeof(DateSeparatorType), _userSettings.DateSeparatorType);
                _userSettingsDateFormatType = (DateFormatType)Enum.Parse(typeof(DateFormatType), _userSettings.DateFormatType);
                _userSettingsTimeFormatType = (TimeFormatType)Enum.Parse(typeof(TimeFormatType), _userSettings.TimeFormatType);
            }
            catch (Exception ex)
            {
                
                // The error is only shown as a toast, with 5000 passed as its last argument; the
                // method then returns normally, and initialization carries on with whichever
                // fields were parsed.
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top, 5000);
            }
        }
        /// <summary>
        /// Fetches the measurement data.
        /// </summary>
        /// <returns>The measurement data.</returns>
        public async Task FetchMeasurementData()
        {
            // A null list leaves every list, selection and flag untouched. Unlike the other
            // fetches, this one does not turn IsLoading on while waiting.
            var measurementTypeList = await _dataService.GetMeasurementUnitList();
            if (measurementTypeList != null)
            {
                // Clearing first lets a repeated fetch replace the options instead of appending
                // duplicates. The list instance stays the same, so the explicit notification is
                // what tells bindings that it changed.
                MeasurementTypeData.Clear();
                MeasurementTypeData.AddRange(measurementTypeList);
                RaisePropertyChanged(() => MeasurementTypeData);
                // The cast unboxes SettingEnum, so every fetched item must carry a non-null
                // MeasurementType; a different enum type throws InvalidCastException.
                if (_userSettingsMeasurementType != MeasurementType.Unknown)
                {
                    // FirstOrDefault gives null when the stored type is not among the fetched
                    // options; DoSave then stores Unknown for it.
                    CurrentMeasurementType = MeasurementTypeData.FirstOrDefault(x => (MeasurementType)x.SettingEnum == _userSettingsMeasurementType);
                }
                else
                {
                    // Reached when the stored type is Unknown, whether it was stored that way or
                    // saved so by DoSave after an empty selection.
                    CurrentMeasurementType = MeasurementTypeData.FirstOrDefault(x => (MeasurementType)x.SettingEnum == _defaultMeasurementType);
                }
                IsMeasurementDataFetched = true;
                // Loading stays on until both unit lists are in. If measurement finishes first,
                // IsLoading = !false = true; when consumption finishes later, it sets IsLoading =
                // !true = false.
                IsLoading = !IsConsumptionDataFetched;
            }
        }

        /// <summary>
        /// Fetches the consumption data.
        /// </summary>
        /// <returns>The consumption data.</returns>
        public async Task FetchConsumptionData()
        {
            // Turned on before the request. If the service returns null, it stays on, because the
            // reset at the end is skipped.
            IsLoading = true;
            var consumptionTypeList = await _dataService.GetConsumptionTypeList();
            if (consumptionTypeList != null)
            {
                ConsumptionTypeData.Clear();
                ConsumptionTypeData.AddRange(consumptionTypeList);
                // Notifies because the same list instance was refilled, as in the measurement
                // fetch.
                RaisePropertyChanged(() => ConsumptionTypeData);
                if (_userSettingsConsumptionType != ConsumptionType.Unknown)
                {
                    CurrentConsumptionType = ConsumptionTypeData.FirstOrDefault(x => (ConsumptionType)x.SettingEnum == _userSettingsConsumptionType);
                }
                else
                {
                    CurrentConsumptionType = ConsumptionTypeData.FirstOrDefault(x => (ConsumptionType)x.SettingEnum == _defaultConsumptionType);
                }
                IsConsumptionDataFetched = true;
                // Mirrors the measurement fetch, so whichever of the two finishes last clears
                // IsLoading.
                IsLoading = !IsMeasurementDataFetched;
            }
        }

        /// <summary>
        /// Fetches the date separator data.
        /// </summary>
        /// <returns>The date separator data.</returns>
        public async Task FetchDateSeparatorData()
        {
            // Turned on before the request, as in the consumption fetch; a null result leaves it
            // on.
            IsLoading = true;
            var consumptionTypeList = await _dataService.GetDateSeparatorTypeList();
            if (consumptionTypeList != null)
            {
                DateSeparatorTypeData.Clear();
                DateSeparatorTypeData.AddRange(consumptionTypeList);
                RaisePropertyChanged(() => DateSeparatorTypeData);
                
                // The default is picked first and kept when the stored value is zero. A non-zero
                // stored value replaces it; if that value is not among the options, FirstOrDefault
                // sets the selection to null. For example, a stored separator that is missing from
                // the fetched list leaves nothing selected, and DoSave would then store Unknown.
                CurrentDateSeparatorType = DateSeparatorTypeData.FirstOrDefault(x => (DateSeparatorType)x.SettingEnum == _defaultDateSeparatorType);
                // Compares against the enum's zero value rather than naming Unknown as the
                // measurement and consumption fetches do.
                if (_userSettingsDateSeparatorType != 0)
                {
                    CurrentDateSeparatorType = DateSeparatorTypeData.FirstOrDefault(x => (DateSeparatorType)x.SettingEnum == _userSettingsDateSeparatorType);
                }
                IsDateSeparatorDataFetched = true;
                // Ties IsLoading to the date format fetch: it stays on until that list has also
                // been fetched.
                IsLoading = !IsDateFormatDataFetched;
            }
        }

        /// <summary>
        /// Fetches the date format data.
        /// </summary>
        /// <returns>The date format data.</returns>
        public async Task FetchDateFormatData()
        {
            IsLoading = true;
            var consumptionTypeList = await _dataService.GetDateFormatTypeList();
            if (consumptionTypeList != null)
            {
                DateFormatTypeData.Clear();
                DateFormatTypeData.AddRange(consumptionTypeList);
                RaisePropertyChanged(() => DateFormatTypeData);

                // Follows the same default-then-stored order as the date separator selection, with
                // the same null result when a non-zero stored value is missing from the list.
                CurrentDateFormatType = DateFormatTypeData.FirstOrDefault(x => (DateFormatType)x.SettingEnum == _defaultDateFormatType);
                if (_userSettingsDateFormatType != 0)
                {
                    CurrentDateFormatType = DateFormatTypeData.FirstOrDefault(x => (DateFormatType)x.SettingEnum == _userSettingsDateFormatType);
                }
                IsDateFormatDataFetched = true;
                // Tied to the time format fetch in the same way that the date separator fetch is
                // tied to this one.
                IsLoading = !IsTimeFormatDataFetched;
            }
        }

        /// <summary>
        /// Fetches the time format data.
        /// </summary>
        /// <returns>The time format data.</returns>
        public async Task FetchTimeFormatData()
        {
            IsLoading = true;
            var consumptionTypeList = await _dataService.GetTimeFormatTypeList();
            if (consumptionTypeList != null)
            {
                TimeFormatTypeData.Clear();
                TimeFormatTypeData.AddRange(consumptionTypeList);
                RaisePropertyChanged(() => TimeFormatTypeData);
                
                // Default first, then the stored value when it is non-zero, as in the other date
                // fetches.
                CurrentTimeFormatType = TimeFormatTypeData.FirstOrDefault(x => (TimeFormatType)x.SettingEnum == _defaultTimeFormatType);
                if (_userSettingsTimeFormatType != 0)
                {
                    CurrentTimeFormatType = TimeFormatTypeData.FirstOrDefault(x => (TimeFormatType)x.SettingEnum == _userSettingsTimeFormatType);
                }
                IsTimeFormatDataFetched = true;
                // The flag was set just before this, so this line always clears IsLoading once the
                // time formats load.
                IsLoading = !IsTimeFormatDataFetched;
            }
        }
        #endregion
        #region Getters and Setters
        /// <summary>
        /// Gets or sets whether the measurement data has been fetched.
        /// </summary>
        public bool IsMeasurementDataFetched
        {
            get => _isMeasurementDataFetched;
            set
            {
                _isMeasurementDataFetched = value;
                RaisePropertyChanged(() => IsMeasurementDataFetched);
            }
        }

        /// <summary>
        /// Gets or sets whether the consumption data has been fetched.
        /// </summary>
        public bool IsConsumptionDataFetched
        {
            get => _isConsumptionDataFetched;
            set
            {
                _isConsumptionDataFetched = value;
                RaisePropertyChanged(() => IsConsumptionDataFetched);
            }
        }

        /// <summary>
        /// Gets or sets the current measurement type.
        /// </summary>
        /// <value>The current measurement type.</value>
        public SettingViewModel CurrentMeasurementType
        {
            get => _currentMeasurementType;
            set
            {
                _currentMeasurementType = value;
                RaisePropertyChanged(() => CurrentMeasurementType);
            }
        }

        /// <summary>
        /// Gets or sets the current consumption type.
        /// </summary>
        /// <value>The current consumption type.</value>
        public SettingViewModel CurrentConsumptionType
        {
            get => _currentConsumptionType;
            set
            {
                _currentConsumptionType = value;
                RaisePropertyChanged(() => CurrentConsumptionType);
            }
        }

        /// <summary>
        /// Gets the measurement type data.
        /// </summary>
        /// <value>The measurement type data.</value>
        public List<SettingViewModel> MeasurementTypeData
        {
            get
            {
                // Created on first read, so callers get an empty list rather than null before any
                // fetch. The fetches clear and refill this same instance.
                if (_measurementTypeData == null)
                {
                    _measurementTypeData = new List<SettingViewModel>();
                }
                return _measurementTypeData;
            }
        }

        /// <summary>
        /// Gets the consumption type data.
        /// </summary>
        /// <value>The consumption type data.</value>
        public List<SettingViewModel> ConsumptionTypeData
        {
            get
            {
                // Lazily created, like the measurement list, so that Clear and AddRange in the
                // fetch never meet a null.
                if (_consumptionTypeData == null)
                {
                    _consumptionTypeData = new List<SettingViewModel>();
                }
                return _consumptionTypeData;
            }
        }
        
        /// <summary>
        /// Gets the date separator type data.
        /// </summary>
        /// <value>The date separator type data.</value>
        public List<SettingViewModel> DateSeparatorTypeData
        {
            get
            {
                if (_dateSeparatorTypeData == null)
                {
                    _dateSeparatorTypeData = new List<SettingViewModel>();
                }
                return _dateSeparatorTypeData;
            }
        }

        /// <summary>
        /// Gets or sets the current date separator type.
        /// </summary>
        /// <value>The current date separator type.</value>
        public SettingViewModel CurrentDateSeparatorType
        {
            get => _currentDateSeparatorType;
            set
            {
                _currentDateSeparatorType = value;
                RaisePropertyChanged(() => CurrentDateSeparatorType);
            }
        }

        /// <summary>
        /// Only the Android branch of IsAllSettings reads this flag.
        /// </summary>
        public bool IsDateSeparatorDataFetched
        {
            get => _isDateSeparatorDataFetched;
            set
            {
                _isDateSeparatorDataFetched = value;
                RaisePropertyChanged(() => IsDateSeparatorDataFetched);
            }
        }

        /// <summary>
        /// Gets the date format type data.
        /// </summary>
        /// <value>The date format type data.</value>
        public List<SettingViewModel> DateFormatTypeData
        {
            get
            {
                if (_dateFormatTypeData == null)
                {
                    _dateFormatTypeData = new List<SettingViewModel>();
                }
                return _dateFormatTypeData;
            }
        }

        /// <summary>
        /// Gets or sets the current date format type.
        /// </summary>
        /// <value>The current date format type.</value>
        public SettingViewModel CurrentDateFormatType
        {
            get => _currentDateFormatType;
            set
            {
                _currentDateFormatType = value;
                RaisePropertyChanged(() => CurrentDateFormatType);
            }
        }

        /// <summary>
        /// Read by IsAllSettings on Android, and by FetchDateSeparatorData when it decides
        /// IsLoading.
        /// </summary>
        public bool IsDateFormatDataFetched
        {
            get => _isDateFormatDataFetched;
            set
            {
                _isDateFormatDataFetched = value;
                RaisePropertyChanged(() => IsDateFormatDataFetched);
            }
        }

        /// <summary>
        /// Gets the time format type data.
        /// </summary>
        /// <value>The time format type data.</value>
        public List<SettingViewModel> TimeFormatTypeData
        {
            get
            {
                if (_timeFormatTypeData == null)
                {
                    _timeFormatTypeData = new List<SettingViewModel>();
                }
                return _timeFormatTypeData;
            }
        }

        /// <summary>
        /// Gets or sets the current time format type.
        /// </summary>
        /// <value>The current time format type.</value>
        public SettingViewModel CurrentTimeFormatType
        {
            get => _currentTimeFormatType;
            set
            {
                _currentTimeFormatType = value;
                RaisePropertyChanged(() => CurrentTimeFormatType);
            }
        }

        /// <summary>
        /// Read by IsAllSettings on Android, and by FetchDateFormatData and FetchTimeFormatData
        /// when they decide IsLoading.
        /// </summary>
        public bool IsTimeFormatDataFetched
        {
            get => _isTimeFormatDataFetched;
            set
            {
                _isTimeFormatDataFetched = value;
                RaisePropertyChanged(() => IsTimeFormatDataFetched);
            }
        }

        /// <summary>
        /// Headings are upper-cased with the invariant culture; the two description texts are
        /// returned unchanged.
        /// </summary>
        public string UnitsofMeasure => LanguageResolver.UnitsofMeasure.ToUpperInvariant();
        public string MeasurementUnits => LanguageResolver.MeasurementUnits.ToUpperInvariant();
        public string Consumption => LanguageResolver.Consumption.ToUpperInvariant();
        public string SaveTitle => LanguageResolver.Save.ToUpperInvariant();
        public string CancelTitle => LanguageResolver.Cancel.ToUpperInvariant();
        public string UnitsofMeasureDescription => LanguageResolver.UnitsofMeasureDescription;
        public string DateAndTimeFormat => LanguageResolver.DateAndTimeFormat.ToUpperInvariant();
        public string DateAndTimeFormartDescription => LanguageResolver.DateAndTimeFormartDescription;
        public string DateSeparator => LanguageResolver.DateSeparator.ToUpperInvariant();
        public string DateFormat => LanguageResolver.DateFormat.ToUpperInvariant();
        public string TimeFormat => LanguageResolver.TimeFormat.ToUpperInvariant();

        /// <summary>
        /// Both commands are built on first read and cached, so every binding shares one instance.
        /// </summary>
        public ICommand SaveCommand =>
            _saveCommand ?? (_saveCommand = new MvxAsyncCommand(DoSave));

        public ICommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new MvxAsyncCommand(DoCancel));

        #endregion
        #region Public Functions
        
        /// <summary>
        /// Determines whether this instance is all settings.
        /// </summary>
        /// <returns><c>true</c> if this instance is all settings; otherwise, <c>false</c>.</returns>
        public bool IsAllSettings()
        {
            // Any platform other than Android or iOS keeps false, so DoSave never navigates away
            // there.
            bool settingsSatus = false;
            var platformType = Mvx.Resolve<IApplicationConfigurationService>().GetPlatformType();
            if (platformType == PlatformTypeEnum.Android)
            {
                // On Android you can set everything
                settingsSatus = IsConsumptionDataFetched && IsMeasurementDataFetched &&
                                IsDateSeparatorDataFetched && IsDateFormatDataFetched && IsTimeFormatDataFetched;
            }
            else if (platformType == PlatformTypeEnum.iOS)
            {
                // iOS is only able to select the measurement and consumption units.
                settingsSatus = IsConsumptionDataFetched && IsMeasurementDataFetched;
            }
            return settingsSatus;
        }

        #endregion
        #region ICommand Functions
        
        /// <summary>
        /// Dos the cancel.
        /// </summary>
        /// <returns>The cancel.</returns>
        private async Task DoCancel()
        {
            // Leaves without writing any setting, taking the same route that a completed save
            // takes.
            Mvx.Resolve<IApplicationConfigurationService>();
            NavigateTo();        
        }

        /// <summary>
        /// Dos the save.
        /// </summary>
        /// <returns>The save.</returns>
        private async Task DoSave()
        {
            // A missing selection is stored as the Unknown member name, which InitUserSettings
            // parses back and the fetches treat as no stored choice.
            _userSettings.MeasurementType = CurrentMeasurementType != null ? CurrentMeasurementType.SettingEnum.ToString() : MeasurementType.Unknown.ToString();
            // SettingEnum.ToString() gives the member name, which is the form Enum.Parse reads
            // back in InitUserSettings.
            _userSettings.ConsumptionType = CurrentConsumptionType != null ? CurrentConsumptionType.SettingEnum.ToString() : ConsumptionType.Unknown.ToString();
            _userSettings.DateSeparatorType = CurrentDateSeparatorType != null ? CurrentDateSeparatorType.SettingEnum.ToString() : DateSeparatorType.Unknown.ToString();
            _userSettings.DateFormatType = CurrentDateFormatType != null ? CurrentDateFormatType.SettingEnum.ToString() : DateFormatType.Unknown.ToString();
            _userSettings.TimeFormatType = CurrentTimeFormatType != null ? CurrentTimeFormatType.SettingEnum.ToString() : TimeFormatType.Unknown.ToString();

            // This update runs on every save, so the values are pushed even when some lists were
            // never fetched.
            await _dataService.UpdateSystemUserSettings();

            // When IsAllSettings is true, the update is sent a second time and the screen is left;
            // otherwise the view model stays open after saving.
            if (IsAllSettings())
            {
                await _dataService.UpdateSystemUserSettings();
                NavigateTo();
            }
        }
        private void NavigateTo()
        {
            Mvx.Resolve<IApplicationConfigurationService>();
            // UserType is compared with the SalesForce name through string.Equals, so it must not
            // be null here. The first-time flag is cleared before the first view is selected, so
            // later calls close the view model instead.
            if (_userSettings.UserType.Equals(UserType.SalesForce.ToString()) &&  _userSettings.IsSalesforceFirstTimeLogin )
            {
                _userSettings.IsSalesforceFirstTimeLogin = false;
                NavigationViewModel.SelectFirstViewStatic(NavigationService);
            }
            else
            {
                NavigationService.Close(this);
            }

        }
        #endregion

    }
}
