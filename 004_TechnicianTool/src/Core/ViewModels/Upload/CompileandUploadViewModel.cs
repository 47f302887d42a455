/*
 * Shows an asset's configuration status and drives compiling or uploading its configuration.
 * Prepare stores the status parameter and starts DoRefresh on a background task. DoRefresh reads
 * the status summary and then asks the data service which actions that status allows; the first
 * action decides the button label and whether the button is enabled. The button runs
 * CompileConfig, which either opens a popup or requests a compile, and then refreshes again so the
 * labels follow the new status. IsLoading is raised around the service calls for the view.
 */
using AutoMapper;
using MobileUnitConfig;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.Helpers;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Common.Models.Config;

namespace TechnicianTool.Core.ViewModels.Upload
{
    public class CompileandUploadViewModel : MessengerBaseViewModel, IMvxViewModel<ConfigurationStatusViewModel>
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IUserInteraction _userInteraction;
        private ConfigurationStatusViewModel configurationStatusViewModel;
        private IAssetDetailsViewModel _assetDetailsViewModel;

        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get => _assetDetailsViewModel;
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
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

        public bool _isLoading = false;
        /// <summary>
        /// Set to true after the popup navigation in CompileConfig returns; nothing in this class
        /// resets it.
        /// </summary>
        public bool PopUp { get; set; }

        /// <summary>
        /// Backed by the public field above. The setter also raises IsNotLoading, so views bound to
        /// either property stay in step.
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

        private bool _canCompileConfigCommand = false;

        public bool CanCompileConfigCommand
        {
            get => _canCompileConfigCommand;
            set
            {
                _canCompileConfigCommand = value;
                RaisePropertyChanged(() => CanCompileConfigCommand);
            }
        }

        public string HeadingLabel
        {
            get
            {
                return LanguageResolver.ConfigurationStatus;
            }
        }

        public string ConfigurationStatusLabel {
            get {
                return LanguageResolver.ConfigurationStatus;
            }
        }

        public string ConfigurationStatusTimeLabel
        {
            get
            {
                return LanguageResolver.ConfigurationDate;
            }
        }

        public string DescriptionRegistration {
            get
            {
                return AssetDetailsViewModel.TruncatedDescription + " (" + AssetDetailsViewModel.Registration + ")";
            }
        }

        private string _buttonLabel;

        public string ButtonLabel
        {
            get => _buttonLabel;
            set
            {
                _buttonLabel = value;
                RaisePropertyChanged(() => ButtonLabel);
            }
        }

        private string _configurationStatusTime;

        public string ConfigurationStatusTime
        {
            get => _configurationStatusTime;
            set
            {
                _configurationStatusTime = value;
                RaisePropertyChanged(() => ConfigurationStatusTime);
            }
        }

        public bool _isFromDiagnostics = false;

        public bool IsFromDiagnostics
        {
            get => _isFromDiagnostics;
            set
            {
                _isFromDiagnostics = value;
                RaisePropertyChanged(() => IsFromDiagnostics);
            }
        }

        private List<string> _actionsForConfigurationStatus;

        public List<string> ActionsForConfigurationStatus
        {
            get => _actionsForConfigurationStatus;
            set
            {
                _actionsForConfigurationStatus = value;
                RaisePropertyChanged(() => ActionsForConfigurationStatus);
            }
        }

        private string configurationStatus;

        public string ConfigurationStatus
        {
            get => configurationStatus;
            set
            {
                configurationStatus = value;
                RaisePropertyChanged(() => ConfigurationStatus);
            }
        }

        private IMvxAsyncCommand _backCommand;
        /// <summary>
        /// Each command is built lazily on first read and then reused.
        /// </summary>
        public ICommand BackCommand => _backCommand ?? (_backCommand = new MvxAsyncCommand(DoBack));

        private IMvxAsyncCommand _refreshCommandCompile;
        public ICommand RefreshCommandCompile => _refreshCommandCompile ?? (_refreshCommandCompile = new MvxAsyncCommand(DoRefresh));

        private IMvxAsyncCommand _compileConfigCommand;
        public ICommand CompileConfigCommand => _compileConfigCommand ?? (_compileConfigCommand = new MvxAsyncCommand(CompileConfig));

        public CompileandUploadViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMvxMessenger messenger, IAssetDetailsViewModel assetDetailsViewModel, IDataService dataService, IUserInteraction userInteraction)
           : base(logProvider, navigationService)
        {
            _userInteraction = userInteraction;
            AssetDetailsViewModel = assetDetailsViewModel;
            this.navigationService = navigationService;
            _dataService = dataService;
        }

        public override async Task DoBack()
        {
            await navigationService.Close(this);
        }


        /// <summary>
        /// Has no try/finally. If either service call throws, IsLoading stays true and the
        /// exception reaches the caller. Prepare's catch clears the flag for the first refresh.
        /// </summary>
        public async Task DoRefresh()
        {
            IsLoading = true;
            var result = await _dataService.GetConfigurationGroupSummary();
            ConfigurationStatus = result.ConfigurationStatus;
            ConfigurationStatusTime = result.DateUpdated;
            await GetActionsForConfigStatusForButtonUpdates(result.ConfigurationStatus);
            IsLoading = false;
        }

        public async Task CompileConfig()
        {
            // Expects ConfigurationStatus to already hold a value from DoRefresh. Any status other
            // than ReadyForUpload or UploadFailed opens the popup, passing the parameter received
            // in Prepare and waiting for it. Those two statuses go straight to the compile request
            // instead.
            if (!ConfigurationStatus.Equals("ReadyForUpload") && !ConfigurationStatus.Equals("UploadFailed"))
            {
                await navigationService.Navigate<CompileandUploadPopupViewModel, ConfigurationStatusViewModel>(this.configurationStatusViewModel).ConfigureAwait(true);
                PopUp = true;
                
            }
            else
            {
                IsLoading = true;
                await _dataService.RequestMobileUnitConfigurationCompile(true);
                IsLoading = false;
            }
            // Runs after both branches so the status, time, actions and button label reflect the
            // outcome.
            await DoRefresh();
        }

        public void Prepare(ConfigurationStatusViewModel parameter)
        {
            this.configurationStatusViewModel = parameter;
            IsFromDiagnostics = parameter.IsFromDiagnostics;
            // Fire-and-forget: Prepare returns before the refresh finishes, and property changes
            // are raised from a thread-pool thread. On failure, IsLoading is cleared and the
            // exception message is shown in place of the status text.
            Task.Run(async () =>
            {
                try
                {
                    await DoRefresh();
                }
                catch (Exception ex)
                {
                    IsLoading = false;
                    ConfigurationStatus = ex.Message;
                }
            });
        }

        private async Task GetActionsForConfigStatusForButtonUpdates(string configurationStatus)
        {
            ActionsForConfigurationStatus = await _dataService.GetActionsForConfigurationStatus(configurationStatus);
            // An empty action list disables the button and leaves ButtonLabel as it was. Otherwise
            // only the first action matters. If it equals the localized Compile text, the button
            // reads Compile; any other first action gives the UploadConfig label. In both of these
            // cases the button is enabled.
            if (ActionsForConfigurationStatus.Count == 0)
            {
                CanCompileConfigCommand = false;

            }
            else
            {
                if (ActionsForConfigurationStatus.FirstOrDefault().Equals(LanguageResolver.Compile))
                {
                    ButtonLabel = LanguageResolver.Compile;
                }
                else
                {
                    ButtonLabel = LanguageResolver.UploadConfig;
                }
                CanCompileConfigCommand = true;
            }
        }
    }
}
