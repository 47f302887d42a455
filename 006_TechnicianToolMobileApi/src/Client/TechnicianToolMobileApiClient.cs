/*
 * Gives a mobile app one object for two back ends: per-environment fleet repos and one CRM repo.
 * GetServers must run first; it reads the server list, filters it, builds a fleet repo for each
 * environment key, and points the CRM repo and the central-login URL at the DefaultEnvironment
 * entry. Most fleet calls check their arguments and, for a CRM-signed-in user, block on a hash
 * sign-in to that environment before forwarding to its repo. CRM calls forward directly to
 * _salesForceRepo. UserProfile, set by a login, is read by the sign-in check and by Logout. The
 * static system settings are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TechnicianTool.Mobile.Api.Client.Repos;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Core;
using TechnicianTool.Mobile.Api.Shared.Exceptions;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Common.Extensions;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Mobile.Api.Shared.Models.HelloWorld;
using TechnicianTool.Mobile.Api.Shared.Models.SalesForce;
using TechnicianTool.Mobile.Api.Shared.Routes;
using TechnitionTool.Mobile.Api.Shared.Models.Common;
using Core = TalsaTix.SalesForce.Api.Client.Core;

namespace TechnicianTool.Mobile.Api.Client
{
    /// <summary>
    /// Holds per-instance connection and sign-in state, so one instance serves one signed-in user
    /// at a time; GetServers and a login replace that state rather than adding to it.
    /// </summary>
    public class TechnicianToolMobileApiClient : HttpApiClientBase, ITechnicianToolMobileApiClient
    {
        /// <summary>
        /// Both sizes equal the literal 500 defaults of GetAssetSummary and UpdateAssetImage, but
        /// those parameters do not read these constants, so changing them here leaves those
        /// defaults as they are.
        /// </summary>
        public const int DefaultImageHeight = 500;
        public const int DefaultImageWidth = 500;

        /// <summary>
        /// Null until GetServers runs; the CRM pass-through methods and SignOut dereference it
        /// directly.
        /// </summary>
        private ISalesForceRepo _salesForceRepo;
        /// <summary>
        /// Created lazily by GetSalesForceCentralClient from _centralSalesForceUrl as it is at that
        /// moment; once created, a later GetServers call does not replace it.
        /// </summary>
        private ITechnicianToolMobileRepo _salesForceCentralAuth;
        /// <summary>
        /// Keyed by the environment names from the server scope; a name that is not a key makes the
        /// indexer throw KeyNotFoundException, and a null name makes it throw
        /// ArgumentNullException.
        /// </summary>
        private Dictionary<string, ITechnicianToolMobileRepo> _techToolMobileRepos;
        /// <summary>
        /// Static, so a value set through any instance is seen by every instance in the process.
        /// </summary>
        private static SystemUserSettingsModel _systemUserSettings;


        /// <summary>
        /// Both URLs come from the DefaultEnvironment entry at the time GetServers ran;
        /// SalesForceLogin refuses to run while the first is blank.
        /// </summary>
        private string _salesForceServerUrl;
        private string _centralSalesForceUrl;

        /// <summary>
        /// Assigned by SalesForceLogin after the technician check passes, whether or not the result
        /// reports authenticated.
        /// </summary>
        private string _salesForceAuthToken;

        /// <summary>
        /// These messages are thrown as plain Exception by the argument checks;
        /// MissingOrganisationId is also used when UpdateMobileUnitConfiguration gets a zero
        /// groupId.
        /// </summary>
        private const string MissingEnvironment = "Output: Environment not specified. Please check that the work order is associated with a valid Zentrix Environment";
        private const string MissingAssetId = "Output: Asset not specified.Please check that the work order is associated with a valid asset";
        private const string MissingOrganisationId = "Output: Org not specified. Please check that the work order is associated with a valid organization";
        private const string MissingDriverId = "Output: Driver not specified. Please check that the work order is associated with a valid driver";
        private const string EnvironmentNotSpecified = "Please specify the environment";

        /// <summary>
        /// Null until PriratorLogin succeeds or SalesForceLogin authenticates; the sign-in check
        /// and Logout read LoggedInUser from it, so they need one of those logins first.
        /// </summary>
        public UserProfileModel UserProfile { get; private set; }

        /// <summary>
        /// Used when PriratorAuthenticateByHash gets no hash; it must parse as a 32-bit integer.
        /// </summary>
        private string ServiceHash { get; set; }

        private ITechnicianToolMobileRepo GetSalesForceCentralClient()
        {
            // The ?? assignment builds the repo on first use and returns the same instance
            // afterwards.
            return _salesForceCentralAuth ?? (_salesForceCentralAuth = new TechnicianToolMobileRepo(new ServerDetail(_centralSalesForceUrl)));
        }

        /// <summary>
        /// Must match a key in the server scope when GetServers runs, or the lookups there throw;
        /// Logout and LoadUserProfile also fall back to it.
        /// </summary>
        public string DefaultEnvironment { get; set; } = "INT";

        /// <summary>
        /// Only stores the hash; no repo exists until GetServers is called.
        /// </summary>
        public TechnicianToolMobileApiClient(string serviceHash)
        {
            ServiceHash = serviceHash;
        }

        #region HellowWorld call

        /// <summary>
        /// Fetches the list with a GET on the list URL itself, keeps entries that have a fleet URI,
        /// and, outside debug mode, drops entries whose Meta contains "#dev". The given HttpClient
        /// goes only to the CRM repo; the fleet repos are built without it. The filtered response
        /// object is returned after the client state is rebuilt.
        /// </summary>
        public async Task<ServerList> GetServers(string serverListUrl, HttpClient httpClient, bool isDebugMode = false)
        {
            var server = new ServerDetail(serverListUrl);
            var response = await SubmitRequestAsync<ServerList>(server, new RouteDefinition("GET", ""), null, null, true);

            // Entries without a fleet URI are removed so every key later added to
            // _techToolMobileRepos has a usable endpoint.
            response.Servers.RemoveAll(x => string.IsNullOrEmpty(x.Uri.TechnicianToolMobile));

            if (!isDebugMode)
            {
                // The match is case-insensitive and on a substring, so a Meta of "Build #DEV2" is
                // removed while a null or empty Meta is kept.
                response.Servers.RemoveAll(x => !string.IsNullOrEmpty(x.Meta) && x.Meta.ToLower().Contains("#dev"));
            }

            // The scope is keyed by environment name; the three lookups below throw if
            // DefaultEnvironment is not among the remaining entries.
            var servers = response.ToServerScope();

            _salesForceServerUrl = servers[DefaultEnvironment].SalesForce.Url;
            _centralSalesForceUrl = servers[DefaultEnvironment].TechnicianToolMobile.Url;

            _salesForceRepo = new SalesForceRepo(servers[DefaultEnvironment].SalesForce, httpClient);

            // A new dictionary on each call drops the earlier repos together with any sign-in
            // state they held.
            _techToolMobileRepos = new Dictionary<string, ITechnicianToolMobileRepo>();
            foreach (var key in servers.Keys)
            {
                _techToolMobileRepos.Add(key, new TechnicianToolMobileRepo(servers[key].TechnicianToolMobile));
            }

            return response;
        }

        #endregion

        #region Ping WS calls

        /// <summary>
        /// Unlike most fleet calls, Ping, Pong and Ip make no sign-in check, so they work before
        /// any login once GetServers has run.
        /// </summary>
        public async Task<Alive> Ping(string environment, DateTimeOffset clientTimestamp)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(EnvironmentNotSpecified);
            }

            return await _techToolMobileRepos[environment].Ping(clientTimestamp);
        }

        public async Task<Alive> Pong(string environment, string arg1)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(EnvironmentNotSpecified);
            }

            return await _techToolMobileRepos[environment].Pong(arg1);
        }

        public async Task<Alive> Ip(string environment)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(EnvironmentNotSpecified);
            }

            return await _techToolMobileRepos[environment].Ip();
        }
        #endregion

        /// <summary>
        /// Falls back to SystemUserSettingsModel.GetDefault until UpdateSystemUserSettings has
        /// stored a value.
        /// </summary>
        internal static SystemUserSettingsModel SystemUserSetting => _systemUserSettings == null ? SystemUserSettingsModel.GetDefault() : _systemUserSettings;

        /// <summary>
        /// Replaces each Unknown field with a default (dash separator, day-month-year date, 24-hour
        /// time), mutating the caller's object, then stores that same reference statically. It
        /// returns true on every path that completes; a null argument faults the task.
        /// </summary>
        public async Task<bool> UpdateSystemUserSettings(SystemUserSettingsModel userSettings)
        {
            return await Task.Run(() =>
            {
                if (userSettings.DateSeparator == DateSeparatorType.Unknown)
                    userSettings.DateSeparator = DateSeparatorType.SepDash;
                if (userSettings.DateFormat == DateFormatType.Unknown)
                    userSettings.DateFormat = DateFormatType.DateDDMMYYYY;
                if (userSettings.TimeFormat == TimeFormatType.Unknown)
                    userSettings.TimeFormat = TimeFormatType.Time24Hour;
                _systemUserSettings = userSettings;
                return true;
            });
        }

        /// <summary>
        /// Builds the fixed pair of consumption choices on the thread pool; each call returns a new
        /// list.
        /// </summary>
        public async Task<List<ConsumptionTypeModel>> GetConsumptionTypes()
        {
            return await Task.Run(() =>  new List<ConsumptionTypeModel>
            {
                new ConsumptionTypeModel(ConsumptionType.DistanceUnitsPerVolumeUnits, "Distance units/Volume units (e.g.km/l or mpg)"),
                new ConsumptionTypeModel(ConsumptionType.VolumeUnitsPer100DistanceUnits, "Volume units/100 Distance units (e.g.l/100km)")
            });
        }

        public async Task<List<MeasurementTypeModel>> GetMeasurementTypes()
        {
            // The order of this list is the order the seven measurement choices are returned in.
            return await Task.Run(() => new List<MeasurementTypeModel>
            {
                new MeasurementTypeModel(MeasurementType.Metric, "Metric"),
                new MeasurementTypeModel(MeasurementType.Imperial, "Imperial (UK)"),
                new MeasurementTypeModel(MeasurementType.USImperial, "Imperial (US)"),
                new MeasurementTypeModel(MeasurementType.MetricHiRes, "Metric (High res)"),
                new MeasurementTypeModel(MeasurementType.SemiMetricUsGallons, "Semi-metric (US gallons)"),
                new MeasurementTypeModel(MeasurementType.SemiMetricCanada, "Semi-metric (Canada)"),
                new MeasurementTypeModel(MeasurementType.SemiMetricUk, "Semi-metric (UK)")
            });
        }

        public async Task<List<DateFormatTypeModel>> GetDateFormatTypes()
        {
            return  await Task.Run(() => DateFormatTypeModel.GetDateFormatTypeModelCollection());
        }

        public async Task<List<TimeFormatTypeModel>> GetTimeFormatTypes()
        {
            return await Task.Run(() => TimeFormatTypeModel.GetTimeFormatTypeModelCollection());
        }

        public async Task<List<DateSeparatorTypeModel>> GetDateSeparatorTypes()
        {
            return await Task.Run(() => DateSeparatorTypeModel.GetDateSeparatorTypeModelCollection());
        }

        #region Authentication Calls

        /// <summary>
        /// An empty hash falls back to ServiceHash, and only if both are empty does the method
        /// throw. The hash is parsed with Int32.Parse, so "12a" throws FormatException and a value
        /// beyond the int range throws OverflowException. UserProfile is not changed here.
        /// </summary>
        public async Task<AuthenticationResultModel> PriratorAuthenticateByHash(string environment, string hash = null, bool resetToken = false)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception("SalesForce: Please specify the environment");
            }

            if (string.IsNullOrEmpty(hash))
            {
                hash = ServiceHash;
            }

            if (string.IsNullOrEmpty(hash))
            {
                throw new Exception("Please specify a valid hash");
            }

            // RememeberMe is always sent as true for hash sign-ins, whatever the caller wants.
            var auth = new AuthenticationModel
            {
                Hash = Int32.Parse(hash),
                RememeberMe = true,
                ResetToken = resetToken
            };

            // An unknown environment key throws here, after the hash has already been parsed.
            return await _techToolMobileRepos[environment].AuthenticateByHash(auth);

        }

        /// <summary>
        /// The environment is not checked, so a null or unknown one throws from the dictionary
        /// instead of giving a message.
        /// </summary>
        public async Task<AuthenticationResultModel> PriratorLogin(string username, string password, string environment, bool rememberMe = true, bool resetToken = false)
        {
            var carrier = new AuthenticationModel
            {
                Username = username,
                Password = password,
                RememeberMe = rememberMe,
                ResetToken = resetToken,
            };

            var auth = await _techToolMobileRepos[environment].Authenticate(carrier);

            // Only a Success status replaces UserProfile, with an empty permission set; any other
            // status leaves the previous profile untouched. A Prirator profile is never
            // hash-signed-in by the sign-in check.
            if (auth.Status == AuthenticateResultStatus.Success)
                UserProfile = new UserProfileModel
                {
                    LoggedInUser = UserType.Prirator,
                    Permissions = new Dictionary<long, PermissionModel>()
                };

            return auth;
        }

        /// <summary>
        /// Marks the CRM repo and each fleet repo unauthenticated but leaves UserProfile set;
        /// GetServers must have run, or both fields are null.
        /// </summary>
        public void SignOut()
        {
            _salesForceRepo.SetUnAuthenticated();

            foreach (var environment in _techToolMobileRepos.Keys)
            {
                _techToolMobileRepos[environment].SetUnAuthenticated();
            }
        }

        #endregion

        #region Web Service calls

        /// <summary>
        /// Makes no sign-in check and validates only the environment, with a message that differs
        /// from the other fleet calls.
        /// </summary>
        public async Task<TripModel> GetLatestTripForAsset(string environment, long assetId, long orgId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception("SalesForce: Please specify the environment");
            }

            return await _techToolMobileRepos[environment].GetLastTripForAsset(assetId, orgId);
        }

        /// <summary>
        /// Checks run in order (environment, then asset), so a call missing both reports the
        /// environment. Only zero counts as a missing asset; negative ids pass through.
        /// </summary>
        public async Task<AssetModel> GetAssetSummary(string environment, long assetId, int imageWith = 500, int imageHeight = 500)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            // Blocks until any hash sign-in for this environment finishes, so the forwarded
            // request below goes out after it.
            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].GetAssetSummary(assetId, imageWith, imageHeight);
        }

        public async Task<List<AssetModel>> GetAssetSearch(string environment, long groupId, string searchText)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            // Validates the environment only; groupId and searchText are passed on as given, and
            // no sign-in check runs.
            return await _techToolMobileRepos[environment].GetAssetearch(groupId, searchText);
        }

        /// <summary>
        /// With no environment check, a null environment surfaces as the dictionary's
        /// ArgumentNullException rather than MissingEnvironment.
        /// </summary>
        public async Task<bool> IsEngineHoursEnabled(string environment, long assetId)
        {
            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].IsEngineHoursEnabled(assetId);
        }

        /// <summary>
        /// The order is environment, asset, organisation, so with both ids zero the asset message
        /// is thrown.
        /// </summary>
        public async Task<InstallSummaryModel> GetInstallSummary(string environment, long orgId, long assetId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            if (orgId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].GetInstallSummary(orgId, assetId);
        }

        /// <summary>
        /// The same three checks in the same order as GetInstallSummary.
        /// </summary>
        public async Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary(string environment, long orgId, long assetId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            if (orgId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);

            return await _techToolMobileRepos[environment].GetConfigurationGroupSummary(orgId, assetId);
        }

        /// <summary>
        /// The image bytes and type are not checked here; only environment and asset are validated
        /// before the sign-in check.
        /// </summary>
        public async Task<AssetModel> UpdateAssetImage(string environment, long assetId, AllowedImageType imageType, byte[] imageByteArray, int imageWith = 500, int imageHeight = 500)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].UpdateAssetImage(assetId, imageType, imageByteArray, imageWith, imageHeight);
        }

        /// <summary>
        /// The model itself is not checked; only the environment is.
        /// </summary>
        public async Task<AssetModel> UpdateAssetDetails(string environment, AssetModel model)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].UpdateAssetDetails(model);
        }

        /// <summary>
        /// The same three checks in the same order as GetInstallSummary.
        /// </summary>
        public async Task<ConfigAdditionalDetailsModel> GetConfigAdditionalDetails(string environment, long orgId, long assetId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            if (orgId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].GetConfigAdditionalDetails(orgId, assetId);
        }

        /// <summary>
        /// The organisation is checked before the driver, so a call missing both reports the
        /// organisation.
        /// </summary>
        public async Task<DriverModel> GetDriverDetails(string environment, long orgId, long driverId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (orgId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            if (driverId == 0)
            {
                throw new Exception(MissingDriverId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].GetDriverDetails(orgId, driverId);
        }

        /// <summary>
        /// Here the organisation is checked before the asset, the reverse of GetInstallSummary, so
        /// with both zero this call reports the organisation.
        /// </summary>
        public async Task<AssetDiagnosticDataModel> GetAssetDiagnosticInfo(string environment, long orgId, long assetId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (orgId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].GetAssetDiagnosticInfo(orgId, assetId);
        }

        /// <summary>
        /// groupId is not validated here; only environment and asset are.
        /// </summary>
        public async Task<MobileUnitConfigurationModel> GetMobileUnitConfiguration(string environment, long groupId, long assetId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);

            return await _techToolMobileRepos[environment].GetMobileUnitConfiguration(groupId, assetId);
        }

        /// <summary>
        /// The same check order as GetAssetDiagnosticInfo: organisation before asset.
        /// </summary>
        public async Task<List<ConfigPeripherialStatusModel>> GetPeripherialStatusInfo(string environment, long orgId, long assetId)
        {
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            if (orgId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].GetPeripherialStatusInfo(orgId, assetId);
        }

        /// <summary>
        /// Asks the environments whose key contains "uat" or "int", ignoring case, in dictionary
        /// order, and returns the first answer that comes back without throwing. With keys "INT",
        /// "PROD" and "UAT", PROD is skipped; if INT throws, UAT answers. If no key matches or
        /// every call throws, the result is true. No sign-in check runs.
        /// </summary>
        public async Task<bool> IsAppVersionActive(DateTime expiryDate)
        {
            var entries = _techToolMobileRepos
                .Where(c => c.Key.ToLower().Contains("uat") || c.Key
                .ToLower().Contains(("int")))?.ToList();
            if (entries != null)
                foreach (var entry in entries)
                {
                    try
                    {
                        // The catch below swallows every exception from this call, so a failing
                        // environment only moves the loop on to the next one.
                        return await _techToolMobileRepos[entry.Key].IsAppVersionActive(expiryDate);

                    }
                    catch
                    {

                    }
                }

            return true;
        }

        /// <summary>
        /// Unlike the other calls this uses IsNullOrWhiteSpace, so an environment of "  " is
        /// rejected here but would reach the dictionary lookup elsewhere.
        /// </summary>
        public async Task<bool> UpdateMobileUnitConfiguration(string environment, long groupId, long assetId, MobileUnitConfigurationModel carrier)
        {
            if (string.IsNullOrWhiteSpace(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            // A zero groupId is reported with the organisation message.
            if (groupId == 0)
            {
                throw new Exception(MissingOrganisationId);
            }

            if (assetId == 0)
            {
                throw new Exception(MissingAssetId);
            }

            AuthenticatePriratorIfNotAuthenticated(environment);
            return await _techToolMobileRepos[environment].UpdateMobileUnitConfiguration(groupId, assetId, carrier);
        }

        /// <summary>
        /// No checks of any kind: the environment goes straight to the dictionary and no sign-in
        /// check runs.
        /// </summary>
        public async Task<OrganisationsAndSitesModel> GetOrganisationsAndSites(string environment)
        {
            return await _techToolMobileRepos[environment].GetOrganisationsAndSites();
        }
        #endregion

        #region Common routes

        /// <summary>
        /// The three values become route parameters through SubmitCommonRequestAsync; a null imei
        /// is sent as an empty string because Convert.ToString turns null into "".
        /// </summary>
        public Task<Common.Models.Config.AssignImeiMobileUnit> AllocateImei(string environment, long groupId, long assetId, string imei)
        {
            return SubmitCommonRequestAsync<Common.Models.Config.AssignImeiMobileUnit>(environment, Common.Routes.ConfigRoutes.AllocateImeiRoute, null,
                ("groupId", groupId), ("assetId", assetId), ("imei", imei));
        }

        /// <summary>
        /// The response is typed as object and the caller receives only the completion of the task.
        /// </summary>
        public Task RequestMobileUnitCompileUpload(string environment, long groupId, long assetId, bool autoUpload)
        {
            // The flag is sent in invariant form, so true becomes "True".
            return SubmitCommonRequestAsync<object>(environment, Common.Routes.ConfigRoutes.RequestMobileUnitCompileUploadRoute, null,
                ("groupId", groupId), ("assetId", assetId), ("autoUpload", autoUpload));
        }

        public Task<List<string>> GetActionsForConfigurationStatus(string environment, string configurationStatus)
        {
            // Only one parameter, so the dictionary built downstream has a single key.
            return SubmitCommonRequestAsync<List<string>>(environment, Common.Routes.ConfigRoutes.ActionsForConfigurationStatusRoute, null,
                ("configurationStatus", configurationStatus));
        }

        public Task UploadPreferredFirmwareVersion(string environment, long orgId, long assetId)
        {
            // The ids are sent as plain decimal strings, for example 42 as "42".
            return SubmitCommonRequestAsync<object>(environment, Common.Routes.ConfigRoutes.UploadPreferredFirmwareVersion, null,
                ("orgId", orgId), ("assetId", assetId));
        }

        public Task<Common.Models.Config.CommsLogDataSet> GetLastMessageStatusesForTypes(string environment, long orgId, long assetId, int requestFlags)
        {
            // requestFlags goes as a decimal integer string, not as named flags.
            return SubmitCommonRequestAsync<Common.Models.Config.CommsLogDataSet>(environment, Common.Routes.ConfigRoutes.GetLastMessageStatusesForTypesRoute, null,
                ("orgId", orgId), ("assetId", assetId), ("requestFlags", requestFlags));
        }

        public Task<Common.Models.Diagnostics.PreDiagnosticsDataModel> GetPreDiagnosticsInfo(string environment, long groupId, long assetId)
        {
            // Uses a fleet route but takes the same path through SubmitCommonRequestAsync as the
            // config routes.
            return SubmitCommonRequestAsync<Common.Models.Diagnostics.PreDiagnosticsDataModel>(environment, Common.Routes.FleetRoutes.GetPreDiagnosticsInfoRoute, null,
                ("groupId", groupId), ("assetId", assetId));
        }

        public Task<List<Common.Models.Fleet.TripsCard>> GetLastTripsForAsset(string environment, long orgId, long assetId, int quantity)
        {
            // quantity is passed through unchecked; any limit on it is up to the server.
            return SubmitCommonRequestAsync<List<Common.Models.Fleet.TripsCard>>(environment, Common.Routes.FleetRoutes.GetLastTripsForAssetRoute, null,
                ("orgId", orgId), ("assetId", assetId), ("quantity", quantity));
        }

        /// <summary>
        /// from and to are UTC times, as the trip carries them.
        /// </summary>
        public Task<Common.Models.Fleet.SummaryTextModel> GetTripSummaryText(string environment, long assetId, string from, string to)
        {
            // The strings are sent as given, with no parsing or reformatting here.
            return SubmitCommonRequestAsync<Common.Models.Fleet.SummaryTextModel>(environment, Common.Routes.FleetRoutes.GetTripSummaryTextRoute, null,
                ("assetId", assetId), ("from", from), ("to", to));
        }

        public Task<List<Common.Models.Fleet.TripEvent>> GetEventsFromRange(string environment, long groupId, long assetId, string from, string to, bool activeOnly)
        {
            // activeOnly picks between two routes; the parameters are identical for both.
            return SubmitCommonRequestAsync<List<Common.Models.Fleet.TripEvent>>(environment,
                activeOnly ? Common.Routes.FleetRoutes.GetActiveEventsFromRange : Common.Routes.FleetRoutes.GetEventsFromRange, null,
                ("groupId", groupId), ("assetId", assetId), ("from", from), ("to", to));
        }

        /// <summary>
        /// This overload is chosen when the model is the common AssetModel; it sends the model as
        /// the request body with no route parameters, unlike the other UpdateAssetDetails, which
        /// calls the repo method.
        /// </summary>
        public Task<Common.Models.Fleet.AssetModel> UpdateAssetDetails(string environment, Common.Models.Fleet.AssetModel model)
        {
            return SubmitCommonRequestAsync<Common.Models.Fleet.AssetModel>(environment, Common.Routes.FleetRoutes.PostUpdateDetailsRoute, model);
        }

        /// <summary>
        /// The environment must be given; a fleet sign-in by hash is made first where needed, as
        /// for the calls above. Each parameter fills the route's placeholder of its name.
        /// </summary>
        private Task<TOut> SubmitCommonRequestAsync<TOut>(string environment, Common.Routes.RouteDefinition route, object data, params (string Key, object Value)[] parameters)
            where TOut : class
        {
            // Every common route is rejected here when the environment is null or empty, before
            // any sign-in or request.
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception(MissingEnvironment);
            }

            // The sign-in check runs before the dictionary below is built, so a duplicate
            // parameter name fails only after any hash sign-in.
            AuthenticatePriratorIfNotAuthenticated(environment);
            // Each value is formatted with the invariant culture, so 1.5 is "1.5" on any device
            // locale; ToDictionary throws ArgumentException if two parameters share a name.
            return _techToolMobileRepos[environment].SubmitCommonRequestAsync<object, TOut>(route,
                parameters.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)), data);
        }

        #endregion

        /// <summary>
        /// An empty environment falls back to DefaultEnvironment. UserProfile must be set, because
        /// LoggedInUser is read before the profile is cleared; it is cleared before the remote
        /// call, so it stays null even when CentralLogout fails. The CRM authentication goes along
        /// when that repo exists.
        /// </summary>
        public async Task Logout(string environment = null)
        {
            string env = string.IsNullOrEmpty(environment) ? DefaultEnvironment : environment;
            var isPrirator = UserType.Prirator == UserProfile.LoggedInUser;
            UserProfile = null;
            await _techToolMobileRepos[env].CentralLogout(isPrirator, _salesForceRepo?.GetSalesForceAuthication());
        }

        #region SalesForceCalls

        /// <summary>
        /// Needs GetServers first for the server URL; the client id, secret and organisation are
        /// looked up from that URL. Central logins go through the fleet central repo; the others go
        /// to the CRM repo by SOAP or by the id/secret login. A non-technician result throws before
        /// anything is stored. Only an authenticated result loads the profile.
        /// </summary>
        public async Task<Core.Models.ModelBasicAuthorisation> SalesForceLogin(string username, string password, bool isCentral = false, bool isSoap = true)
        {
            if(string.IsNullOrWhiteSpace(_salesForceServerUrl)) throw new Exception("SalesForce Enviroment Server URL is not defined in Servers List");
            var credentials = Core.Utils.SalesForceCredentials.GetSalesForceCredentials(_salesForceServerUrl);
            Core.Models.ModelBasicAuthorisation auth;

            if (isCentral)
            {
                auth = await CentralLogin(username, password, credentials.ClientId, credentials.ClientSecret, credentials.OrganisationId, isSoap);

            }
            else
            {
                if (isSoap)
                {
                    auth = await _salesForceRepo.SoapLogin(username, password, credentials.ClientId, credentials.OrganisationId);
                }
                else
                {
                    auth = await _salesForceRepo.Login(username, password, credentials.ClientId, credentials.ClientSecret);
                }
            }

            // Throwing here keeps a non-technician's auth out of the CRM repo and leaves
            // UserProfile as it was.
            if (!auth.IsTechnicianUser())
                throw new UserTypeNotAllowedException();


            _salesForceRepo?.SetAuthResponse(auth);
            _salesForceAuthToken = auth.AuthToken;

            // The profile and permissions are always loaded from DefaultEnvironment, whichever
            // environment the user later works in.
            if (auth.IsAuthenticated())
                await LoadUserProfile(DefaultEnvironment);

            return auth;
        }

        /// <summary>
        /// The profile must be marked as a CRM user before the Prirator check runs. That check only
        /// signs in by hash when LoggedInUser is SalesForce.
        /// </summary>
        private async Task LoadUserProfile(string environment)
        {
            // Task.Run with an async lambda returns a task that completes only when the inner
            // work, including LoadPermissions, completes, so the blocking sign-in check runs on a
            // pool thread.
            await Task.Run(async () =>
            {
                UserProfile = new UserProfileModel
                {
                    LoggedInUser = UserType.SalesForce
                };

                AuthenticatePriratorIfNotAuthenticated(environment);

                // Passes the fixed values 2 and 0 as userType and siteId for every CRM login.
                await LoadPermissions(environment, 2, 0);
            });
        }

        /// <summary>
        /// Permissions is reset to empty before the request, so if the call throws, the profile
        /// keeps an empty set rather than an earlier one. Ids must be unique, or ToDictionary
        /// throws and the set stays empty. UserProfile must already exist.
        /// </summary>
        public async Task LoadPermissions(string environment, short userType, long siteId)
        {
            UserProfile.Permissions = new Dictionary<long, PermissionModel>();

            var response = await _techToolMobileRepos[environment].GetUserPermissions(userType, siteId, _salesForceRepo?.GetSalesForceAuthication());

            UserProfile.Permissions = response.ToDictionary(s => s.Id);
        }


        private async Task<Core.Models.ModelBasicAuthorisation> CentralLogin(string username, string password, string clientId, string clientSecret, string organisationId, bool isSoap)
        {

            // The request carries the CRM server URL with the credentials, so the central service
            // can perform the login on the caller's behalf.
            var auth = new SalesForceLoginRequest
            {
                IsSoapRequest = isSoap,
                ServerBaseUrl = _salesForceServerUrl,
                Username = username,
                Password = password,
                ClientId = clientId,
                ClientSecret = clientSecret,
                OrganisationId = organisationId
            };

            // The central repo is created on first use from the URL that GetServers stored.
            return await GetSalesForceCentralClient().CentralLogin(auth);
        }
        /// <summary>
        /// Task to connect to a WorkOrder with  provided WorkOrderId to get the object details for that WorkOrder
        /// </summary>
        /// <param name="workOrderId">Work Order Identification Id Used To Get The Work Order</param>
        /// <returns>An Instance of a WorkOrder object</returns>
        public async Task<Core.Models.ModelWorkOrder> GetWorkOrderDetails(string workOrderId)
        {
            // Like the CRM calls below, this forwards straight to _salesForceRepo with no argument
            // checks and no fleet sign-in check.
            return await _salesForceRepo.GetWorkOrderDetails(workOrderId);
        }

        /// <summary>
        /// Task to get a list of work orders that are available for machine technicians to start work on
        /// </summary>
        public async Task<List<Core.Models.ModelWorkOrderBasic>> GetAvailableWorkOrders()
        {
            return await _salesForceRepo.GetAvailableWorkOrders();
        }

        /// <summary>
        /// Task to get a list of work orders that are in progress by this technician
        /// </summary>
        public async Task<List<Core.Models.ModelWorkOrderBasic>> GetMyWorkOrders()
        {
            return await _salesForceRepo.GetMyWorkOrders();
        }

        /// <summary>
        /// Task to get a list of work orders that are both available and in progress by this technician
        /// </summary>
        public async Task<List<Core.Models.ModelWorkOrderBasic>> GetCombinedWorkOrders()
        {
            return await _salesForceRepo.GetCombinedWorkOrders();
        }

        /// <summary>
        /// Task to accept an available work order for a machine technician
        /// </summary>
        public async Task<bool> AcceptWorkOrder(string workOrderId)
        {
            // The result comes from the CRM repo unchanged; this class keeps no record of accepted
            // work orders.
            return await _salesForceRepo.AcceptWorkOrder(workOrderId);
        }

        /// <summary>
        /// Task to un-accept an accepted work order for a machine technician
        /// </summary>
        public async Task<bool> DeAcceptWorkOrder(string workOrderId)
        {
            return await _salesForceRepo.DeAcceptWorkOrder(workOrderId);
        }

        /// <summary>
        /// Task to indicate when a machine technician begins work on a work order
        /// </summary>
        public async Task<bool> CheckIn()
        {
            // CheckIn and CheckOut take no work order id, so which work order they refer to is
            // decided inside the CRM repo.
            return await _salesForceRepo.CheckIn();
        }

        /// <summary>
        /// Task to indicate when a machine technician ends work on a work order
        /// </summary>
        public async Task<bool> CheckOut()
        {
            return await _salesForceRepo.CheckOut();
        }

        /// <summary>
        /// Task to Update the status of a WorkOrder
        /// </summary>
        public async Task<bool> UpdateWorkOrderStatus(string workOrderId, SalesForceEnums.WorkOrderStatus status)
        {
            // The status enum is passed through unchanged.
            return await _salesForceRepo.UpdateWorkOrderStatus(workOrderId, status);
        }

        /// <summary>
        /// Task to get a list of assigned inspection sections for a work order
        /// Param: inspectionType looks up a specific inspection type e.g pre-install inspection
        /// </summary>
        public async Task<List<Core.Models.ModelInspectionSection>> GetInspectionSections(SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            return await _salesForceRepo.GetInspectionSections(inspectionType, workOrderId);
        }

        /// <summary>
        /// Task to get the details of an inspection section with the specified section id
        /// Param: sectionId looks up a specific inspection section
        /// </summary>
        public async Task<Core.Models.ModelInspectionSection> GetInspectionSection(string sectionId)
        {
            return await _salesForceRepo.GetInspectionSection(sectionId);
        }

        /// <summary>
        ///  Task to get the details of an inspection section note with the specified note id
        /// </summary>
        public async Task<Core.Models.ModelInspectionSectionNote> GetInspectionSectionNote(string noteId)
        {
            return await _salesForceRepo.GetInspectionSectionNote(noteId);
        }

        /// <summary>
        /// Task to get the list of notes for a inspection section with the specified section id 
        /// Param: sectionId looks up a specific inspection section
        /// </summary>
        public async Task<List<Core.Models.ModelInspectionSectionNote>> GetInspectionSectionNotes(string sectionId)
        {
            return await _salesForceRepo.GetInspectionSectionNotes(sectionId);
        }

        /// <summary>
        /// Task to delete an inspection section note with the specified note id
        /// </summary>
        public async Task<bool> DeleteInspectionSectionNote(string noteId)
        {
            return await _salesForceRepo.DeleteInspectionSectionNote(noteId);
        }

        /// <summary>
        /// Task to save an inspection section
        /// </summary>
        public async Task<string> SaveInspectionSection(Core.Models.ModelInspectionSection section)
        {
            // Returns the repo's string result; the list overload below returns only a bool.
            return await _salesForceRepo.SaveInspectionSection(section);
        }

        /// <summary>
        /// Task to save an list of inspection sections
        /// </summary>
        public async Task<bool> SaveInspectionSections(List<Core.Models.ModelInspectionSection> sections)
        {
            return await _salesForceRepo.SaveInspectionSections(sections);
        }

        /// <summary>
        /// Task to save an inspection section Note
        /// </summary>
        public async Task<string> SaveInspectionSectionNote(Core.Models.ModelInspectionSectionNote note)
        {
            return await _salesForceRepo.SaveInspectionSectionNote(note);
        }

        /// <summary>
        /// Task to save an inspection list of section notes
        /// </summary>
        public async Task<bool> SaveInspectionSectionNotes(List<Core.Models.ModelInspectionSectionNote> notes)
        {
            return await _salesForceRepo.SaveInspectionSectionNotes(notes);
        }

        /// <summary>
        /// Task to save an inspection signature
        /// </summary>
        public async Task<string> SaveInspectionSignature(Core.Models.ModelInspectionSignature signature)
        {
            return await _salesForceRepo.SaveInspectionSignature(signature);
        }

        /// <summary>
        /// Task to get the inspection signature
        /// </summary>
        public async Task<Core.Models.ModelInspectionSignature> GetInspectionSignature(SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            return await _salesForceRepo.GetInspectionSignature(inspectionType, workOrderId);
        }

        /// <summary>
        /// Forwarded unchanged; the inspection object is not validated here.
        /// </summary>
        public async Task<bool> SaveWorkOrderInspection(Core.Models.ModelWorkOrderInspection inspection)
        {
            return await _salesForceRepo.SaveWorkOrderInspection(inspection);
        }

        /// <summary>
        /// Task to get the work order completion status 
        /// </summary>
        public async Task<Core.Models.ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatus(string workOrderId)
        {
            return await _salesForceRepo.GetWorkOrderCompletionStatus(workOrderId);
        }

        /// <summary>
        /// Task to save the work order completion status 
        /// </summary>
        public async Task<string> SaveWorkOrderCompletionStatus(Core.Models.ModelWorkOrderCompletionStatus status)
        {
            return await _salesForceRepo.SaveWorkOrderCompletionStatus(status);
        }

        /// <param name="imageBodyUrl">Image Url</param>
        public async Task<byte[]> GetImageBodyAsync(string imageBodyUrl)
        {
            // The URL is passed through as given, and the bytes are returned unchanged.
            return await _salesForceRepo.GetImageBodyAsync(imageBodyUrl);
        }

        /// <summary>
        /// Task to get attachment as image for the noteId provided
        /// </summary>
        /// <param name="noteId">Image noteId</param>
        public async Task<byte[]> GetAttachmentImageAsync(string noteId)
        {
            return await _salesForceRepo.GetAttachmentImageAsync(noteId);
        }

        /// <summary>
        /// Task to get the mobile device partnumber and serialnumber from the case product table.
        /// </summary>
        public async Task<Core.Models.ModelInventoryMobileDevice> GetInventoryMobileDevice(string workOrderId)
        {
            return await _salesForceRepo.GetInventoryMobileDevice(workOrderId);
        }

        /// <summary>
        /// Task to get the list of disaplyed peripheral parts.
        /// </summary>
        public async Task<List<Core.Models.ModelInventoryPeripheral>> GetInventoryPeripheralCollection(string workOrderId)
        {
            return await _salesForceRepo.GetInventoryPeripheralCollection(workOrderId);
        }

        /// <summary>
        /// Task to provide a list of unused asset serial numbers
        /// </summary>
        public async Task<List<Core.Models.ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbers(string workOrderId, string accountId, string fitmentCenterId, string productName)
        {
            // All four filters go to the CRM repo unchanged; none are required here.
            return await _salesForceRepo.GetAvailableInventoryAssetSerialNumbers(workOrderId, accountId, fitmentCenterId, productName);
        }

        ///<summary>
        /// Task to change serial numbers of mobile device or peripheral 
        /// </summary>
        public async Task<bool> ChangeInventoryAssetSerialNumber(string workOrderId, string caseProductId, string newAssetId)
        {
            return await _salesForceRepo.ChangeInventoryAssetSerialNumber(workOrderId, caseProductId, newAssetId);
        }

        /// <summary>
        /// Task to get a list of all possible inventory items to add to current work order
        /// </summary>
        public async Task<List<Core.Models.ModelInventoryItem>> GetAvailableInventoryItems(string workOrderId, string caseProductId, string priceBookId, string currencyIsoCode, string pricingType)
        {
            return await _salesForceRepo.GetAvailableInventoryItems(workOrderId, caseProductId, priceBookId, currencyIsoCode, pricingType);
        }

        /// <summary>
        /// Task to add a new inventory item to a work order
        /// </summary>
        public async Task<bool> AddInventoryItem(string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity)
        {
            // quantity is not range-checked here.
            return await _salesForceRepo.AddInventoryItem(workOrderId, parentCaseProductId, priceBookEntryId, quantity);
        }

        /// <summary>
        /// Task to remove an inventory from the work order
        /// </summary>
        public async Task<bool> RemoveInventoryItem(string workOrderId, string caseProductId)
        {
            return await _salesForceRepo.RemoveInventoryItem(workOrderId, caseProductId);
        }

        /// <summary>
        /// Task to update the quantity of an inventory item to the work order
        /// </summary>
        public async Task<bool> UpdateInventoryItemQuantity(string workOrderId, string caseProductId, int newQuantity)
        {
            // newQuantity is passed as is; zero or negative values reach the repo unchanged.
            return await _salesForceRepo.UpdateInventoryItemQuantity(workOrderId, caseProductId, newQuantity);
        }

        /// <summary>
        /// Acts only for a CRM-signed-in user whose repo for this environment lacks an "x-auth"
        /// authentication; Prirator users are skipped. It blocks on the hash sign-in with the
        /// service hash and does not inspect the result, so a failed status still lets the caller's
        /// request go out, and a thrown error arrives wrapped in AggregateException. UserProfile
        /// must be set.
        /// </summary>
        private void AuthenticatePriratorIfNotAuthenticated(string environment)
        {
            if (UserProfile.LoggedInUser == UserType.SalesForce && !_techToolMobileRepos[environment].IsAuthenticated("x-auth"))
            {
                Task.Run(() => PriratorAuthenticateByHash(environment, ServiceHash)).Wait();
            }
        }

        #endregion
    }
}
