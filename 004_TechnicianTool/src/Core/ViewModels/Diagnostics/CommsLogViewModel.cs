/*
 * Backs a screen that shows an injected IAssetDetailsViewModel under a localized title and closes
 * itself through the MvvmCross navigation service. Logging and navigation are passed to the base
 * class. Setting the asset details again raises a change, so bound views refresh.
 */
using System;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System.Windows.Input;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.Models;
using TechnicianTool.Common.Enums;
using System.Threading.Tasks;

namespace TechnicianTool.Core.ViewModels.Diagnostics
{
    public class CommsLogViewModel : MessengerBaseViewModel
    {
        private IAssetDetailsViewModel _assetDetailsViewModel;
        private IMvxAsyncCommand _backCommand;

        public CommsLogViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
                                 IMvxMessenger messenger,IAssetDetailsViewModel assetDetailsViewModel)
                                 : base(logProvider, navigationService)
        {
            AssetDetailsViewModel = assetDetailsViewModel;
        }

        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get
            {
                return _assetDetailsViewModel;
            }
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }

        /// <summary>
        /// Read from LanguageResolver on every get; no change is ever raised for it.
        /// </summary>
        public string CommsLogPageTitle
        {
            get
            {
                return LanguageResolver.CommsLogPageTitle;                
            }
        }

        /// <summary>
        /// Created on first read and reused after that, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }

        /// <summary>
        /// Completes when the navigation service has finished closing this view model.
        /// </summary>
        public override async Task DoBack()
        {
            await NavigationService.Close(this);
        }
    }
}
