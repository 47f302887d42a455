/*
 * Shows the asset and work-order details for the current job and moves the user on to inspection
 * or the install summary. FetchAssetSummary picks the environment key and asset id by user type,
 * with Prirator users taking the current environment and selected asset and all others taking the
 * current work order. It then fills the displayed fields and image URL, and for SalesForce users
 * it also copies contact and pricing details onto the data service's CurrentWorkOrder. Init or
 * Prepare seed the fields and start a permission check that finishes later. SaveAssetImage uploads
 * ImageArray with ImageExtension, and each command is built on first read and then reused.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.ViewModels.ListItems;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Common;
using TechnicianTool.Common.Constants;
using WorkOrderStatus = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums.WorkOrderStatus;
using InspectionType = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums.InspectionType;


namespace TechnicianTool.Core
{
    public class MyWorkOrderViewModel : MessengerBaseViewModel
        , IMvxViewModel<AssetModel>
        , IViewModelWithAssetDetails
    {
        private IDataService _dataService;
        private IUserSettings _userSettings;
        private AssetViewModel _asset;

        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _nextCommand;
        private IMvxAsyncCommand _editAssetCommand;
        private IMvxAsyncCommand _scanVINCommand;
        private IMvxAsyncCommand _uploadCommand;
        private IMvxAsyncCommand _inventoryCommand;
        private IMvxAsyncCommand _addressCommand;

        private MvxAsyncCommand _expandCollapseCommand;
        private int _heightConstant;

        private IAssetDetailsViewModelHelper _assetDetailsViewModelHelper;
        private bool _canEditAssetPhotoPermission ;

        private bool _mustFetch ;
        private bool _isGettingNewImage ;

        private string _imageUrl ;
        private byte[] _imageArray ;
        private AllowedImageType _imageExtension ;

        private string _make ;
        private string _model ;
        private string _color ;
        private string _year ;
        private string _vin ;
        private string _contactNameValue ;
        private string _contactPhoneValue ;
        private string _addressLabel ;
        private string _addressValue ;

        /// <summary>
        /// The data service comes from the container rather than the constructor arguments. The
        /// helper parameter shares the field's name, so it is stored through the
        /// AssetDetailsViewModelHelper property, which also raises its change notification.
        /// </summary>
        public MyWorkOrderViewModel(IMvxMessenger messenger
                                    , IUserSettings userSettings
                                    , IAssetDetailsViewModelHelper _assetDetailsViewModelHelper)
                                : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
            _userSettings = userSettings;
            AssetDetailsViewModelHelper = _assetDetailsViewModelHelper;
        }

        /// <summary>
        /// Puts a "-" placeholder in each asset field until a fetch replaces it, then starts the
        /// permission check without waiting for it.
        /// </summary>
        public void Init()
        {
            Make = "-";
            Model = "-";
            Year = "-";
            Color = "-";
            VIN = "-";

            IsAuthorisedToUpdateAsset();
        }

        public ICommand BackCommand
        {
            get { return _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack); }
        }

        public ICommand NextCommand
        {
            get { return _nextCommand = _nextCommand ?? new MvxAsyncCommand(DoNext); }
        }

        public ICommand EditAssetCommand
        {
            get { return _editAssetCommand = _editAssetCommand ?? new MvxAsyncCommand(DoEditAsset); }
        }

        public ICommand ScanVINCommand
        {
            get { return _scanVINCommand = _scanVINCommand ?? new MvxAsyncCommand(DoScanVIN); }
        }

        public ICommand UploadCommand
        {
            get { return _uploadCommand = _uploadCommand ?? new MvxAsyncCommand(DoUpLoad); }
        }

        public ICommand InventoryCommand
        {
            get { return _inventoryCommand = _inventoryCommand ?? new MvxAsyncCommand(DoInventory); }
        }
        public ICommand AddressCommand
        {
            get { return _addressCommand = _addressCommand ?? new MvxAsyncCommand(ShowAddress); }
        }
         

        public ICommand ExpandCollapseCommand
        {
            get
            {
                _expandCollapseCommand = _expandCollapseCommand ?? new MvxAsyncCommand(DoExpandCollapse);
                return _expandCollapseCommand;
            }
        }

        /// <summary>
        /// Flips the helper's MustExpandContent flag each time it is invoked, so two taps bring the
        /// content back to where it started. No await runs, so it completes synchronously.
        /// </summary>
        public async Task DoExpandCollapse()
        {
            AssetDetailsViewModelHelper.MustExpandContent = !AssetDetailsViewModelHelper.MustExpandContent;
        }

        /// <summary>
        /// Does nothing while AddressValue is null or empty, which is the case until a SalesForce
        /// fetch fills it. Otherwise the address is shown as the alert message, with the Address
        /// text as the title and no callback.
        /// </summary>
        async Task ShowAddress()
        {
            if (string.IsNullOrEmpty(AddressValue))
            {
                return;
            }

            Mvx.Resolve<IUserInteraction>().Alert(AddressValue,null,LanguageResolver.Address,LanguageResolver.Ok);

        }


		/// <summary>
		/// Opens the inventory requirements screen with EditMode set to false.
		/// </summary>
		async Task DoInventory()
        {
            await NavigationService.Navigate<InventoryRequirementsViewModel, InventoryEditMode>(new InventoryEditMode() { EditMode =false });
        }

        public async Task FetchAssetSummary()
        {
            // On iOS, once a fetch has succeeded, later calls skip every service call and only
            // re-raise ImageUrl so the bound image is notified again.
            if (Mvx.Resolve<IApplicationConfigurationService>().GetPlatformType()== Common.PlatformTypeEnum.iOS && HasFetched) {
                RaisePropertyChanged(() => ImageUrl);
                return;
            }
            // Next stays disabled while loading, and the IsNextEnabled setter also switches
            // NextColor to the disabled green. The finally block turns both flags back even when a
            // service call throws, and the exception still reaches the caller because there is no
            // catch.
            IsNextEnabled = false;
            IsLoading = true;
            try
            {
                string environmentKey = string.Empty;
                // The -1 is always replaced, because both branches below assign the id.
                long AssetId = -1;
                // Prirator users work from the current environment and the selected asset; all
                // other users work from the current work order.
                if (_userSettings.UserType == UserType.Prirator.ToString())
                {
                    environmentKey = _dataService.CurrentEnvironment;
                }
                else
                {
                    environmentKey = _dataService.CurrentWorkOrder.EnvironmentKey;
                }
                if (_userSettings.UserType == UserType.Prirator.ToString())
                {
                    AssetId = _dataService.SelectedAsset.Id;
                }
                else
                {
                    AssetId = _dataService.CurrentWorkOrder.AssetId;
                }
                // When the summary comes back null, the fields keep their current values, for
                // example the "-" placeholders that Init sets.
                var assetModel = await _dataService.GetAssetSummary(environmentKey, AssetId);
                if (assetModel != null)
                {
                    AssetDetailsViewModelHelper.AssetId = assetModel.FmVehicleId.ToString();
                    AssetDetailsViewModelHelper.Registration = assetModel.RegistrationNumber;
                    Year = assetModel.Year;
                    Make = assetModel.Make;
                    Model = assetModel.Model;
                    VIN = assetModel.VinNumber;
                    Color = assetModel.Colour;
                    Mvx.Resolve<ISharedBluetoothLeService>().DeviceName = assetModel.Description;

                    // A "&timestamp=" query part with the current tick count is appended, so each
                    // fetch produces a different URL string even for the same image.
                    string url = assetModel.ImageUrl + "&timestamp=" + DateTime.Now.Ticks.ToString();
                    ImageUrl = url;
                }

                // Only SalesForce users load the work-order details, looked up by the Id of the
                // current work order.
                if (_userSettings.UserType ==  Mobile.Api.Shared.Common.Enums.UserType.SalesForce.ToString())
                {
                    ModelWorkOrder workOrder = await Mvx.Resolve<IDataService>().GetWorkOrderDetails(Mvx.Resolve<IDataService>().CurrentWorkOrder.Id);
                    if (workOrder != null)
                    {
                        ContactNameValue = workOrder.ContactName;
                        ContactPhoneValue = workOrder.ContactPhone;
                        AddressValue = workOrder.Address;
                        // These values are written onto the shared CurrentWorkOrder object, so
                        // anything that reads it from the data service afterwards sees them.
                        _dataService.CurrentWorkOrder.AccountId = workOrder.AccountId;
                        _dataService.CurrentWorkOrder.FitmentCenterId = workOrder.FitmentCenterId;
                        _dataService.CurrentWorkOrder.CurrentIsoCode = workOrder.CurrencyIsoCode;
                        _dataService.CurrentWorkOrder.PriceBookId = workOrder.PriceBook2Id;                       
                    }


                }
                // Set only when every call above completed without throwing; the iOS shortcut at
                // the top of this method depends on it.
                HasFetched = true;
            }
            finally
            {
                IsLoading = false;
                IsNextEnabled = true;

            }
          
        }

        /// <summary>
        /// The branch here tests for SalesForce, where FetchAssetSummary tests for Prirator, so a
        /// user of any other type uploads against the current environment and selected asset.
        /// </summary>
        public async Task SaveAssetImage()
        {
            string imageUrl = string.Empty;
            if (_userSettings.UserType.Equals(UserType.SalesForce.ToString()))
            {
                imageUrl = await _dataService.UpdateAssetImage(_dataService.CurrentWorkOrder.EnvironmentKey, _dataService.CurrentWorkOrder.AssetId, ImageExtension, ImageArray);
            }
            else
            {
                imageUrl = await _dataService.UpdateAssetImage(_dataService.CurrentEnvironment, _dataService.SelectedAsset.Id, ImageExtension, ImageArray);
            }

            // A null or empty URL counts as a failed upload. The user gets an error toast, image
            // capture mode is left and ImageUrl goes back to OriginalImageUrl. Either way,
            // IsLoading and IsNextEnabled are reset at the end.
            if (string.IsNullOrEmpty(imageUrl))
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AssetImageError, ToastGravity.Top,2000);
                IsGettingNewImage = false;
                ImageUrl = OriginalImageUrl;
            }
            else
            {
                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.AssetImageSaved, ToastGravity.Top,2000);
            }
            IsLoading = false;
            IsNextEnabled = true;
        }


		/// <summary>
		/// As an async void method, its callers carry on at once and cannot catch its exceptions.
		/// CanEditAssetPhotoPermission stays false until the data service answers.
		/// </summary>
		private async void IsAuthorisedToUpdateAsset()
		{
			CanEditAssetPhotoPermission = await _dataService.IsAuthorised(400000014L);
		}

        /// <summary>
        /// BackCommand binds to this overload, which always closes this view model and never takes
        /// the diagnostics route of the base DoBack(bool).
        /// </summary>
        private async Task DoBack()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// SalesForce users go to the inspection screen with the inspection type set to
        /// pre-inspection, and all other users go to the install summary.
        /// </summary>
        private async Task DoNext()
        {
            if (_userSettings.UserType == UserType.SalesForce.ToString())
            {
                // The status is updated only when neither the status text nor the enum shows
                // InProgress. For example, a status of "New" leads to an update to Accepted, while
                // "InProgress" in either place skips the update.
                if (!_dataService.CurrentWorkOrder.Status.Contains(WorkOrderStatus.InProgress.ToString())
                    && _dataService.CurrentWorkOrder.WorkOrderEnumsStatus != WorkOrderStatus.InProgress)
                {
                    await _dataService.UpdateWorkOrderStatus(WorkOrderStatus.Accepted);
                }
                // Set before navigating, so the value is already in place when the inspection
                // screen is requested.
                _dataService.InspectionType = InspectionType.PreInspection;
                await NavigationService.Navigate<InspectionViewModel>();
            }
            else
            {
                await NavigationService.Navigate<AssetInstallSummaryViewModel>();
            }
        }

        private async Task DoEditAsset()
        {
            await NavigationService.Navigate<EditAssetViewModel>();
        }

        private async Task DoScanVIN()
        {
        }

        private async Task DoUpLoad()
        {
        }

        /// <summary>
        /// Receives the asset passed in by navigation and copies its text fields but not its image.
        /// A null asset throws at the first assignment. The permission check is started again and
        /// the helper's heading is set to the upper-cased asset-information text.
        /// </summary>
        public async void Prepare(AssetModel asset)
        {
            Make = asset.Make;
            Model = asset.Model;
            Year = asset.Year;
            Color = asset.Colour;
            VIN = asset.VinNumber;

            IsAuthorisedToUpdateAsset();

            AssetDetailsViewModelHelper.Heading = LanguageResolver.AssetInformation.ToUpperInvariant();
		}

        public int HeightConstant
        {
            get { return _heightConstant; }
            set
            {
                _heightConstant = value;
                RaisePropertyChanged(() => HeightConstant);
            }
        }
        /// <summary>
        /// The setter raises a change notification, so bindings on the helper's members follow a
        /// replacement helper.
        /// </summary>
        public  IAssetDetailsViewModelHelper AssetDetailsViewModelHelper
        {
            get 
            { 
                return _assetDetailsViewModelHelper; 
            }
            set 
            { 
                _assetDetailsViewModelHelper = value; 
                RaisePropertyChanged(() => AssetDetailsViewModelHelper); }
        }
        public bool CanEditAssetPhotoPermission
        {
            get { return _canEditAssetPhotoPermission; }
            set
            {
                _canEditAssetPhotoPermission = value;
                RaisePropertyChanged(() => CanEditAssetPhotoPermission);
            }
        }

        public bool MustFetch
        {
            get { return _mustFetch; }
            set
            {
                _mustFetch = value;
                RaisePropertyChanged(() => MustFetch);
            }
        }
                              
        public bool IsGettingNewImage
        {
            get { return _isGettingNewImage; }
            set
            {
                _isGettingNewImage = value;
                RaisePropertyChanged(() => IsGettingNewImage);
                RaisePropertyChanged(() => IsNotGettingNewImage);
            }
        }

        /// <summary>
        /// Has no setter of its own; the IsGettingNewImage setter raises its change notification.
        /// </summary>
        public bool IsNotGettingNewImage
        {
            get { return !_isGettingNewImage; }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);              
            }
        }

        public byte[] ImageArray
        {
            get { return _imageArray; }
            set
            {
                _imageArray = value;
                RaisePropertyChanged(() => ImageArray);
            }
        }

        public AllowedImageType ImageExtension
        {
            get { return _imageExtension; }
            set
            {
                _imageExtension = value;
                RaisePropertyChanged(() => ImageExtension);
            }
        }

        public string Make
        {
            get { return _make; }
            set
            {
                _make = value;
                RaisePropertyChanged(() => Make);
            }
        }

        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
            }
        }

        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                RaisePropertyChanged(() => Color);
            }
        }

        public string Year
        {
            get { return _year; }
            set
            {
                _year = value;
                RaisePropertyChanged(() => Year);
            }
        }

        public string VIN
        {
            get { return _vin; }
            set
            {
                _vin = value;
                RaisePropertyChanged(() => VIN);
            }
        }

        /// <summary>
        /// The image URL that SaveAssetImage falls back to after a failed upload.
        /// </summary>
        public string OriginalImageUrl { get; set; }

        /// <summary>
        /// These heading and label getters read LanguageResolver on every call. Headings are
        /// upper-cased with invariant rules, so the result does not depend on the device culture.
        /// </summary>
        public string AssetInformationHeading
        {
            get { return LanguageResolver.AssetInformation.ToUpperInvariant(); }
        }

        public string MakeLabel
        {
            get { return LanguageResolver.Make; }
        }

        public string ModelLabel
        {
            get { return LanguageResolver.Model; }
        }

        public string YearLabel
        {
            get { return LanguageResolver.Year; }
        }

        public string ColorLabel
        {
            get { return LanguageResolver.AssetColor; }
        }

        public string VINLabel
        {
            get { return LanguageResolver.VIN; }
        }

        public string ScanVINLabel
        {
            get { return LanguageResolver.ScanVIN; }
        }

        public string AssetPhotoHeading
        {
            get { return LanguageResolver.AssetPhotoHeading.ToUpperInvariant(); }
        }

        public string AssetPhotoInfo
        {
            get { return LanguageResolver.AssetPhotoInfo; }
        }

        /// <summary>
        /// The save button reuses the Ok text, upper-cased.
        /// </summary>
        public string SaveAssetImageLabel
        {
            get { return LanguageResolver.Ok.ToUpperInvariant(); }
        }

        public string BackButtonLabel
        {
            get { return LanguageResolver.Back.ToUpperInvariant(); }
        }

        public string NextButtonLabel
        {
            get { return LanguageResolver.Next.ToUpperInvariant(); }
        }

        public string InventoryRequirement
        {
            get { return LanguageResolver.InventoryRequirementHeading.ToUpperInvariant(); }
        }

        public string InventoryViewList
        {
            get { return LanguageResolver.InventoryViewList;}
        }

        public string InventoryRequirementsText
        {
            get { return LanguageResolver.InventoryRequirementsText; }
        }

		public string AdminInformationHeading
        {
			get { return LanguageResolver.ContactInformation.ToUpperInvariant(); } 
		}

		public string ContactNameLabel
		{
			get { return LanguageResolver.ContactName; }
		}
		public string ContactNameValue
		{
			get 
			{ 
                return _contactNameValue; 
            }
			set { 
                _contactNameValue = value;
                RaisePropertyChanged(() => ContactNameValue);
            }
		}
		public string ContactPhoneLabel
		{
            get { return LanguageResolver.ContactPhone; }
		}
		public string ContactPhoneValue
		{
			get 
			{
                return _contactPhoneValue; 
            }
			set
			{
                _contactPhoneValue= value;
                RaisePropertyChanged(() => ContactPhoneValue);
            }
		}
		
		public string AddressLabel
		{
			get { return LanguageResolver.Address; }
		}
		public string AddressValue
		{
			get 
			{
                return _addressValue; 
            }
			set
			{
                _addressValue = value;
                RaisePropertyChanged(() => AddressValue);
            }
		}

        /// <summary>
        /// Compares the stored user-type string with the SalesForce enum name, the same test that
        /// FetchAssetSummary, SaveAssetImage and DoNext use.
        /// </summary>
        public bool IsSalesForceUser
        {
            get { return _userSettings.UserType == Mobile.Api.Shared.Common.Enums.UserType.SalesForce.ToString(); }
        }


    }
}
