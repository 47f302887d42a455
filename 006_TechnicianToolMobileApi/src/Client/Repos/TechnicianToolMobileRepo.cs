/*
 * Wraps the mobile API server's routes as typed async calls for the client app. Each method packs
 * its arguments either into a body object or into a string dictionary whose keys match the
 * {placeholders} of the route it uses. It then hands both to the inherited SubmitRequestAsync or
 * SubmitRequest against the single _serverDetail given at construction. The three login methods
 * (CentralLogin, AuthenticateByHash, Authenticate) turn the returned tokens into a header
 * dictionary and pass it to SetAuthenticated. SubmitCommonRequestAsync instead sends through the
 * Common library's TalsaTixHttpClient, reusing the x-auth value it finds in _serverDetail.Headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Core;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Mobile.Api.Shared.Models.HelloWorld;
using TechnicianTool.Mobile.Api.Shared.Models.SalesForce;
using TechnicianTool.Mobile.Api.Shared.Routes;

namespace TechnicianTool.Mobile.Api.Client.Repos
{
    public sealed class TechnicianToolMobileRepo : RepoBase, ITechnicianToolMobileRepo
    {
        /// <summary>
        /// Every call goes to this one server, which the base class keeps as _serverDetail; the
        /// second base argument is passed as null.
        /// </summary>
        public TechnicianToolMobileRepo(ServerDetail techToolMobileServer) : base(techToolMobileServer, null) { }

        /// <summary>
        /// Posts an Alive carrying the caller's timestamp to the ping route and returns the
        /// server's Alive reply.
        /// </summary>
        public async Task<Alive> Ping(DateTimeOffset clientTimestamp)
        {
            var carrier = new Alive { ClientTimestamp = clientTimestamp };

            return await SubmitRequestAsync<Alive>(_serverDetail, HelloWorldRoutes.PostPing, carrier);
        }

        /// <summary>
        /// The single key arg1 fills the {arg1} placeholder of the pong route.
        /// </summary>
        public async Task<Alive> Pong(string arg1)
        {
            var parameters = new Dictionary<string, string>
            {
                { "arg1", arg1 },
            };

            return await SubmitRequestAsync<Alive>(_serverDetail, HelloWorldRoutes.GetPong, parameters: parameters);
        }

        public async Task<Alive> Ip()
        {
            return await SubmitRequestAsync<Alive>(_serverDetail, HelloWorldRoutes.GetIp);
        }

        /// <summary>
        /// Throws before any request unless all six login fields are non-empty; on success it
        /// stores the returned token, user id and instance URL as sf- headers through
        /// SetAuthenticated.
        /// </summary>
        public async Task<TalsaTix.SalesForce.Api.Client.Core.Models.ModelBasicAuthorisation> CentralLogin(SalesForceLoginRequest loginRequest)
        {
            if (string.IsNullOrEmpty(loginRequest.ServerBaseUrl) 
                || string.IsNullOrEmpty(loginRequest.Username) 
                || string.IsNullOrEmpty(loginRequest.Password) 
                || string.IsNullOrEmpty(loginRequest.ClientId)
                || string.IsNullOrEmpty(loginRequest.ClientSecret)
                || string.IsNullOrEmpty(loginRequest.OrganisationId))
            {
                throw new Exception("Please specify all the salesforce login parameters");
            }

            // The request task starts here and is waited on through Result inside the Task.Run
            // below.
            var response = SubmitRequestAsync<SalesForceLoginRequest, TalsaTix.SalesForce.Api.Client.Core.Models.ModelBasicAuthorisation>(_serverDetail, SalesForceApiRoutes.PostLogin, loginRequest);

            var result = await Task.Run(() =>
            {
                // Result waits for the login request to finish; if it failed, the error surfaces
                // wrapped in an AggregateException when the outer Task.Run task is awaited.
                var retVal = response.Result;

                var salesforceHeaders = new Dictionary<string, string>()
                {
                    { "sf-authToken", retVal.AuthToken },
                    { "sf-userId", retVal.UserId },
                    { "sf-instanceUrl", retVal.InstanceUrl },
                };

                SetAuthenticated(salesforceHeaders);

                return retVal;
            });          

            return result;
        }

        /// <summary>
        /// Chooses the logout route by login kind: the Fleet route with no extra headers for a
        /// prirator user, otherwise the SalesForce route with the caller's headers.
        /// </summary>
        public async Task CentralLogout(bool isPriratorUser, Dictionary<string, string> headers)
        {
            if (isPriratorUser)
                await SubmitRequestAsync(_serverDetail, FleetRoutes.DeleteLogout);
            else
                await SubmitRequestAsync(_serverDetail, SalesForceApiRoutes.DeleteLogout, headers: headers);
        }

        public async Task<AuthenticationResultModel> AuthenticateByHash(AuthenticationModel carrier)
        {
            // A zero hash is rejected before any request is sent.
            if (carrier.Hash == 0)
            {
                throw new Exception("Hash authentication failed");
            }

            var response = SubmitRequestAsync<AuthenticationModel, AuthenticationResultModel>(_serverDetail, FleetRoutes.PostAuthenticateByHash, carrier);

            var result = await Task.Run(() =>
            {
                var retVal = response.Result;

                // An AccountId of 0 leaves the x-accountid header value null; an AccountId of 42
                // becomes "42".
                string accountId = null;
                if (retVal.AccountId != 0)
                    accountId = retVal.AccountId.ToString();

                var headers = new Dictionary<string, string>
                {
                    { "x-auth", retVal.AuthToken },
                    { "x-accountid", accountId }
                };

                SetAuthenticated(headers);

                return retVal;
            });

            return result;
        }

        public async Task<AuthenticationResultModel> Authenticate(AuthenticationModel carrier)
        {           
            // Both username and password must be non-empty, or the call throws without contacting
            // the server.
            if (string.IsNullOrEmpty(carrier.Username) || string.IsNullOrEmpty(carrier.Password))
            {
                throw new Exception("Please specify a prirator username or password");
            }

            var auth = await SubmitRequestAsync<AuthenticationModel, AuthenticationResultModel>(_serverDetail, FleetRoutes.PostAuthenticate, carrier, null, false);
            // Headers are set only on Success; any other status is returned unchanged, so the
            // caller must inspect Status.
            if (auth.Status == AuthenticateResultStatus.Success)
            {
                string accountId = null;
                if (auth.AccountId != 0)
                    accountId = auth.AccountId.ToString();

                var headers = new Dictionary<string, string>
                {
                    { "x-auth", auth.AuthToken },
                    { "x-accountid", accountId }
                };

                SetAuthenticated(headers);
            }

            return auth;
        }

        /// <summary>
        /// The keys assetId and orgId fill the orgId/{orgId}/assetId/{assetId} template of
        /// GetLastTripForAsset.
        /// </summary>
        public async Task<TripModel> GetLastTripForAsset(long assetId, long orgId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "assetId", assetId.ToString() },
                { "orgId", orgId.ToString() },
            };

            return await SubmitRequestAsync<TripModel>(_serverDetail, FleetRoutes.GetLastTripForAsset, parameters: parameters);
        }

        public async Task<OrganisationsAndSitesModel> GetOrganisationsAndSites()
        {
            return await SubmitRequestAsync<OrganisationsAndSitesModel>(_serverDetail, FleetRoutes.GetOrganisationsAndSites);
        }

        /// <summary>
        /// The imageWith key is spelled as in the GetAssetSummary template so that it fills
        /// {imageWith}.
        /// </summary>
        public async Task<AssetModel> GetAssetSummary(long assetId, int imageWith, int imageHeight)
        {
            var parameters = new Dictionary<string, string>
            {
                { "assetId", assetId.ToString() },
                { "imageWith", imageWith.ToString() },
                { "imageHeight", imageHeight.ToString() }
            };

            return await SubmitRequestAsync<AssetModel>(_serverDetail, FleetRoutes.GetAssetSummary, parameters: parameters);
        }

        /// <summary>
        /// groupId is sent as the search model's SiteId, and the text is lower-cased first; a null
        /// searchText throws at ToLower.
        /// </summary>
        public async Task<List<AssetModel>> GetAssetearch(long groupId, string searchText)
        {
            var model = new AssetSearchModel
            {
                SiteId = groupId,
                SearchText = searchText.ToLower()
            };

            return await SubmitRequestAsync<AssetSearchModel, List<AssetModel>>(_serverDetail, FleetRoutes.GetAssetSearch, model);
        }

        public async Task<AssetModel> UpdateAssetImage(long assetId, AllowedImageType imageType, byte[] imageByteArray, int imageWith, int imageHeight)
        {
            // ImageName joins the asset id and the lower-cased enum member name, so asset 15 with
            // a member named Abc gives "15.abc".
            var carrier = new AssetImageUploadRequest
            {
                AssetId = assetId,
                ImageType = imageType,
                ImageName = $"{assetId}.{imageType.ToString().ToLower()}",
                ImageData  = imageByteArray,
                ImageWith = imageWith,
                ImageHeight = imageHeight
            };

            return await SubmitRequestAsync<AssetImageUploadRequest, AssetModel>(_serverDetail, FleetRoutes.PostUploadImage, carrier);
        }

        public async Task<AssetModel> UpdateAssetDetails(AssetModel carrier)
        {
            return await SubmitRequestAsync<AssetModel, AssetModel> (_serverDetail, FleetRoutes.PostUpdateDetails, carrier);
        }

        public async Task<ConfigAdditionalDetailsModel> GetConfigAdditionalDetails(long orgId, long assetId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "orgId", orgId.ToString() },
                { "assetId", assetId.ToString() },
            };

            return await SubmitRequestAsync<ConfigAdditionalDetailsModel> (_serverDetail, ConfigRoutes.GetAddionalDeviceDetails, parameters: parameters);
        }

        public async Task<DriverModel> GetDriverDetails(long orgId, long driverId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "orgId", orgId.ToString() },
                { "driverId", driverId.ToString() },
            };

            return await SubmitRequestAsync<DriverModel>(_serverDetail, FleetRoutes.GetDriverDetails, parameters: parameters);
        }

        /// <summary>
        /// The body comes from SystemUserSetting.GetACopy with the org and asset ids as strings,
        /// and it goes out over the POST route of the same name.
        /// </summary>
        public async Task<AssetDiagnosticDataModel> GetAssetDiagnosticInfo(long orgId, long assetId)
        {
            var carrier = SystemUserSetting.GetACopy(orgId.ToString(), assetId.ToString());
            return await SubmitRequestAsync<SystemUserSettingsModel, AssetDiagnosticDataModel>(_serverDetail, FleetRoutes.GetAssetDiagnosticInfo, carrier);
        }

        public async Task<List<ConfigPeripherialStatusModel>> GetPeripherialStatusInfo(long orgId, long assetId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "orgId", orgId.ToString() },
                { "assetId", assetId.ToString() },
            };

            return await SubmitRequestAsync<List<ConfigPeripherialStatusModel>>(_serverDetail, ConfigRoutes.GetPeripherialStatusInfo, parameters: parameters);
        }

        public async Task<bool> IsAppVersionActive(DateTime expiryDate)
        {
            // The date is sent as a yyyy-MM-dd string under the expiryDate key.
            var parameters = new Dictionary<string, string>
            {
                { "expiryDate", expiryDate.ToString("yyyy-MM-dd") }
            };

            string isActive = await SubmitRequestAsync<string>(_serverDetail, UtilitiesRoutes.IsAppVersionActive, parameters: parameters);

            // Only a reply of exactly "1" counts as active; a null reply, blank text or any other
            // text gives false.
            return !string.IsNullOrWhiteSpace(isActive) && isActive.Equals("1");
        }

        public async Task<List<PermissionModel>> GetUserPermissions(short userType, long siteId, Dictionary<string, string> salesForceHeaders)
        {
            var parameters = new Dictionary<string, string>
            {
                { "userType", userType.ToString() },
                { "siteId", siteId.ToString() },
            };

           // Uses SubmitRequest rather than SubmitRequestAsync, and adds the caller's SalesForce
           // headers to this one request.
           return await SubmitRequest<List<PermissionModel>>(_serverDetail, FleetRoutes.GetUserPermissions, parameters: parameters, headers: salesForceHeaders);
        }

        public async Task<MobileUnitConfigurationModel> GetMobileUnitConfiguration(long groupId, long assetId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "groupId", groupId.ToString() },
                { "assetId", assetId.ToString() },
            };

            // Sends the shared SystemUserSetting as the body of a POST, while groupId and assetId
            // fill the route template.
            return await SubmitRequest<SystemUserSettingsModel, MobileUnitConfigurationModel>(_serverDetail, FleetRoutes.GetMobileUnitConfiguration, SystemUserSetting,
                parameters: parameters);
        }
        /// <summary>
        /// Reads the static TechnicianToolMobileApiClient.SystemUserSetting on every access, so
        /// each call sees whatever value it holds at that moment.
        /// </summary>
        SystemUserSettingsModel SystemUserSetting => TechnicianToolMobileApiClient.SystemUserSetting;

        public async Task<bool> IsEngineHoursEnabled(long assetId)
        {
            var parameters = new Dictionary<string, string>
            {                
                { "assetId", assetId.ToString() },
            };

            string isEngineHoursEnabledResponse = await SubmitRequestAsync<string>(_serverDetail, ConfigRoutes.IsEngineHoursEnabled, parameters: parameters);
            
            // The comparison ignores case, so "True" or "TRUE" give true and any other text gives
            // false; a null reply throws at ToLower.
            return isEngineHoursEnabledResponse.ToLower() == "true";
        }

        public async Task<InstallSummaryModel> GetInstallSummary(long orgId, long assetId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "orgId", orgId.ToString() },
                { "assetId", assetId.ToString() },
            };

            return await SubmitRequestAsync<InstallSummaryModel>(_serverDetail, ConfigRoutes.GetInstallSummary, parameters: parameters);
        }

        public async Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary(long orgId, long assetId)
        {
            var parameters = new Dictionary<string, string>
            {
                { "orgId", orgId.ToString() },
                { "assetId", assetId.ToString() },
            };

            return await SubmitRequestAsync<ConfigGroupSummaryModel>(_serverDetail, ConfigRoutes.GetConfigurationGroupSummary, parameters: parameters);
        }

        public async Task<bool> UpdateMobileUnitConfiguration(long groupId, long assetId, MobileUnitConfigurationModel carrier)
        {
            var parameters = new Dictionary<string, string>
            {
                { "groupId", groupId.ToString() },
                { "assetId", assetId.ToString() },
            };

            // No result is read; the method returns true once the request task completes and never
            // returns false.
            await SubmitRequestAsync(_serverDetail, FleetRoutes.PostUpdateMobileUnitConfiguration, carrier, parameters: parameters);
            return true;
        }

        /// <summary>
        /// Goes through the Common client, TalsaTixHttpClient, which sends this server's sign-in
        /// token under both of its auth headers; the server's other headers go as they are.
        /// </summary>
        public Task<TOut> SubmitCommonRequestAsync<TIn, TOut>(Common.Routes.RouteDefinition route, IDictionary<string, string> parameters, TIn data = null)
            where TIn : class where TOut : class
        {
            // TryGetValue leaves authToken null when no x-auth header is held.
            string authToken;
            _serverDetail.Headers.TryGetValue("x-auth", out authToken);
            var client = new Common.Core.TalsaTixHttpClient(authToken);
            var server = new Common.Models.ServerDetail(_serverDetail.Url);
            // Copies only the headers whose keys the new client does not already carry, so the
            // client's own headers win over server headers with the same name.
            foreach (var header in _serverDetail.Headers.Where(h => !client.Headers.ContainsKey(h.Key)))
            {
                server.Headers.Add(header.Key, header.Value);
            }
            return client.SubmitRequestAsync<TIn, TOut>(server, route, data, parameters, headers: client.Headers);
        }
    }
}
