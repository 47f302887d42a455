using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Impl
{
    public abstract class SalesForceApiClientBase
    {
        protected SalesForceApiClientBase(HttpClient httpClient, bool disposeHttpClient)
        {
        }

        protected Task<ModelBasicAuthorisation> LoginAsync(string serverBaseUrl, string username, string password, string clientId, string clientSecret, bool configureAwait = true) { throw new NotImplementedException(); }
        protected ModelBasicAuthorisation Login(string serverBaseUrl, string username, string password, string clientId, string clientSecret) { throw new NotImplementedException(); }
        protected Task<bool> LogoutAsync(string instanceUrl, string authToken, bool configureAwait = true) { throw new NotImplementedException(); }
        protected bool Logout(string instanceUrl, string authToken) { throw new NotImplementedException(); }
        protected Task<ModelBasicAuthorisation> SoapLoginAsync(string serverBaseUrl, string username, string password, string clientId, string organisationId, bool configureAwait = true) { throw new NotImplementedException(); }
        protected Task<bool> SoapLogoutAsync(string serverBaseUrl, string authToken, bool configureAwait = true) { throw new NotImplementedException(); }
        protected ModelBasicAuthorisation SoapLogin(string serverBaseUrl, string username, string password, string clientId, string organisationId) { throw new NotImplementedException(); }
        protected bool SoapLogout(string serverBaseUrl, string authToken) { throw new NotImplementedException(); }
        protected Task<ModelSystemUser> GetSystemUserAsync(string userId, string authToken) { throw new NotImplementedException(); }
        protected ModelSystemUser GetSystemUser(string userId, string authToken) { throw new NotImplementedException(); }
        protected Task<ModelUserProfile> GetUserProfileAsync(string instanceUrl, string authToken, string userId) { throw new NotImplementedException(); }
        protected Task<List<ModelWorkOrderBasic>> GetAvailableWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId) { throw new NotImplementedException(); }
        protected Task<List<ModelWorkOrderBasic>> GetMyWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId) { throw new NotImplementedException(); }
        protected Task<List<ModelWorkOrderBasic>> GetCombinedWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId) { throw new NotImplementedException(); }
        protected Task<ModelWorkOrder> GetWorkOrderAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<bool> AcceptWorkOrderAsync(string instanceUrl, string authToken, string userId, string technicianId, string workOrderId) { throw new NotImplementedException(); }
        protected Task<bool> DeAcceptWorkOrderAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<bool> TechnicianCheckInAsync(string instanceUrl, string authToken) { throw new NotImplementedException(); }
        protected Task<bool> TechnicianCheckOutAsync(string instanceUrl, string authToken) { throw new NotImplementedException(); }
        protected Task<List<ModelInspectionSection>> GetInspectionSectionsAsync(string instanceUrl, string authToken, SalesForceEnums.InspectionType inspectionType, string workOrderId) { throw new NotImplementedException(); }
        protected Task<ModelInspectionSection> GetInspectionSectionAsync(string instanceUrl, string authToken, string sectionId) { throw new NotImplementedException(); }
        protected Task<ModelInspectionSection> GetInspectionSectionAsync(string instanceUrl, string authToken, string workorderId, SalesForceEnums.InspectionType inspectionType, SalesForceEnums.InspectionSectionType sectionType) { throw new NotImplementedException(); }
        protected Task<ModelInspectionSectionNote> GetInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId) { throw new NotImplementedException(); }
        protected Task<List<ModelInspectionSectionNote>> GetInspectionSectionNotesAsync(string instanceUrl, string authToken, string sectionId) { throw new NotImplementedException(); }
        protected Task<bool> DeleteInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId) { throw new NotImplementedException(); }
        protected Task<string> SaveInspectionSectionAsync(string instanceUrl, string authToken, ModelInspectionSection section) { throw new NotImplementedException(); }
        protected Task<Dictionary<SalesForceEnums.InspectionSectionType, string>> SaveInspectionSectionsAsync(string instanceUrl, string authToken, List<ModelInspectionSection> sections) { throw new NotImplementedException(); }
        protected Task<string> SaveInspectionSectionNoteAsync(string instanceUrl, string authToken, ModelInspectionSectionNote note) { throw new NotImplementedException(); }
        protected Task<bool> SaveInspectionSectionNotesAsync(string instanceUrl, string authToken, List<ModelInspectionSectionNote> notes) { throw new NotImplementedException(); }
        protected Task<string> SaveInspectionSignatureAsync(string instanceUrl, string authToken, ModelInspectionSignature signature) { throw new NotImplementedException(); }
        protected Task<ModelInspectionSignature> GetInspectionSignatureAsync(string instanceUrl, string authToken, SalesForceEnums.InspectionType inspectionType, string workOrderId) { throw new NotImplementedException(); }
        protected Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<string> SaveWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, ModelWorkOrderCompletionStatus status) { throw new NotImplementedException(); }
        protected Task<bool> SaveWorkOrderInspectionAsync(string instanceUrl, string authToken, ModelWorkOrderInspection inspection) { throw new NotImplementedException(); }
        protected Task<ModelWorkOrderStatus> GetWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<bool> UpdateWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId, SalesForceEnums.WorkOrderStatus status) { throw new NotImplementedException(); }
        protected Task<bool> CompleteWorkOrderAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<ModelInventoryMobileDevice> GetInventoryMobileDeviceAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<List<ModelInventoryPeripheral>> GetInventoryPeripheralCollectionAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<bool> ChangeInventoryAssetSerialNumberAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string newAssetId) { throw new NotImplementedException(); }
        protected Task<bool> AddInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity) { throw new NotImplementedException(); }
        protected Task<bool> RemoveInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId) { throw new NotImplementedException(); }
        protected Task<bool> UpdateInventoryItemQuantityAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, int newQuantity) { throw new NotImplementedException(); }
        protected Task<List<ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbersAsync(string instanceUrl, string authToken, string workOrderId, string accountId, string fitmentCenterId, string productName) { throw new NotImplementedException(); }
        protected Task<List<ModelInventoryItem>> GetAvailableInventoryItemsAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string priceBook2Id, string currencyIsoCode, string pricingType) { throw new NotImplementedException(); }
        protected Task<ModelCaseAccountAndFitmentId> GetInventoryCaseAccountAndFitmentAsync(string instanceUrl, string authToken, string workOrderId) { throw new NotImplementedException(); }
        protected Task<ModelAccount> GetAccountAsync(string instanceUrl, string authToken, string accountNo) { throw new NotImplementedException(); }
        protected Task<ModelAsset> GetAssetAsync(string instanceUrl, string authToken, string assetId) { throw new NotImplementedException(); }
        protected Task<string> AddAssetAsync(string instanceUrl, string authToken, ModelAsset asset) { throw new NotImplementedException(); }
        protected Task<bool> UpdateAssetAsync(string instanceUrl, string authToken, ModelAsset asset) { throw new NotImplementedException(); }
        protected Task<List<T>> QueryAsync<T>(string instanceUrl, string authToken, string query) { throw new NotImplementedException(); }
        protected List<T> Query<T>(string instanceUrl, string authToken, string query) { throw new NotImplementedException(); }
        protected Task<T> GetByIdAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait = true) { throw new NotImplementedException(); }
        protected T GetById<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait = true) { throw new NotImplementedException(); }
        protected Task<T> GetAsync<T>(string instanceUrl, string authToken, string urlSuffix) { throw new NotImplementedException(); }
        protected T Get<T>(string instanceUrl, string authToken, string urlSuffix) { throw new NotImplementedException(); }
        protected Task<ModelResponse> UpdateAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, object recordIdData) { throw new NotImplementedException(); }
        protected ModelResponse Update(string instanceUrl, string authToken, string objectName, string recordId, object recordData) { throw new NotImplementedException(); }
        protected Task<ModelResponse> CreateAsync(string instanceUrl, string authToken, string objectName, object objectData) { throw new NotImplementedException(); }
        protected ModelResponse Create(string instanceUrl, string authToken, string objectName, object objectData) { throw new NotImplementedException(); }
        protected Task<bool> DeleteAsync(string instanceUrl, string authToken, string objectName, string recordId) { throw new NotImplementedException(); }
        protected bool Delete(string instanceUrl, string authToken, string objectName, string recordId) { throw new NotImplementedException(); }
        protected Task<byte[]> GetImageBodyAsync(string instanceUrl, string authToken, string imageBodyUrl) { throw new NotImplementedException(); }
        protected Task<byte[]> GetAttachmentImageAsync(string instanceUrl, string authToken, string attachmentId) { throw new NotImplementedException(); }
        protected Task<bool> DeleteAttachmentAsync(string instanceUrl, string authToken, string attachmentId) { throw new NotImplementedException(); }
    }
}
