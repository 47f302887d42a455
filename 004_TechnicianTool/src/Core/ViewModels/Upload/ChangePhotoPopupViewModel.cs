/*
 * Backs the popup for changing an asset's photo. The view sets ImageArray and ImageExtension.
 * SaveAssetImage then sends both to the data service and shows a success or error toast, depending
 * on the returned path. On platforms other than iOS it then navigates to MyWorkOrderViewModel. The
 * back command also navigates to MyWorkOrderViewModel rather than closing, while DoClosePopup
 * closes this popup.
 */
using Akavache;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.ViewModels.Interfaces;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Common;

namespace TechnicianTool.Core.ViewModels.Upload
{
    public class ChangePhotoPopupViewModel : MessengerBaseViewModel
    {
        private readonly IDataService _dataService;
        private IAssetDetailsViewModel _assetDetailsViewModel;
        /// <summary>
        /// Raw image bytes supplied by the view; they are passed unchanged to the upload together
        /// with the type held in _imageExtension.
        /// </summary>
        private byte[] _imageArray;
        private AllowedImageType _imageExtension;

        private IMvxAsyncCommand _backCommand;
        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get => _assetDetailsViewModel;
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }

        public byte[] ImageArray
        {
            get
            {
                return _imageArray;
            }
            set
            {
                _imageArray = value;
                RaisePropertyChanged(() => ImageArray);
            }
        }
        public AllowedImageType ImageExtension
        {
            get
            {
                return _imageExtension;
            }
            set
            {
                _imageExtension = value;
                RaisePropertyChanged(() => ImageExtension);
            }
        }

        public string HeadingLabel { get { return LanguageResolver.ChangePhoto; } }
        public string Back { get { return LanguageResolver.Back.ToUpperInvariant(); } }
        public string Camera { get { return LanguageResolver.Camera; } }
        public string ChoosePhoto { get { return LanguageResolver.ChoosePhoto; } }

        public ChangePhotoPopupViewModel(IMvxLogProvider logProvider
            , IMvxNavigationService navigationService
            , IMvxMessenger messenger
            , IDataService dataService
            , IAssetDetailsViewModel _assetDetailsViewModel) : base(logProvider, navigationService)
        {
            _dataService = dataService;
            // The parameter has the same name as the field, so "this." is needed to assign the
            // field rather than the parameter to itself.
            this._assetDetailsViewModel = _assetDetailsViewModel;
        }

        /// <inheritdoc />
        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }
        public override void ViewAppeared()
        {
            //Dont display popup if session has expired.
            base.ViewAppeared();
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }

        /// <summary>
        /// Created once on first read; it runs DoBackPopup.
        /// </summary>
        public IMvxAsyncCommand BackCommand => _backCommand = _backCommand ?? new MvxAsyncCommand(DoBackPopup);

        public async Task DoBackPopup()
        {
            // Navigates forward to MyWorkOrderViewModel instead of closing this popup.
            await NavigationService.Navigate<MyWorkOrderViewModel>();
        }

        public async Task DoClosePopup()
        {
            await NavigationService.Close(this);
        }
        public async Task SaveAssetImage()
        {
            // Both properties must be set before this call; they are passed as they stand.
            var jsonPath = await _dataService.UpdateAssetImage(ImageExtension, ImageArray);
            // A null or empty path counts as failure.
            if (string.IsNullOrEmpty(jsonPath))
            {
                Mvx.IoCProvider.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AssetImageError, ToastGravity.Center, 3000);
            }
            else
            {
                Mvx.IoCProvider.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.AssetImageSaved, ToastGravity.Center, 3000);
            }
            // Reached after either toast, so loading is cleared on both success and failure.
            IsLoading = false;
            // On iOS the page is left as it is after saving; other platforms move on to the work
            // order view.
            if (Mvx.IoCProvider.Resolve<IApplicationConfigurationService>().GetPlatformType() != PlatformTypeEnum.iOS)
            {
                await NavigationService.Navigate<MyWorkOrderViewModel>();
            }
        }
    }
}
