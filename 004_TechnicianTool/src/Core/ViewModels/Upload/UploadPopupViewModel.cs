/*
 * Confirmation popup for a firmware upload. Its message starts as the localized upload prompt, and
 * the constructor appends the preferred firmware version from the injected asset details. Yes
 * closes the popup, asks the data service to update the unit's firmware for the asset's
 * organisation id and long asset id, then moves to the diagnostics screen. No only closes the
 * popup.
 */
using AutoMapper;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Common.Enums;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.ViewModels.Interfaces;

namespace TechnicianTool.Core.ViewModels.Upload
{
    public class UploadPopupViewModel : MessengerBaseViewModel
    {
        private readonly IDataService _dataService;
        private IAssetDetailsViewModel _assetDetailsViewModel;
        private string preferredFirmwareVersion;
        public bool _isLoading = false;
        /// <summary>
        /// Starting text; the PopupMessage setter appends to it rather than replacing it.
        /// </summary>
        private string popupMessage = LanguageResolver.UploadPopup;
      
        public UploadPopupViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMvxMessenger messenger, IMapper mapper, IAssetDetailsViewModel assetDetailsViewModele, IDataService dataService)
            : base(logProvider, navigationService)
        {
            AssetDetailsViewModel = assetDetailsViewModele;
            // Goes through the property so the version is also appended to the popup message.
            PreferredFirmwareVersion = assetDetailsViewModele.PreferredFirmwareVersion;
            _dataService = dataService;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();


            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
                RaisePropertyChanged(() => IsNotLoading);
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

        public string HeadingLabel
        {
            get
            {
                return LanguageResolver.UploadFirmwarePageTitle;
            }
        }

        public string NoLabel
        {
            get
            {
                return LanguageResolver.No;
            }
        }

        public string YesLabel
        {
            get
            {
                return LanguageResolver.Yes;
            }
        }

        public string PreferredFirmwareVersion
        {
            get => preferredFirmwareVersion;
            set
            {
                preferredFirmwareVersion = value;
                RaisePropertyChanged(() => PreferredFirmwareVersion);
                // Each set appends again. With a prompt "P", setting "1.2" gives "P1.2", and a
                // later set to "1.3" gives "P1.21.3".
                PopupMessage = value;
            }
        }

        public string PopupMessage
        {
            get => popupMessage;
            set
            {
                // Concatenates instead of assigning. A null value leaves the text unchanged,
                // because C# string concatenation treats null as empty.
                popupMessage += value;
                RaisePropertyChanged(() => PopupMessage);
            }
        }

        IMvxAsyncCommand _uploadFirmwareCommand;
        /// <summary>
        /// Bound to YesiOSButton, the variant that closes the popup before the update.
        /// </summary>
        public ICommand UploadFirmwareCommand => _uploadFirmwareCommand ?? (_uploadFirmwareCommand = new MvxAsyncCommand(YesiOSButton));

        IMvxAsyncCommand _cancelUploadFirmwareCommand;
        public ICommand CancelUploadFirmwareCommand => _cancelUploadFirmwareCommand ?? (_cancelUploadFirmwareCommand = new MvxAsyncCommand(NoButton));

        public async Task NoButton()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Performs the same update and diagnostics navigation as YesiOSButton, but does not close
        /// this popup first.
        /// </summary>
        public async Task YesButton()
        {
            await _dataService.UpdateMobileUnitFirmware(AssetDetailsViewModel.OrganisationId, AssetDetailsViewModel.LongAssetId);
            await NavigationHelper.Navigate<DiagnosticsViewModel>(NavigationMode.ToViewModel);
        }

        public async Task YesiOSButton()
        {
            // Close is awaited before the update. If the update then throws, the popup is already
            // gone and the diagnostics navigation is skipped.
            await NavigationService.Close(this);
            await _dataService.UpdateMobileUnitFirmware(AssetDetailsViewModel.OrganisationId, AssetDetailsViewModel.LongAssetId);
            await NavigationHelper.Navigate<DiagnosticsViewModel>(NavigationMode.ToViewModel);
        }
    }
}
