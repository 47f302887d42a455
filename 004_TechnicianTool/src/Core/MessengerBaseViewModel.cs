using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform.UI;
using MvvmCross.Platform.Logging;
using TechnicianTool.Common;
using TechnicianTool.Core.Helpers;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Base view model that holds the messenger and navigation service, shared loading, refresh and
    /// Next-button state, and that shows a toast whenever connectivity changes.
    /// </summary>
    public class MessengerBaseViewModel : MvxViewModel 
    {
        protected IMvxMessenger Messenger;
        private bool _isLoading;
        private string _modelName;
        private bool _isRefreshing;
        protected readonly IMvxNavigationService _navigationService;
        public string BusyMessage { get; set; }
        private bool _isNextEnabled;
        private bool _hasFetched;
        private bool _preventNavigation;
        private IMvxAsyncCommand _refreshCommand;
        private bool _isWidgetHidden;
        private bool _isWidgetVisible;
        private MvxColor _nextColor = Colors.TalsaTixGreenDisabled;
        private static int _connectivitySubscribed;

        public MessengerBaseViewModel(IMvxMessenger messenger)
        {
            Messenger = messenger;
            _navigationService = Mvx.Resolve<IMvxNavigationService>();
            // Only the first instance subscribes, so there is one handler and one toast per
            // connectivity change for the life of the app.
            if (Interlocked.Exchange(ref _connectivitySubscribed, 1) == 0)
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
				if (args.IsConnected)
                {
                    string viaText = LanguageResolver.ViaWiFi;
					// Only the first reported connection type decides the wording; an empty list
					// gives the enum default, which falls to the data wording.
					ConnectionType connectionType = CrossConnectivity.Current.ConnectionTypes.FirstOrDefault();
					switch (connectionType)
					{
						case ConnectionType.WiFi:
                            viaText = LanguageResolver.ViaWiFi;
							break;
						case ConnectionType.Cellular:
						case ConnectionType.Wimax:
						// Cellular, Wimax and any unknown type are all shown as data rather than
						// WiFi.
						default:
                            viaText = LanguageResolver.ViaData;
							break;

					}                    
                    // The message is the connected text, a space, then the via text, for example
                    // "Connected via WiFi".
                    string toastMessage = string.Format("{0} {1}", LanguageResolver.InternetConnected , viaText);
                    Mvx.Resolve<IUserInteraction>().ToastAlert(toastMessage, ToastGravity.Bottom,2000);

                }
				else
                {
                    Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.NoConnectivity, ToastGravity.Bottom,2000);
                }      


            };
        }      

        /// <summary>
        /// The MvvmCross 6 form the asset menu screens call: the log provider is only handed on, the
        /// navigation service given is the one kept.
        /// </summary>
        public MessengerBaseViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : this(Mvx.Resolve<IMvxMessenger>())
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Set once SessionExpiryHandler has found the signed-in session gone, so a screen that
        /// appears again does not tell the user a second time.
        /// </summary>
        public bool HasExpired { get; private set; }

        /// <summary>
        /// Run as a screen appears: when the API client no longer holds a signed-in user (signed
        /// out or logged out under this screen), the user is told the server session has expired
        /// and is taken back to the login.
        /// </summary>
        protected void SessionExpiryHandler()
        {
            if (ApiDataService.Instance().UserProfile != null)
            {
                return;
            }
            HasExpired = true;
            Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.SessionUnauthorised, () => NavigationViewModel.Logout(NavigationService), null, LanguageResolver.Ok);
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
                // IsNotLoading is computed from IsLoading, so both must be raised here or bindings
                // to IsNotLoading go stale.
                RaisePropertyChanged(() => IsNotLoading);
            }
        }

        public string ModelName
        {
            get { return _modelName; }
            set
            {
                _modelName = value;
                RaisePropertyChanged(() => ModelName);
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool IsNextEnabled
        {
            get { return _isNextEnabled; }
            set
            {
                _isNextEnabled = value;
                // NextColor follows IsNextEnabled, so set IsNextEnabled rather than NextColor to
                // keep the button colour and state in step.
                NextColor = value ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;      
                RaisePropertyChanged(() => IsNextEnabled);
            }
        }

        public MvxColor NextColor
        {
            get { return _nextColor; }
            set
            {
                _nextColor = value;
                RaisePropertyChanged(() => NextColor);
            }
        }

        public bool IsNotLoading
        {
            get { return !IsLoading; }
        }

        public bool HasFetched
        {
            get { return _hasFetched; }
            set
            {
                _hasFetched = value;
                RaisePropertyChanged(() => HasFetched);
            }
        }

        /// <summary>
        /// No change notification is raised, so bindings will not see updates to this flag.
        /// </summary>
        public bool PreventNavigation
        {
            get { return _preventNavigation; }
            set { _preventNavigation = value; }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand = _refreshCommand ?? new MvxAsyncCommand(RefreshData); }
        }

        /// <summary>
        /// With toDiagnostics true the app returns to the diagnostics screen; otherwise only this
        /// view model is closed.
        /// </summary>
        public virtual async Task DoBack(bool toDiagnostics = false)
        {
            if (toDiagnostics)
            {
                await NavigationHelper.Navigate<DiagnosticsViewModel> (Common.Enums.NavigationMode.BackToViewModel);
            }
            else
            {
                await NavigationService.Close(this);
            }
          
        }

        /// <summary>
        /// Closes this view model; the form the asset menu screens override.
        /// </summary>
        public virtual Task DoBack()
        {
            return DoBack(false);
        }

		/// <summary>
		/// Default refresh only toggles IsLoading; subclasses override it with the real reload.
		/// </summary>
		public virtual async Task RefreshData()
		{
			IsLoading = true;
			IsLoading = false;
		}

        public IMvxNavigationService NavigationService
        {
            get { return _navigationService; }
        }
    }
}
