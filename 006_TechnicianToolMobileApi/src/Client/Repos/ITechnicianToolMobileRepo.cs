/*
 * Declares the asynchronous calls a client makes to the technician tool mobile API: Alive checks,
 * sign-in, asset, trip, installation, configuration, driver and diagnostic lookups, asset updates,
 * permissions and a generic call on Common routes. Every member returns a Task, so each result
 * must be awaited. Most lookups take an organisation or group id together with an asset id.
 */
using System;
using TechnicianTool.Mobile.Api.Shared.Core;
using TechnicianTool.Mobile.Api.Shared.Models.HelloWorld;
using System.Threading.Tasks;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using System.Collections.Generic;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TechnicianTool.Mobile.Api.Shared.Models.SalesForce;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Mobile.Api.Client.Repos
{
    public interface ITechnicianToolMobileRepo : IRepoBase
    {

        Task<Alive> Ping(DateTimeOffset clientTimestamp);
        Task<Alive> Pong(string arg1);
        Task<Alive> Ip();

         /// <summary>
         /// Authenticate and AuthenticateByHash take the same AuthenticationModel and return the
         /// same result type.
         /// </summary>
         Task<AuthenticationResultModel> Authenticate(AuthenticationModel carrier);

         Task<AuthenticationResultModel> AuthenticateByHash(AuthenticationModel carrier);


        Task<TripModel> GetLastTripForAsset(long assetId, long orgId);

        Task<AssetModel> GetAssetSummary(long assetId, int imageWith, int imageHeight);
        Task<List<AssetModel>> GetAssetearch(long groupId, string searchText);
        Task<InstallSummaryModel> GetInstallSummary(long orgId, long assetId);
        Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary(long orgId, long assetId);

        /// <summary>
        /// Takes the raw image bytes with an AllowedImageType and returns the updated AssetModel,
        /// using the same width and height pair that GetAssetSummary takes.
        /// </summary>
        Task<AssetModel> UpdateAssetImage(long assetId, AllowedImageType imageType, byte[] imageByteArray,
            int imageWith, int imageHeight);

        Task<AssetModel> UpdateAssetDetails(AssetModel model);
        Task<ModelBasicAuthorisation> CentralLogin(SalesForceLoginRequest loginRequest);
        /// <summary>
        /// Returns no result, unlike CentralLogin, and takes a headers dictionary in the way
        /// GetUserPermissions takes its Salesforce headers.
        /// </summary>
        Task CentralLogout(bool isPriratorUser, Dictionary<string, string> headers);

        Task<ConfigAdditionalDetailsModel> GetConfigAdditionalDetails(long orgId, long assetId);
        Task<DriverModel> GetDriverDetails(long groupId, long driverId);
        Task<AssetDiagnosticDataModel> GetAssetDiagnosticInfo(long orgId, long assetId);

        Task<List<ConfigPeripherialStatusModel>> GetPeripherialStatusInfo(long orgId, long assetId);


        Task<bool> IsAppVersionActive(DateTime expiryDate);

        /// <summary>
        /// Reports the outcome only as a bool, not as the updated model.
        /// </summary>
        Task<bool> UpdateMobileUnitConfiguration(
            long groupId, long assetId, MobileUnitConfigurationModel carrier);
        Task<List<PermissionModel>> GetUserPermissions(short userType, long siteId, Dictionary<string, string> salesForceHeaders);
        Task<OrganisationsAndSitesModel> GetOrganisationsAndSites();
        Task<bool> IsEngineHoursEnabled(long assetId);
        /// <summary>
        /// Takes the same groupId and assetId pair as UpdateMobileUnitConfiguration and returns the
        /// model type that method accepts.
        /// </summary>
        Task<MobileUnitConfigurationModel> GetMobileUnitConfiguration(long groupId, long assetId);

        /// <summary>
        /// A call on one of the Common routes, signed in as this server's other calls are.
        /// </summary>
        Task<TOut> SubmitCommonRequestAsync<TIn, TOut>(Common.Routes.RouteDefinition route, IDictionary<string, string> parameters, TIn data = null)
            where TIn : class where TOut : class;
    }
}
