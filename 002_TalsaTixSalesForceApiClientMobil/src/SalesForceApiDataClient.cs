/*
 * Gives callers the work order, inspection, completion, status, inventory and asset operations of
 * ISalesForceApiDataClient by forwarding each one to the same-named SalesForceApiClientBase
 * method. The arguments pass unchanged and in the same order. Every member here is asynchronous
 * and none takes a configureAwait flag, so how continuations resume is decided in the base. The
 * class holds no state of its own; the HttpClient given to the constructor and anything else the
 * base keeps are shared by all calls on one instance.
 */
using TalsaTix.SalesForce.Api.Client.Core.Contracts;
using TalsaTix.SalesForce.Api.Client.Core.Impl;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using static TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;

namespace TalsaTix.SalesForce.Api.Client.Mobile
{
    /// <summary>
    /// Members are implemented explicitly and nothing is awaited here, so results and faults from
    /// the base reach the caller exactly as the base produces them.
    /// </summary>
    public sealed class SalesForceApiDataClient : SalesForceApiClientBase, ISalesForceApiDataClient
    {
        /// <summary>
        /// Passes the HttpClient and the disposal flag straight to the base; no argument checks are
        /// made here.
        /// </summary>
        public SalesForceApiDataClient(HttpClient httpClient, bool disposeHttpClient)
            : base(httpClient, disposeHttpClient)
        { }
        #region WorkOrder Details

        /// <summary>
        /// The available, my and combined lists share one signature of instance URL, token, user id
        /// and technician id, so two id strings can be swapped unnoticed; keep the order when
        /// calling any of the three.
        /// </summary>
        Task<List<ModelWorkOrderBasic>> ISalesForceApiDataClient.GetAvailableWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId)
        {
            return base.GetAvailableWorkOrdersAsync(instanceUrl, authToken, userId, technicianId);
        }

        Task<List<ModelWorkOrderBasic>> ISalesForceApiDataClient.GetMyWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId)
        {
            return base.GetMyWorkOrdersAsync(instanceUrl, authToken, userId, technicianId);
        }

        Task<List<ModelWorkOrderBasic>> ISalesForceApiDataClient.GetCombinedWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId)
        {
            return base.GetCombinedWorkOrdersAsync(instanceUrl, authToken, userId, technicianId);
        }

        Task<ModelWorkOrder> ISalesForceApiDataClient.GetWorkOrderAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.GetWorkOrderAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// Accepting needs the user and technician ids as well as the work order id, while
        /// DeAcceptWorkOrderAsync below takes only the work order id.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.AcceptWorkOrderAsync(string instanceUrl, string authToken, string userId, string technicianId, string workOrderId)
        {
            return base.AcceptWorkOrderAsync(instanceUrl, authToken, userId, technicianId, workOrderId);
        }

        Task<bool> ISalesForceApiDataClient.DeAcceptWorkOrderAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.DeAcceptWorkOrderAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// Check-in and check-out take only the instance URL and token, so nothing passed here
        /// identifies a technician or work order.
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

        #region WorkOrder Inspection and Tasks

        Task<List<ModelInspectionSection>> ISalesForceApiDataClient.GetInspectionSectionsAsync(string instanceUrl, string authToken, InspectionType inspectionType, string workOrderId)
        {
            return base.GetInspectionSectionsAsync(instanceUrl, authToken, inspectionType, workOrderId);
        }

        /// <summary>
        /// Two GetInspectionSectionAsync overloads exist: this one takes a single section id, the
        /// next takes work order id, inspection type and section type; the compiler picks between
        /// them by argument count and the enum types.
        /// </summary>
        Task<ModelInspectionSection> ISalesForceApiDataClient.GetInspectionSectionAsync(string instanceUrl, string authToken, string sectionId)
        {
            return base.GetInspectionSectionAsync(instanceUrl, authToken, sectionId);
        }

        Task<ModelInspectionSection> ISalesForceApiDataClient.GetInspectionSectionAsync(string instanceUrl, string authToken,
            string workorderId, InspectionType inspectionType, InspectionSectionType sectionType)
        {
            return base.GetInspectionSectionAsync(instanceUrl, authToken,
                 workorderId, inspectionType, sectionType);
        }

        /// <summary>
        /// A single note is fetched by note id, while GetInspectionSectionNotesAsync below lists
        /// notes by section id.
        /// </summary>
        Task<ModelInspectionSectionNote> ISalesForceApiDataClient.GetInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId)
        {
            return base.GetInspectionSectionNoteAsync(instanceUrl, authToken, noteId);
        }

        Task<List<ModelInspectionSectionNote>> ISalesForceApiDataClient.GetInspectionSectionNotesAsync(string instanceUrl, string authToken, string sectionId)
        {
            return base.GetInspectionSectionNotesAsync(instanceUrl, authToken, sectionId);
        }

        Task<bool> ISalesForceApiDataClient.DeleteInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId)
        {
            return base.DeleteInspectionSectionNoteAsync(instanceUrl, authToken, noteId);
        }

        /// <summary>
        /// Saving one section yields a string, while SaveInspectionSectionsAsync below yields a
        /// dictionary keyed by InspectionSectionType, which can hold at most one entry per section
        /// type.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveInspectionSectionAsync(string instanceUrl, string authToken, ModelInspectionSection section)
        {
            return base.SaveInspectionSectionAsync(instanceUrl, authToken, section);
        }

        Task<Dictionary<InspectionSectionType, string>> ISalesForceApiDataClient.SaveInspectionSectionsAsync(string instanceUrl,
            string authToken, List<ModelInspectionSection> sections)
        {
            return base.SaveInspectionSectionsAsync(instanceUrl, authToken, sections);
        }

        /// <summary>
        /// As with sections, saving one note yields a string while saving a list yields only a
        /// bool.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveInspectionSectionNoteAsync(string instanceUrl, string authToken, ModelInspectionSectionNote note)
        {
            return base.SaveInspectionSectionNoteAsync(instanceUrl, authToken, note);
        }

        Task<bool> ISalesForceApiDataClient.SaveInspectionSectionNotesAsync(string instanceUrl, string authToken, List<ModelInspectionSectionNote> notes)
        {
            return base.SaveInspectionSectionNotesAsync(instanceUrl, authToken, notes);
        }

        Task<string> ISalesForceApiDataClient.SaveInspectionSignatureAsync(string instanceUrl, string authToken, ModelInspectionSignature signature)
        {
            return base.SaveInspectionSignatureAsync(instanceUrl, authToken, signature);
        }

        /// <summary>
        /// The signature is looked up by inspection type and work order id rather than by a
        /// signature id, mirroring GetInspectionSectionsAsync.
        /// </summary>
        Task<ModelInspectionSignature> ISalesForceApiDataClient.GetInspectionSignatureAsync(string instanceUrl, string authToken, InspectionType inspectionType, string workOrderId)
        {
            return base.GetInspectionSignatureAsync(instanceUrl, authToken, inspectionType, workOrderId);
        }

        #endregion

        #region WorkOrder Completion  Status

        Task<ModelWorkOrderCompletionStatus> ISalesForceApiDataClient.GetWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.GetWorkOrderCompletionStatusAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// Saving takes the same ModelWorkOrderCompletionStatus type that
        /// GetWorkOrderCompletionStatusAsync returns and yields a string.
        /// </summary>
        Task<string> ISalesForceApiDataClient.SaveWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, ModelWorkOrderCompletionStatus status)
        {
            return base.SaveWorkOrderCompletionStatusAsync(instanceUrl, authToken, status);
        }
        #endregion

        #region WorkOrder Inspection CheckList

        Task<bool> ISalesForceApiDataClient.SaveWorkOrderInspectionAsync(string instanceUrl, string authToken, ModelWorkOrderInspection inspection)
        {
            return base.SaveWorkOrderInspectionAsync(instanceUrl, authToken, inspection);
        }

        #endregion

        #region WorkOrder Status

        Task<ModelWorkOrderStatus> ISalesForceApiDataClient.GetWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.GetWorkOrderStatusAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// WorkOrderStatus comes from the statically imported SalesForceEnums, which is why it
        /// appears here without a qualifier.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.UpdateWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId, WorkOrderStatus status)
        {
            return base.UpdateWorkOrderStatusAsync(instanceUrl, authToken, workOrderId, status);
        }

        Task<bool> ISalesForceApiDataClient.CompleteWorkOrderAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.CompleteWorkOrderAsync(instanceUrl, authToken, workOrderId);
        }
        #endregion

        #region Inventory

        /// <summary>
        /// The inventory reads are keyed by work order id; the device comes back as one model and
        /// the peripherals as a list.
        /// </summary>
        Task<ModelInventoryMobileDevice> ISalesForceApiDataClient.GetInventoryMobileDeviceAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.GetInventoryMobileDeviceAsync(instanceUrl, authToken, workOrderId);
        }

        Task<List<ModelInventoryPeripheral>> ISalesForceApiDataClient.GetInventoryPeripheralCollectionAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.GetInventoryPeripheralCollectionAsync(instanceUrl, authToken, workOrderId);
        }

        Task<bool> ISalesForceApiDataClient.ChangeInventoryAssetSerialNumberAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string newAssetId)
        {
            return base.ChangeInventoryAssetSerialNumberAsync(instanceUrl, authToken, workOrderId, caseProductId, newAssetId);
        }

        /// <summary>
        /// quantity is passed unchanged with no range check in this class, so zero or negative
        /// values reach the base as given; the same holds for newQuantity in
        /// UpdateInventoryItemQuantityAsync.
        /// </summary>
        Task<bool> ISalesForceApiDataClient.AddInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity)
        {
            return base.AddInventoryItemAsync(instanceUrl, authToken, workOrderId, parentCaseProductId, priceBookEntryId, quantity);
        }

        Task<bool> ISalesForceApiDataClient.RemoveInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId)
        {
            return base.RemoveInventoryItemAsync(instanceUrl, authToken, workOrderId, caseProductId);
        }

        Task<bool> ISalesForceApiDataClient.UpdateInventoryItemQuantityAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, int newQuantity)
        {
            return base.UpdateInventoryItemQuantityAsync(instanceUrl, authToken, workOrderId, caseProductId, newQuantity);
        }

        Task<List<ModelInventoryAsset>> ISalesForceApiDataClient.GetAvailableInventoryAssetSerialNumbersAsync(string instanceUrl, string authToken, string workOrderId, string accountId, string fitmentCenterId, string productName)
        {
            return base.GetAvailableInventoryAssetSerialNumbersAsync(instanceUrl, authToken, workOrderId, accountId, fitmentCenterId, productName);
        }

        /// <summary>
        /// Seven arguments are passed in order; the currency code and pricing type travel as plain
        /// strings, not enums.
        /// </summary>
        Task<List<ModelInventoryItem>> ISalesForceApiDataClient.GetAvailableInventoryItemsAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string priceBook2Id, string currencyIsoCode, string pricingType)
        {
            return base.GetAvailableInventoryItemsAsync(instanceUrl, authToken, workOrderId, caseProductId, priceBook2Id, currencyIsoCode, pricingType);
        }

        Task<ModelCaseAccountAndFitmentId> ISalesForceApiDataClient.GetInventoryCaseAccountAndFitmentAsync(string instanceUrl, string authToken, string workOrderId)
        {
            return base.GetInventoryCaseAccountAndFitmentAsync(instanceUrl, authToken, workOrderId);
        }

        /// <summary>
        /// Unlike the other inventory calls, this lookup is keyed by an account number instead of a
        /// work order id.
        /// </summary>
        Task<ModelAccount> ISalesForceApiDataClient.GetAccountAsync(string instanceUrl, string authToken, string accountNo)
        {
            return base.GetAccountAsync(instanceUrl, authToken, accountNo);
        }
        #endregion

        #region Assets
        Task<ModelAsset> ISalesForceApiDataClient.GetAssetAsync(string instanceUrl, string authToken, string assetId)
        {
            return base.GetAssetAsync(instanceUrl, authToken, assetId);
        }
        /// <summary>
        /// Adding an asset yields a string while updating one yields a bool; both take the same
        /// ModelAsset type.
        /// </summary>
        Task<string> ISalesForceApiDataClient.AddAssetAsync(string instanceUrl, string authToken, ModelAsset asset)
        {
            return base.AddAssetAsync(instanceUrl, authToken, asset);
        }

        Task<bool> ISalesForceApiDataClient.UpdateAssetAsync(string instanceUrl, string authToken, ModelAsset asset)
        {
            return base.UpdateAssetAsync(instanceUrl, authToken, asset);
        }

        #endregion
    }
}
