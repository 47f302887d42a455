/*
 * Declares the SalesForce data access behind the client. There are two login routes, each with its
 * own logout: Login with a client id and secret, and SoapLogin with an organisation id.
 * SetAuthResponse lets an authorisation obtained elsewhere be installed without logging in. From
 * IRepoBase the repo also carries a keyed authenticated check and a reset. The work order,
 * inspection, completion and inventory calls take string record ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TechnicianTool.Mobile.Api.Client.Repos
{
    public interface ISalesForceRepo : IRepoBase
    {
        /// <summary>
        /// Accepts a ModelBasicAuthorisation, the same type Login and SoapLogin return, so an
        /// earlier result can be handed back in.
        /// </summary>
        void SetAuthResponse(ModelBasicAuthorisation authorisation);

        //-- Login got username & password
        Task<ModelBasicAuthorisation> Login(string username, string password, string clientId, string clientSecret);

        /// <summary>
        /// Logout pairs with Login and SoapLogout with SoapLogin; each reports success as a bool.
        /// </summary>
        Task<bool> Logout();

        //-- Login to Soap API
        Task<ModelBasicAuthorisation> SoapLogin(string username, string password, string clientId,
            string organisationId);

        Task<bool> SoapLogout();

        Task<ModelWorkOrder> GetWorkOrderDetails(string workOrderId);

        Task<List<ModelWorkOrderBasic>> GetAvailableWorkOrders();

        Task<List<ModelWorkOrderBasic>> GetMyWorkOrders();

        Task<List<ModelWorkOrderBasic>> GetCombinedWorkOrders();

        Task<bool> AcceptWorkOrder(string workOrderId);

        Task<bool> DeAcceptWorkOrder(string workOrderId);

        Task<bool> CheckIn();

        Task<bool> CheckOut();

        Task<bool> UpdateWorkOrderStatus(string workOrderId, SalesForceEnums.WorkOrderStatus status);

        Task<List<ModelInspectionSection>> GetInspectionSections(SalesForceEnums.InspectionType inspectionType, string workOrderId);

        Task<ModelInspectionSection> GetInspectionSection(string sectionId);

        Task<ModelInspectionSectionNote> GetInspectionSectionNote(string noteId);

        Task<List<ModelInspectionSectionNote>> GetInspectionSectionNotes(string sectionId);

        Task<bool> DeleteInspectionSectionNote(string noteId);

        Task<string> SaveInspectionSection(ModelInspectionSection section);

        /// <summary>
        /// The list form of a save reports only overall success, while saving a single section
        /// returns a string.
        /// </summary>
        Task<bool> SaveInspectionSections(List<ModelInspectionSection> sections);

        Task<string> SaveInspectionSectionNote(ModelInspectionSectionNote note);

        Task<bool> SaveInspectionSectionNotes(List<ModelInspectionSectionNote> notes);

        Task<string> SaveInspectionSignature(ModelInspectionSignature signature);

        Task<ModelInspectionSignature> GetInspectionSignature(SalesForceEnums.InspectionType inspectionType, string workOrderId);

        Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatus(string workOrderId);

        Task<string> SaveWorkOrderCompletionStatus(ModelWorkOrderCompletionStatus status);

        Task<bool> SaveWorkOrderInspection(ModelWorkOrderInspection inspection);

        Task<byte[]> GetImageBodyAsync(string imageBodyUrl);

        Task<byte[]> GetAttachmentImageAsync(string noteId);
        Task<ModelInventoryMobileDevice> GetInventoryMobileDevice(string workOrderId);
        Task<List<ModelInventoryPeripheral>> GetInventoryPeripheralCollection(string workOrderId);

        Task<List<ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbers(string workOrderId, string accountId, string fitmentCenterId, string productName);

        Task<bool> ChangeInventoryAssetSerialNumber(string workOrderId, string caseProductId, string newAssetId);

        /// <summary>
        /// The second argument is named parentId here but caseProductId on
        /// ITechnicianToolMobileApiClient.
        /// </summary>
        Task<List<ModelInventoryItem>> GetAvailableInventoryItems(string workOrderId, string parentId, string priceBookId, string currencyIsoCode, string pricingType);

        Task<bool> AddInventoryItem(string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity);

        Task<bool> RemoveInventoryItem(string workOrderId, string caseProductId);

        Task<bool> UpdateInventoryItemQuantity(string workOrderId, string caseProductId, int newQuantity);

        /// <summary>
        /// Returns the SalesForce credentials as string pairs rather than as a
        /// ModelBasicAuthorisation.
        /// </summary>
        Dictionary<string, string> GetSalesForceAuthication();
    }
}
