/*
 * Implements the auth, data and query client interfaces with a sealed class whose members all pass
 * their arguments unchanged to the same-named member of SalesForceApiClientBase and return its
 * result. No member adds state or logic, so every request, its HTTP work and its failure handling
 * live in the base class, which also receives the HttpClient at construction. Because every member
 * is an explicit interface implementation, callers reach them only through a reference typed as
 * one of those interfaces, such as ISalesForceApiClient, never through the concrete type.
 * Asynchronous members return the base class's Task without awaiting it.
 */
#region Using Statements

using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Contracts;
using TalsaTix.SalesForce.Api.Client.Core.Impl;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

#endregion

namespace TalsaTix.SalesForce.Api.Client.Mobile
{
    /// <summary>
    /// Sealed, so nothing can override or extend this forwarding layer. When an interface signature
    /// changes, both the explicit implementation here and the base member it calls must change with
    /// it.
    /// </summary>
    public sealed class SalesForceApiClient : SalesForceApiClientBase, ISalesForceApiClient
    {
        /// <summary>
        /// Both arguments go unchanged to the base constructor. This class keeps no reference to
        /// the client, so what the flag means for the client's lifetime is decided entirely in
        /// SalesForceApiClientBase.
        /// </summary>
        public SalesForceApiClient(HttpClient httpClient, bool disposeHttpClient) : base(httpClient, disposeHttpClient)
        {
        }


        #region Authentication Methods

        /// <summary>
        /// Arguments keep their order and the configureAwait flag is passed through untouched. The
        /// returned Task is the base class's own, so its result and any fault reach the caller
        /// exactly as the base produced them.
        /// </summary>
        Task<ModelBasicAuthorisation> ISalesForceApiAuthClient.LoginAsync(string serverBaseUrl, string username,
            string password,
            string clientId, string clientSecret, bool configureAwait)
        {
            // The base qualifier binds this call to SalesForceApiClientBase's member. Since these
            // explicit implementations are never found by simple name lookup, no forward here can
            // call back into itself.
            return base.LoginAsync(serverBaseUrl, username, password, clientId, clientSecret, configureAwait);
        }

        /// <summary>
        /// Synchronous twin of LoginAsync. It takes the same credentials minus the configureAwait
        /// flag and blocks or not exactly as the base Login does.
        /// </summary>
        ModelBasicAuthorisation ISalesForceApiAuthClient.Login(string serverBaseUrl, string username, string password,
            string clientId, string clientSecret)
        {
            return base.Login(serverBaseUrl, username, password, clientId, clientSecret);
        }

        /// <summary>
        /// Takes an instance URL and token rather than the server base URL used by LoginAsync,
        /// matching the base signature it forwards to.
        /// </summary>
        Task<bool> ISalesForceApiAuthClient.LogoutAsync(string instanceUrl, string authToken, bool configureAwait)
        {
            return base.LogoutAsync(instanceUrl, authToken, configureAwait);
        }

        /// <summary>
        /// Blocking counterpart of LogoutAsync. The bool result comes straight from base.Logout
        /// with no interpretation here.
        /// </summary>
        bool ISalesForceApiAuthClient.Logout(string instanceUrl, string authToken)
        {
            return base.Logout(instanceUrl, authToken);
        }

        /// <summary>
        /// SOAP variant of login. It takes an organisationId in the slot where LoginAsync takes a
        /// clientSecret, so callers must not swap the two overloads' argument lists.
        /// </summary>
        Task<ModelBasicAuthorisation> ISalesForceApiAuthClient.SoapLoginAsync(string serverBaseUrl, string username,
            string password,
            string clientId, string organisationId, bool configureAwait)
        {
            return base.SoapLoginAsync(serverBaseUrl, username, password, clientId, organisationId, configureAwait);
        }

        /// <summary>
        /// Unlike LogoutAsync, this takes the server base URL rather than an instance URL, as the
        /// base signature requires.
        /// </summary>
        Task<bool> ISalesForceApiAuthClient.SoapLogoutAsync(string serverBaseUrl, string authToken, bool configureAwait)
        {
            return base.SoapLogoutAsync(serverBaseUrl, authToken, configureAwait);
        }

        /// <summary>
        /// Synchronous SOAP login. Its parameters mirror SoapLoginAsync without configureAwait.
        /// </summary>
        ModelBasicAuthorisation ISalesForceApiAuthClient.SoapLogin(string serverBaseUrl, string username,
            string password, string clientId,
            string organisationId)
        {
            return base.SoapLogin(serverBaseUrl, username, password, clientId, organisationId);
        }

        /// <summary>
        /// Synchronous counterpart of SoapLogoutAsync; its result is passed back untouched.
        /// </summary>
        bool ISalesForceApiAuthClient.SoapLogout(string serverBaseUrl, string authToken)
        {
            return base.SoapLogout(serverBaseUrl, authToken);
        }

        /// <summary>
        /// This asynchronous method has no configureAwait parameter, so none is passed and the base
        /// uses whatever behaviour it has by default.
        /// </summary>
        Task<ModelSystemUser> ISalesForceApiAuthClient.GetSystemUserAsync(string userId, string authToken)
        {
            return base.GetSystemUserAsync(userId, authToken);
        }

        /// <summary>
        /// Blocking form of GetSystemUserAsync, with the same userId-then-authToken argument order.
        /// </summary>
        ModelSystemUser ISalesForceApiAuthClient.GetSystemUser(string userId, string authToken)
        {
            return base.GetSystemUser(userId, authToken);
        }

        #endregion


        #region Profile Methods

        /// <summary>
        /// Although grouped with profile methods, this is an ISalesForceApiAuthClient member. Note
        /// that userId comes last here, after the token, unlike the login methods.
        /// </summary>
        Task<ModelUserProfile> ISalesForceApiAuthClient.GetUserProfileAsync(string instanceUrl, string authToken,
            string userId)
        {
            return base.GetUserProfileAsync(instanceUrl, authToken, userId);
        }

        #endregion


        #region Work Order Methods


        /// <summary>
        /// The work order methods below all belong to ISalesForceApiDataClient and take instanceUrl
        /// and authToken first. Here userId and technicianId follow in that order.
        /// </summary>
        Task<List<ModelWorkOrderBasic>> ISalesForceApiDataClient.GetAvailableWorkOrdersAsync(string instanceUrl,
            string authToken,
            string userId, string technicianId)
        {
            return
                base.GetAvailableWorkOrdersAsync(instanceUrl, authToken, userId, technicianId);
        }

        /// <summary>
        /// Same parameter shape as GetAvailableWorkOrdersAsync; only the base member called
        /// differs.
        /// </summary>
        Task<List<ModelWorkOrderBasic>> ISalesForceApiDataClient.GetMyWorkOrdersAsync(string instanceUrl,
            string authToken,
            string userId, string technicianId)
        {
            return
                base.GetMyWorkOrdersAsync(instanceUrl, authToken, userId, technicianId);
        }


        /// <summary>
        /// Forwards to a base member of its own rather than combining the two previous calls here.
        /// Any merging of lists is therefore the base class's concern.
        /// </summary>
        Task<List<ModelWorkOrderBasic>> ISalesForceApiDataClient.GetCombinedWorkOrdersAsync(string instanceUrl,
            string authToken, string userId, string technicianId)
        {
            return
                base.GetCombinedWorkOrdersAsync(instanceUrl, authToken, userId, technicianId);
        }

        /// <summary>
        /// Returns the full ModelWorkOrder for one id, whereas the list methods above return
        /// ModelWorkOrderBasic items.
        /// </summary>
        Task<ModelWorkOrder> ISalesForceApiDataClient.GetWorkOrderAsync(string instanceUrl, string authToken,
            string workOrderId)
        {
            return base.GetWorkOrderAsync(instanceUrl, authToken, workOrderId);
        }


        /// <summary>
        /// Accepting needs userId and technicianId as well as the work order id, while
        /// DeAcceptWorkOrderAsync below needs only the work order id.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.AcceptWorkOrderAsync(string instanceUrl, string authToken, string userId,
            string technicianId,
            string workOrderId)
        {
            return
                base.AcceptWorkOrderAsync(instanceUrl, authToken, userId, technicianId, workOrderId);
        }

        /// <summary>
        /// Takes no user or technician, so the base request is identified by the work order id and
        /// token alone.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.DeAcceptWorkOrderAsync(string instanceUrl, string authToken,
            string workOrderId)
        {
            return
                base.DeAcceptWorkOrderAsync(instanceUrl, authToken, workOrderId);
        }


        /// <summary>
        /// Check-in and check-out take only the instance URL and token; no work order or technician
        /// id is passed.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.TechnicianCheckInAsync(string instanceUrl, string authToken)
        {
            return base.TechnicianCheckInAsync(instanceUrl, authToken);
        }

        Task<bool> ISalesForceApiDataClient.TechnicianCheckOutAsync(string instanceUrl, string authToken)
        {
            return base.TechnicianCheckOutAsync(instanceUrl, authToken);
        }

        #endregion


        #region Inspection Methods

        /// <summary>
        /// The inspection type selects which sections of the given work order are requested; the
        /// enum value is passed through without checking.
        /// </summary>
        Task<List<ModelInspectionSection>> ISalesForceApiDataClient.GetInspectionSectionsAsync(string instanceUrl,
            string authToken, SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            return
                base.GetInspectionSectionsAsync(instanceUrl, authToken, inspectionType, workOrderId);
        }

        /// <summary>
        /// First of two overloads. This one looks a section up directly by its own id.
        /// </summary>
        Task<ModelInspectionSection> ISalesForceApiDataClient.GetInspectionSectionAsync(string instanceUrl,
            string authToken,
            string sectionId)
        {
            return
                base.GetInspectionSectionAsync(instanceUrl, authToken, sectionId);
        }

        /// <summary>
        /// Second overload. It finds a section by work order, inspection type and section type
        /// instead of by section id, so overload resolution depends on the argument count.
        /// </summary>
        Task<ModelInspectionSection> ISalesForceApiDataClient.GetInspectionSectionAsync(string instanceUrl,
            string authToken,
            string workorderId, SalesForceEnums.InspectionType inspectionType,
            SalesForceEnums.InspectionSectionType sectionType)
        {
            return
                base.GetInspectionSectionAsync(instanceUrl, authToken, workorderId, inspectionType, sectionType);
        }

        /// <summary>
        /// Fetches a single note by its own id; GetInspectionSectionNotesAsync below lists the
        /// notes of a section instead.
        /// </summary>
        Task<ModelInspectionSectionNote> ISalesForceApiDataClient.GetInspectionSectionNoteAsync(string instanceUrl,
            string authToken, string noteId)
        {
            return
                base.GetInspectionSectionNoteAsync(instanceUrl, authToken, noteId);
        }

        /// <summary>
        /// The list is keyed by section id, not by work order.
        /// </summary>
        Task<List<ModelInspectionSectionNote>> ISalesForceApiDataClient.GetInspectionSectionNotesAsync(
            string instanceUrl, string authToken, string sectionId)
        {
            return
                base.GetInspectionSectionNotesAsync(instanceUrl, authToken, sectionId);
        }


        /// <summary>
        /// Reports success as a bool from the base, without throwing or wrapping anything here.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.DeleteInspectionSectionNoteAsync(string instanceUrl, string authToken,
            string noteId)
        {
            return
                base.DeleteInspectionSectionNoteAsync(instanceUrl, authToken, noteId);
        }

        /// <summary>
        /// Saves one section and returns the string the base produces.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveInspectionSectionAsync(string instanceUrl, string authToken,
            ModelInspectionSection section)
        {
            return
                base.SaveInspectionSectionAsync(instanceUrl, authToken, section);
        }

        /// <summary>
        /// Batch form of SaveInspectionSectionAsync. The resulting dictionary is keyed by
        /// InspectionSectionType, so its shape assumes sections in the list are told apart by type.
        /// </summary>
        Task<Dictionary<SalesForceEnums.InspectionSectionType, string>>
            ISalesForceApiDataClient.SaveInspectionSectionsAsync(
                string instanceUrl, string authToken, List<ModelInspectionSection> sections)
        {
            return
                base.SaveInspectionSectionsAsync(instanceUrl, authToken, sections);
        }

        /// <summary>
        /// Single-note save returning a string, in contrast to SaveInspectionSectionNotesAsync,
        /// which reports only a bool.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveInspectionSectionNoteAsync(string instanceUrl, string authToken,
            ModelInspectionSectionNote note)
        {
            return
                base.SaveInspectionSectionNoteAsync(instanceUrl, authToken, note);
        }

        /// <summary>
        /// Batch note save that yields a single bool for the whole list rather than a per-note
        /// result.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.SaveInspectionSectionNotesAsync(string instanceUrl, string authToken,
            List<ModelInspectionSectionNote> notes)
        {
            return
                base.SaveInspectionSectionNotesAsync(instanceUrl, authToken, notes);
        }


        /// <summary>
        /// Signature save follows the same pattern as the section save: a model in, the base's
        /// string out.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveInspectionSignatureAsync(string instanceUrl, string authToken,
            ModelInspectionSignature signature)
        {
            return
                base.SaveInspectionSignatureAsync(instanceUrl, authToken, signature);
        }

        /// <summary>
        /// Signatures are looked up by inspection type and work order, not by an id of their own.
        /// </summary>
        Task<ModelInspectionSignature> ISalesForceApiDataClient.GetInspectionSignatureAsync(string instanceUrl,
            string authToken,
            SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            return
                base.GetInspectionSignatureAsync(instanceUrl, authToken, inspectionType, workOrderId);
        }


        /// <summary>
        /// Read and write of the completion status are separate calls; the save below returns a
        /// string while this read returns the model.
        /// </summary>
        Task<ModelWorkOrderCompletionStatus> ISalesForceApiDataClient.GetWorkOrderCompletionStatusAsync(
            string instanceUrl, string authToken, string workOrderId)
        {
            return
                base.GetWorkOrderCompletionStatusAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// Forwards the status model as given; no fields are checked or filled in here.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveWorkOrderCompletionStatusAsync(string instanceUrl, string authToken,
            ModelWorkOrderCompletionStatus status)
        {
            return
                base.SaveWorkOrderCompletionStatusAsync(instanceUrl, authToken, status);
        }

        /// <summary>
        /// Unlike the section saves, this returns only a bool.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.SaveWorkOrderInspectionAsync(string instanceUrl, string authToken,
            ModelWorkOrderInspection inspection)
        {
            return
                base.SaveWorkOrderInspectionAsync(instanceUrl, authToken, inspection);
        }


        /// <summary>
        ///     Retrieves the current status of a given WorkOrder Id
        /// </summary>
        Task<ModelWorkOrderStatus> ISalesForceApiDataClient.GetWorkOrderStatusAsync(string instanceUrl,
            string authToken,
            string workOrderId)
        {
            return
                base.GetWorkOrderStatusAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// The status enum value is passed through as is; mapping it onto the request is the base
        /// class's job.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.UpdateWorkOrderStatusAsync(string instanceUrl, string authToken,
            string workOrderId,
            SalesForceEnums.WorkOrderStatus status)
        {
            return
                base.UpdateWorkOrderStatusAsync(instanceUrl, authToken, workOrderId, status);
        }

        /// <summary>
        /// Separate from UpdateWorkOrderStatusAsync and takes no status argument, so which status
        /// completion sets is decided in the base.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.CompleteWorkOrderAsync(string instanceUrl, string authToken,
            string workOrderId)
        {
            return
                base.CompleteWorkOrderAsync(instanceUrl, authToken, workOrderId);
        }


        /// <summary>
        /// The inventory methods from here on are all keyed by workOrderId after the URL and token.
        /// </summary>
        Task<ModelInventoryMobileDevice> ISalesForceApiDataClient.GetInventoryMobileDeviceAsync(string instanceUrl,
            string authToken,
            string workOrderId)
        {
            return
                base.GetInventoryMobileDeviceAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// Returns the peripherals of a work order as a list; the single mobile device comes from
        /// the method above.
        /// </summary>
        Task<List<ModelInventoryPeripheral>> ISalesForceApiDataClient.GetInventoryPeripheralCollectionAsync(
            string instanceUrl,
            string authToken, string workOrderId)
        {
            return
                base.GetInventoryPeripheralCollectionAsync(instanceUrl, authToken, workOrderId);
        }


        /// <summary>
        /// Parameters are work order, case product and new asset, in that order; the base receives
        /// them in the same order.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.ChangeInventoryAssetSerialNumberAsync(string instanceUrl, string authToken,
            string workOrderId, string caseProductId,
            string newAssetId)
        {
            return
                base.ChangeInventoryAssetSerialNumberAsync(instanceUrl, authToken, workOrderId, caseProductId,
                    newAssetId);
        }

        /// <summary>
        /// Quantity is a plain int passed through with no range check here, so zero or negative
        /// values reach the base unchanged.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.AddInventoryItemAsync(string instanceUrl, string authToken,
            string workOrderId, string parentCaseProductId, string priceBookEntryId,
            int quantity)
        {
            return
                base.AddInventoryItemAsync(instanceUrl, authToken, workOrderId, parentCaseProductId, priceBookEntryId,
                    quantity);
        }

        /// <summary>
        /// The item to remove is named by its case product id within the given work order.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.RemoveInventoryItemAsync(string instanceUrl, string authToken,
            string workOrderId,
            string caseProductId)
        {
            return
                base.RemoveInventoryItemAsync(instanceUrl, authToken, workOrderId, caseProductId);
        }

        /// <summary>
        /// As with AddInventoryItemAsync, newQuantity is forwarded unchecked.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.UpdateInventoryItemQuantityAsync(string instanceUrl, string authToken,
            string workOrderId, string caseProductId,
            int newQuantity)
        {
            return
                base.UpdateInventoryItemQuantityAsync(instanceUrl, authToken, workOrderId, caseProductId, newQuantity);
        }

        /// <summary>
        /// Six string arguments keep their order exactly; swapping accountId and fitmentCenterId
        /// would compile but send the wrong values.
        /// </summary>
        Task<List<ModelInventoryAsset>> ISalesForceApiDataClient.GetAvailableInventoryAssetSerialNumbersAsync(
            string instanceUrl,
            string authToken, string workOrderId, string accountId, string fitmentCenterId, string productName)
        {
            return
                base.GetAvailableInventoryAssetSerialNumbersAsync(instanceUrl, authToken, workOrderId, accountId,
                    fitmentCenterId, productName);
        }

        /// <summary>
        /// Seven string arguments are forwarded positionally, so the order of priceBook2Id,
        /// currencyIsoCode and pricingType must match the base signature.
        /// </summary>
        Task<List<ModelInventoryItem>> ISalesForceApiDataClient.GetAvailableInventoryItemsAsync(string instanceUrl,
            string authToken,
            string workOrderId, string caseProductId, string priceBook2Id, string currencyIsoCode, string pricingType)
        {
            return
                base.GetAvailableInventoryItemsAsync(instanceUrl, authToken, workOrderId, caseProductId, priceBook2Id,
                    currencyIsoCode, pricingType);
        }

        /// <summary>
        /// Returns a single model carrying both values for the work order instead of two separate
        /// calls.
        /// </summary>
        Task<ModelCaseAccountAndFitmentId> ISalesForceApiDataClient.GetInventoryCaseAccountAndFitmentAsync(
            string instanceUrl,
            string authToken, string workOrderId)
        {
            return
                base.GetInventoryCaseAccountAndFitmentAsync(instanceUrl, authToken, workOrderId);
        }

        #endregion


        #region Account & Asset Methods

        /// <summary>
        /// Looks an account up by account number rather than by record id.
        /// </summary>
        Task<ModelAccount> ISalesForceApiDataClient.GetAccountAsync(string instanceUrl, string authToken,
            string accountNo)
        {
            return
                base.GetAccountAsync(instanceUrl, authToken, accountNo);
        }

        /// <summary>
        /// Read by asset id. AddAssetAsync and UpdateAssetAsync below take the whole ModelAsset
        /// instead.
        /// </summary>
        Task<ModelAsset> ISalesForceApiDataClient.GetAssetAsync(string instanceUrl, string authToken, string assetId)
        {
            return
                base.GetAssetAsync(instanceUrl, authToken, assetId);
        }

        /// <summary>
        /// Adding returns a string from the base while updating returns a bool, so callers handle
        /// the two results differently.
        /// </summary>
        Task<string> ISalesForceApiDataClient.AddAssetAsync(string instanceUrl, string authToken, ModelAsset asset)
        {
            return
                base.AddAssetAsync(instanceUrl, authToken, asset);
        }

        Task<bool> ISalesForceApiDataClient.UpdateAssetAsync(string instanceUrl, string authToken, ModelAsset asset)
        {
            return
                base.UpdateAssetAsync(instanceUrl, authToken, asset);
        }

        #endregion


        #region Queries

        /// <summary>
        /// The query members belong to ISalesForceApiQueryClient. The type argument T flows
        /// straight into the base generic method, which decides how results are mapped to it.
        /// </summary>
        Task<List<T>> ISalesForceApiQueryClient.QueryAsync<T>(string instanceUrl, string authToken, string query)
        {
            return
                base.QueryAsync<T>(instanceUrl, authToken, query);
        }

        /// <summary>
        /// Blocking form of QueryAsync, with the same query string and type argument.
        /// </summary>
        List<T> ISalesForceApiQueryClient.Query<T>(string instanceUrl, string authToken, string query)
        {
            return
                base.Query<T>(instanceUrl, authToken, query);
        }

        /// <summary>
        /// Here the configureAwait flag is passed as the last argument after the record id.
        /// </summary>
        Task<T> ISalesForceApiQueryClient.GetByIdAsync<T>(string instanceUrl, string authToken, string objectName,
            string recordId,
            bool configureAwait)
        {
            return
                base.GetByIdAsync<T>(instanceUrl, authToken, objectName, recordId, configureAwait);
        }

        T ISalesForceApiQueryClient.GetById<T>(string instanceUrl, string authToken, string objectName, string recordId,
            bool configureAwait)
        {
            return
                base.GetById<T>(instanceUrl, authToken, objectName, recordId, configureAwait);
        }

        /// <summary>
        /// urlSuffix is handed over as given; how it joins instanceUrl is up to the base.
        /// </summary>
        Task<T> ISalesForceApiQueryClient.GetAsync<T>(string instanceUrl, string authToken, string urlSuffix)
        {
            return
                base.GetAsync<T>(instanceUrl, authToken, urlSuffix);
        }

        T ISalesForceApiQueryClient.Get<T>(string instanceUrl, string authToken, string urlSuffix)
        {
            return
                base.Get<T>(instanceUrl, authToken, urlSuffix);
        }

        /// <summary>
        /// The generic T and the object recordIdData both go to the base generic UpdateAsync; the
        /// parameter name differs from the synchronous Update below but the position is the same.
        /// </summary>
        Task<ModelResponse> ISalesForceApiQueryClient.UpdateAsync<T>(string instanceUrl, string authToken,
            string objectName,
            string recordId, object recordIdData)
        {
            return
                base.UpdateAsync<T>(instanceUrl, authToken, objectName, recordId, recordIdData);
        }

        /// <summary>
        /// Non-generic blocking update, unlike UpdateAsync, so no type argument is involved.
        /// </summary>
        ModelResponse ISalesForceApiQueryClient.Update(string instanceUrl, string authToken, string objectName,
            string recordId,
            object recordData)
        {
            return
                base.Update(instanceUrl, authToken, objectName, recordId, recordData);
        }

        /// <summary>
        /// Create takes an untyped object as the record body and returns the base's ModelResponse.
        /// </summary>
        Task<ModelResponse> ISalesForceApiQueryClient.CreateAsync(string instanceUrl, string authToken,
            string objectName,
            object objectData)
        {
            return
                base.CreateAsync(instanceUrl, authToken, objectName, objectData);
        }

        /// <summary>
        /// Blocking counterpart of CreateAsync with identical arguments.
        /// </summary>
        ModelResponse ISalesForceApiQueryClient.Create(string instanceUrl, string authToken, string objectName,
            object objectData)
        {
            return
                base.Create(instanceUrl, authToken, objectName, objectData);
        }


        /// <summary>
        /// Delete reports success as a bool rather than a ModelResponse, unlike Create and Update.
        /// </summary>
        Task<bool> ISalesForceApiQueryClient.DeleteAsync(string instanceUrl, string authToken, string objectName,
            string recordId)
        {
            return
                base.DeleteAsync(instanceUrl, authToken, objectName, recordId);
        }

        bool ISalesForceApiQueryClient.Delete(string instanceUrl, string authToken, string objectName,
            string recordId)
        {
            return
                base.Delete(instanceUrl, authToken, objectName, recordId);
        }

        /// <summary>
        /// Returns the raw bytes fetched from the given body URL.
        /// </summary>
        Task<byte[]> ISalesForceApiQueryClient.GetImageBodyAsync(string instanceUrl, string authToken,
            string imageBodyUrl)
        {
            return
                base.GetImageBodyAsync(instanceUrl, authToken, imageBodyUrl);
        }

        /// <summary>
        /// Fetches image bytes by attachment id rather than by URL, through a separate base member.
        /// </summary>
        Task<byte[]> ISalesForceApiQueryClient.GetAttachmentImageAsync(string instanceUrl, string authToken,
            string attachmentId)
        {
            return
                base.GetAttachmentImageAsync(instanceUrl, authToken, attachmentId);
        }

        /// <summary>
        /// Deleting an attachment takes only its id, with no object name as in the general
        /// DeleteAsync.
        /// </summary>
        Task<bool> ISalesForceApiQueryClient.DeleteAttachmentAsync(string instanceUrl, string authToken,
            string attachmentId)
        {
            return
                base.DeleteAttachmentAsync(instanceUrl, authToken, attachmentId);
        }

        #endregion
    }
}
