/*
 * Shows an asset's current and preferred firmware versions and lets the user start a firmware
 * upload. The constructor copies both versions from the injected asset details once. Later changes
 * to those details do not reach FirmwareVersion or PreferredFirmwareVersion unless they are set
 * again. Static labels come from the language resolver. The upload command only opens
 * UploadPopupViewModel, which performs the update after confirmation, and the back command closes
 * this view.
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
    public class UploadFirmwareViewModel : MessengerBaseViewModel
    {
        private readonly IDataService _dataService;
        private IAssetDetailsViewModel _assetDetailsViewModel;
        public bool _isLoading = false;

        public UploadFirmwareViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMvxMessenger messenger, IMapper mapper, IAssetDetailsViewModel assetDetailsViewModel, IDataService dataService)
            : base(logProvider, navigationService)
        {
            // Assigned first because the version copies below read through this property.
            AssetDetailsViewModel = assetDetailsViewModel;
            _dataService = dataService;

            FirmwareVersion = AssetDetailsViewModel.FirmwareVersion;
            PreferredFirmwareVersion = AssetDetailsViewModel.PreferredFirmwareVersion;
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

        public string PrefVersionLabel
        {
            get
            {
                return LanguageResolver.PrefVersionLabel;
            }
        }

        public string CurVersionLabel
        {
            get
            {
                return LanguageResolver.CurVersionLabel;
            }
        }

        public string ButtonLabel
        {
            get
            {
                return LanguageResolver.UploadFirmwarePageTitle;
            }
        }

        public string DescriptionRegistration
        {
            get
            {
                // Same format as elsewhere: description "Van" and registration "AB12" give "Van
                // (AB12)".
                return AssetDetailsViewModel.TruncatedDescription + " (" + AssetDetailsViewModel.Registration + ")";
            }
        }

        public string UploadFirmwarePageTitle
        {
            get
            {
                return LanguageResolver.UploadFirmwarePageTitle;
            }
        }

        /// <summary>
        /// The setter also raises IsNotLoading, so both bindings update together.
        /// </summary>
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

        IMvxAsyncCommand _backCommand;
        /// <summary>
        /// Commands are built on first read and reused afterwards.
        /// </summary>
        public ICommand BackCommand => _backCommand ?? (_backCommand = new MvxAsyncCommand(DoBack));

        IMvxAsyncCommand _uploadFirmwareCommand;
        public ICommand UploadFirmwareCommand => _uploadFirmwareCommand ?? (_uploadFirmwareCommand = new MvxAsyncCommand(UploadFirmware));

        public override async Task DoBack()
        {
            // Uses the inherited NavigationService rather than a stored copy.
            await NavigationService.Close(this);
        }

        private string _firmwareVersion;

        public string FirmwareVersion
        {
            get => _firmwareVersion;
            set
            {
                _firmwareVersion = value;
                RaisePropertyChanged(() => FirmwareVersion);
            }
        }

        private string preferredFirmwareVersion;

        public string PreferredFirmwareVersion
        {
            get => preferredFirmwareVersion;
            set
            {
                preferredFirmwareVersion = value;
                RaisePropertyChanged(() => PreferredFirmwareVersion);
            }
        }

        public async Task UploadFirmware()
        {
             // Navigates without a parameter. The popup reads the asset and the preferred version
             // from its own injected asset details.
             await NavigationService.Navigate<UploadPopupViewModel>();
        }
    }
}
