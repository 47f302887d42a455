/*
 * Lets a technician set the IMEI for the asset held in a shared IAssetDetailsViewModel, either
 * typed in or read from a scanned code, and sends it to IDataService.AssignImei. ImeiValue is the
 * shared state: NavigateToBarcodeCaptureAsync fills it from a scan, ValidateInput checks its
 * length and writes HelpText, and AttemptAllocateIMEI submits it. AssignImeiMobileUnitMessage
 * turns the returned status into a toast. Only the two updated statuses copy the server unit's
 * identifier back to the asset details, close this page and open the install summary. Help and
 * title texts come from LanguageResolver and are set again on each appearance.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Mobile.Api.Common.Models.Config;
using TechnicianTool.Common;
using TechnicianTool.Core.Interfaces;
using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Core
{
    public class AssignImeiViewModel : MessengerBaseViewModel
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private readonly IBarcodeScanner barcodeScanner;

        /// <summary>
        /// Holds the last non-null result of AssignImei; AttemptAllocateIMEI replaces it and reads
        /// MobileUnit from it on success, so it must be the returned object rather than this
        /// initial empty one.
        /// </summary>
        public AssignImeiMobileUnit assignImeiMobileUnit = new AssignImeiMobileUnit();

        private IAssetDetailsViewModel _assetDetailsViewModel;
        private IUserInteraction _userInteraction;
        private string _assignImeiApiExceptionMessage;
        private bool _hasFetchedAssignImei;
        private AssignImeiStatus _allocateImeiStatus;
        private string _deviceType;
        private string _imeiValue;
        private bool _imeiUpdated;
        private string _helpText;
        private string _titleText;
        IMvxAsyncCommand _backCommand;

        #region Constructor

        public AssignImeiViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMvxMessenger messenger,
            IDataService dataService, IUserInteraction userInteraction, IAssetDetailsViewModel assetDetailsViewModel, IBarcodeScanner barcodeScanner) : base(logProvider, navigationService)
        {
            AssetDetailsViewModel = assetDetailsViewModel;
            this._dataService = dataService;
            this.navigationService = navigationService;
            UserInteraction = userInteraction;
            // DeviceType is copied once here from the shared asset details and is not read again
            // from it in this class.
            DeviceType = AssetDetailsViewModel.MobileDeviceType;
            this.barcodeScanner = barcodeScanner;
            
            HelpText = LanguageResolver.ImeiHelpText;
            TitleText = LanguageResolver.AssignImeiPageTitle;
        }
        #endregion
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Reassigned on every appearance, so both texts take LanguageResolver's values at that
            // moment; this also overwrites any validation message ValidateInput left in HelpText.
            HelpText = LanguageResolver.ImeiHelpText;
            TitleText = LanguageResolver.AssignImeiPageTitle;
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The session expiry handler is started only while HasExpired is false.
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }
        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get => _assetDetailsViewModel;
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }
        public IUserInteraction UserInteraction { get => _userInteraction; set { _userInteraction = value; } }

        public string AssignImeiApiExceptionMessage
        {
            get => _assignImeiApiExceptionMessage;
            set
            {
                _assignImeiApiExceptionMessage = value;
                RaisePropertyChanged(() => AssignImeiApiExceptionMessage);
            }
        }

        /// <summary>
        /// Builds "description (registration)", with the description first passed to
        /// StringHelper.Truncate with a limit of 22.
        /// </summary>
        public string DescriptionRegistration => StringHelper.Truncate(AssetDetailsViewModel.AssetDescription, 22) + " (" + AssetDetailsViewModel.Registration + ")";

        public bool HasFetchedAssignImei
        {
            get => _hasFetchedAssignImei;
            set
            {
                _hasFetchedAssignImei = value;
                RaisePropertyChanged(() => HasFetchedAssignImei);
            }
        }

        public AssignImeiStatus AllocateImeiStatus
        {
            get => _allocateImeiStatus;
            set
            {
                _allocateImeiStatus = value;
                RaisePropertyChanged(() => AllocateImeiStatus);
            }
        }

        public string DeviceTypeLabel => LanguageResolver.DeviceTypeLabel;

        public string ImeiLabel => LanguageResolver.IMEI;

        public string DeviceType
        {
            get => _deviceType;
            set
            {
                _deviceType = value;
                RaisePropertyChanged(() => DeviceType);
            }
        }

        public string ImeiValue
        {
            get => _imeiValue;
            set
            {
                _imeiValue = value;
                RaisePropertyChanged(() => ImeiValue);
            }
        }

        public bool ImeiUpdated { get => _imeiUpdated; set { _imeiUpdated = value; RaisePropertyChanged(() => ImeiUpdated); } }

        public string HelpText
        {
            get => _helpText;
            set { _helpText = value; RaisePropertyChanged(() => HelpText); }
        }

        public string AssignImeiPageTitle => LanguageResolver.AssignImeiPageTitle;

        public string TitleText
        {
            get => _titleText;
            set
            {
                _titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }
        public ICommand BackCommand
        {
            get
            {
                // Created on first read and cached, so bindings get the same command instance each
                // time.
                _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }

        private MvxAsyncCommand navigateToBarcodeCaptureCommand;
        public MvxAsyncCommand NavigateToBarcodeCaptureCommand
        {
            get
            {
                return navigateToBarcodeCaptureCommand ?? (navigateToBarcodeCaptureCommand = new MvxAsyncCommand(NavigateToBarcodeCaptureAsync));
            }
        }
        public async Task NavigateToBarcodeCaptureAsync()
        {
            var barcodeValue = await barcodeScanner.ScanAsync().ConfigureAwait(false);
            // A null scan result returns here with ImeiValue unchanged and no toast.
            if (barcodeValue == null)
            {
                return;
            }

            // The match on "IMEI" is case-sensitive. The value taken is the second piece after
            // splitting on both separators, e.g. "IMEI:123456789012345,SN:9" splits into "IMEI",
            // "123456789012345", "SN", "9" and gives "123456789012345".
            if (barcodeValue.Contains("IMEI") && barcodeValue.IndexOfAny(new[] { ':', ',' }) >= 0)
            {

                // A payload containing "IMEI" but no ':' or ',' is handled as an undetected code
                // below.
                var imeiField = barcodeValue.Split(':', ',')[1];

                // The length is not checked here, and "IMEI:" alone yields an empty string, which
                // ValidateInput later rejects with ProvideValueText.
                ImeiValue = imeiField;
                // ImeiUpdated is set to true only here in this class and is never reset.
                ImeiUpdated = true;
            }
            else
            {
                // Any other non-null scan shows this toast for 3000 and leaves ImeiValue as it
                // was.
                UserInteraction.ToastAlert(LanguageResolver.NoQrCodeDetected, ToastGravity.Center, 3000);
            }
        }
        public override async Task DoBack()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Handles validation of the IMEI length
        /// </summary>
        /// <param name="setInputValidationState">Output bool for whether the IMEI is valid</param>
        public bool ValidateInput(Action<bool> setInputValidationState = null, string inputValue = null)
        {
            bool inputIsValid = false;
            string helpText = "";
            // When no inputValue is passed, the bound ImeiValue is checked instead.
            inputValue = inputValue ?? ImeiValue;
            if (!string.IsNullOrEmpty(inputValue))
            {
                // With both bounds at 15, only exactly 15 characters pass. For example, 14
                // characters give ImeiMustBe15Numbers formatted with 15, and 16 give
                // ValueCannotNotMoreThanText. Only the length is checked, not whether the
                // characters are digits.
                int minImeiLen = 15;
                int maxImeiLen = 15;
                if (inputValue.Length < minImeiLen)
                {
                    helpText = string.Format(LanguageResolver.ImeiMustBe15Numbers, minImeiLen);
                }
                else if (inputValue.Length > maxImeiLen)
                {
                    helpText = string.Format(LanguageResolver.ValueCannotNotMoreThanText, maxImeiLen);
                }
                else
                {
                    inputIsValid = true;
                }
            }
            else
            {
                helpText = LanguageResolver.ProvideValueText;
            }
            // HelpText is written on every call, so a valid input replaces any earlier message
            // with an empty string.
            HelpText = helpText;
            // The optional callback receives the same result that the method returns.
            setInputValidationState?.Invoke(inputIsValid);
            return inputIsValid;
        }

        public async Task AttemptAllocateIMEI()
        {
            try
            {
                IsLoading = true;
                // Both statuses are reset to NotSet before the call, so a status left from an
                // earlier attempt cannot reach the success branch below if this call returns null
                // or throws.
                assignImeiMobileUnit.AssignImeiStatus = AssignImeiStatus.NotSet;
                AllocateImeiStatus = AssignImeiStatus.NotSet;
                string message;
                AssignImeiMobileUnit assignImeiMobileUnitResult = await _dataService.AssignImei(ImeiValue);
                // Cleared as soon as the service answers, so the toast appears without the loading
                // state; the finally block clears it again when the call throws.
                IsLoading = false;
                if (assignImeiMobileUnitResult != null)
                {
                    assignImeiMobileUnit = assignImeiMobileUnitResult;
                    if (assignImeiMobileUnit.MobileUnit != null)
                    {
                        AllocateImeiStatus = assignImeiMobileUnit.AssignImeiStatus;
                    }
                    else
                    {
                        // A result without a MobileUnit is reported as Unauthorised, which also
                        // keeps the success branch from reading a null MobileUnit.
                        AllocateImeiStatus = AssignImeiStatus.Unauthorised;
                    }
                    message = AssignImeiMobileUnitMessage(AllocateImeiStatus);
                    
                }
                else
                {
                    // A null result leaves AllocateImeiStatus at NotSet, so the navigation below
                    // is skipped.
                    message = "AssignImei failed";                  
                }
                UserInteraction.ToastAlert(message, ToastGravity.Center, 5000);
                // Only these two statuses count as success. The asset's IMEI is taken from the
                // server unit's UniqueIdentifier rather than from ImeiValue, and this page is
                // closed before the summary is opened.
                if ((AllocateImeiStatus == AssignImeiStatus.UpdatedDeviceImeiAndServer) || (AllocateImeiStatus == AssignImeiStatus.UpdatedServerOnly))
                {
                    AssetDetailsViewModel.IMEI = assignImeiMobileUnit.MobileUnit.UniqueIdentifier;
                    await NavigationService.Close(this);
                    await NavigationService.Navigate<AssetInstallSummaryViewModel>();
                }
            }
            catch (Exception ex)
            {
                // An exception from the service call, the toast or either navigation step ends
                // here with the same generic failure toast.
                UserInteraction.ToastAlert(LanguageResolver.AllocateIMEIFailedResult, ToastGravity.Center, 5000);
                
            }
            finally
            {
                IsLoading = false;
            }
        }

        private string AssignImeiMobileUnitMessage(AssignImeiStatus assignImeiStatus)
        {
            // NotDefined is the fallback for any status not listed below; both updated statuses
            // share the success text.
            var message = LanguageResolver.NotDefined;

            switch (assignImeiStatus)
            {
                case AssignImeiStatus.AlreadyBoundToSameServerUnit:
                    message = LanguageResolver.AssetAlreadyAssignedIMEI;
                    break;
                case AssignImeiStatus.MobileUnitNotFound:
                    message = LanguageResolver.AssetNotExist;
                    break;
                case AssignImeiStatus.AlreadyAssociatedToAnotherMobileUnit:
                    message = LanguageResolver.ImeiAlreadyInUse;
                    break;
                case AssignImeiStatus.NotSet:
                    message = LanguageResolver.NotDefined;
                    break;
                case AssignImeiStatus.UpdatedServerOnly:
                    message = LanguageResolver.ImeiAssignedSuccessfully;
                    break;
                case AssignImeiStatus.UpdatedDeviceImeiAndServer:
                    message = LanguageResolver.ImeiAssignedSuccessfully;
                    break;
                case AssignImeiStatus.Unauthorised:
                    message = LanguageResolver.Unauthorised;
                    break;
            }

            return message;
        }
    }
}
