/*
 * Handles sign-in against two back ends, a SalesForce login and a Prirator login. On success, each
 * login stores the credentials and the auto-login flag in user settings so the auto-login methods
 * can replay them later. The SalesForce path checks connectivity, loads the server list, confirms
 * the app version is still active, refreshes system user settings and only then calls the API.
 * Failures become a false or default result, and the user sees a toast or alert. ServerList is
 * shared state that InitializeServers fills and resets to null when the fetch fails. Logout turns
 * off auto-login and starts the server logout without waiting for it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TechnicianTool.Common;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TechnicianTool.Mobile.Api.Client;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Exceptions;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Core.Services.Contracts;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using MvvmCross.Platform;

namespace TechnicianTool.Core
{
    public class AuthenticationManager : IAuthenticationManager
    {
        private readonly ITechnicianToolMobileApiClient _apiService;
        private IDataService _dataService;
        /// <summary>
        /// Holds the most recent Prirator login result, so its status can still be returned after
        /// an exception.
        /// </summary>
        private AuthenticationResultModel _authenticateResult;
        private IUserSettings _userSettings;
        // The server list address: the setting TECHNICIANTOOL_SERVER_LIST (environment), else the published list.
        private static string server => System.Environment.GetEnvironmentVariable("TECHNICIANTOOL_SERVER_LIST") ?? "https://api.fleet-servers.example/Environments/serverslist.json";

        public AuthenticationManager(ITechnicianToolMobileApiClient apiService)
        {
            _apiService = apiService;
            _dataService = Mvx.Resolve<IDataService>();
            _userSettings = Mvx.Resolve<IUserSettings>();
        }

        public async Task Ping()
        {

        }

        public void Logout()
        {
            try
            {
                //Logout server session
                _userSettings.AutoLogin = false;
                // The task is not awaited, so Logout returns before the server call finishes, and
                // errors from that call never reach the catch below.
                Task.Run(async () =>
                {
                    await _apiService.Logout(null);
                });

            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                Mvx.Resolve<IUserInteraction>()
                    .ToastErrorAlert($"LogOut Call Failed, {ex.Message}", ToastGravity.Top, 2000);
            }
        }

        public async Task<bool> SalesForceLogin(string username, string password, string serverAddress)
        {
            var isCentral = false;
            var isSoap = true;
            if (!CrossConnectivity.Current.IsConnected)
            {
                Mvx.Resolve<IUserInteraction>()
                    .ToastErrorAlert(LanguageResolver.NoConnectivity, ToastGravity.Top, 2000);
                return false;
            }
            // The returned flag is ignored; if the fetch failed, ServerList is null and
            // IsAppActive tries once more before its version check.
            await InitializeServers();
            if (!await IsAppActive())
            {
                Mvx.Resolve<IUserInteraction>()
                    .ToastErrorAlert(LanguageResolver.Expired, ToastGravity.Top, 5000);
                return false;
            }
            try
            {
                // System user settings are refreshed before the credentials are sent, on every
                // attempt, whether or not it succeeds.
                await _dataService.UpdateSystemUserSettings();
                var authentication = await _apiService.SalesForceLogin(username, password, isCentral, isSoap);

                if (authentication.IsAuthenticated())
                {
                    // Users are compared case-insensitively, so "Tech1" after "tech1" keeps the
                    // saved units, while a different user has measurement and consumption types
                    // reset to Unknown.
                    if (_userSettings.OldUsername.ToLowerInvariant() != username.ToLowerInvariant())
                    {
                        _userSettings.MeasurementType = MeasurementType.Unknown.ToString();
                        _userSettings.ConsumptionType = ConsumptionType.Unknown.ToString();
                    }
                    // OldUsername is kept alongside Username so the next login can tell whether
                    // the user changed.
                    _userSettings.Username = _userSettings.OldUsername = username;
                    _userSettings.Password = password;
                    _userSettings.AutoLogin = true;

                    return true;
                }

                return false;
            }
            catch (UserTypeNotAllowedException)
            {
                Mvx.Resolve<IUserInteraction>()
                    .ToastErrorAlert(LanguageResolver.UserTypeNotAllowed, ToastGravity.Top, 2000);
                return false;
            }
            catch (Exception exception)
            {
                // An expired password is recognised only by the exception message containing the
                // localized PasswordExpired text; any other failure is reported as invalid
                // credentials.
                if (exception.Message.Contains(LanguageResolver.PasswordExpired))
                {
                    Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.LoginErrorPasswordExpired, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);
                }
                else
                    Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.InvalidCredentials, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);

                return false;
            }
        }

        public async Task<bool> TryAutoLogin()
        {
            // Without both a stored username and a stored password there is nothing to replay, so
            // no network call is made.
            if (string.IsNullOrEmpty(_userSettings.Username) || string.IsNullOrEmpty(_userSettings.Password))
                return false;
            try
            {
                // Reuses the full SalesForce flow, including its connectivity, server and version
                // checks, with an empty server address.
                return await SalesForceLogin(_userSettings.Username, _userSettings.Password, string.Empty);
            }
            catch (Exception)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.LoginError, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);
                return false;
            }
        }

        public async Task<bool> IsAppActive()
        {
            try
            {
                // Loads the server list first when no earlier fetch succeeded.
                if (ServerList == null)
                {
                    await InitializeServers();
                }
                // Used as a pass/fail check: returning normally means active, and any exception,
                // from here or from InitializeServers, means inactive.
                await _apiService.IsAppVersionActive(new DateTime(2017, 12, 01));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public ServerList ServerList { get; set; }

        public async Task<bool> InitializeServers()
        {
            // When offline this returns false without a toast and leaves ServerList untouched.
            if (!Mvx.Resolve<IDataService>().Connected)
            {
                return false;
            }
            try
            {
                var disposeHandler = false;
                // The client comes from the shared provider and is passed in with disposeHandler
                // set to false.
                var httpClient = Mvx.Resolve<IHttpClientProvider>().GetHttpClient();
                ServerList = await _apiService.GetServers(server, httpClient, disposeHandler);
                return true;
            }
            catch (Exception)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert("Obtain server failed", ToastGravity.Top, 2000);
                // Cleared so callers such as IsAppActive see that no valid list is loaded.
                ServerList = null;
                return false;
            }
        }

        public async Task<AuthenticateResultStatus> PriratorUserLogin(string username, string password, string serverName,
           bool rememberMe = false, bool auto = false, bool mustClearData = false)
        {
            try
            {
                // Cleared before the call, so if PriratorLogin throws, the final return yields the
                // default status instead of an earlier attempt's.
                _authenticateResult = null;
                _authenticateResult = await _apiService.PriratorLogin(username, password, serverName, true, false);
                
                if (_authenticateResult.Status == AuthenticateResultStatus.Success)
                {
                    _userSettings.Username = _userSettings.OldUsername = username;
                    _userSettings.Password = password;
                    _userSettings.ServerName = serverName;
                    _userSettings.AutoLogin = true;
                    // Unlike the SalesForce path, system user settings are refreshed here only
                    // after a successful login.
                    await _dataService.UpdateSystemUserSettings();
                }

                return _authenticateResult.Status;
            }
            catch (Exception)
            {
                Mvx.Resolve<IUserInteraction>().Alert(LanguageResolver.InvalidCredentials, null, LanguageResolver.AuthenticateFailedTitle, LanguageResolver.Ok);
            }

            // Reached only after an exception.
            return _authenticateResult?.Status ?? default(AuthenticateResultStatus);
        }

        public async Task<AuthenticateResultStatus> TryPriratorAutoLogin()
        {
            var result = default(AuthenticateResultStatus);
            // Without the auto-login flag, nothing is attempted and the default status is
            // returned.
            if (_userSettings.AutoLogin)
            {
                await InitializeServers();
                try
                {
                    result = await PriratorUserLogin(_userSettings.Username, _userSettings.Password, _userSettings.ServerName, 
                        _userSettings.RememberMe, _userSettings.AutoLogin);
                    // The current environment is set to the stored server name whatever status the
                    // login returned, not only on success.
                    _dataService.UpdateCurrentEnvironment(new Server { Name = _userSettings.ServerName });
                    return result;
                }
                catch
                {
                    return result;
                }
            }

            return result;
        }
    }
}
