/*
 * Runs the sign-in screen for two kinds of user, chosen by the user type string held in user
 * settings. The constructor seeds settings and wires the commands. ViewAppearing and Initialize
 * read the type and the AutoLogin flag, then either open the selection screen, run an auto-login
 * or show the form. LoginAsync validates with LoginValidator and checks connectivity, then hands
 * off to SalesForceLogin or PriratorLogin. Those call the authentication manager and go to the
 * main view on success, or show a localized alert on failure. The selected server arrives as a
 * SettingChangedMessage and is pushed into the data service through SelectedServer; IsLoading and
 * IsNextEnabled bracket each network call.
 */
using AutoMapper;
using TalsaTix.SalesForce.Api.Client.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Common;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Mobile.Api.Client;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Mobile.Api.Shared.Models.SalesForce;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Login screen state for both sign-in types. The stored UserType string decides the flow:
    /// None goes to the selection screen, Salesforce and Prirator each have their own
    /// login and auto-login paths.
    /// </summary>
    public class LoginViewModel : ValidationViewModel
    {
        /// <summary>
        /// Created on first read of PingServerCommand rather than in the constructor.
        /// </summary>
        private IMvxAsyncCommand _pingServerCommand;
        private readonly IUserSettings _userSettings;
        private IDataService _dataService;
        private readonly IAuthenticationManager _auth;
        private readonly LoginValidator _validator;
        private ObservableCollection<KeyValuePair<string, string>> _serverUrlCollection;
        private bool _isWidgetHidden;
        private bool _isWidgetVisible;
        /// <summary>
        /// Passed as the remember-me argument to PriratorUserLogin.
        /// </summary>
        private bool _rememberMe;
        private List<string> _serverNameList;
        private bool _isSelectServerHidden;
        private bool _isSelectServerVisible;
        private bool _isTestVersionLabelHidden;
        private bool _isTestVersionLabelVisible;
        private bool _isForgotPasswordLabelHidden;
        private bool _isForgotPasswordLabelVisible;
        /// <summary>
        /// Set by PriratorLogin when the selected server URL or the user name differs from the
        /// stored ones, passed to PriratorUserLogin, then reset after a completed attempt.
        /// </summary>
        private bool _mustClearData;
        private string _userName;
        private string _password;
        /// <summary>
        /// Null until a server message arrives or ShowServers creates one; the Prirator path of
        /// LoginAsync refuses to log in while it is null.
        /// </summary>
        private Server _selectedServer;
        private string _loginServer;
        private readonly IMvxAsyncCommand _termsCommand;
        private readonly IMvxAsyncCommand _loginCommand;
        private readonly IMvxAsyncCommand _serversCommand;
        private readonly IMvxAsyncCommand _salesForceLoginCommand;
        private readonly IMvxAsyncCommand _priratorLoginCommand;
        private readonly IMvxCommand _toggleUserTypeCommand;
        /// <summary>
        /// The MvvmCross messenger holds subscriptions weakly by default, so this token must stay
        /// referenced for OnServerChanged to keep receiving messages.
        /// </summary>
        private readonly MvxSubscriptionToken _token;
        private bool _isBackgroundImage1;
        private bool _x;

        public LoginViewModel(
            IMvxMessenger messenger,
            IUserSettings userSettings,
            IAuthenticationManager auth,
            IDataService dataService
        ) : base(messenger)
        {
            _dataService = dataService;

            // Outside debug mode the user type is forced to Prirator on every construction, so any
            // Salesforce choice saved earlier is overwritten before ViewAppearing reads it.
            if (!_dataService.IsDebugMode)
            {
                // Not Debug mode => set Prirator as default
                userSettings.UserType = UserType.Prirator.ToString();
            }
                
            // Each login path turns this off while its call runs and back on afterwards.
            IsNextEnabled = true;

            _auth = auth;
            _userSettings = userSettings;

            // A default server URL is stored only when none is saved yet. PriratorLogin compares
            // against this value.
            if (string.IsNullOrEmpty(_userSettings.Server))
            {
                _userSettings.Server = "http://203.0.113.10";
            }

            _termsCommand = new MvxAsyncCommand(ShowTerms);
            _loginCommand = new MvxAsyncCommand(LoginAsync);
            _validator = new LoginValidator();
            _serverNameList = new List<string>();
            _serversCommand = new MvxAsyncCommand(ShowServers);
            // Any SettingChangedMessage published while this instance lives reaches
            // OnServerChanged, which only acts on server updates.
            _token = Messenger.Subscribe<SettingChangedMessage>(OnServerChanged);
            _salesForceLoginCommand = new MvxAsyncCommand(ShowSalesforceLogin);
            _priratorLoginCommand = new MvxAsyncCommand(ShowPriratorLogin);
            _toggleUserTypeCommand = new MvxCommand(DoToggleUserType);
        }

        /// <summary>
        /// Runs on every appearance, so a fresh instance opened by the selection commands re-reads
        /// the user type set just before navigation.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            if (_userSettings.UserType == UserType.None.ToString())
            {
                await GotoLoginSelectionsScreen();
            }
            else
            {
                if (_userSettings.AutoLogin)
                {
                    if (_userSettings.UserType == UserType.SalesForce.ToString())
                    {
                        await SalesForceAutoLogin();
                    }
                    else
                    {
                        // Every stored type other than None and SalesForce takes this Prirator
                        // path, including unrecognised strings.
                        await PriratorAutoLogin();
                    }
                }
                else
                {
                    SetWidgetsVisiblity(true);
                }
            }
        }

        /// <summary>
        /// This initialize method runs for the first time a new view model class is created
        /// </summary>
        public override async Task Initialize()
        {
            // With None the widgets start hidden; without AutoLogin the form is shown and the
            // method returns early, so the tracer string is set only for the None and auto-login
            // cases.
            if (_userSettings.UserType == UserType.None.ToString())
            {
                SetWidgetsVisiblity(false);
            }
            else if (!_userSettings.AutoLogin)
            {
                SetWidgetsVisiblity(true);
                return;
            }

            // Resolved from the container here instead of using the injected _dataService field.
            IDataService dataService = Mvx.Resolve<IDataService>();
            string tracerString = "[TRACER: ";
            dataService.TracerString = tracerString;
        }

        public bool IsSelectServerHidden
        {
            get { return _isSelectServerHidden; }
            set
            {
                _isSelectServerHidden = value;
                RaisePropertyChanged(() => IsSelectServerHidden);
            }
        }

        public bool IsTestVersionLabelHidden
        {
            get { return _isTestVersionLabelHidden; }
            set
            {
                _isTestVersionLabelHidden = value;
                RaisePropertyChanged(() => IsTestVersionLabelHidden);
            }
        }

        public bool IsForgotPasswordLabelHidden
        {
            get { return _isForgotPasswordLabelHidden; }
            set
            {
                _isForgotPasswordLabelHidden = value;
                RaisePropertyChanged(() => IsForgotPasswordLabelHidden);
            }
        }

        public bool IsBackgroundImage1
        {
            get { return _isBackgroundImage1; }
            set
            {
                _isBackgroundImage1 = value;
                RaisePropertyChanged(() => IsBackgroundImage1);
            }
        }

        public bool X
        {
            get => _x;

            set
            {
                _x = value;
                RaisePropertyChanged(() => X);
            }
        }

        public string AppName => LanguageResolver.AppName;
        public string UsernamePlaceholder => LanguageResolver.LoginUserName.ToUpperInvariant();
        public string PasswordPlaceholder => LanguageResolver.LoginPassword.ToUpperInvariant();
        public string ServerPlaceholder => LanguageResolver.LoginSelectServer.ToUpperInvariant();
        public string LoginSelectServerPlaceHolder => LanguageResolver.LoginSelectServerPlaceHolder;
        public string LoginButtonTitle => LanguageResolver.LoginButton.ToUpperInvariant();
        public string LoginTerms => LanguageResolver.TermsAndConditionsTitle.ToUpperInvariant();
        public string LoginForgotPassword => LanguageResolver.ForgotPasswordTitle;
        public string SalesForceSignInText => LanguageResolver.SignInSalesforce;
        public string PriratorSignInText => LanguageResolver.SignInGallaRoManager;

        private string _loginAsUserTitle;
        public string LoginAsUserTitle
        {
            get
            {
                return _loginAsUserTitle;
            }
            set
            {
                _loginAsUserTitle = value;
                RaisePropertyChanged(() => LoginAsUserTitle);
            }
        }

        /// <summary>
        /// IsWidgetHidden and IsWidgetVisible are kept as complements only by SetWidgetsVisiblity;
        /// setting either one directly leaves the other unchanged.
        /// </summary>
        public bool IsWidgetHidden
        {
            get { return _isWidgetHidden; }
            set
            {
                _isWidgetHidden = value;
                RaisePropertyChanged(() => IsWidgetHidden);
            }
        }

        public bool IsWidgetVisible
        {
            get { return _isWidgetVisible; }
            set
            {
                _isWidgetVisible = value;
                RaisePropertyChanged(() => IsWidgetVisible);
            }
        }

        public List<string> ServerNameList
        {
            get { return _serverNameList; }

            set
            {
                _serverNameList = value;
                RaisePropertyChanged(() => ServerNameList);
            }
        }

        public string UserName
        {
            get
            {
                return _userName; 
            }
            set
            {
                // Trim runs on every assignment, so a null value throws here; callers that clear
                // the field pass string.Empty.
                _userName = value.Trim();
                RaisePropertyChanged(() => UserName);
            }
        }

        public bool SalesForceLinkShown
        {
            get
            {
                // Computed on each read: debug mode with hidden widgets gives false, and outside
                // debug mode it is always false.
                return _dataService.IsDebugMode && IsWidgetVisible;
            }
        }

        public bool SalesForceLinkHidden
        {
            get
            {
                // Depends on debug mode alone, whatever the widget visibility.
                return !_dataService.IsDebugMode;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string LoginServer
        {
            get { return _loginServer; }
            set
            {
                _loginServer = value;
                RaisePropertyChanged(LoginServer);
            }
        }

        public Server SelectedServer
        {
            get
            {
                return _selectedServer;
            }
            set
            {
                _selectedServer = value;

                // Every assignment reaches the data service before listeners are notified,
                // including null from OnServerChanged and the empty Server created by ShowServers.
                _dataService.UpdateCurrentEnvironment(value);

                RaisePropertyChanged(() => SelectedServer);
            }
        }

        public string TestVersionMessage
        {
            get
            {
                // Joins the two localized texts with a space; the second is a format string filled
                // with a fixed expiry text.
                return $"{ LanguageResolver.TestVersionMessage} { string.Format(LanguageResolver.TestVersionExpiry, "1st December 2017")}";
            }
        }

        public ICommand TermsCommand
        {
            get
            {
                return _termsCommand;
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                return _loginCommand;
            }
        }

        public ICommand PingServerCommand => _pingServerCommand ?? (_pingServerCommand = new MvxAsyncCommand(DoPingServer));

        public ICommand ServersCommand
        {
            get
            {
                return _serversCommand;
            }
        }

        public ICommand ToggleUserTypeCommand
        {
            get
            {
                return _toggleUserTypeCommand;
            }
        }

        public ICommand SalesForceLoginCommand
        {
            get
            {
                return _salesForceLoginCommand;
            }
        }

        public ICommand PriratorLoginCommand
        {
            get
            {
                return _priratorLoginCommand;
            }
        }

        private async Task GotoLoginSelectionsScreen()
        {
            await NavigationService.Navigate<LoginSelectionViewModel>();
        }

        public async Task DoPingServer()
        {
            // Exceptions from Ping are not caught here and propagate to the command.
            await _auth.Ping();
        }

        private void DoToggleUserType()
        {
            // Any value other than Prirator, including None, toggles to Prirator.
            _userSettings.UserType = _userSettings.UserType == UserType.Prirator.ToString() ? UserType.SalesForce.ToString() : UserType.Prirator.ToString();

            // Clearing also turns AutoLogin off and empties the stored server, and the entry
            // fields are blanked, so nothing from the previous type's session stays on screen.
            ClearUserSettings();

            UserName = string.Empty;
            Password = string.Empty;

            UpdateViewControls();
        }

        private async Task ShowPriratorLogin()
        {
            // The stored type is written before navigating, so the new LoginViewModel's
            // ViewAppearing sees it; outside debug mode that instance's constructor resets it to
            // Prirator.
            _userSettings.UserType = UserType.Prirator.ToString();

            // With AutoLogin cleared, the new instance shows the form instead of auto-logging in.
            // Because Server is emptied, its constructor stores the default URL again.
            ClearUserSettings();

            await NavigationService.Navigate<LoginViewModel>();
            // Closing waits synchronously, and only after navigation to the replacement screen has
            // finished.
            NavigationService.Close(this).GetAwaiter().GetResult();
        }

        private async Task ShowSalesforceLogin()
        {
            // Same sequence as ShowPriratorLogin, but with the SalesForce type.
            _userSettings.UserType = UserType.SalesForce.ToString();

            ClearUserSettings();

            await NavigationService.Navigate<LoginViewModel>();
            NavigationService.Close(this).GetAwaiter().GetResult();
        }

        private async Task ShowTerms()
        {
            await NavigationService.Navigate<TermsViewModel>();
        }

        private async Task ShowServers()
        {
            // Offline, only an alert is shown and no navigation happens.
            if (!CrossConnectivity.Current.IsConnected)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoConnectivityCheckInternet, null, LanguageResolver.NoConnectivity, LanguageResolver.Ok);
            }
            else
            {
                if (SelectedServer == null)
                {
                    // Assigning through the property also calls UpdateCurrentEnvironment with this
                    // empty Server before it is handed to the servers screen.
                    SelectedServer = new Server();
                }

                await NavigationService.Navigate<LoginServersViewModel, Server>(SelectedServer);
            }
        }

        public async Task LoginAsync()
        {
            // Errors from an earlier attempt are cleared so that only this validation run decides
            // IsModelValid and the messages below.
            if (ValidationErrors != null)
            {
                ValidationErrors.Clear();
            }

            // LoginValidator runs against this view model; IsModelValid and ValidationErrors are
            // read afterwards.
            this.ValidateModel(_validator, this);

            if (IsModelValid)
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.NoConnectivityCheckInternet, null, LanguageResolver.NoConnectivity, LanguageResolver.Ok);
                }
                else
                {
                    // Salesforce sign-in does not need a server. Only the Prirator path requires
                    // SelectedServer.
                    if (_userSettings.UserType == UserType.SalesForce.ToString())
                    {
                        IsLoading = true;
                        IsNextEnabled = false;

                        await SalesForceLogin();

                        IsNextEnabled = true;
                        IsLoading = false;

                        return;
                    }

                    if (SelectedServer != null)
                    {
                        IsLoading = true;
                        IsNextEnabled = false;

                        await PriratorLogin();

                        IsNextEnabled = true;
                        IsLoading = false;

                        return;
                    }

                    // Not Salesfoce && No server selected => Notify - truly and just an error!
                    Mvx.Resolve<IUserInteraction>().Alert(
                        LanguageResolver.LoginNoServer,
                        null,
                        LanguageResolver.AuthenticateFailedTitle,
                        LanguageResolver.Ok);
                }
            }
            else
            {
                // Errors are matched by comparing the lower-cased property name with the localized
                // Username and Password labels, and the error code with validator names.
                string loginMessage = string.Empty;
                bool hasErrorOnUsername = false;
                bool hasErrorOnPassword = false;
                bool hasErrorOnEmail = false;

                if (ValidationErrors != null && ValidationErrors.Count > 0)
                {
                    for (int i = 0; i < ValidationErrors.Count; i++)
                    {
                        // Example: a Prirator user with an empty username, an empty password and
                        // no named server gets LoginNoUserNoPasswordNoServer.
                        if (ValidationErrors[i].PropertyName.ToLower() == LanguageResolver.Username.ToLower() && ValidationErrors[i].ErrorCode.ToLower() == "notemptyvalidator")
                        {
                            hasErrorOnUsername = true;
                        }

                        if (ValidationErrors[i].PropertyName.ToLower() == LanguageResolver.Username.ToLower() && ValidationErrors[i].ErrorCode.ToLower() == "emailvalidator")
                        {
                            hasErrorOnEmail = true;
                        }

                        if (ValidationErrors[i].PropertyName.ToLower() == LanguageResolver.Password.ToLower())
                        {
                            hasErrorOnPassword = true;
                        }
                    }

                    // Precedence: an empty username wins over an invalid email, which wins over a
                    // password error. Each message adds a "no server" variant only for Prirator
                    // users with no named server.
                    if (hasErrorOnUsername)
                    {
                        if (hasErrorOnPassword)
                        {
                            loginMessage = _userSettings.UserType == UserType.Prirator.ToString() && (SelectedServer == null || SelectedServer.Name == null) ? LanguageResolver.LoginNoUserNoPasswordNoServer : LanguageResolver.LoginNoUserNoPassword;
                        }
                        else
                        {
                            loginMessage = _userSettings.UserType == UserType.Prirator.ToString() && (SelectedServer == null || SelectedServer.Name == null) ? LanguageResolver.LoginNoUserNoServer : LanguageResolver.LoginNoUsernameError;
                        }
                    }
                    else if (hasErrorOnEmail)
                    {
                        if (hasErrorOnPassword)
                        {
                            loginMessage = _userSettings.UserType == UserType.Prirator.ToString() && (SelectedServer == null || SelectedServer.Name == null) ? LanguageResolver.LoginInvalidEmailPasswordServerError : LanguageResolver.LoginInvalidEmailPasswordError;
                        }
                        else
                        {
                            loginMessage = _userSettings.UserType == UserType.Prirator.ToString() && (SelectedServer == null || SelectedServer.Name == null) ? LanguageResolver.LoginInvalidEmailServerError : LanguageResolver.LoginInvalidEmailError;
                        }
                    }
                    else if (hasErrorOnPassword)
                    {
                        loginMessage = _userSettings.UserType == UserType.Prirator.ToString() && (SelectedServer == null || SelectedServer.Name == null) ? LanguageResolver.LoginNoPasswordNoServer : LanguageResolver.LoginNoPasswordError;
                    }
                }
                else
                {
                    // This branch applies when the model is invalid but no errors are listed; it
                    // shows LoginNoServer for a Prirator user without a named server and
                    // ErrorMessage otherwise.
                    loginMessage = _userSettings.UserType == UserType.Prirator.ToString() && (SelectedServer == null || SelectedServer.Name == null) ? LanguageResolver.LoginNoServer : LanguageResolver.ErrorMessage;
                }

                Mvx.Resolve<IUserInteraction>().Alert(loginMessage, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);
            }
        }

        public async Task SalesForceLogin()
        {
            IsLoading = true;
            IsNextEnabled = false;

            try
            {
                // The third argument is always empty. A false result leaves the screen as it is,
                // with no alert.
                var isOk = await _auth.SalesForceLogin(UserName, Password, string.Empty);

                if (isOk)
                {
                    IsLoading = false;
                    IsNextEnabled = true;

                    await NavigateToMainView();
                }
            }
            catch (Exception)
            {
                IsLoading = false;
                IsNextEnabled = true;
            }
            finally
            {
                IsLoading = false;
                IsNextEnabled = true;
            }
        }

        public async Task PriratorLogin()
        {
            IsNextEnabled = false;
            IsLoading = true;

            try
            {
                // The comparison ignores case, so a selected URL and a stored URL differing only
                // in case count as the same server. A null Url or stored Username throws and falls
                // into the catch below.
                if (SelectedServer.Url.ToLowerInvariant() != _userSettings.Server.ToLowerInvariant() ||
                    UserName.ToLowerInvariant() != _userSettings.Username.ToLowerInvariant())
                {
                    _mustClearData = true;
                }

                // The server Name is sent, not its Url; the fifth argument is always false.
                AuthenticateResultStatus status = await _auth.PriratorUserLogin(UserName, Password, SelectedServer.Name, _rememberMe, false, _mustClearData);

                if (status == AuthenticateResultStatus.Success)
                {
                    await NavigateToMainView();
                }
                else
                {
                    // Any status other than Success is turned into a localized alert.
                    AuthenticateResultMessageHandler(status);
                }

                IsLoading = false;
                _mustClearData = false;
                IsNextEnabled = true;
            }
            catch (Exception e)
            {
                IsLoading = false;
                IsNextEnabled = true;
                // Failures are reported through ErrorHandler rather than as a login alert.
                ErrorHandler.HandleError("Failed to login!", e, GetType().Name, "PriratorLogin");
            }
        }

        private async Task SalesForceAutoLogin()
        {
            IsLoading = true;
            IsNextEnabled = false;
            // The form stays hidden while the stored session is tried and is shown again only on
            // failure.
            SetWidgetsVisiblity(false);

            var isOk = await _auth.TryAutoLogin();
            if (isOk)
            {
                await NavigateToMainView();
            }
            else
            {
                // Logged-in user not found => Sign In again
                SetWidgetsVisiblity(true);

                Mvx.Resolve<IUserInteraction>().Alert(
                                LanguageResolver.LoginError,
                                null,
                                LanguageResolver.AuthenticateFailedTitle,
                                LanguageResolver.Ok);
            }

            IsNextEnabled = true;
            IsLoading = false;
        }

        private async Task PriratorAutoLogin()
        {
            IsNextEnabled = false;
            IsLoading = true;
            SetWidgetsVisiblity(false);

            // Non-success statuses go through AuthenticateResultMessageHandler, so the user sees
            // the specific reason, such as Locked or Disabled.
            AuthenticateResultStatus status = await _auth.TryPriratorAutoLogin();

            if (status == AuthenticateResultStatus.Success)
            {
                await NavigateToMainView();
            }
            else
            {
                // Logged-in user not found => Sign In again
                SetWidgetsVisiblity(true);

                AuthenticateResultMessageHandler(status);
            }

            IsNextEnabled = true;
            IsLoading = false;
        }

        private async Task NavigateToMainView()
        {
            var devicePlatform = Mvx.Resolve<IApplicationConfigurationService>().GetPlatformType();

            // Navigate to main view (contains navigation menu)
            if (devicePlatform == PlatformTypeEnum.Android)
            {
                await NavigationService.Navigate<NavigationViewModel>();
            }

            if (devicePlatform == PlatformTypeEnum.iOS)
            {
                NavigationViewModel.SelectFirstViewStatic(NavigationService);
            }
        }

        /// <summary>
        /// Setting both flags together lets bindings use either the visible or the hidden form.
        /// </summary>
        public void SetWidgetsVisiblity(bool visible)
        {
            IsWidgetVisible = visible;
            IsWidgetHidden = !visible;
        }

        private void OnServerChanged(SettingChangedMessage obj)
        {
            SettingUpdateType setting = obj.SettingUpdateType;

            if (setting == SettingUpdateType.Server)
            {
                // The as-cast yields null when the value is not a Server, and that null is still
                // assigned to SelectedServer.
                Server server = obj.SettingValue as Server;
                SelectedServer = server;
            }
        }

        private void CheckSettingsForServer()
        {
            // A Server is rebuilt only when both the stored URL and the stored name are non-empty;
            // otherwise SelectedServer is left unchanged.
            if (!string.IsNullOrEmpty(_userSettings.Server) && !string.IsNullOrEmpty(_userSettings.ServerName))
            {
                SelectedServer = new Server()
                {
                    Name = _userSettings.ServerName,
                    Url = _userSettings.Server
                };
            }
        }

        public void UpdateViewControls()
        {
            // The type is read from a container-resolved IUserSettings. Exact string equality
            // means only the stored Prirator value selects the first branch.
            if (Mvx.Resolve<IUserSettings>().UserType.Equals(UserType.Prirator.ToString()))
            {
                // Prirator User check box selected
                IsBackgroundImage1 = true;
                IsTestVersionLabelHidden = true;
                IsForgotPasswordLabelHidden = true;
                IsSelectServerHidden = false;
                // The title names the other sign-in type, since ToggleUserTypeCommand switches to
                // it; the Forgot Password label is hidden in both branches.
                LoginAsUserTitle = LanguageResolver.SignInSalesforce;
            }
            else
            {
                // Salesforce configuration
                IsBackgroundImage1 = false;
                IsTestVersionLabelHidden = false;
                IsForgotPasswordLabelHidden = true;
                IsSelectServerHidden = true;
                LoginAsUserTitle = LanguageResolver.SignInGallaRoManager;
            }
        }

        private void AuthenticateResultMessageHandler(AuthenticateResultStatus statusResult)
        {
            // InvalidCredentials is the fallback for statuses not listed below.
            string message = LanguageResolver.InvalidCredentials;

            switch (statusResult)
            {
                case AuthenticateResultStatus.TemporyPasswordExpired:
                    message = LanguageResolver.TemporaryPasswordExpired;
                    break;
                case AuthenticateResultStatus.InvalidCredentials:
                    message = LanguageResolver.InvalidCredentials;
                    break;
                case AuthenticateResultStatus.Locked:
                    message = LanguageResolver.Locked;
                    break;
                case AuthenticateResultStatus.Disabled:
                    message = LanguageResolver.Disabled;
                    break;
                case AuthenticateResultStatus.Unauthorised:
                    message = LanguageResolver.AccountUnauthorised;
                    break;
                case AuthenticateResultStatus.Unverified:
                    message = LanguageResolver.Unverified;
                    break;
                case AuthenticateResultStatus.Inactive:
                    message = LanguageResolver.Inactive;
                    break;
                // Matches the enum's zero value. C# rejects duplicate case values, so this value
                // is distinct from the seven labels above. It shows LoginError and returns before
                // the common alert.
                case default(AuthenticateResultStatus):
                    message = LanguageResolver.LoginError;
                    Mvx.Resolve<IUserInteraction>().Alert(message, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);
                    return;
            }

            // Example: Locked shows the Locked text; an unlisted non-zero status shows
            // InvalidCredentials.
            Mvx.Resolve<IUserInteraction>().Alert(message, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);
        }

        private void ClearUserSettings()
        {
            _userSettings.Username = string.Empty;
            _userSettings.Password = string.Empty;
            _userSettings.Server = string.Empty;
            _userSettings.ServerName = string.Empty;
            // AutoLogin is turned off so that the next appearance shows the form instead of
            // retrying a login with blank credentials.
            _userSettings.AutoLogin = false;
        }
    }
}
