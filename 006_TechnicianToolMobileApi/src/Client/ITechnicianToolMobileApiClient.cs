/*
 * Declares the client contract the mobile app uses for two back ends. The first is Prirator fleet
 * and configuration data, where most calls name the server through an environment string. The
 * second is SalesForce work orders, inspections and inventory, which take no environment argument.
 * The work order, inspection, completion and inventory members share their names and argument
 * lists with ISalesForceRepo. Lookup lists, IsAppVersionActive and UpdateSystemUserSettings also
 * take no environment. The last members address assets by group id, meaning an organisation's or a
 * site's id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TalsaTix.SalesForce.Api.Client.Mobile;
using Newtonsoft.Json;
using System.Net.Http;
using TechnicianTool.Mobile.Api.Client.Repos;
using TechnicianTool.Mobile.Api.Shared.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.HelloWorld;
using TechnitionTool.Mobile.Api.Shared.Models.Common;

namespace TechnicianTool.Mobile.Api.Client
{
    /// <summary>
    /// Main client contract. Prirator calls take an environment key to pick the server; SalesForce
    /// calls take none and rely on the session set up by SalesForceLogin.
    /// </summary>
    public interface ITechnicianToolMobileApiClient
    {
        //------------------------------------------
        //-- HelloWorld
        //------------------------------------------
        Task<Alive> Ping(string environment, DateTimeOffset clientTimestamp);
        /// <summary>
        /// Pong and Ip use the same environment key as Ping; Pong adds one free string argument,
        /// while Ip needs nothing beyond the environment.
        /// </summary>
        Task<Alive> Pong(string environment, string arg1);
        Task<Alive> Ip(string environment);

        //------------------------------------------
        //-- Public access : no auth
        //------------------------------------------

        Task<ServerList> GetServers(string serverListUrl, HttpClient httpClient, bool isDebugMode = false);

        //------------------------------------------
        //-- *** Prirator auth and access methods ***
        //------------------------------------------

        Task<AuthenticationResultModel> PriratorAuthenticateByHash(string environment, string hash = null, bool resetToken = false);

        /// <summary>
        /// Both image dimensions default to 500, the same defaults as UpdateAssetImage, so a caller
        /// who omits them asks for the same size from either call.
        /// </summary>
        Task<AssetModel> GetAssetSummary(string environment, long assetId, int imageWith = 500, int imageHeight = 500);

        /// <summary>
        /// The search is scoped by a group id rather than an organisation id.
        /// </summary>
        Task<List<AssetModel>> GetAssetSearch(string environment, long groupId, string searchText);

        Task<bool> IsEngineHoursEnabled(string environment, long assetId);

        /// <summary>
        /// Takes orgId before assetId, while GetLatestTripForAsset takes assetId first, so check
        /// positional long arguments against each signature; both are longs and the compiler will
        /// not catch a swap.
        /// </summary>
        Task<InstallSummaryModel> GetInstallSummary(string environment, long orgId, long assetId);

        Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary(string environment, long orgId, long assetId);

        /// <summary>
        /// imageType limits the upload to the two members of AllowedImageType, JPEG or PNG, and
        /// imageByteArray carries the image bytes in that format.
        /// </summary>
        Task<AssetModel> UpdateAssetImage(string environment, long assetId, Shared.Common.Enums.AllowedImageType imageType, byte[] imageByteArray,
            int imageWith = 500, int imageHeight = 500);

        /// <summary>
        /// UpdateAssetDetails is overloaded at the end of the interface with a
        /// Common.Models.Fleet.AssetModel parameter, so the compile-time type of the model argument
        /// decides which overload is called.
        /// </summary>
        Task<AssetModel> UpdateAssetDetails(string environment, AssetModel model);

        Task<ConfigAdditionalDetailsModel> GetConfigAdditionalDetails(string environment, long orgId, long assetId);

        Task<DriverModel> GetDriverDetails(string environment, long orgId, long driverId);

        Task<AssetDiagnosticDataModel> GetAssetDiagnosticInfo(string environment, long orgId, long assetId);

        Task<List<ConfigPeripherialStatusModel>> GetPeripherialStatusInfo(string environment, long orgId, long assetId);

        /// <summary>
        /// assetId comes before orgId here, the reverse of most calls in this interface.
        /// </summary>
        Task<TripModel> GetLatestTripForAsset(string environment, long assetId, long orgId);

        /// <summary>
        /// Takes only an expiry date and no environment key, unlike the Prirator calls around it.
        /// </summary>
        Task<bool> IsAppVersionActive(DateTime expiryDate);

        /// <summary>
        /// These lookup lists take no environment; their model names line up with the
        /// ConsumptionType, MeasurementType, DateFormatType, TimeFormatType and DateSeparatorType
        /// enums in Shared.Common.Enums.
        /// </summary>
        Task<List<ConsumptionTypeModel>> GetConsumptionTypes();

        Task<List<MeasurementTypeModel>> GetMeasurementTypes();
        Task<List<DateFormatTypeModel>> GetDateFormatTypes();
        Task<List<TimeFormatTypeModel>> GetTimeFormatTypes();
        Task<List<DateSeparatorTypeModel>> GetDateSeparatorTypes();

        /// <summary>
        /// Takes no environment, unlike most Prirator calls.
        /// </summary>
        Task<bool> UpdateSystemUserSettings(SystemUserSettingsModel userSettings);
        /// <summary>
        /// Takes the same environment, group id and asset id as GetMobileUnitConfiguration, and the
        /// same model type, so a configuration read there has the shape expected here.
        /// </summary>
        Task<bool> UpdateMobileUnitConfiguration(string environment, long groupId, long assetId, MobileUnitConfigurationModel carrier);

        #region Prirator auth and access methods

        /// <summary>
        /// Unlike the other Prirator calls, environment comes third, after the credentials;
        /// rememberMe defaults to true and resetToken to false.
        /// </summary>
        Task<AuthenticationResultModel> PriratorLogin(string username, string password, string environment,
            bool rememberMe = true, bool resetToken = false);

        /// <summary>
        /// userType is a short, the underlying type of the UserType enum (None, Prirator,
        /// SalesForce), so an enum value needs an explicit cast when passed.
        /// </summary>
        Task LoadPermissions(string environment, short userType, long siteId);

        #endregion Prirator auth and access methods

        //------------------------------------------
        //-- *** SalesForce auth and access methods ***
        //------------------------------------------
        #region SalesForce auth and access methods

        Task<ModelBasicAuthorisation> SalesForceLogin(string username, string password, bool isCentral = false, bool isSoap = true);

        /// <summary>
        /// A null environment is allowed, so logout does not require a Prirator environment.
        /// </summary>
        Task Logout(string environment = null);

        Task<ModelWorkOrder> GetWorkOrderDetails(string workOrderId);

        Task<List<ModelWorkOrderBasic>> GetAvailableWorkOrders();

        Task<List<ModelWorkOrderBasic>> GetMyWorkOrders();

        Task<List<ModelWorkOrderBasic>> GetCombinedWorkOrders();

        Task<bool> AcceptWorkOrder(string workOrderId);

        Task<bool> DeAcceptWorkOrder(string workOrderId);

        /// <summary>
        /// CheckIn and CheckOut take no arguments, so whatever they act on must come from the
        /// client's own session state.
        /// </summary>
        Task<bool> CheckIn();

        Task<bool> CheckOut();

        /// <summary>
        /// SignOut is synchronous and returns nothing, unlike the awaitable Logout declared above
        /// it.
        /// </summary>
        void SignOut();

        Task<bool> UpdateWorkOrderStatus(string workOrderId, SalesForceEnums.WorkOrderStatus status);

        Task<List<ModelInspectionSection>> GetInspectionSections(SalesForceEnums.InspectionType inspectionType, string workOrderId);

        Task<ModelInspectionSection> GetInspectionSection(string sectionId);

        Task<ModelInspectionSectionNote> GetInspectionSectionNote(string noteId);

        Task<List<ModelInspectionSectionNote>> GetInspectionSectionNotes(string sectionId);

        Task<bool> DeleteInspectionSectionNote(string noteId);

        /// <summary>
        /// Saving a single item returns a string, while the list forms return only a bool for the
        /// whole batch.
        /// </summary>
        Task<string> SaveInspectionSection(ModelInspectionSection section);

        Task<bool> SaveInspectionSections(List<ModelInspectionSection> sections);

        Task<string> SaveInspectionSectionNote(ModelInspectionSectionNote note);

        Task<bool> SaveInspectionSectionNotes(List<ModelInspectionSectionNote> notes);

        Task<string> SaveInspectionSignature(ModelInspectionSignature signature);

        Task<ModelInspectionSignature> GetInspectionSignature(SalesForceEnums.InspectionType inspectionType, string workOrderId);

        Task<bool> SaveWorkOrderInspection(ModelWorkOrderInspection inspection);

        Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatus(string workOrderId);

        Task<string> SaveWorkOrderCompletionStatus(ModelWorkOrderCompletionStatus status);

        /// <summary>
        /// Both image fetches return raw bytes, the first located by a body URL and the second by a
        /// note id.
        /// </summary>
        Task<byte[]> GetImageBodyAsync(string imageBodyUrl);

        Task<byte[]> GetAttachmentImageAsync(string noteId);
        Task<ModelInventoryMobileDevice> GetInventoryMobileDevice(string workOrderId);

        Task<List<ModelInventoryPeripheral>> GetInventoryPeripheralCollection(string workOrderId);

        Task<List<ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbers(string workOrderId, string accountId, string fitmentCenterId, string productName);

        Task<bool> ChangeInventoryAssetSerialNumber(string workOrderId, string caseProductId, string newAssetId);

        /// <summary>
        /// The second argument is named caseProductId here but parentId in ISalesForceRepo; both
        /// are the second positional string.
        /// </summary>
        Task<List<ModelInventoryItem>> GetAvailableInventoryItems(string workOrderId, string caseProductId, string priceBookId, string currencyIsoCode, string pricingType);

        /// <summary>
        /// Adding is keyed by the parent case product and a price book entry, whereas removal and
        /// quantity changes take the item's own caseProductId.
        /// </summary>
        Task<bool> AddInventoryItem(string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity);

        Task<bool> RemoveInventoryItem(string workOrderId, string caseProductId);

        Task<bool> UpdateInventoryItemQuantity(string workOrderId, string caseProductId, int newQuantity);

        #endregion SalesForce auth and access methods

        /// <summary>
        /// Has no setter, so callers can only read the profile.
        /// </summary>
        UserProfileModel UserProfile { get; }

        Task<OrganisationsAndSitesModel> GetOrganisationsAndSites(string environment);

        Task<MobileUnitConfigurationModel> GetMobileUnitConfiguration(string environment, long groupId, long assetId);

        //------------------------------------------
        //-- Common routes: a group id is the organisation's or the site's
        //------------------------------------------

        Task<Common.Models.Config.AssignImeiMobileUnit> AllocateImei(string environment, long groupId, long assetId, string imei);

        Task RequestMobileUnitCompileUpload(string environment, long groupId, long assetId, bool autoUpload);

        /// <summary>
        /// Both the configuration status and the returned actions are plain strings, not enum
        /// values.
        /// </summary>
        Task<List<string>> GetActionsForConfigurationStatus(string environment, string configurationStatus);

        Task UploadPreferredFirmwareVersion(string environment, long orgId, long assetId);

        /// <summary>
        /// requestFlags: the CommandIdType bits (Common.Constants.BitMaskFlags) of the messages asked for.
        /// </summary>
        Task<Common.Models.Config.CommsLogDataSet> GetLastMessageStatusesForTypes(string environment, long orgId, long assetId, int requestFlags);

        Task<Common.Models.Diagnostics.PreDiagnosticsDataModel> GetPreDiagnosticsInfo(string environment, long groupId, long assetId);

        Task<List<Common.Models.Fleet.TripsCard>> GetLastTripsForAsset(string environment, long orgId, long assetId, int quantity);

        /// <summary>
        /// The range bounds are strings rather than DateTime values, so the caller chooses their
        /// text form.
        /// </summary>
        Task<Common.Models.Fleet.SummaryTextModel> GetTripSummaryText(string environment, long assetId, string from, string to);

        /// <summary>
        /// activeOnly: only the events still active at the end of the range.
        /// </summary>
        Task<List<Common.Models.Fleet.TripEvent>> GetEventsFromRange(string environment, long groupId, long assetId, string from, string to, bool activeOnly);

        /// <summary>
        /// This is the second UpdateAssetDetails overload, taking and returning the
        /// Common.Models.Fleet model type.
        /// </summary>
        Task<Common.Models.Fleet.AssetModel> UpdateAssetDetails(string environment, Common.Models.Fleet.AssetModel model);
    }
}
