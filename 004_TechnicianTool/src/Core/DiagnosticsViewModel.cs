/*
 * Drives a diagnostics screen that shows one unit's readings and its configured lines, and leads
 * the user on to the next step. Readings come in two ways. For Bluetooth assets, a serialized
 * parameter map arrives in a Bluetooth message and ParameterDataConverter writes it back into
 * these properties. For other assets, the data service fills them during FetchDiagnosticData.
 * LoadGroupCollection builds the line table and, from it, decides whether speed or RPM calibration
 * applies and records the matching lines in the calibration service. The checkbox flags feed
 * NextEnabledCheck, and the navigation commands read or change flags held on the data service and
 * the shared Bluetooth service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MobileUnitConfig;
using TechnicianTool.Common;
using TechnicianTool.Common.Enums;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.ViewModels.ListItems;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;

namespace TechnicianTool.Core
{
	public class DiagnosticsViewModel : MessengerBaseViewModel, IViewModelWithAssetDetails
    {
        #region private variables
        IDataService _dataService;
        IUserSettings _userSettings;
        ISharedBluetoothLeService _sharedBluetoothLeService;
        readonly IMapper _mapper;
        IAssetDetailsViewModelHelper _assetDetailsViewModelHelper;

        /// <summary>
        /// Copied from the data service in the constructor, together with its inverse. It selects
        /// the refresh path, the back navigation and whether the APN can be edited.
        /// </summary>
        bool _isBluetooth;
        bool _isEngineHoursEnabled;
        bool _canUpdateEngineHours;
        bool _canUpdateOdo;
        bool _canUpdateApn;
        bool _canUpdateMobileDeviceSettings;
        bool _cannotUpdateMobileDeviceSettings;

        bool _isNotBluetooth;
        /// <summary>
        /// Backing list for the table rows. It may be null until the GroupCollection getter first
        /// reads it.
        /// </summary>
        List<InstallItemViewModel> _groupCollection;
        bool _isFetchingData;
        bool _isAllLinesSelected;
        bool _isTestTripSelected;
        bool _isCalibrationCompleted;

        bool _canCalibrateRpm;
        bool _canCalibrateSpeed;

        /// <summary>
        /// Checkbox image names. Each starts unchecked and is switched by the setter of the
        /// matching selection flag.
        /// </summary>
        string _drawableAllLines = "btn_unchecked";
        string _drawableTestTrip = "btn_unchecked";
        string _drawableCalibrationCompleted = "btn_unchecked";

        string _noInstallSummaryText;
        bool _hasTableItems;
        bool _hasNoTableItems;
        bool _disconnectBluetooth;

        bool _isServiceManagerBound;
        string _firmwareVersion;
        string _firmwareBuild;
        string _firmwareMajor;
        string _firmwareMinor;

        string _hardwareVersion;
        string _hardwarePCBIteration;
        string _hardwarePCBVersion;
        string _hardwarePlatform;

        string _bootloaderVersionBuild;
        string _bootloaderVersionMinor;
        string _bootloaderVersionMajor;

        string _onboardMagixBeaconID;
        string _externalBatteryVoltage;
        string _internalBatteryVoltage;
        string _internalBatteryState;
        string _configVersion;
        string _latitude;
        string _longitude;
        string _altitude;
        string _heading;
        string _hdop;
        string _lockState;
        string _gpsDateTime;

        string _statusInformation;
        string _rawUnitTime;
        string _assetSiteTime;
        string _vehicleMode;
        string _driverName;
        UnitModel _lastTripDistance;
        string _lastTripTime;
        UnitModel _currentSubTripDistance;
        UnitModel _odometer;
        UnitModel _engineHours;
        string _canScriptDeviceName;
        string _mobileDeviceDriverVersion;
        string _mobileDeviceDriverUpdateTime;
        string _canPicDriverVersion;
        string _canPicDriverUpdateTime;
        string _lastConfigUpdateTime;
        UnitModel _gpsVelocity;
        string _gpsNumOfSatellites;
        string _gpsAgeOfData;
        string _gsmQualityStatus;
        string _apn;
        string _msisdn;
        string _imsi;
        string _imei;

        IUnitModel _speed;
        string _speedCalibration;
        string _speedCalibrationTime;

        string _rpm;
        string _rpmCalibration;
        string _rpmCalibrationTime;

        IMvxAsyncCommand _allLinesClick;
        IMvxAsyncCommand _testTripClick;
        IMvxAsyncCommand _calibrationCompletedClick;
        IMvxAsyncCommand _nextCommand;
        IMvxAsyncCommand _backCommand;
        IMvxAsyncCommand _inventoryCommand;
        IMvxAsyncCommand _setApnCommand;
        IMvxAsyncCommand _editConfigCommand;
        IMvxCommand _expandCollapseCommand;
        #endregion

        #region Constructor
        /// <summary>
        /// Resolves the data service and user settings from the container, while the other
        /// dependencies are injected.
        /// </summary>
        public DiagnosticsViewModel(IMvxMessenger messenger, IMapper mapper, ISharedBluetoothLeService sharedBluetoothLeService, IAssetDetailsViewModelHelper assetDetailsViewModelHelper) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
            _userSettings = Mvx.Resolve<IUserSettings>();
            _sharedBluetoothLeService = sharedBluetoothLeService;
            _assetDetailsViewModelHelper = assetDetailsViewModelHelper;
            // The shared helper's heading is overwritten here, and DoBack later sets it back to
            // the asset summary heading.
            _assetDetailsViewModelHelper.Heading = LanguageResolver.GeneralStatusInformation.ToUpperInvariant();
            _mapper = mapper;

            // A SalesForce user whose current work order is already in progress gets both
            // checklist boxes pre-ticked. Each of these setters also recomputes IsNextEnabled.
            if (_userSettings.UserType == UserType.SalesForce.ToString()
                && _dataService.CurrentWorkOrder.WorkOrderEnumsStatus == SalesForceEnums.WorkOrderStatus.InProgress)
            {
                IsAllLinesSelected = true;
                IsTestTripSelected = true;
            }

            // Resets the shared fetch counter each time the screen is created.
            _dataService.HasFetchedCount = 0;
            // The two flags are set as exact opposites so that views can bind to either one
            // without a converter.
            IsBluetooth = _dataService.IsAssetBluetoothDevice;
            IsNotBluetooth = !_dataService.IsAssetBluetoothDevice;
        }
        #endregion

        public IAssetDetailsViewModelHelper AssetDetailsViewModelHelper
        {
            get => _assetDetailsViewModelHelper;
            set
            {
                _assetDetailsViewModelHelper = value;
                RaisePropertyChanged(() => AssetDetailsViewModelHelper);
            }
        }

        #region Plots
        public string CalibrationCompleted
        {
            get => LanguageResolver.CalibrationCompleted;
        }
        #endregion

        #region Properties

        public bool IsBluetooth
        {
            get { return _isBluetooth; }
            set
            {
                _isBluetooth = value;
                RaisePropertyChanged(() => IsBluetooth);
            }
        }

        /// <summary>
        /// Turning engine hours off also replaces the reading with an "N/A" value that has no unit.
        /// This means switching the feature off clears any reading shown earlier.
        /// </summary>
        public bool IsEngineHoursEnabled
        {
            get { return _isEngineHoursEnabled; }
            set
            {
                _isEngineHoursEnabled = value;
                RaisePropertyChanged(() => IsEngineHoursEnabled);

                if (!IsEngineHoursEnabled)
                {
                    EngineHours = new UnitModel(
                        "N/A",
                        "",
                        UnitModelDataType.None
                    );
                }
            }
        }

        public bool CanUpdateEngineHours
        {
            get => _canUpdateEngineHours;
            set
            {
                _canUpdateEngineHours = value;
                RaisePropertyChanged(() => CanUpdateEngineHours);
            }
        }

        public bool CanUpdateOdo
        {
            get => _canUpdateOdo;
            set
            {
                _canUpdateOdo = value;
                RaisePropertyChanged(() => CanUpdateOdo);
            }
        }

        public bool CanUpdateApn
        {
            get => _canUpdateApn;
            set
            {
                _canUpdateApn = value;
                RaisePropertyChanged(() => CanUpdateApn);
            }
        }

        public bool CanUpdateMobileDeviceSettings
        {
            get => _canUpdateMobileDeviceSettings;
            set
            {
                _canUpdateMobileDeviceSettings = value;
                RaisePropertyChanged(() => CanUpdateMobileDeviceSettings);
            }
        }

        public bool CannotUpdateMobileDeviceSettings
        {
            get => _cannotUpdateMobileDeviceSettings;
            set
            {
                _cannotUpdateMobileDeviceSettings = value;
                RaisePropertyChanged(() => CannotUpdateMobileDeviceSettings);
            }
        }

        public bool IsNotBluetooth
        {
            get { return _isNotBluetooth; }
            set
            {
                _isNotBluetooth = value;
                RaisePropertyChanged(() => IsNotBluetooth);
            }
        }

        public string HexStringSerialized { get; set; }

        /// <summary>
        /// The getter never returns null, because it creates an empty list on first read. That lazy
        /// creation raises no change notification.
        /// </summary>
        public List<InstallItemViewModel> GroupCollection
        {
            get
            {
                if (_groupCollection == null)
                {
                    _groupCollection = new List<InstallItemViewModel>();
                }

                return _groupCollection;
            }

            set
            {
                _groupCollection = value;
                RaisePropertyChanged(() => GroupCollection);
            }
        }

        public bool IsFetchingData
		{
            get => _isFetchingData;
            set
			{
                _isFetchingData = value;
                RaisePropertyChanged(() => IsFetchingData);
			}
		}

        /// <summary>
        /// The field is stored before NextEnabledCheck runs, so the check reads the new value. The
        /// image name and IsNextEnabled are updated before the change is raised for this flag.
        /// </summary>
        public bool IsAllLinesSelected
		{
            get => _isAllLinesSelected;
            set
			{
                _isAllLinesSelected = value;
                DrawableAllLines = value ? "btn_checked" : "btn_unchecked";

                IsNextEnabled = NextEnabledCheck();
                RaisePropertyChanged(() => IsAllLinesSelected);
			}
		}

        public bool IsTestTripSelected
        {
            get => _isTestTripSelected;
            set
            {
                _isTestTripSelected = value;
                DrawableTestTrip = value ? "btn_checked" : "btn_unchecked";

                IsNextEnabled = NextEnabledCheck();
                RaisePropertyChanged(() => IsTestTripSelected);
            }
        }

        /// <summary>
        /// Follows the same order as IsAllLinesSelected. The calibration box only affects
        /// IsNextEnabled while IsCalibrationCheckboxVisible is true.
        /// </summary>
        public bool IsCalibrationCompleted
        {
            get => _isCalibrationCompleted;
            set
            {
                _isCalibrationCompleted = value;
                DrawableCalibrationCompleted = value ? "btn_checked" : "btn_unchecked";

                IsNextEnabled = NextEnabledCheck();
                RaisePropertyChanged(() => IsCalibrationCompleted);
            }
        }

        /// <summary>
        /// This value has no backing field. The CanCalibrateRpm and CanCalibrateSpeed setters raise
        /// its change.
        /// </summary>
        public bool IsCalibrationCheckboxVisible
        {
            get => CanCalibrateRpm || CanCalibrateSpeed;
        }

        /// <summary>
        /// Next is enabled only when both the all-lines and test-trip boxes are ticked and the
        /// platform is iOS or Android. Any other platform returns false. For example, with both
        /// boxes ticked on Android and CanCalibrateSpeed true, the result equals
        /// IsCalibrationCompleted. With both calibration flags false, the result is true.
        /// </summary>
        private bool NextEnabledCheck()
        {
            if (IsAllLinesSelected && IsTestTripSelected)
            {
                if (Mvx.Resolve<IApplicationConfigurationService>().GetPlatformType() == PlatformTypeEnum.iOS ||
                    Mvx.Resolve<IApplicationConfigurationService>().GetPlatformType() == PlatformTypeEnum.Android)
                {
                    if (IsCalibrationCheckboxVisible)
                    {
                        return IsCalibrationCompleted;
                    }
                    else
                    {
                        return true;
                    }
                }                
            }
            return false;
        }

        public bool CanCalibrateRpm
        {
            get => _canCalibrateRpm;
            set
            {
                _canCalibrateRpm = value;
                 // The raised change is for the derived visibility flag, because the view binds to
                 // that flag and not to this property. IsNextEnabled is recomputed here.
                 IsNextEnabled = NextEnabledCheck();
                 RaisePropertyChanged(() => IsCalibrationCheckboxVisible);
            }
        }

        /// <summary>
        /// The field is stored first, so NextEnabledCheck sees the new calibration availability
        /// when it recomputes IsNextEnabled.
        /// </summary>
        public bool CanCalibrateSpeed
        {
            get => _canCalibrateSpeed;
            set
            {
                _canCalibrateSpeed = value;
                IsNextEnabled = NextEnabledCheck();
                RaisePropertyChanged(() => IsCalibrationCheckboxVisible);
            }
        }

        public string DrawableAllLines
        {
            get => _drawableAllLines;
            set
            {
                _drawableAllLines = value;
                RaisePropertyChanged(() => DrawableAllLines);
            }
        }

        public string DrawableTestTrip
        {
            get => _drawableTestTrip;
            set
            {
                _drawableTestTrip = value;
                RaisePropertyChanged(() => DrawableTestTrip);
            }
        }

        public string DrawableCalibrationCompleted
        {
            get => _drawableCalibrationCompleted;
            set
            {
                _drawableCalibrationCompleted = value;
                RaisePropertyChanged(() => DrawableCalibrationCompleted);
            }
        }

        public string NoTableItemsText
		{
            get => _noInstallSummaryText;
            set
			{
                _noInstallSummaryText = value;
                RaisePropertyChanged(() => NoTableItemsText);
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

        public bool DisconnectBluetooth
		{
            get => _disconnectBluetooth;
            set
			{
                _disconnectBluetooth = value;
                RaisePropertyChanged(() => DisconnectBluetooth);
			}
		}

        public string InstallationDiagnostics
        {
            get => LanguageResolver.InstallationDiagnostics.ToUpperInvariant();
        }

        public string RawUnitDateAndTimeLabel
        {
            get => LanguageResolver.RawUnitDateAndTime;
        }

        public string VehicleModeLabel
        {
            get => LanguageResolver.VehicleMode;
        }

        public string DriverIDLabel
        {
            get => LanguageResolver.DriverID;
        }

        public string OdometerLabel
        {
            get => LanguageResolver.Odometer;
        }

        public string GSMQualityStatusLabel
        {
            get => LanguageResolver.GSMQualityStatus;
        }

        public string ApnLabel
        {
            get => LanguageResolver.APN;
        }

        public string MsisdnLabel
        {
            get => LanguageResolver.MSISDN;
        }

        public string ImsiLabel
        {
            get => LanguageResolver.IMSI;
        }

        public string ImeiLabel
        {
            get => LanguageResolver.IMEI;
        }

        public string GPSVelocityLabel
        {
            get => LanguageResolver.GPSVelocity;
        }

        public string NumberOfSatellitesLabel
        {
            get => LanguageResolver.NumberOfSatellites;
        }

        public string AgeOfDataLabel
        {
            get => LanguageResolver.AgeOfData;
        }

        public string PeripheralStatusInformation
        {
            get => LanguageResolver.PeripheralStatusInformation.ToUpperInvariant();
        }

        public string AllLinesTested
        {
            get => LanguageResolver.AllLinesTested;
        }

        public string TestTripCompleted
        {
            get => LanguageResolver.TestTripCompleted;
        }

        public string AssetSiteTimeLabel
        {
            get => LanguageResolver.AssetSiteTime;
        }

        public string LastTripDistanceLabel
        {
            get => LanguageResolver.LastTripDistance;
        }

        public string LastTripDateTimeLabel
        {
            get => LanguageResolver.LastTripDateTime;
        }

        public string CurrentSubTripDistanceLabel
        {
            get => LanguageResolver.CurrentSubTripDistance;
        }

        public string EngineHoursLabel
        {
            get => LanguageResolver.EngineHours;
        }

        public string CANScriptDeviceNameLabel
        {
            get => LanguageResolver.CANScriptDeviceName;
        }

        public string DeviceDriverVersionLabel
        {
            get => LanguageResolver.DeviceDriverVersion;
        }

        public string DeviceDriverUpdateLabel
        {
            get => LanguageResolver.DeviceDriverUpdate;
        }

        public string CANPICDriverUpdateLabel
        {
            get => LanguageResolver.CANPICDriverUpdate;
        }

        public string CANPICDriverVersionLabel
        {
            get => LanguageResolver.CANPICDriverVersion;
        }

        public string LastConfigUpdateLabel
        {
            get => LanguageResolver.LastConfigUpdate;
        }

        public string SpeedLabel
        {
            get => LanguageResolver.Speed;
        }

        public string SpeedCalibrationLabel
        {
            get => LanguageResolver.SpeedCalibration;
        }

        public string SpeedCalibrationDateTimeLabel
        {
            get => LanguageResolver.SpeedCalibrationDateTime;
        }

        public string RPMLabel
        {
            get => LanguageResolver.RPM;
        }

        public string RPMCalibrationLabel
        {
            get => LanguageResolver.RPMCalibration;
        }

        public string RPMCalibrationDateTimeLabel
        {
            get => LanguageResolver.RPMCalibrationDateTime;
        }

        public string InventoryViewList
        {
            get => LanguageResolver.InventoryViewList;
        }
        
        public string InventoryRequirementsText
        {
            get => LanguageResolver.InventoryRequirementsText;
        }

        public string NextButtonLabel
        {
            get => LanguageResolver.Next.ToUpperInvariant();
        }

        public string BackButtonLabel
        {
            get => LanguageResolver.Back.ToUpperInvariant();
        }

        public string FirmwareVersionLabel
        {
            get => LanguageResolver.FirmwareVersion;
        }

        public string HardwareVersionLabel
        {
            get => LanguageResolver.HardwareVersion;
        }


        public string OnboardMagixBeaconIDLabel
        {
            get => LanguageResolver.OnboardMagixBeaconID;
        }

        public string ExternalBatteryVoltageLabel
        {
            get => LanguageResolver.ExternalBatteryVoltage;
        }

        public string InternalBatteryVoltageLabel
        {
            get => LanguageResolver.InternalBatteryVoltage;
        }

        public string InternalBatteryStateLabel
        {
            get => LanguageResolver.InternalBatteryState;
        }

        public string ConfigVersionLabel
        {
            get => LanguageResolver.ConfigVersion;
        }
        
        public string LongitudeLabel
        {
            get => LanguageResolver.Longitude;
        }

        public string LatitudeLabel
        {
            get => LanguageResolver.Latitude;
        }

        public string AltitudeLabel
        {
            get => LanguageResolver.Altitude;
        }

        public string HeadingLabel
        {
            get => LanguageResolver.Heading;
        }

        public string HDOPLabel
        {
            get => LanguageResolver.HDOP;
        }

        public string LockStateLabel
        {
            get => LanguageResolver.LockState;
        }

        public string GPSDateAndTimeLabel
        {
            get => LanguageResolver.GPSDateAndTime;
        }

        public string EmptyOdometerPlaceholder
        {
            get => LanguageResolver.EmptyOdometerPlaceholder;
        }

        public bool IsServiceManagerBound
        {
            get => _isServiceManagerBound;
            set
            {
                _isServiceManagerBound = value;
                RaisePropertyChanged(() => IsServiceManagerBound);
            }
        }

        public string FirmwareVersion
        {
            get => _firmwareVersion;
            set
            {
                _firmwareVersion = value;
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        public string FirmwareBuild
        {
            get => _firmwareBuild;
            set
            {
                _firmwareBuild = value;
                RaisePropertyChanged(() => FirmwareBuild);
            }
        }

        public string FirmwareMajor
        {
            get => _firmwareMajor;
            set
            {
                _firmwareMajor = value;
                RaisePropertyChanged(() => FirmwareMajor);
            }
        }

        public string FirmwareMinor
        {
            get => _firmwareMinor;
            set
            {
                _firmwareMinor = value;
                RaisePropertyChanged(() => FirmwareMinor);
            }
        }

        public string HardwareVersion
        {
            get => _hardwareVersion;
            set
            {
                _hardwareVersion = value;
                RaisePropertyChanged(() => HardwareVersion);
            }
        }

        public string HardwarePCBIteration 
        {
            get => _hardwarePCBIteration;
            set
            {
                _hardwarePCBIteration = value;
                RaisePropertyChanged(() => HardwarePCBIteration);
            }
        }

        public string HardwarePCBVersion {
            get => _hardwarePCBVersion;
            set
            {
                _hardwarePCBVersion = value;
                RaisePropertyChanged(() => HardwarePCBVersion);
            }
        }

        public string HardwarePlatform
        {
            get => _hardwarePlatform;
            set
            {
                _hardwarePlatform = value;
                RaisePropertyChanged(() => HardwarePlatform);
            }
        }


        public string BootloaderVersionBuild
        {
            get => _bootloaderVersionBuild;
            set
            {
                _bootloaderVersionBuild = value;
                RaisePropertyChanged(() => BootloaderVersionBuild);
            }
        }

        public string BootloaderVersionMinor
        {
            get => _bootloaderVersionMinor;
            set
            {
                _bootloaderVersionMinor = value;
                RaisePropertyChanged(() => BootloaderVersionMinor);
            }
        }

        public string BootloaderVersionMajor
        {
            get => _bootloaderVersionMajor;
            set
            {
                _bootloaderVersionMajor = value;
                RaisePropertyChanged(() => BootloaderVersionMajor);
            }
        }

        public string OnboardMagixBeaconID
        {
            get => _onboardMagixBeaconID;
            set
            {
                _onboardMagixBeaconID = value;
                RaisePropertyChanged(() => OnboardMagixBeaconID);
            }
        }

        public string ExternalBatteryVoltage
        {
            get => _externalBatteryVoltage;
            set
            {
                _externalBatteryVoltage = value;
                RaisePropertyChanged(() => ExternalBatteryVoltage);
            }
        }

        public string InternalBatteryVoltage
        {
            get => _internalBatteryVoltage;
            set
            {
                _internalBatteryVoltage = value;
                RaisePropertyChanged(() => InternalBatteryVoltage);
            }
        }

        public string InternalBatteryState
        {
            get => _internalBatteryState;
            set
            {
                _internalBatteryState = value;
                RaisePropertyChanged(() => InternalBatteryState);
            }
        }

        public string ConfigVersion
        {
            get => _configVersion;
            set
            {
                _configVersion = value;
                RaisePropertyChanged(() => ConfigVersion);
            }
        }

        public string Latitude
        {
            get => _latitude;
            set
            {
                _latitude = value;
                RaisePropertyChanged(() => Latitude);
            }
        }

        public string Longitude
        {
            get => _longitude;
            set
            {
                _longitude = value;
                RaisePropertyChanged(() => Longitude);
            }
        }

        public string Altitude
        {
            get => _altitude;
            set
            {
                _altitude = value;
                RaisePropertyChanged(() => Altitude);
            }
        }

        public string Heading
        {
            get => _heading;
            set
            {
                _heading = value;
                RaisePropertyChanged(() => Heading);
            }
        }

        public string HDOP {
            get => _hdop;
            set
            {
                _hdop = value;
                RaisePropertyChanged(() => HDOP);
            }
        }

        public string LockState
        {
            get => _lockState;
            set
            {
                _lockState = value;
                RaisePropertyChanged(() => LockState);
            }
        }

        public string GPSDateTime
        {
            get => _gpsDateTime;
            set
            {
                _gpsDateTime = value;
                RaisePropertyChanged(() => GPSDateTime);
            }
        }

        public string StatusInformation
        {
            get => _statusInformation;
            set
            {
                // Text setters from here on store the result of Util.ReturnDefaultIfEmpty rather
                // than the raw value. Bindings therefore show that helper's output for empty
                // input.
                _statusInformation = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => StatusInformation);
            }
        }

        public string RawUnitTime
        {
            get => _rawUnitTime;
            set
            {
                _rawUnitTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => RawUnitTime);
            }
        }

        public string AssetSiteTime
		{
            get => _assetSiteTime;
            set 
			{
                _assetSiteTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => AssetSiteTime);
            }
        }

        public string VehicleMode
		{
            get => _vehicleMode;
            set 
			{
                _vehicleMode = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => VehicleMode);
            }
        }

        public string DriverName
		{
            get => _driverName;
            set 
			{
                _driverName = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => DriverName);
            }
        }

        public UnitModel LastTripDistance
		{
            get => _lastTripDistance;
            set 
			{
                _lastTripDistance = value;
                RaisePropertyChanged(() => LastTripDistance);
            }
        }

        public string LastTripTime
        {
            get => _lastTripTime;
            set 
			{
                _lastTripTime = value;
                RaisePropertyChanged(() => LastTripTime);
            }
        }

        public UnitModel CurrentSubTripDistance 
		{
            get => _currentSubTripDistance;
            set 
			{
                _currentSubTripDistance = value;
                RaisePropertyChanged(() => CurrentSubTripDistance);
            }
        }

        /// <summary>
        /// The passed object is stored as it is and not copied. When its DisplayString is null or
        /// empty, that same object's Value is set to the empty-odometer placeholder, which
        /// DoEditConfig later recognises.
        /// </summary>
        public UnitModel Odometer 
		{
            get => _odometer;
            set 
			{
                _odometer = value;
                if (string.IsNullOrEmpty(value.DisplayString))
                    _odometer.Value = LanguageResolver.EmptyOdometerPlaceholder;
                RaisePropertyChanged(() => Odometer);
            }
        }

        /// <summary>
        /// Works like Odometer, but uses the engine placeholder. A null value here would throw when
        /// DisplayString is read.
        /// </summary>
        public UnitModel EngineHours {
            get => _engineHours;
            set 
			{
                _engineHours = value;
                if (string.IsNullOrEmpty(value.DisplayString))
                    _engineHours.Value = LanguageResolver.EmptyEnginePlaceholder;
                RaisePropertyChanged(() => EngineHours);
            }
        }

        public string CanScriptDeviceName
		{
            get => _canScriptDeviceName;
            set 
			{
                _canScriptDeviceName = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => CanScriptDeviceName);
            }
        }

        public string MobileDeviceDriverVersion
        {
            get => _mobileDeviceDriverVersion;
            set 
			{
                _mobileDeviceDriverVersion = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => MobileDeviceDriverVersion);
            }
        }

        public string MobileDeviceDriverUpdateTime
        {
            get => _mobileDeviceDriverUpdateTime;
            set 
			{
                _mobileDeviceDriverUpdateTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => MobileDeviceDriverUpdateTime);
            }
        }

        public string CanPicDriverVersion
        {
            get => _canPicDriverVersion;
            set 
			{
                _canPicDriverVersion = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => CanPicDriverVersion);
            }
        }

        public string CanPicDriverUpdateTime
		{
            get => _canPicDriverUpdateTime;
            set
            {
                _canPicDriverUpdateTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => CanPicDriverUpdateTime);
            }
        }

        public string LastConfigUpdateTime
		{
            get => _lastConfigUpdateTime;
            set 
			{
                _lastConfigUpdateTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => LastConfigUpdateTime);
            }
        }

        public UnitModel GpsVelocity
		{
            get => _gpsVelocity;
            set 
			{
                _gpsVelocity = value;
                RaisePropertyChanged(() => GpsVelocity);
            }
        }

        public string GpsNumOfSatellites 
		{
            get => _gpsNumOfSatellites;
            set 
			{
                _gpsNumOfSatellites = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => GpsNumOfSatellites);
            }
        }

        public string GpsAgeOfData
        {
            get => _gpsAgeOfData;
            set 
			{
                _gpsAgeOfData = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => GpsAgeOfData);
            }
        }

        public string GsmQualityStatus
        {
            get => _gsmQualityStatus;
            set 
			{
                _gsmQualityStatus = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => GsmQualityStatus);
            }
        }

        public string Apn
        {
            get => _apn;
            set 
			{
                _apn = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => Apn);
            }
        }

        public string ApnUsername { get; set; }
        public string ApnPassword { get; set; }

        public string Msisdn
        {
            get => _msisdn;
            set 
			{
                _msisdn = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => Msisdn);
            }
        }

        public string Imsi
        {
            get => _imsi;
            set 
			{
                _imsi = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => Imsi);
            }
        }

        public string Imei
        {
            get => _imei;
            set 
			{
                _imei = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => Imei);
            }
        }

        public IUnitModel Speed
        {
            get => _speed;
            set
            {
                _speed = value;
                RaisePropertyChanged(() => Speed);
            }
        }
        public string SpeedCalibration
        {
            get => _speedCalibration;
            set
            {
                _speedCalibration = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => SpeedCalibration);
            }
        }
        public string SpeedCalibrationTime
        {
            get => _speedCalibrationTime;
            set
            {
                _speedCalibrationTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => SpeedCalibrationTime);
            }
        }

        public string Rpm
        {
            get => _rpm;
            set
            {
                _rpm = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => Rpm);
            }
        }

        public string RpmCalibration
        {
            get => _rpmCalibration;
            set
            {
                _rpmCalibration = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => RpmCalibration);
            }
        }

        public string RpmCalibrationTime
        {
            get => _rpmCalibrationTime;
            set
            {
                _rpmCalibrationTime = Util.ReturnDefaultIfEmpty(value);
                RaisePropertyChanged(() => RpmCalibrationTime);
            }
        }

        /// <summary>
        /// Compares the stored user type string with the enum member's name, using the same test
        /// the constructor and DoNext use.
        /// </summary>
        public bool IsSalesForceUser => _userSettings.UserType == UserType.SalesForce.ToString();
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first read and cached, so every read returns the same
        /// instance.
        /// </summary>
        public ICommand AllLinesClick
        {
            get
            {
                _allLinesClick = _allLinesClick ?? new MvxAsyncCommand(DoAllLiens);
                return _allLinesClick;
            }         
        }

        public ICommand TestTripClick
        {
            get
            {
                _testTripClick = _testTripClick ?? new MvxAsyncCommand(DoTestTrip);
                return _testTripClick;
            }
        }

        public ICommand CalibrationCompletedClick
        {
            get
            {
                _calibrationCompletedClick = _calibrationCompletedClick ?? new MvxAsyncCommand(DoCalibrationComplete);
                return _calibrationCompletedClick;
            }
        }

        public ICommand NextCommand
        {
            get
            {
                _nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext);
                return _nextCommand;
            }
        }

        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }

        public ICommand InventoryCommand
        {
            get
            {
                _inventoryCommand = _inventoryCommand ?? new MvxAsyncCommand(DoInventory);
                return _inventoryCommand;
            }
        }

        public ICommand SetApnCommand
        {
            get
            {
                _setApnCommand = _setApnCommand ?? new MvxAsyncCommand(DoSetApn);
                return _setApnCommand;
            }
        }

        public ICommand EditConfigCommand
        {
            get
            {
                _editConfigCommand = _editConfigCommand ?? new MvxAsyncCommand(DoEditConfig);
                return _editConfigCommand;
            }
        }

        public ICommand ExpandCollapseCommand
        {
            get
            {
                _expandCollapseCommand = _expandCollapseCommand ?? new MvxCommand(DoExpandCollapse);
                return _expandCollapseCommand;
            }
        }

        /// <summary>
        /// Flips the shared helper's expand flag. Any view bound to that helper sees the change,
        /// not only this screen.
        /// </summary>
        void DoExpandCollapse()
        {
            AssetDetailsViewModelHelper.MustExpandContent = !AssetDetailsViewModelHelper.MustExpandContent;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registers OnBLEDataReceived with the shared Bluetooth service. Bluetooth data can only
        /// update this screen after this call.
        /// </summary>
        public void SetSubscriptionToken()
        {
            _sharedBluetoothLeService.DataMessageSubscribe(OnBLEDataReceived);
        }

        /// <summary>
        /// Both authorisation checks pass a fixed id to the data service and return its answer
        /// unchanged.
        /// </summary>
        async Task<bool> IsAuthorisedToUpdateMobileDeviceSetting()
        {
            bool isAuthorised = await _dataService.IsAuthorised(520000011L);
            return isAuthorised;
        }

        async Task<bool> IsAuthorisedToUpdateApnDetails()
        {
            bool isAuthorised = await _dataService.IsAuthorised(500000222L);
            return isAuthorised;
        }

        /// <summary>
        /// IsEngineHoursEnabled is awaited and stored before CanUpdateEngineHours reads it. For
        /// example, if the user is authorised and engine hours are off, odometer editing is allowed
        /// but engine-hours editing is not. APN editing also needs a Bluetooth asset.
        /// </summary>
        public async Task CheckMobileUnitUpdateComnpatibility()
        {
            
            bool responseAuthorisation = await IsAuthorisedToUpdateMobileDeviceSetting();
            IsEngineHoursEnabled = await _dataService.IsEngineHoursEnabled();
            CanUpdateEngineHours = IsEngineHoursEnabled && responseAuthorisation;
            CanUpdateOdo = responseAuthorisation;
            CanUpdateApn = await IsAuthorisedToUpdateApnDetails() && IsBluetooth;   
        }

        /// <summary>
        /// EngineHours is taken from the configuration only when IsEngineHoursEnabled is already
        /// true. Running this before CheckMobileUnitUpdateComnpatibility means the default false is
        /// used and the current engine-hours value is kept.
        /// </summary>
        public async Task GetMobileUnitConfiguration()
        {
            var configuration = await _dataService.GetMobileUnitConfiguration();
            // Passing the configured lines builds a new row list, so the heading row is added
            // once.
            LoadGroupCollection(configuration.GroupCollection);

            if (IsEngineHoursEnabled)
            {
                EngineHours = configuration.EngineHours;
            }
            Odometer = configuration.Odometer;
        }

        /// <summary>
        /// Does nothing while the Bluetooth service is loading or refreshing.
        /// </summary>
        async Task DoSetApn()
        {
            if (!_sharedBluetoothLeService.IsBluetoothLoading && !_sharedBluetoothLeService.IsBluetoothRefreshing)
            {
                // DisconnectOnNavigate is cleared before navigating, as DoEditConfig also does.
                _sharedBluetoothLeService.DisconnectOnNavigate = false;
                ApnViewModel apnViewModel = new ApnViewModel();
                // The literal "N/A" is treated as no APN, so the APN screen starts empty instead
                // of showing that text.
                apnViewModel.APN = Apn == "N/A" ? string.Empty : Apn;
                apnViewModel.APNUsername = ApnUsername;
                apnViewModel.APNPassword = ApnPassword;
                apnViewModel.DeviceAddress = _sharedBluetoothLeService.DeviceAddress;
                apnViewModel.IMEI = Imei;
                await NavigationService.Navigate<SetApnViewModel, ApnViewModel>(apnViewModel);
            }
        }

        /// <summary>
        /// A null message or an empty payload is ignored completely, and no loading flags are
        /// reset.
        /// </summary>
        public void OnBLEDataReceived(BluetoothDataMessage bdm)
        {
            if (bdm != null && !string.IsNullOrEmpty(bdm.HexStringsSerialized))
            {
                try
                {
                    // The payload is a serialized map from DeviceParameter to raw string. The
                    // converter receives this view model and writes the decoded values into its
                    // properties.
                    Dictionary<DeviceParameter, string> rawResults = JsonConverterBase<Dictionary<DeviceParameter, string>>.Deserialize(bdm.HexStringsSerialized);
                    ParameterDataConverter parameterDataConverter = new ParameterDataConverter(this);
                    parameterDataConverter.Convert(rawResults);
                }
                catch (Exception) { }
                finally
                {
                    // The finally block runs whether conversion succeeds or throws, so loading
                    // indicators are always cleared once a payload has arrived. The status line
                    // shows the IMEI when one is set, otherwise the not-connected text.
                    StatusInformation = string.Format(LanguageResolver.BluetoothDeviceConnectionStatus, !string.IsNullOrEmpty(Imei) ? Imei : LanguageResolver.NotConnected);
                    IsFetchingData = false;
                    HasFetched = true;
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Each checklist command only flips its flag. The setter then updates the image and
        /// IsNextEnabled.
        /// </summary>
        async Task DoTestTrip()
		{
            IsTestTripSelected = !IsTestTripSelected;
        }

        async Task DoCalibrationComplete()
        {
            IsCalibrationCompleted = !IsCalibrationCompleted;
        }

        async Task DoAllLiens()
		{
            IsAllLinesSelected = !IsAllLinesSelected;
        }

        /// <summary>
        /// Undoes the post-inspection state that DoNext sets, returning it to pre-inspection. It
        /// also turns off auto-connect on the data service resolved from the container.
        /// </summary>
        public void PerformNavigateBackActions()
        {
            if (_dataService.InspectionType == SalesForceEnums.InspectionType.PostInspection)
                _dataService.InspectionType = SalesForceEnums.InspectionType.PreInspection;
           Mvx.Resolve<IDataService>().MustAutoConnect = false;
        }

        /// <summary>
        /// For a Bluetooth asset, the back actions run only on Android, and the app then returns to
        /// the existing install summary screen. Other assets simply close this screen. The heading
        /// reset runs after either path.
        /// </summary>
        async Task DoBack()
        {
            if (IsBluetooth)
            {
                if (Mvx.Resolve<IApplicationConfigurationService>().GetPlatformType() == PlatformTypeEnum.Android)
                {
                    PerformNavigateBackActions();
                }
                await NavigationHelper.Navigate<AssetInstallSummaryViewModel>(NavigationMode.BackToViewModel);
            }
            else
            {
                await NavigationService.Close(this);
            }

            AssetDetailsViewModelHelper.Heading = LanguageResolver.AssetSummary.ToUpperInvariant();
        }

        /// <summary>
        /// A SalesForce user moves the work order to in progress only if it is not already there,
        /// with IsLoading shown during that call. The code then flags a Bluetooth disconnect, marks
        /// the inspection as post-inspection and opens the inspection screen. Other users are asked
        /// whether to select another asset.
        /// </summary>
        async Task DoNext()
		{
            if (_userSettings.UserType == UserType.SalesForce.ToString())
			{
                IsLoading = true;

                if (_dataService.CurrentWorkOrder.WorkOrderEnumsStatus != SalesForceEnums.WorkOrderStatus.InProgress)
                {
                    await _dataService.UpdateWorkOrderStatus(SalesForceEnums.WorkOrderStatus.InProgress);
                }
                
                IsLoading = false;

                DisconnectBluetooth = true;
                _dataService.InspectionType = SalesForceEnums.InspectionType.PostInspection;
                await NavigationService.Navigate<InspectionViewModel>();
            }
            else
            {
                Mvx.Resolve<IUserInteraction>().Confirm(
                    LanguageResolver.SelectAnotherAsset,
                    DoConfirmSelectAnotherAsset,
                    LanguageResolver.DiagnosticsComplete,
                    LanguageResolver.Yes.ToUpperInvariant(),
                    LanguageResolver.No.ToUpperInvariant()
                );
            }
		}

        /// <summary>
        /// Only a confirmed answer acts. It clears the selected asset, flags a disconnect and opens
        /// the selection screen. The navigation is started but not awaited.
        /// </summary>
        void DoConfirmSelectAnotherAsset(bool completed)
		{
            if (completed)
			{
                _dataService.UpdateSelectedAsset(null);
                DisconnectBluetooth = true;
                NavigationService.Navigate<SelectionsViewModel>();
            }
		}

        /// <summary>
        /// Publishes the serialized payload on the messenger as a Bluetooth data message for any
        /// subscriber of that message type.
        /// </summary>
        public void FetchDataFromDevice(string hexStringSerialized)
        {
            Messenger.Publish(new BluetoothDataMessage(hexStringSerialized));
        }

        /// <summary>
        /// The full loading indicator is used only when no refresh is already running. RefreshData
        /// sets IsFetchingData first, so a refresh shows its own indicator instead.
        /// </summary>
        public async Task FetchDiagnosticData()
        {
            if (!IsFetchingData)
            {
                IsLoading = true;
            }

            // Reset before the fetch because the data service fills the rows through this view
            // model. LoadGroupCollection then works on that fresh list and adds a single heading
            // row.
            GroupCollection = new List<InstallItemViewModel>();

            await _dataService.FetchDiagnosticData(this);
            // Permissions are re-evaluated after each fetch, using the IsEngineHoursEnabled value
            // already held.
            bool authorised = await IsAuthorisedToUpdateMobileDeviceSetting();
            CanUpdateOdo = authorised;
            CanUpdateApn = await IsAuthorisedToUpdateApnDetails() && IsBluetooth;
            CanUpdateEngineHours = IsEngineHoursEnabled && authorised;

            LoadGroupCollection();

            // The status text embeds RawUnitTime as stored by the fetch, after the
            // default-if-empty handling.
            StatusInformation = string.Format(LanguageResolver.DiagnosticStatusInfo, RawUnitTime);
            HasFetched = true;

            if (!IsFetchingData)
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// With a list, each configured line becomes a row whose voltage reads as not applicable.
        /// With null, the current GroupCollection is reused, so it must not already hold a heading
        /// row, or a second heading would be added.
        /// </summary>
        void LoadGroupCollection(List<ConfigGroupLineDetailModel> frequencyLines = null)
        {
            if(frequencyLines != null)
            {
                var viewModelList = new List<InstallItemViewModel>();

                foreach(var line in frequencyLines)
                {
                    viewModelList.Add(new InstallItemViewModel
                    {
                        IsHeading = false,
                        Line = line.WireName,
                        Connection = line.OriginalConnection,
                        WireDrawable = line.WireIconPath,
                        CanCalibrate = line.CanCalibrate,
                        VoltageValue = new UnitModel { Value = LanguageResolver.AbbreviatedNotApplicableText }
                    });
                }

                GroupCollection = viewModelList;
            }
            // A heading row is inserted at index 0 each time this branch runs. The calibration
            // checks below run over all rows, including the heading, so every row needs a non-null
            // Line and Connection.
            if (GroupCollection != null && GroupCollection.Count > 0)
            {
                HasTableItems = true;
                HasNoTableItems = false;
                GroupCollection.Insert(0, new InstallItemViewModel
                {
                    Line = LanguageResolver.LineHeading,
                    Connection = LanguageResolver.ConnectionHeading,
                    VoltageValue = new UnitModel
                    {
                        Value = LanguageResolver.VoltageHeading
                    },
                    IsHeading = true
                });

                // Comparisons are case-insensitive. For example, a row with Line "Speed" and
                // Connection "Speed from Speed Sender" enables speed calibration.
                CanCalibrateSpeed = GroupCollection.Any(s => s.Line.ToLower() == "speed" && s.Connection.ToLower() == "speed from speed sender");
                // The calibration service gets a new map on every call, so entries from an earlier
                // load never remain and the two Add calls cannot collide.
                Mvx.Resolve<ICalibrationService>().ConnectedFrequencyLines = new Dictionary<string, string>();
                if (CanCalibrateSpeed)
                {
                    // Stores the Line of the first row connected to "Speed Sender" whose Line
                    // starts with f1 or f2, for example "F2 Input". If no row matches, null is
                    // stored.
                    Mvx.Resolve<ICalibrationService>().ConnectedFrequencyLines.Add("speed", GroupCollection.FirstOrDefault(s => s.Connection.ToLower() == "Speed Sender".ToLower() && (s.Line.ToLower().StartsWith("f1") || s.Line.ToLower().StartsWith("f2")))?.Line);
                }

                // Follows the same pattern for RPM, using "rpm from rpm signal" for the check and
                // "RPM Signal" for the lookup of an f1 or f2 line.
                CanCalibrateRpm = GroupCollection.Any(s => s.Line.ToLower() == "rpm" && s.Connection.ToLower() == "rpm from rpm signal");
                if (CanCalibrateRpm)
                {
                    Mvx.Resolve<ICalibrationService>().ConnectedFrequencyLines.Add("rpm", GroupCollection.FirstOrDefault(s => s.Connection.ToLower() == "RPM Signal".ToLower() && (s.Line.ToLower().StartsWith("f1") || s.Line.ToLower().StartsWith("f2")))?.Line);
                }

                // Raised again because Insert changes the list in place, which its setter would
                // not report.
                RaisePropertyChanged(() => GroupCollection);
            }
            else
            {
                // An empty or null table shows the no-items text. The calibration flags keep their
                // earlier values.
                HasTableItems = false;
                HasNoTableItems = true;
                NoTableItemsText = LanguageResolver.NoTableSummaryText;
            }
        }

        /// <summary>
        /// During a full load, a refresh only clears IsFetchingData. For Bluetooth assets, it just
        /// sets the flag, and OnBLEDataReceived clears it when a payload arrives. Other assets
        /// fetch on a thread-pool task and clear the flag afterwards.
        /// </summary>
        public override async Task RefreshData()
        {
            if (!IsLoading)
            {
                if (IsBluetooth)
                {
                    if (!IsFetchingData)
                    {
                        IsFetchingData = true;
                    }
                }
                else
                {
                    IsFetchingData = true;
                    await Task.Run(async () => {
                        await FetchDiagnosticData();
                        IsFetchingData = false;

                        return;
                    });
                }
            }
            else
			{
                IsFetchingData = false;
			}
        }

        /// <summary>
        /// Meant for rows that were changed in place. HasTableItems can only be switched on here,
        /// never off.
        /// </summary>
        public void ReloadPeripheralItems()
		{
            RaisePropertyChanged(() => GroupCollection);

            if (GroupCollection.Count > 0)
			{
                HasTableItems = true;
			}
        }

        async Task DoInventory()
        {

            await NavigationService.Navigate<InventoryRequirementsViewModel, InventoryEditMode>(new InventoryEditMode { EditMode = true });
        }

        /// <summary>
        /// AutoMapper copies this view model's values into the new detail model before the
        /// placeholder readings are replaced by "0".
        /// </summary>
        async Task DoEditConfig()
        {
            var vm = new DiagnosticConfigDetailViewModel();
            _mapper.Map(this, vm);

            if (vm.Odometer.DisplayString.ToLowerInvariant() == LanguageResolver.EmptyOdometerPlaceholder.ToLowerInvariant())
            {
                vm.OdometerValue = "0";
            }

            if (vm.EngineHours.DisplayString.ToLowerInvariant() == LanguageResolver.EmptyEnginePlaceholder.ToLowerInvariant())
            {
                vm.EngineHours.Value = "0";
            }

            // A null unit becomes an empty string on this screen's own objects, so the units
            // handed on are never null.
            if (string.IsNullOrEmpty(Odometer.Unit))
            {
                Odometer.Unit = string.Empty;
            }

            if (string.IsNullOrEmpty(EngineHours.Unit))
            {
                EngineHours.Unit = string.Empty;
            }

            vm.IsNotBluetoothUnit = !IsBluetooth;
            // When a unit exists, it is removed from the display text. For example, DisplayString
            // "12345 km" with Unit "km" gives "12345". Without a unit, the raw Value is used.
            vm.OdometerValue = !string.IsNullOrEmpty(Odometer.Unit) ? Odometer.DisplayString.Replace(Odometer.Unit, string.Empty).Trim() : Odometer.Value;
            vm.OdometerUnit = Odometer.Unit;
            vm.EngineHoursValue = !string.IsNullOrEmpty(EngineHours.Unit) ? EngineHours.DisplayString.Replace(EngineHours.Unit, string.Empty).Trim() : EngineHours.Value;
            vm.EngineHoursUnit = EngineHours.Unit;
            vm.MobileDeviceType = _dataService.MobileDeviceType;
            vm.CanUpdateEngineHours = CanUpdateEngineHours;
            vm.CanUpdateOdo = CanUpdateOdo;
            _sharedBluetoothLeService.DisconnectOnNavigate = false;

            await NavigationService.Navigate<DiagnosticConfigDetailsViewModel, DiagnosticConfigDetailViewModel>(vm);
        }
        #endregion
    }
}
