using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TalsaTix.SalesForce.Api.Client.Core.Models;

namespace TalsaTix.SalesForce.Api.Client.Core.Contracts
{
    /// <summary>
    /// Performs data/model and salesforce object related API calls
    /// </summary>
    public interface ISalesForceApiDataClient
    {
		#region TechnicianHub

	    /// <summary>
	    /// Retrieves all available work orders for the specified user and technician
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="userId">agent's user id</param>
	    /// <param name="technicianId">agent's id (binder number)</param>
	    /// <returns>Task List {ModelWorkOrderBasic}</returns>
	    Task<List<ModelWorkOrderBasic>> GetAvailableWorkOrdersAsync(string instanceUrl, string authToken, string userId,
		    string technicianId);

	    /// <summary>
	    /// Retrieves all work orders that the specified user and technichian have already accepted
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="userId">agent's user id</param>
	    /// <param name="technicianId">agent's id (binder number)</param>
	    /// <returns>Task List {ModelWorkOrderBasic}</returns>
	    Task<List<ModelWorkOrderBasic>> GetMyWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId);

	    /// <summary>
	    /// Retrieves 'my' work orders and 'available' work orders for the specified user and technician
	    /// This is a convenience method that calls GetAvailableWorkOrdersAsync and GetMyWorkOrdersAsync
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="userId">agent's user id</param>
	    /// <param name="technicianId">agent's id (binder number)</param>
	    /// <returns>Task List {ModelWorkOrderBasic}</returns>
		Task<List<ModelWorkOrderBasic>> GetCombinedWorkOrdersAsync(string instanceUrl, string authToken, string userId,	string technicianId);

	    /// <summary>
	    /// Retrieves a single work order based on workOrderId, the workOrderId can be either 
	    /// sales force object id or the sales force alternative id which is 'CaseNumber' for the work order object
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force object id for work order (Case)</param>
	    /// <returns>Task Model {ModelWorkOrder}</returns>
		 Task<ModelWorkOrder> GetWorkOrderAsync(string instanceUrl, string authToken, string workOrderId);

	    /// <summary>
	    /// Agent accepts the work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="userId">agent's user id</param>
	    /// <param name="technicianId">agent's id (binder number)</param>
	    /// <param name="workOrderId">work order id for storage (case)</param>
	    /// <returns>Task Bool</returns>
	    Task<bool> AcceptWorkOrderAsync(string instanceUrl, string authToken, string userId, string technicianId, string workOrderId);

	    /// <summary>
	    /// Agent dis-accepts the work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">work order id for storage (case)</param>
	    /// <returns>Task Bool</returns>
		Task<bool> DeAcceptWorkOrderAsync(string instanceUrl, string authToken, string workOrderId);

		/// <summary>
		/// This call allows for the collection and submission of data concerning non-work order related information
		/// It is restricted to ONLY a technician object related to the user
		/// The salesforce instance will determine the body type, based on the API binding
		/// If submitting data to a restful API the body type will be application/JSON
		/// If submitting data to a SOAP API the body type will be text/XML
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">The sales force token</param>
		/// <returns>Task Bool</returns>
		Task<bool> TechnicianCheckInAsync(string instanceUrl, string authToken);

		/// <summary>
		/// This call allows for the collection and submission of data concerning non-work order related information
		/// It is restricted to ONLY a technician object related to the user
		/// The salesforce instance will determine the body type, based on the API binding
		/// If submitting data to a restful API the body type will be application/JSON
		/// If submitting data to a SOAP API the body type will be text/XML
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">The sales force token</param>
		/// <returns>Task Bool</returns>
		Task<bool> TechnicianCheckOutAsync(string instanceUrl, string authToken);
		#endregion

		#region Inspection

	    /// <summary>
	    /// Retrieves all inspection sections, given an inspection type and a work order id
	    /// This call will filter out redundant sections by comparing against the salesforce object for allowable sections
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="inspectionType">inspection type (pre/during/post)</param>
	    /// <param name="workOrderId">sales force object id for work order (Case)</param>
	    /// <returns>Task List {ModelInspectionSection}</returns>
	    Task<List<ModelInspectionSection>> GetInspectionSectionsAsync(string instanceUrl, string authToken,
		    SalesForceEnums.InspectionType inspectionType, string workOrderId);

	    /// <summary>
	    /// Retrieves a single inspection section, given an inspection section id
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="sectionId">inspection section id</param>
	    /// <returns>Task Model {ModelInspectionSection}</returns>
	    Task<ModelInspectionSection> GetInspectionSectionAsync(string instanceUrl, string authToken, string sectionId);

		/// <summary>
		/// Retrieves a single inspection section, given an inspection and section type and a work order id
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="workorderId">sales force work order id</param>
		/// <param name="inspectionType">inspection type (pre/during/post)</param>
		/// <param name="sectionType">inspection section type</param>
		/// <returns>Task Model {ModelInspectionSection}</returns>
	    Task<ModelInspectionSection> GetInspectionSectionAsync(string instanceUrl, string authToken,
		    string workorderId, SalesForceEnums.InspectionType inspectionType, SalesForceEnums.InspectionSectionType sectionType);

	    /// <summary>
	    /// Retrieves a single inspection section note details given an inspection section note id
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="noteId">inspection section note id</param>
	    /// <returns>Task Model {ModelInspectionSectionNote}</returns>
	    Task<ModelInspectionSectionNote> GetInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId);

	    /// <summary>
	    /// Retrieves all notes for a given section by section id
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="sectionId">inspection section id</param>
	    /// <returns>Task List {ModelInspectionSectionNote}</returns>
		Task<List<ModelInspectionSectionNote>> GetInspectionSectionNotesAsync(string instanceUrl, string authToken, string sectionId);

	    /// <summary>
	    /// Permanently deletes an inspection section note given the note id
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="noteId">inspection section note id</param>
	    /// <returns>Task Bool</returns>
		Task<bool> DeleteInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId);

	    /// <summary>
	    /// Saves (creates or updates) a single inspection section
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="section">inspection section model</param>
	    /// <returns>Task String (record Id)</returns>
		Task<string> SaveInspectionSectionAsync(string instanceUrl, string authToken, ModelInspectionSection section);

		/// <summary>
		/// Sequentially saves (creates or updates) a collection of inspection sections
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="sections">inspection section model collection</param>
		/// <returns>Task Dictionary {SalesForceEnums.InspectionSectionType,string} (record Id)</returns>
		Task<Dictionary<SalesForceEnums.InspectionSectionType, string>> SaveInspectionSectionsAsync(string instanceUrl, string authToken, List<ModelInspectionSection> sections);

		/// <summary>
		/// Saves (creates or updates) a single inspection section note
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="note">inspection section note model</param>
		/// <returns>Task String (record Id)</returns>
		Task<string> SaveInspectionSectionNoteAsync(string instanceUrl, string authToken, ModelInspectionSectionNote note);

		/// <summary>
		/// Sequentially saves (creates or updates) a collection of inspection section notes
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="notes">inspection section note model collection</param>
		/// <returns>Task Bool</returns>
		Task<bool> SaveInspectionSectionNotesAsync(string instanceUrl, string authToken, List<ModelInspectionSectionNote> notes);


	    /// <summary>
	    /// Saves (creates or updates) a single inspection signature
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="signature">inspection signature requires inspection type, workorder id or signature id</param>
	    /// <returns>Task String (record Id)</returns>
		Task<string> SaveInspectionSignatureAsync(string instanceUrl, string authToken, ModelInspectionSignature signature);


		/// <summary>
		/// Retrieves a complete set of inspection signatures given an inspection type and work order id
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="inspectionType">inspection type (pre/during/post)</param>
		/// <param name="workOrderId">sales force work order id</param>
		/// <returns>Task Model {ModelInspectionSignature}</returns>
		Task<ModelInspectionSignature> GetInspectionSignatureAsync(string instanceUrl, string authToken,
			SalesForceEnums.InspectionType inspectionType, string workOrderId);

		#endregion

		#region WorkOrder

	    /// <summary>
	    /// Gets the work order status for a given work order id
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <returns>Task Model {ModelWorkOrderCompletionStatus}</returns>
	    Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatusAsync(string instanceUrl, string authToken,
		    string workOrderId);

	    /// <summary>
	    /// Saves (creates, or updates) a work order completion status
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="status">work order completion status</param>
	    /// <returns>Task String (record Id)</returns>
		Task<string> SaveWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, ModelWorkOrderCompletionStatus status);
	
		/// <summary>
		/// Saves a work order inspection
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="inspection">work order inspection record</param>
		/// <returns>Task Bool</returns>
		Task<bool> SaveWorkOrderInspectionAsync(string instanceUrl, string authToken, ModelWorkOrderInspection inspection);

		/// <summary>
		/// Retrieves the work order status
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="workOrderId">sales force work order id</param>
		/// <returns>Task Model {ModelWorkOrderStatus}</returns>
		Task<ModelWorkOrderStatus> GetWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId);

	    /// <summary>
	    /// Updates the work order status
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <param name="status">status enum</param>
	    /// <returns>Task Bool</returns>
		Task<bool> UpdateWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId, SalesForceEnums.WorkOrderStatus status);

	    /// <summary>
	    /// Completes the given work order id. Checks that all inspection sections are complete, then sets a completed on the work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <returns>Task Bool</returns>
	    Task<bool> CompleteWorkOrderAsync(string instanceUrl, string authToken, string workOrderId);
		#endregion

		#region Inventory

	    /// <summary>
	    /// Retrieves the current work order device information (only the device and account, not the fitment center)
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <returns>Task Model {ModelInventoryMobileDevice}</returns>
	    Task<ModelInventoryMobileDevice> GetInventoryMobileDeviceAsync(string instanceUrl, string authToken, string workOrderId);

	    /// <summary>
	    /// Retrieves the current work order peripherals  (only the peripherals, not the device or fitment center)
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <returns>Task List {ModelInventoryPeripheral}</returns>
		Task<List<ModelInventoryPeripheral>> GetInventoryPeripheralCollectionAsync(string instanceUrl, string authToken,	string workOrderId);
		
		/// <summary>
		/// Changes a serial number of the given case product
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="workOrderId">sales force work order id</param>
		/// <param name="caseProductId">sales force case product id</param>
		/// <param name="newAssetId">sales force asset id of new asset(serial)</param>
		/// <returns>Task Bool</returns>
		Task<bool> ChangeInventoryAssetSerialNumberAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string newAssetId);

	    /// <summary>
	    /// Programmatically adds an item to the current work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <param name="parentCaseProductId">sales force case product id for parent (nullable)</param>
	    /// <param name="priceBookEntryId">sales force price book entry id for the item</param>
	    /// <param name="quantity">buy quantity</param>
	    /// <returns>Task Bool</returns>
		Task<bool> AddInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity);

	    /// <summary>
	    /// Programmatically removes an item to the current work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <param name="caseProductId">sales force case product id</param>
	    /// <returns>Task Bool</returns>
		Task<bool> RemoveInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId);

	    /// <summary>
	    /// Programmatically updates the quantity of an item on the current work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <param name="caseProductId">sales force case product id</param>
	    /// <param name="newQuantity">new quantity for the item</param>
	    /// <returns>Task Bool</returns>
		Task<bool> UpdateInventoryItemQuantityAsync(string instanceUrl, string authToken, string workOrderId,
			string caseProductId, int newQuantity);
		
		/// <summary>
		/// Programmatically retrieves all serial numbers from asset object, given and account Id and a fitment center id
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="workOrderId">sales force work order id</param>
		/// <param name="accountId">sales force account id</param>
		/// <param name="fitmentCenterId">sales force fitment center id</param>
		/// <param name="productName">product name AXItemId__c</param>
		/// <returns>Task List {ModelInventoryAsset}</returns>
		Task<List<ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbersAsync(string instanceUrl, string authToken, string workOrderId, string accountId, string fitmentCenterId,	string productName);

	    /// <summary>
	    /// Programmatically retrieves all available devices from the price book, given the work order, price book2 id, currency and pricing type
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <param name="caseProductId">sales force case product id (nullable)</param>
	    /// <param name="priceBook2Id">sales force price book id</param>
	    /// <param name="currencyIsoCode">sales force account currency code (ISO-3)</param>
	    /// <param name="pricingType">sales force account pricing type</param>
	    /// <returns>Task List {ModelInventoryItem}</returns>
		Task<List<ModelInventoryItem>> GetAvailableInventoryItemsAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId,
														string priceBook2Id, string currencyIsoCode,
														string pricingType);

	    /// <summary>
	    /// Programmatically retrieves the account Id and fitment center Id associated with a work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="workOrderId">sales force work order id</param>
	    /// <returns>Task Model {ModelCaseAccountAndFitmentId}</returns>
		Task<ModelCaseAccountAndFitmentId> GetInventoryCaseAccountAndFitmentAsync(string instanceUrl, string authToken,string workOrderId);

	    /// <summary>
	    /// Gets the account from work order
	    /// </summary>
	    /// <param name="instanceUrl">base sales force sandbox/production url</param>
	    /// <param name="authToken">authentication token</param>
	    /// <param name="accountNo">sales force account id</param>
	    /// <returns>Task Model {ModelAccount}</returns>
		Task<ModelAccount> GetAccountAsync(string instanceUrl, string authToken, string accountNo);

		#endregion

		/// <summary>
		/// Get asset
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="assetId">asset id</param>
		/// <returns>ModelAsset</returns>
		Task<ModelAsset> GetAssetAsync(string instanceUrl, string authToken, string assetId);

		/// <summary>
		/// Adds a new asset intended for programmatic use
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="asset">asset model</param>
		Task<string> AddAssetAsync(string instanceUrl, string authToken, ModelAsset asset);

		/// <summary>
		/// Updates an asset, intended for programmatic use
		/// </summary>
		/// <param name="instanceUrl">base sales force sandbox/production url</param>
		/// <param name="authToken">authentication token</param>
		/// <param name="asset">asset model</param>
		Task<bool> UpdateAssetAsync(string instanceUrl, string authToken, ModelAsset asset);
	}
}
