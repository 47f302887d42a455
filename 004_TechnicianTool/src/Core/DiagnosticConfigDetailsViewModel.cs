/*
 * Drives the screen for changing a unit's odometer and engine hours. Navigation hands a
 * DiagnosticConfigDetailViewModel to Prepare, which copies its flags, stores the starting values
 * as the originals and builds the display labels. The view then edits the values and toggles check
 * boxes through the commands, and each of these changes reruns CheckCanUpload to enable or disable
 * the upload button. DoUpload parses the original and new values as invariant decimals and shows a
 * toast when a value went down. It then sends only the ticked, changed values to the data service,
 * also writes them to a connected Bluetooth unit, and closes the screen.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Common;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Core.Helpers.Bluetooth;
using TechnicianTool.Core.Models.Bluetooth;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Implementing IMvxViewModel with the detail model as its parameter makes MvvmCross pass the
    /// navigation argument to Prepare before the view is shown.
    /// </summary>
    public class DiagnosticConfigDetailsViewModel : MessengerBaseViewModel,
    IMvxViewModel<DiagnosticConfigDetailViewModel>
    {
        /// <summary>
        /// Resolved once from the MvvmCross container in the constructor; DoUpload sends the
        /// changed values through it.
        /// </summary>
        private readonly IDataService _dataService;
        /// <summary>
        /// Keeps the model received in Prepare; DoUpload reads the units and the CanUpdate flags
        /// from it when it builds the model to send.
        /// </summary>
        private DiagnosticConfigDetailViewModel vm;
        private bool _canUpdateEngineHours;
        private bool _canUpdateOdo;
        private bool _isNotBluetoothUnit;
        private string _odometerValue;
        private string _currentOdometerValue;
        private string _setOdometerLabel;
        private bool _isUploadEnabled;
        /// <summary>
        /// Starts with the disabled colour to match _isUploadEnabled being false until
        /// CheckCanUpload finds something to send.
        /// </summary>
        private MvxColor _uploadColor = Colors.TalsaTixGreenDisabled;
        private string _mobileDeviceTypeHeading;
        private bool _odometerSelected;
        /// <summary>
        /// Drawable resource names swapped between "btn_unchecked" and "btn_checked" by the
        /// OdometerSelected and EngineHoursSelected setters.
        /// </summary>
        private string _drawableOdometerCheck = "btn_unchecked";
        private string _drawableEngineHoursCheck = "btn_unchecked";
        private string _currentEngineHours;
        private bool _engineHoursSelected;
        private string _engineHoursValue;
        /// <summary>
        /// Both detail sections start hidden because neither check box is ticked at first; the
        /// selection setters keep each flag as the inverse of its selection.
        /// </summary>
        private bool _isOdoDetailsHidden = true;
        private bool _isEngineHrsDetailsHidden = true;
        /// <summary>
        /// Set to true only by ImmediatelySelectedCommand and never cleared here; for a unit that
        /// is not Bluetooth, the upload stays disabled until this is set.
        /// </summary>
        private bool _immediatelySelected;

        public DiagnosticConfigDetailsViewModel(IMvxMessenger messenger) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
        }

        /// <summary>
        /// Determines whether set engine hours button should be visible or not
        /// </summary>
        public bool CanUpdateEngineHours
        {
            get => _canUpdateEngineHours;
            set
            {
                _canUpdateEngineHours = value;
                RaisePropertyChanged(() => CanUpdateEngineHours);
            }
        }

        /// <summary>
        /// Determines whether set odometer buttons should be vsible or not
        /// </summary>
        public bool CanUpdateOdo
        {
            get => _canUpdateOdo;
            set
            {
                _canUpdateOdo = value;
                RaisePropertyChanged(() => CanUpdateOdo);
            }
        }

        public bool IsNotBluetoothUnit
        {
            get => _isNotBluetoothUnit;
            set
            {
                _isNotBluetoothUnit = value;
                RaisePropertyChanged(() => IsNotBluetoothUnit);
            }
        }

        public string SelectToUpload => LanguageResolver.SelectToUpload.ToUpperInvariant();
        public string Odometer => LanguageResolver.Odometer;

        /// <summary>
        /// The odometer text as received in Prepare. CheckCanUpload compares the edited text with
        /// it, and DoUpload compares the two as parsed numbers.
        /// </summary>
        public string OriginalOdometerValue { get; set; }

        /// <summary>
        /// Every edit reruns CheckCanUpload before notifying the view, so the upload button follows
        /// each keystroke.
        /// </summary>
        public string OdometerValue
        {
            get => _odometerValue;
            set
            {

                _odometerValue = value;
                CheckCanUpload();
                RaisePropertyChanged(() => OdometerValue);
            }
        }

        public string CurrentOdometerValue
        {
            get => _currentOdometerValue;
            set
            {
                _currentOdometerValue = value;
                RaisePropertyChanged(() => CurrentOdometerValue);
            }
        }

        public string SetOdometerLabel
        {
            get => _setOdometerLabel;
            set
            {
                _setOdometerLabel = value;
                RaisePropertyChanged(() => SetOdometerLabel);
            }
        }

        public string EngineHours => LanguageResolver.EngineHours;

        public string UploadSchedule => LanguageResolver.UploadSchedule.ToUpperInvariant();

        public string UploadScheduleImmediately => LanguageResolver.UploadScheduleImmediately;

        public string DiagnosticConfigHelpText => LanguageResolver.DiagnosticConfigHelpText;

        public bool IsUploadEnabled
        {
            get => _isUploadEnabled;
            set
            {
                _isUploadEnabled = value;
                RaisePropertyChanged(() => IsUploadEnabled);
            }
        }

        public MvxColor UploadColor
        {
            get => _uploadColor;
            set
            {
                _uploadColor = value;
                RaisePropertyChanged(() => UploadColor);
            }
        }

        public string Upload => LanguageResolver.Upload.ToUpperInvariant();
        public string Cancel => LanguageResolver.Cancel.ToUpperInvariant();

        public string MobileDeviceTypeHeading
        {
            get => _mobileDeviceTypeHeading;
            set
            {
                _mobileDeviceTypeHeading = value;
                RaisePropertyChanged(() => MobileDeviceTypeHeading);
            }
        }

        /// <summary>
        /// Ticking or unticking also swaps the check box drawable, shows or hides the odometer
        /// details and rechecks whether upload is allowed.
        /// </summary>
        public bool OdometerSelected
        {
            get => _odometerSelected;
            set
            {
                _odometerSelected = value;
                // toggle check boxes based on seleted value
                DrawableOdometerCheck = value ? "btn_checked" : "btn_unchecked";

                IsOdoDetailsHidden = !_odometerSelected;
                CheckCanUpload();
                RaisePropertyChanged(() => OdometerSelected);
            }
        }

        public string DrawableOdometerCheck
        {
            get => _drawableOdometerCheck;
            set
            {
                _drawableOdometerCheck = value;
                RaisePropertyChanged(() => DrawableOdometerCheck);
            }
        }

        public string DrawableEngineHrsCheck
        {
            get => _drawableEngineHoursCheck;
            set
            {
                _drawableEngineHoursCheck = value;
                RaisePropertyChanged(() => DrawableEngineHrsCheck);
            }
        }

        public string SetEngineHoursLabel => LanguageResolver.SetEngineHoursLabel;

        public string CurrentEngineHours
        {
            get => _currentEngineHours;
            set
            {
                _currentEngineHours = value;
                RaisePropertyChanged(() => CurrentEngineHours);
            }
        }

        /// <summary>
        /// Mirrors OdometerSelected for engine hours: it updates the drawable and the details
        /// visibility, then rechecks whether upload is allowed.
        /// </summary>
        public bool EngineHoursSelected
        {
            get => _engineHoursSelected;
            set
            {
                _engineHoursSelected = value;
                // toggle check boxes based on seleted value
                DrawableEngineHrsCheck = value ? "btn_checked" : "btn_unchecked";

                IsEngineHrsDetailsHidden = !_engineHoursSelected;
                CheckCanUpload();
                RaisePropertyChanged(() => EngineHoursSelected);
            }
        }

        public string EngineHoursValue
        {
            get => _engineHoursValue;
            set
            {
                _engineHoursValue = value;
                CheckCanUpload();
                RaisePropertyChanged(() => EngineHoursValue);
            }
        }

        public string OriginalEngineHoursValue { get; set; }

        public bool IsOdoDetailsHidden
        {
            get => _isOdoDetailsHidden;
            set
            {
                _isOdoDetailsHidden = value;
                RaisePropertyChanged(() => IsOdoDetailsHidden);
            }
        }

        public bool IsEngineHrsDetailsHidden
        {
            get => _isEngineHrsDetailsHidden;
            set
            {
                _isEngineHrsDetailsHidden = value;
                RaisePropertyChanged(() => IsEngineHrsDetailsHidden);
            }
        }

        /// <summary>
        /// The command is created on first access and cached in its backing field, so the view
        /// always binds to the same instance.
        /// </summary>
        public ICommand UploadCommand
        {
            get => _uploadCommand = _uploadCommand ?? new MvxAsyncCommand(DoUpload);
        }

        public ICommand CancelCommand
        {
            get => _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(DoCancel);
        }

        public ICommand OdometerCommand
        {
            get => _odometerCommand = _odometerCommand ?? new MvxAsyncCommand(DoOdometerClick);
        }

        public ICommand EngineHoursCommand
        {
            get => _engineHoursCommand = _engineHoursCommand ?? new MvxAsyncCommand(DoEngineHoursClick);
        }

        public ICommand ImmediatelySelectedCommand
        {
            get => _immediatelySelectedCommand = _immediatelySelectedCommand ?? new MvxAsyncCommand(DoRadioButtonSelected);
        }

        public bool ImmediatelySelected
        {
            get => _immediatelySelected;
            set
            {
                _immediatelySelected = value;
                RaisePropertyChanged(() => ImmediatelySelected);
            }
        }

        /// <summary>
        /// The model's Odometer and EngineHours are rebuilt from its separate value and unit
        /// strings before anything else reads them.
        /// </summary>
        public async void Prepare(DiagnosticConfigDetailViewModel model)
        {
            // assigning unit and associated observable value property to avoid client side null reference exception
            model.Odometer = new UnitModel { Unit = model.OdometerUnit, Value = model.OdometerValue };
            model.EngineHours = new UnitModel { Unit = model.EngineHoursUnit, Value = model.EngineHoursValue };

            this.vm = model;
            // initializing viewmodel with speficied values
            if (model != null)
            {
                CanUpdateEngineHours = model.CanUpdateEngineHours;
                CanUpdateOdo = model.CanUpdateOdo;
                IsNotBluetoothUnit = model.IsNotBluetoothUnit;
                MobileDeviceTypeHeading = model.MobileDeviceType;

                // The odometer is loaded whenever it has a display string, whatever CanUpdateOdo
                // says, while engine hours are loaded only when CanUpdateEngineHours is true.
                // Otherwise the values and originals stay null.
                if (!string.IsNullOrEmpty(model.Odometer.DisplayString))
                {
                    string odometerUnit = model.Odometer.Unit;
                    // odometer value
                    this.OriginalOdometerValue = this.OdometerValue = model.Odometer.Value;
                    // Fills the localized template with the value and the unit, for example value
                    // "1200" and unit "km".
                    this.CurrentOdometerValue = string.Format(LanguageResolver.CurrentOdometer, OriginalOdometerValue, odometerUnit);
                    this.SetOdometerLabel = string.Format(LanguageResolver.SetOdometerLabel, odometerUnit);
                }

                if (this.CanUpdateEngineHours)
                {
                    if (!string.IsNullOrEmpty(model.EngineHours.DisplayString))
                    {
                        // engine hours value
                        this.OriginalEngineHoursValue = this.EngineHoursValue = model.EngineHours.Value;
                        this.CurrentEngineHours = string.Format(LanguageResolver.CurrentEngineHours, OriginalEngineHoursValue, model.EngineHours.Unit);
                    }
                }
            }
            // Runs once more after loading so the button state reflects the loaded values,
            // including when model is null.
            CheckCanUpload();
        }
        private async Task DoCancel()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Commas become dots before parsing with the invariant culture, so "1234,5" parses as
        /// 1234.5. A failed TryParse leaves the value at zero.
        /// </summary>
        private async Task DoUpload()
        {
            // we use this to validate odometer and engine unit and avoid empty string or null conversion
            decimal originalOdoValue = default(decimal);
            decimal updatedOdoValue = default(decimal);
            if (OriginalOdometerValue != null)
            {
                decimal.TryParse(OriginalOdometerValue.Replace(",", ".")
                    , NumberStyles.Any, CultureInfo.InvariantCulture, out originalOdoValue);
                // When the original is the localized empty placeholder, it counts as zero, so no
                // entered value is reported as lower.
                originalOdoValue = OriginalOdometerValue != LanguageResolver.EmptyOdometerPlaceholder ? originalOdoValue : decimal.Zero;
                // The edited value is parsed only when an original exists; otherwise both values
                // stay zero and the odometer is never seen as changed.
                decimal.TryParse(OdometerValue.Replace(",", ".")
                    , NumberStyles.Any, CultureInfo.InvariantCulture, out updatedOdoValue);
            }

            decimal originalEngineValue = default(decimal);
            decimal updatedEngineValue = default(decimal);
            if (OriginalEngineHoursValue != null)
            {
                decimal.TryParse(OriginalEngineHoursValue.Replace(",", ".")
                   , NumberStyles.Any, CultureInfo.InvariantCulture, out originalEngineValue);
                originalEngineValue = OriginalEngineHoursValue != LanguageResolver.EmptyEnginePlaceholder ? originalEngineValue : decimal.Zero;

                decimal.TryParse(EngineHoursValue.Replace(",", ".")
                   , NumberStyles.Any, CultureInfo.InvariantCulture, out updatedEngineValue);
            }

            // Both values going down is checked first so that one combined toast appears instead
            // of two separate ones; each toast stays for 4000 ms at the top.
            if (updatedOdoValue < originalOdoValue && updatedEngineValue < originalEngineValue)
            {
                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.LowerOdoEngValue, ToastGravity.Top, 4000);
            }
            else if (updatedOdoValue < originalOdoValue)
            {
                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.LowerOdometerValue, ToastGravity.Top, 4000);
            }
            else if (updatedEngineValue < originalEngineValue)
            {
                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.LowerEngineHrsValue, ToastGravity.Top, 4000);
            }

            // value is set when either odometer or engine hour field contain valid value
            DiagnosticConfigDetailViewModel configDetailModel = new DiagnosticConfigDetailViewModel();

            // Changes are compared as parsed numbers, not as text, so "100" against "100.0" is not
            // sent. A change is sent only while its check box is ticked.
            if (OdometerSelected && originalOdoValue != updatedOdoValue)
            {
                // The value is sent as the edited text with commas replaced by dots, for example
                // "1234,5" becomes "1234.5", and the unit is taken from the model passed to
                // Prepare.
                configDetailModel.Odometer = new UnitModel(OdometerValue.Replace(",", "."), vm.OdometerUnit, UnitModelDataType.Decimal);
                configDetailModel.CanUpdateOdo = vm.CanUpdateOdo;
            }

            if (EngineHoursSelected && originalEngineValue != updatedEngineValue)
            {
                configDetailModel.EngineHours = new UnitModel(EngineHoursValue.Replace(",", "."), vm.EngineHoursUnit, UnitModelDataType.Decimal);
                configDetailModel.CanUpdateEngineHours = vm.CanUpdateEngineHours;
            }

            // Awaited before the Bluetooth write and before closing, so the screen closes only
            // after the data service call completes.
            await _dataService.UpdateDiagnosticConfigValues(configDetailModel);

            // A Bluetooth unit stays connected while this screen is open, so the permitted changes
            // are also set on it; a value that is not a whole number gives an empty Parameter and is
            // not written.
            if (!IsNotBluetoothUnit && BluetoothLE.ServiceConnection != null)
            {
                // A CanUpdate flag on configDetailModel is true only when that value was added
                // above, so each null entry stands for a value that is not being written.
                var unitParameters = new List<Parameter>
                {
                    configDetailModel.CanUpdateOdo ? DeviceParameterHelper.CreateOdometerSaveParam(configDetailModel.Odometer.Value) : null,
                    configDetailModel.CanUpdateEngineHours ? DeviceParameterHelper.CreateEngineHoursSaveParam(configDetailModel.EngineHours.Value) : null
                };
                // Null entries and entries without Fields are filtered out before writing.
                // CancellationToken.None means the write is not cancelled when the screen closes.
                await BluetoothLE.ServiceConnection.SaveParameters(unitParameters.Where(p => p?.Fields != null).ToList(), CancellationToken.None);
            }
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Checking if we can display the upload button or not based on which form options are filled
        /// </summary>
        private void CheckCanUpload()
        {
            // Upload is possible on a Bluetooth unit at any time, but on any other unit only after
            // the Immediately schedule has been chosen.
            if ((ImmediatelySelected && IsNotBluetoothUnit) || !IsNotBluetoothUnit)
            {
                // A ticked field counts when it is non-empty and its text differs from the
                // original. This is a text comparison, so "100.0" against "100" enables upload
                // even though DoUpload then sends no change.
                if ((OdometerSelected
                     && !string.IsNullOrEmpty(OdometerValue)
                     && OdometerValue != OriginalOdometerValue)
                    || (EngineHoursSelected
                        && !string.IsNullOrEmpty(EngineHoursValue)
                        && EngineHoursValue != OriginalEngineHoursValue))
                {
                    IsUploadEnabled = true;
                    UploadColor = Colors.TalsatixGreen;
                    return;
                }
            }
            
            // Reached when either condition fails, so the button is disabled by default.
            IsUploadEnabled = false;
            UploadColor = Colors.TalsaTixGreenDisabled;
        }

        private async Task DoOdometerClick()
        {
            // The OdometerSelected setter already runs CheckCanUpload, so the call below repeats
            // it with the same result.
            OdometerSelected = !OdometerSelected;
            CheckCanUpload();
        }

        private async Task DoEngineHoursClick()
        {
            EngineHoursSelected = !EngineHoursSelected;
            CheckCanUpload();
        }

        private async Task DoRadioButtonSelected()
        {
            // ImmediatelySelected has a plain setter, so the upload state must be rechecked
            // explicitly here.
            ImmediatelySelected = true;
            CheckCanUpload();
        }

        /// <summary>
        /// Backing fields for the command properties; each stays null until its property is first
        /// read.
        /// </summary>
        private ICommand _uploadCommand;
        private ICommand _cancelCommand;
        private ICommand _odometerCommand;
        private ICommand _engineHoursCommand;
        private ICommand _immediatelySelectedCommand;
    }
}
