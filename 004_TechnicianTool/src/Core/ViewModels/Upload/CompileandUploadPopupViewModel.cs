/*
 * Backs a popup that asks whether to compile the mobile unit configuration now or to compile and
 * upload at once. Each command runs DoCompileOrCompileAndUpload with its own flag and then closes
 * the popup, so the close happens only after the service calls finish. Prepare receives a
 * ConfigurationStatusViewModel from navigation and copies its IsFromDiagnostics flag. IsLoading is
 * raised together with IsNotLoading while the requests run.
 */
using Akavache;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.ViewModels.Interfaces;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Core.ViewModels.Upload
{
    public class CompileandUploadPopupViewModel : MessengerBaseViewModel, IMvxViewModel<ConfigurationStatusViewModel>
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;      
        public bool _isLoading;
        public bool _isFromDiagnostics = false;

        private IMvxAsyncCommand _compileCommand;
        private IMvxAsyncCommand _compileandUploadCommand;
        /// <summary>
        /// This class declares its own IsLoading; the setter also raises IsNotLoading, so bindings
        /// to the inverse value refresh together.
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
        public bool IsFromDiagnostics
        {
            get => _isFromDiagnostics;
            set
            {
                _isFromDiagnostics = value;
                RaisePropertyChanged(() => IsFromDiagnostics);
            }
        }

        public string HeadingLabel { get { return LanguageResolver.CompileConfig; } }

        /// <summary>
        /// The label for the command that compiles without upload shows NotNow, and the label for
        /// compile and upload shows Immediately, both upper-cased.
        /// </summary>
        public string Compile { get { return LanguageResolver.NotNow.ToUpperInvariant(); } }

        public string CompileandUpload { get { return LanguageResolver.Immediately.ToUpperInvariant(); } }

        public string PopupMessage { get { return LanguageResolver.ConfigurationGroupCompileandUploadPrompt; } }


        public CompileandUploadPopupViewModel(IMvxLogProvider logProvider
            , IMvxNavigationService navigationService
            , IMvxMessenger messenger
            , IDataService dataService) : base(logProvider, navigationService)
        {
            _dataService = dataService;
            this.navigationService = navigationService;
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

        public ICommand CompileCommand => _compileCommand = _compileCommand ?? new MvxAsyncCommand(DoCompile);
        public ICommand CompileandUploadCommand => _compileandUploadCommand = _compileandUploadCommand ?? new MvxAsyncCommand(DoCompileandUpload);
        private async Task DoCompile()
        {
            await DoCompileOrCompileAndUpload(false);
            await navigationService.Close(this);
        }
        private async Task DoCompileandUpload()
        {
            await DoCompileOrCompileAndUpload(true);
            await navigationService.Close(this);
        }

        private async Task DoCompileOrCompileAndUpload(bool autoUpload)
        {
            IsLoading = true;

            // With autoUpload, the compile request is sent with true and no status check.
            if (autoUpload)
            {
                await _dataService.RequestMobileUnitConfigurationCompile(true);
            }
            else
            {
                // For a compile without upload, the current configuration status is read first.
                var configGroupSummary = await _dataService.GetConfigurationGroupSummary();

                // if readyForUpload or uploadFailed don't call the service to Compile as it will throw an Exception
                if (!configGroupSummary.ConfigurationStatus.Equals(nameof(ConfigurationStatus.ReadyForUpload)) &&
                    !configGroupSummary.ConfigurationStatus.Equals(nameof(ConfigurationStatus.UploadFailed)))
                {
                    // The status is compared as a string to the enum member names: a status of
                    // "ReadyForUpload" or "UploadFailed" skips this call, and any other status
                    // sends the request with false.
                    await _dataService.RequestMobileUnitConfigurationCompile(false);
                }


            }
            IsLoading = false;
        }

        /// <summary>
        /// MvvmCross calls this with the navigation parameter during navigation, before the view
        /// model is initialized, so IsFromDiagnostics is set before the view reads it.
        /// </summary>
        public void Prepare(ConfigurationStatusViewModel parameter)
        {
            IsFromDiagnostics = parameter.IsFromDiagnostics;
        }
    }
}
