using MvvmCross.Plugins.Messenger;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using TechnicianTool.Mobile.Api.Shared.Models.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Mobile.Api.Shared.Models.Fleet;
using TechnicianTool.Core.ViewModels;
using System.Collections.ObjectModel;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Single contract for work orders, inspections, inventory, settings, selections and Bluetooth
    /// discovery. Besides its calls it holds mutable state that every holder of the instance reads
    /// and writes.
    /// </summary>
    public interface IDataService
    {
        bool IsCheckedIn { get; set; }

        /// <summary>
        /// isMyOrder chooses which order list is fetched. The result is view models, not raw API
        /// models.
        /// </summary>
        Task<List<OrderViewModel>> FetchOrders(bool isMyOrder);

        /// <summary>
        /// MvvmCross messenger subscriptions are weak by default, so this token must stay
        /// referenced or the subscription can be collected.
        /// </summary>
        MvxSubscriptionToken InventorySubscriptionToken { get; set; }
        
        /// <summary>
        /// Accepts the work order on Salesforce
        /// </summary>
        /// <returns>The work order.</returns>
        /// <param name="orderNumber">Order number.</param>
        Task AcceptWorkOrder(string orderNumber);

        /// <summary>
        /// De-accepts the work order on Salesforce
        /// </summary>
        /// <returns>The work order.</returns>
        /// <param name="orderIds">Order identifiers.</param>
        Task DeAcceptWorkOrder(IEnumerable orderIds);

        /// <summary>
        /// Get Work Order Details
        /// </summary>
        /// <returns>The work order details.</returns>
        /// <param name="workOrderId">Work order identifier.</param>
        Task<ModelWorkOrder> GetWorkOrderDetails(string workOrderId);

        /// <summary>
        /// Get install summary from mobile api
        /// </summary>
        /// <returns>The install summary.</returns>
        /// <param name="environment">Environment.</param>
        /// <param name="orgId">Org identifier.</param>
        /// <param name="assetId">Asset identifier.</param>
        Task<InstallSummaryModel> GetInstallSummary(string environment, long orgId, long assetId);

        /// <summary>
        /// Get asset summary
        /// </summary>
        /// <returns>The asset summary.</returns>
        /// <param name="environment">Environment.</param>
        /// <param name="assetId">Asset identifier.</param>
        Task<AssetModel> GetAssetSummary(string environment, long assetId);

        /// <summary>
        /// Gets the configuration group summary.
        /// </summary>
        /// <returns>The configuration group summary.</returns>
        /// <param name="environment">Environment.</param>
        /// <param name="orgId">Org identifier.</param>
        /// <param name="assetId">Asset identifier.</param>
        Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary(string environment, long orgId, long assetId);

        /// <summary>
        /// Gets the inspection section notes from mobile API
        /// </summary>
        /// <returns>The inspection section notes.</returns>
        /// <param name="sectionId">Section identifier.</param>
        Task<List<InspectionNoteViewModel>> GetInspectionSectionNotes(string sectionId);

        /// <summary>
        /// Gets the inspection sections from Salesforce
        /// </summary>
        /// <returns>The inspection sections.</returns>
        Task<bool> GetInspectionSections();

        /// <summary>
        /// Gets the inspection section note image
        /// </summary>
        /// <returns>The inspection section note image.</returns>
        /// <param name="noteId">Note identifier.</param>
        Task<byte[]> GetInspectionSectionNoteImageById(string noteId);

        /// <summary>
        /// Gets the inspection signature from Salesforce
        /// </summary>
        /// <returns>The inspection signature.</returns>
        Task<bool> GetInspectionSignature();

        /// <summary>
        /// Gets the inspection signature image by body.
        /// </summary>
        /// <returns>The inspection signature image by body.</returns>
        Task<bool> GetInspectionSignatureImageByBody();

        /// <summary>
        /// Saves the inspection in Salesforce
        /// </summary>
        /// <returns>The inspection.</returns>
        Task<bool> SaveInspection();

        /// <summary>
        /// Saves the inspection notes.
        /// </summary>
        /// <returns>The inspection notes.</returns>
        /// <param name="section">Inspection section.</param>
        Task<bool> SaveInspectionNotes(ModelInspectionSection section);

        /// <summary>
        /// Unlike the other inspection save methods, this one returns a string rather than a
        /// success flag.
        /// </summary>
        Task<string> SaveInspectionSection(ModelInspectionSection section);

        /// <summary>
        /// Saves the inspection signature.
        /// </summary>
        /// <returns>The inspection signature.</returns>
        Task<bool> SaveInspectionSignature();

        /// <summary>
        /// Deletes the inspection section note.
        /// </summary>
        /// <returns>The inspection section note.</returns>
        /// <param name="noteId">Note identifier.</param>
        Task<bool> DeleteInspectionSectionNote(string noteId);

        /// <summary>
        /// Update Asset image
        /// </summary>
        /// <param name="environment">The environment url to use.</param>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="imageType">Image type.</param>
        /// <param name="imageByteArray">Image byte array.</param>
        /// <returns>Image URL</returns>
        Task<string> UpdateAssetImage(string environment, long assetId, AllowedImageType imageType, byte[] imageByteArray);

        /// <summary>
        /// Logout from Salesforce and Mobile API
        /// </summary>
        /// <returns>The out.</returns>
        Task<bool> LogOut();

        /// <summary>
        /// Clear all settings
        /// </summary>
        void Clear();

        /// <summary>
        /// Current Work Order
        /// </summary>
        OrderViewModel CurrentWorkOrder { get; set; }
        
        /// <summary>
        /// For Bluetooth device connect
        /// </summary>
        string MobileDeviceType { get; set; }

        bool ForceFetch { get; set; }

        /// <summary>
        /// Returns whether there is connectivity
        /// </summary>
        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        bool Connected { get; }

        /// <summary>
        /// Check in to Salesforce
        /// </summary>
        /// <returns>The in.</returns>
        Task<bool> CheckIn();

        /// <summary>
        /// Check out from Salesforce
        /// </summary>
        /// <returns></returns>
        Task<bool> CheckOut();

        /// <summary>
        /// Inspection state held on the service. SaveInspection, SaveInspectionSignature and the
        /// inspection get methods take no arguments, so they can only act on state held by the
        /// service.
        /// </summary>
        ModelWorkOrderInspection Inspection { get; set; }
        SalesForceEnums.InspectionType InspectionType { get; set; }
        SalesForceEnums.InspectionSectionType CurrentSectionType { get; set; }
        /// <summary>
        /// No setter in the contract, so callers can read these two flags but cannot reset them
        /// through it.
        /// </summary>
        bool IsSignatureCaptured { get; }
        bool IsSaved { get; }

        /// <summary>
        /// Saves the work order status in Salesforce
        /// </summary>
        /// <returns>The work order status.</returns>
        Task<bool> SaveWorkOrderStatus();
        
        /// <summary>
        /// Read-only. GetWorkOrderCompletionStatus returns the same model type asynchronously.
        /// </summary>
        ModelWorkOrderCompletionStatus WorkOrderCompletionStatus { get; }

        /// <summary>
        /// Check if work order is completed in Salesforce
        /// </summary>
        /// <returns>The work order completed.</returns>
        Task<bool?> IsWorkOrderCompleted();

        /// <summary>
        /// Gets the work order completion status.
        /// </summary>
        /// <returns>The work order completion status.</returns>
        Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatus();

        /// <summary>
        /// Updates the work order status.
        /// </summary>
        /// <returns>The work order status.</returns>
        Task<bool> UpdateWorkOrderStatus(SalesForceEnums.WorkOrderStatus status);

        /// <summary>
        /// Inventory reads are keyed by work order id. The Get methods return view models and the
        /// FetchGet methods return raw models.
        /// </summary>
        Task<List<InventoryUnitViewModel>> GetInventorySerialisedPeripherals(string workOrderId);

        /// <summary>
        /// The only inventory read that also takes a messenger.
        /// </summary>
        Task<InventoryUnitViewModel> GetInventoryMobileDevice(string workOrderId, IMvxMessenger messenger);

        Task<List<SerialNumberViewModel>> GetAvailableInventorySerialNumbers(string productName);

        Task<bool> UpdateItemQuantity(string caseProductId, int newQuantity);

        Task<bool> ChangeInventoryAssetSerialNumber(string caseProductId, string newAssetId);

        Task<bool> AddInventoryItem(string itemId, string caseProductId, int quantity);

        Task<List<InventoryItemViewModel>> GetAvailableInventoryItems(InventoryUnitViewModel unitViewModel);

        Task<bool> RemoveInventoryItem(string itemId);

        Task FetchDiagnosticData(DiagnosticsViewModel vm);

        /// <summary>
        /// Returns raw inventory item models, with every pricing argument passed as a plain string.
        /// </summary>
        Task<List<ModelInventoryItem>> FetchGetInventoryItems(string workOrderId, string caseProductId, string priceBookId,
                                                              string currencyIsoCode, string pricingType);

        Task<ModelInventoryMobileDevice> FetchGetInventoryMobileDevice(string workOrderId);

        Task<List<ModelInventoryPeripheral>> FetchGetInventoryPeripherals(string workOrderId);
        
        /// <summary>
        /// Inventory edit state held as loose settable properties. Values set here stay until
        /// overwritten or cleared, so a stale value survives between edits.
        /// </summary>
        bool IsItemQuantityUpdated { get; set; }
        int ItemQuantityIndex { get; set; }
        
        string ItemQuantityValueString { get; set; }
        
        bool HasInventorySerialNumberChanged { get; set; }
        
        bool HasInventoryItemChanged { get; set; }
        
        bool IsBusyUpdating { get; set; }
        
        string ItemLabel { get; set; }
        string ItemValue { get; set; }
        
        string ParentId { get; set; }
        
        int ItemQuantity { get; set; }
        
        List<string> ExcludeItems { get; set; }
        
        /// <summary>
        /// Add-item state is held entirely as strings, including the quantity, while
        /// AddInventoryItem itself takes an int quantity.
        /// </summary>
        string AddItemId { get; set; }
        string AddItemDeviceId { get; set; }
        string AddItemNewQty { get; set; }
        string AddItemWorkOrderId { get; set; }
        string AddItemParentId { get; set; }
        
        bool IsInventoryItemAdded { get; set; }

        /// <summary>
        /// Gets the measurement unit list from mobile API
        /// </summary>
        /// <returns>The measurement unit list.</returns>
        Task<List<SettingViewModel>> GetMeasurementUnitList();

        /// <summary>
        /// Gets the consumption type list from mobile API
        /// </summary>
        /// <returns>The consumption type list.</returns>
        Task<List<SettingViewModel>> GetConsumptionTypeList();

        /// <summary>
        /// Gets the type of the date separator.
        /// </summary>
        /// <returns>The date separator type list.</returns>
        Task<List<SettingViewModel>> GetDateSeparatorTypeList();

        /// <summary>
        /// Same shape as the other setting list calls, returning SettingViewModel items.
        /// </summary>
        Task<List<SettingViewModel>> GetDateFormatTypeList();

        Task<List<SettingViewModel>> GetTimeFormatTypeList();

        /// <summary>
        /// Update diagnostic config value
        /// </summary>
        /// <returns>The SF diag config value.</returns>
        /// <param name="vm">Diagnostic Config Value.</param>
        Task<bool> UpdateDiagnosticConfigValues(DiagnosticConfigDetailViewModel vm);

        /// <summary>
        /// Update user setting
        /// </summary>
        Task<bool> UpdateSystemUserSettings();

        /// <summary>
        /// No setter in the contract. UpdateCurrentEnvironment is the way to change it through this
        /// interface.
        /// </summary>
        string CurrentEnvironment { get; }
        
        /// <summary>
        /// Update the host address to the selected server
        /// </summary>
        void UpdateCurrentEnvironment(Server server);

        /// <summary>
        /// Gets the selected organisation.
        /// </summary>
        /// <returns>The selected organisation.</returns>
        Task<OrganisationModel> GetSelectedOrganisation();

        /// <summary>
        /// Gets the organisation list from mobile API
        /// </summary>
        /// <returns>The organisation list.</returns>
        Task<ObservableCollection<OrganisationViewModel>> FetchOrganisations();

        /// <summary>
        /// Get the organisations from the cache
        /// </summary>
        /// <returns>The organisations from cache.</returns>
        Task<List<OrganisationModel>> GetOrganisationsFromCache();

        /// <summary>
        /// Updates the selected organisation in the settings
        /// </summary>
        /// <returns>The selected organisation.</returns>
        /// <param name="organisation">Organisation.</param>
        Task UpdateSelectedOrganisation<TOrganisation>(TOrganisation organisation);

        /// <summary>
        /// Gets the selected site
        /// </summary>
        /// <returns>The selected site.</returns>
        Task<SiteModel> GetSelectedSite();

        /// <summary>
        /// Fetch sites
        /// </summary>
        /// <returns>The sites.</returns>
        Task<ObservableCollection<SiteViewModel>> FetchSites();

        /// <summary>
        /// Gets the sites from cache.
        /// </summary>
        /// <returns>The sites from cache.</returns>
        Task<List<SiteModel>> GetSitesFromCache();

        /// <summary>
        /// Updates the selected site in the settings
        /// </summary>
        /// <returns>The site.</returns>
        /// <param name="site">Site.</param>
        Task UpdateSelectedSite<TSite>(TSite site);

        /// <summary>
        /// Gets the selected asset
        /// </summary>
        /// <returns>The selected asset.</returns>
        AssetModel SelectedAsset {get;}

        /// <summary>
        /// Fetches the asset list.
        /// </summary>
        /// <returns>The asset list.</returns>
        /// <param name="searchTerm">Search term.</param>
        Task<ObservableCollection<AssetViewModel>> FetchAssetList(string searchTerm);

        /// <summary>
        /// Updates the selected asset in the settings
        /// </summary>
        /// <param name="asset">Asset.</param>
        void UpdateSelectedAsset(AssetViewModel asset);

        /// <summary>
        /// Clears the selections.
        /// </summary>
        /// <returns>The selections.</returns>
        Task ClearSelections();

        /// <summary>
        /// Clear all cached models
        /// </summary>
        /// <returns>The cache.</returns>
        Task ClearCache();

        /// <summary>
        /// Determines whether the current user has the specified permission.
        /// </summary>
        /// <returns><c>true</c> if this instance is authorised the specified permission; otherwise, <c>false</c>.</returns>
        /// <param name="permission">Permission.</param>
        Task<bool> IsAuthorised(long permission);

        /// <summary>
        /// A separate property from IUserSettings.AutoLogin. The contract does not tie the two
        /// together.
        /// </summary>
        bool CanAutoLogin { get; set; }

        string TracerString { get; set; }

        bool HasDiscoveredTalsaTixDevice { get; set; }

        bool IsCentralPoweredOn { get; set; }

        /// <summary>
        /// A plain List rather than an observable collection, so adding or removing devices raises
        /// no change notification.
        /// </summary>
        List<BluetoothDeviceViewModel> BLEDevices { get; set; }

        /// <summary>
        /// Two independent scan counters. Nothing in the contract keeps them in step.
        /// </summary>
        int ScansCount { get; set; }
        int ScansCountSub { get; set; }

        /// <summary>
        /// Gets the mobile unit configuration from mobile API
        /// </summary>
        /// <returns>The mobile unit configuration.</returns>
        Task<MobileUnitConfigurationModel> GetMobileUnitConfiguration();

        bool IsDiscoveryViewModel { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether this instance is engine hours enabled.
        /// </summary>
        /// <returns><c>true</c> if this instance is engine hours enabled; otherwise, <c>false</c>.</returns>
        Task<bool> IsEngineHoursEnabled();

        /// <summary>
        /// Bluetooth session state held as loose flags. HasFetchedCount is an int, not a bool.
        /// </summary>
        string DeviceIMEI { get; set; }
        bool MustAutoConnect { get; set; }
        bool HasAddedTalsatixDevice { get; set; }
        int HasFetchedCount { get; set; }
        bool IsDiagnosticsMode { get; set; }
        string FmVehicleId { get; set; }
        bool IsAssetBluetoothDevice { get; set; }
        /// <summary>
        /// The only read-only flag in this group.
        /// </summary>
        bool IsDebugMode { get; }

        //------------------------------------------
        //-- The asset menu flow. The calls that take no asset are for the asset of the
        //-- IAssetDetailsViewModel its screens share.
        //------------------------------------------

        /// <summary>
        /// Set as the asset menu appears, so a screen opened from it can tell.
        /// </summary>
        bool NavigateFromMenu { get; set; }

        /// <summary>
        /// The selected organisation's id; 0 with none.
        /// </summary>
        long CurrentOrganisationId64 { get; }

        Task<InstallSummaryModel> GetInstallSummary();

        Task<ConfigGroupSummaryModel> GetConfigurationGroupSummary();

        /// <returns>The new image's URL; empty when the upload failed.</returns>
        Task<string> UpdateAssetImage(AllowedImageType imageType, byte[] imageByteArray);

        Task<TripModel> GetLatestTripForAsset(string environment, long assetId, long orgId);

        Task<Mobile.Api.Common.Models.Fleet.AssetModel> UpdateAssetDetails(string environment, Mobile.Api.Common.Models.Fleet.AssetModel asset);

        Task<Mobile.Api.Common.Models.Diagnostics.PreDiagnosticsDataModel> GetPreDiagnosticsDataModel(string environment, long orgId, long assetId);

        Task<Mobile.Api.Common.Models.Config.AssignImeiMobileUnit> AssignImei(string imei);

        /// <summary>
        /// Asks for the unit's configuration to be compiled, and with autoUpload uploaded to the unit.
        /// </summary>
        Task RequestMobileUnitConfigurationCompile(bool autoUpload);

        /// <summary>
        /// The actions that can be taken on a configuration in this status, first the one to offer.
        /// </summary>
        Task<List<string>> GetActionsForConfigurationStatus(string configurationStatus);

        /// <summary>
        /// Asks for the unit's firmware to be updated to its preferred version.
        /// </summary>
        Task UpdateMobileUnitFirmware(long orgId, long assetId);

        /// <param name="requestFlags">One CommsType.</param>
        Task<ObservableCollection<CommsLogViewModel>> GetLastMessageStatusesForTypes(int requestFlags);

        /// <summary>
        /// The latest trips of the trips screen's asset.
        /// </summary>
        Task<ObservableCollection<TripViewModel>> FetchTripList(int quantity, TripsViewModel tripsViewModel);

        /// <summary>
        /// The events between two UTC times, each labelled with the trip's date.
        /// </summary>
        Task<ObservableCollection<ViewModels.Events.EventViewModel>> FetchEventsListForTrip(string startDateTimeUtc, string endDateTimeUtc, string dateOfTrip);

        /// <summary>
        /// As FetchEventsListForTrip, the events still active only.
        /// </summary>
        Task<ObservableCollection<ViewModels.Events.EventViewModel>> FetchActiveEventsListForTrip(string startDateTimeUtc, string endDateTimeUtc, string dateOfTrip);

        Task<string> GetDetailedTripInfo(string startDateTimeUtc, string endDateTimeUtc);
    }
}
