/*
 * Backs the customer signature screen: it loads any signature the data service already holds, lets
 * the user enter a name and draw a signature, saves it, and then moves on.
 * FetchInspectionSignature asks the service for the signature and then its image, each after a
 * two-second wait, and sets the lock, capture and Next state from the service. The Next command
 * either ends edit mode or calls SaveInspectionSignature, which validates the input, saves on a
 * background task and then calls Navigate. The shared state is the service's Inspection.Signature,
 * which ImageArray reads and writes directly.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using InspectionType = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums.InspectionType;
using WorkOrderStatus = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums.WorkOrderStatus;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Navigate uses the Messenger from MessengerBaseViewModel to publish navigation after a
    /// post-inspection.
    /// </summary>
    public class CustomerSignatureViewModel : MessengerBaseViewModel
    {
        public CustomerSignatureViewModel(IMvxMessenger messenger) : base(messenger)
        {
            // The service is resolved once and kept here, but many other members resolve
            // IDataService again each time they use it.
            _dataService = Mvx.Resolve<IDataService>();
        }
        
        /// <summary>
        /// Returns early when the signature is still missing after one fetch, or when its image
        /// data is already present. Otherwise, if the signature has an Id, it waits again and
        /// fetches the image. The finally block runs on every path, including early returns and
        /// exceptions, so the view state is refreshed even when nothing was loaded.
        /// </summary>
        public async Task FetchInspectionSignature()
        {
            IsLoading = true;

            try
            {
                // If workorder has no signature, wait for web api job
                if(_dataService.Inspection.Signature == null)
                {
                    await Task.Delay(2000);
                    await _dataService.GetInspectionSignature();
                }

                // If workorder still has nothing, exit early
                if(_dataService.Inspection.Signature == null)
                {
                    return;
                }

                // Reached only when Signature is non-null, so SignedBy can be read without a null
                // check.
                CustomerName = _dataService.Inspection.Signature.SignedBy;

                if(_dataService.Inspection.Signature.ImageData != null)
                {
                    return;
                }

                // Without an Id no image request is made, and ImageArray stays null.
                if(_dataService.Inspection.Signature.Id != null)
                {
                    await Task.Delay(2000);
                    await _dataService.GetInspectionSignatureImageByBody();
                }
            }
            finally
            {
                // ImageArray has no backing field and reads straight from the service, so the view
                // has to be told here that the image may have changed.
                RaisePropertyChanged(() => ImageArray);

                IsSignatureCaptured = Mvx.Resolve<IDataService>().IsSignatureCaptured;
                IsLocked = Mvx.Resolve<IDataService>().IsSaved;
                // For example, a saved signature with no capture still enables Next, while neither
                // flag leaves it disabled. The IsNextEnabled setter also recolours Next through
                // CheckNextEnable.
                IsNextEnabled = IsLocked || IsSignatureCaptured;
                
                // For a pre-inspection both completion flags keep their default false, and their
                // setters never run, so the completion image names stay null.
                if (Mvx.Resolve<IDataService>().InspectionType == InspectionType.PostInspection)
                {
                    IsCompletedJob = _dataService.WorkOrderCompletionStatus.IsComplete;
                    IsCompletedInspection = true;
                }

                // Last, so the pad (bound to it) shows the image or the prompt by the state above.
                HasFetched = true;
                IsLoading = false;
            }
        }

        /// <summary>
        /// An already saved signature only navigates. A missing capture shows an alert and resets
        /// the pad through SignatureSaveFailure. A missing name shows an alert but keeps the drawn
        /// signature. The method returns before the save finishes because the save runs inside
        /// Task.Run.
        /// </summary>
        public void SaveInspectionSignature()
        {
            if(Mvx.Resolve<IDataService>().IsSaved)
            {
                Navigate();
                return;
            }

            if(!IsSignatureCaptured)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoSignature, null, LanguageResolver.CannotSaveSignature, LanguageResolver.Ok);
                SignatureSaveFailure();
                return;
            }

            // Reject if name is missing
            if(string.IsNullOrEmpty(CustomerName))
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoCustomerName, null, LanguageResolver.CannotSaveSignature, LanguageResolver.Ok);
                return;
            }

            // The name and the work order id are written into the shared Signature object before
            // saving, so the service saves them with the image.
            Mvx.Resolve<IDataService>().Inspection.Signature.SignedBy = CustomerName;

            // Next is shown as disabled and loading is raised while the save is in progress.
            IsNextEnabled = false;
            IsLoading = true;

            var success = false;
            Mvx.Resolve<IDataService>().Inspection.Signature.WorkOrderId = Mvx.Resolve<IDataService>().CurrentWorkOrder.Id;

            // Save
            Task.Run(async () =>
            {
                success = await Mvx.Resolve<IDataService>().SaveInspectionSignature();

                // On failure IsLoading is reset and SignatureSaveFailure re-enables Next so the
                // user can retry.
                if(!success)
                {
                    SignatureSaveFailure();
                    IsLoading = false;
                    return;
                }

                // Locking also sets IsEnabled to false and refreshes PromptToSign through the
                // IsLocked setter. Navigate is awaited before IsLoading is cleared, so loading
                // stays on through the work order status update.
                IsLocked = true;
                IsNextEnabled = true;

                await Navigate();

                IsLoading = false;
            });
        }

        public string CustomerNamePlaceholder => LanguageResolver.CustomerNamePlaceholder.ToUpperInvariant();

        private string _customerName;
        public string CustomerName
        {
            get => _customerName;
            set
            {
                _customerName = value;
                RaisePropertyChanged(() => CustomerName);
            }
        }

        public string CustomerLabel => LanguageResolver.CustomerLabel;

        public string CustomerSignaturePrompt => LanguageResolver.CustomerSignaturePrompt;

        public string CustomerSignatureHeading => LanguageResolver.CustomerSignatureHeading.ToUpperInvariant();

        /// <summary>
        /// Any InspectionType value other than the three listed returns the literal from the
        /// default branch.
        /// </summary>
        public string CustomerSignatureInstruction
        {
            get
            {
                switch(Mvx.Resolve<IDataService>().InspectionType)
                {
                    case InspectionType.PreInspection:
                        return LanguageResolver.CustomerSignatureInstructionPreInspection;
                    case InspectionType.PostInspection:
                        return LanguageResolver.CustomerSignatureInstructionPostInspection;
                    case InspectionType.Unknown:
                        return LanguageResolver.UnknownInspectionType;
                    default:
                        return "InspectionTypeNotDefined";
                }
            }
        }

        public bool IsPostInspection => _dataService.InspectionType == InspectionType.PostInspection;

        public string CustomerSignatureLabel => LanguageResolver.CustomerSignatureLabel;

        /// <summary>
        /// Both labels depend on EditMode, whose setter does not raise them. Code that changes
        /// EditMode therefore raises NextButtonLabel and BackButtonLabel itself.
        /// </summary>
        public string NextButtonLabel => EditMode ? LanguageResolver.Done.ToUpperInvariant() : LanguageResolver.Next.ToUpperInvariant();
        public string BackButtonLabel => EditMode ? LanguageResolver.ClearLabel.ToUpperInvariant() : LanguageResolver.Back.ToUpperInvariant();

        public string CompletedInspectionLabel => LanguageResolver.CompletedInspectionLabel;
        public string CompletedJobLabel => LanguageResolver.CompletedJobLabel;

        private bool _isLocked;
        /// <summary>
        /// The setter keeps IsEnabled as the inverse of the lock and re-raises PromptToSign, which
        /// reads IsLocked.
        /// </summary>
        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                IsEnabled = !_isLocked;
                RaisePropertyChanged(() => PromptToSign);
                RaisePropertyChanged(() => IsLocked);
            }
        }

        private bool _isCompletedInspection;
        /// <summary>
        /// Maps the flag to the check or cross icon name shown next to the completed inspection
        /// label.
        /// </summary>
        public bool IsCompletedInspection
        {
            get => _isCompletedInspection;
            set
            {
                _isCompletedInspection = value;
                CompletedInspectionImage = _isCompletedInspection ? "ic_check_small" : "ic_cross_small";
                RaisePropertyChanged(() => IsCompletedInspection);
            }
        }

        private bool _isCompletedJob;
        /// <summary>
        /// Maps the flag to the check or cross icon name shown next to the completed job label.
        /// </summary>
        public bool IsCompletedJob
        {
            get => _isCompletedJob;
            set
            {
                _isCompletedJob = value;
                CompletedJobImage = _isCompletedJob ? "ic_check_small" : "ic_cross_small";
                RaisePropertyChanged(() => IsCompletedJob);
            }
        }

        private string _completedInspectionImage;
        public string CompletedInspectionImage
        {
            get => _completedInspectionImage;
            set
            {
                _completedInspectionImage = value;
                RaisePropertyChanged(() => CompletedInspectionImage);
            }
        }

        private string _completedJobImage;
        public string CompletedJobImage
        {
            get => _completedJobImage;
            set
            {
                _completedJobImage = value;
                RaisePropertyChanged(() => CompletedJobImage);
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        /// <summary>
        /// Starts in the disabled colour, which matches the default false of IsNextEnabled.
        /// </summary>
        private MvxColor _nextColor = Colors.TalsaTixGreenDisabled;
        public MvxColor NextColor
        {
            get => _nextColor;
            set
            {
                _nextColor = value;
                RaisePropertyChanged(() => NextColor);
            }
        }

        private bool _isNextEnabled;
        /// <summary>
        /// Every assignment recolours Next through CheckNextEnable before the change is raised.
        /// </summary>
        public bool IsNextEnabled
        {
            get => _isNextEnabled;
            set
            {
                _isNextEnabled = value;
                CheckNextEnable();
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }

        private bool _isSignatureCaptured;
        /// <summary>
        /// PromptToSign reads this flag, but the setter does not raise it; DoNext raises
        /// PromptToSign after changing the flag.
        /// </summary>
        public bool IsSignatureCaptured
        {
            get => _isSignatureCaptured;
            set
            {
                _isSignatureCaptured = value;
                CheckNextEnable();
                RaisePropertyChanged(() => IsSignatureCaptured);
            }
        }
        
        /// <summary>
        /// Both get and set go to the service's Inspection.Signature.ImageData, so assigning null
        /// here clears the stored image as well.
        /// </summary>
        public byte[] ImageArray
        {
            get => Mvx.Resolve<IDataService>().Inspection.Signature.ImageData;
            set
            {
                Mvx.Resolve<IDataService>().Inspection.Signature.ImageData = value;
                RaisePropertyChanged(() => ImageArray);
            }
        }

        /// <summary>
        /// Shows the remove text when the signature is locked or captured, and the tap-to-sign text
        /// otherwise.
        /// </summary>
        public string PromptToSign => IsLocked ? LanguageResolver.RemoveText : IsSignatureCaptured ? LanguageResolver.RemoveText : LanguageResolver.TapToSign;

        private bool _editMode;
        public bool EditMode
        {
            get => _editMode;
            set
            {
                _editMode = value;
                RaisePropertyChanged(() => EditMode);
            }
        }

        private bool _clear;
        /// <summary>
        /// Works as a signal to the bound pad: setting it to true raises a change that asks the pad
        /// to clear.
        /// </summary>
        public bool Clear
        {
            get => _clear;
            set
            {
                _clear = value;
                RaisePropertyChanged(() => Clear);
            }
        }

        private string _imageUrl = "ic_pen_sign";
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        IDataService _dataService;

        IMvxAsyncCommand _captureSignatureCommand;
        /// <summary>
        /// CaptureSignatureCommand and EditCommand both run DoCaptureSignature, and each command is
        /// created lazily on first access.
        /// </summary>
        public ICommand CaptureSignatureCommand => _captureSignatureCommand ?? (_captureSignatureCommand = new MvxAsyncCommand(DoCaptureSignature));

        IMvxAsyncCommand _nextCommand;
        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new MvxAsyncCommand(DoNext));

        IMvxAsyncCommand _editCommand;
        public IMvxAsyncCommand EditCommand => _editCommand ?? (_editCommand = new MvxAsyncCommand(DoCaptureSignature));

        IMvxAsyncCommand _backCommand;
        public ICommand BackCommand => _backCommand ?? (_backCommand = new MvxAsyncCommand(DoBack));

        /// <summary>
        /// Resets the pad after a failed or rejected save and enables Next so the user can retry.
        /// Edit mode is left through the backing field, so no EditMode notification fires, and the
        /// two labels are raised directly.
        /// </summary>
        private void SignatureSaveFailure()
        {
            IsSignatureCaptured = false;
            ImageArray = null;
            Clear = true;
            HasFetched = true;
            IsNextEnabled = true;
            _editMode = false;
            RaisePropertyChanged(() => NextButtonLabel);
            RaisePropertyChanged(() => BackButtonLabel);
        }

        /// <summary>
        /// Unless the signature is already saved on the service, the local image and name are
        /// dropped first.
        /// </summary>
        private async Task DoBack()
        {
            // If user used back button, clear signature if not already locked to server
            if(!_dataService.IsSaved)
            {
                _dataService.Inspection.Signature.ImageData = null;
                _dataService.Inspection.Signature.SignedBy = string.Empty;
            }

            // In edit mode Back works as Clear: it raises Clear as true, then resets the backing
            // field without a notification, so a later Clear = true is raised again.
            if(EditMode)
            {
                Clear = true;
                _clear = false;
            }
            else
            {
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// In edit mode it ends editing and re-checks the input: a non-blank name with a 100-byte
        /// image enables Next, while an image of 5 bytes or fewer marks the signature as not
        /// captured and leaves Next unchanged.
        /// </summary>
        private async Task DoNext()
        {
            if(EditMode)
            {
                EditMode = false;

                if (ImageArray == null || ImageArray.Length <= 5)
                {
                    IsSignatureCaptured = false;
                }

                RaisePropertyChanged(() => NextButtonLabel);
                RaisePropertyChanged(() => BackButtonLabel);
                RaisePropertyChanged(() => PromptToSign);

                if (!string.IsNullOrWhiteSpace(CustomerName) && ImageArray != null && ImageArray.Length > 5)
                {
                    IsNextEnabled = true;
                }
            }
            else
            {
                // Not awaited: SaveInspectionSignature is synchronous and starts its own
                // background save.
                SaveInspectionSignature();
            }
        }

        /// <summary>
        /// Stores the trimmed name on the service when it is not blank, then enters edit mode, asks
        /// the pad to clear and enables Next.
        /// </summary>
        private async Task DoCaptureSignature()
        {
            if(!string.IsNullOrWhiteSpace(CustomerName))
            {
                Mvx.Resolve<IDataService>().Inspection.Signature.SignedBy = CustomerName.Trim();
            }

            EditMode = true;
            Clear = true;
            IsNextEnabled = true;

            RaisePropertyChanged(() => NextButtonLabel);
            RaisePropertyChanged(() => BackButtonLabel);
        }

        /// <summary>
        /// Only the colour is derived here; it follows IsNextEnabled alone.
        /// </summary>
        private void CheckNextEnable()
        {
            NextColor = IsNextEnabled ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;
        }

        /// <summary>
        /// A pre-inspection opens the asset install summary. Any other inspection type updates the
        /// work order status and then publishes a navigation message.
        /// </summary>
        private async Task Navigate()
        {
            if (_dataService.InspectionType == InspectionType.PreInspection)
            {
                await NavigationService.Navigate<AssetInstallSummaryViewModel>();
            }
            else
            {
                if(IsCompletedJob)
                {
                    // IsCompletedJob was set from WorkOrderCompletionStatus in
                    // FetchInspectionSignature, but only for post-inspections.
                    await _dataService.UpdateWorkOrderStatus(WorkOrderStatus.Completed);
                }
                else
                {
                    await _dataService.UpdateWorkOrderStatus(WorkOrderStatus.Reschedule);
                }
                // The message carries this view model's runtime type.
                Messenger.Publish(new NavigateToMessage(GetType()));
            }
        }
    }
}
