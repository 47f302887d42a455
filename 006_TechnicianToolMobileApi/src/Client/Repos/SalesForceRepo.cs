/*
 * Wraps a Salesforce API client for work orders, inspections, signatures, images and inventory so
 * callers never pass credentials themselves. Login or SoapLogin sends the server detail's URL and
 * stores the returned authorisation, and SetAuthResponse can install one instead. Every other call
 * reads the instance URL and token from that stored authorisation, and for some calls the user and
 * technician ids too. It forwards them with its own arguments to a single client built on first
 * use. Results come back unchanged except in SaveInspectionSections, and GetSalesForceAuthication
 * exports the stored credentials as a dictionary.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TalsaTix.SalesForce.Api.Client.Mobile;
using TechnicianTool.Mobile.Api.Shared.Core;

namespace TechnicianTool.Mobile.Api.Client.Repos
{
    public class SalesForceRepo : RepoBase, ISalesForceRepo
    {
        /// <summary>
        /// Shared by every call after login: it is set by Login, SoapLogin or a non-null
        /// SetAuthResponse, and any remote call made while it is still null throws
        /// NullReferenceException when its fields are read.
        /// </summary>
        private ModelBasicAuthorisation _authorisation;
        /// <summary>
        /// Created once by GetSalesForceClient and reused for every later call.
        /// </summary>
        private ISalesForceApiClient _salesForceApiClient;

        /// <summary>
        /// Only stores the server detail through the base class; no client or authorisation exists
        /// until the first call that needs them.
        /// </summary>
        public SalesForceRepo( ServerDetail salesForceServer, HttpClient httpClient )
            : base( salesForceServer, httpClient )
        {
        }

        private ISalesForceApiClient GetSalesForceClient()
        {
            // The null-coalescing assignment builds the client around the inherited HttpClient on
            // the first call and returns the same instance afterwards.
            return _salesForceApiClient ?? ( _salesForceApiClient = new SalesForceApiClient( _httpClient, false ) );
        }

        public void SetAuthResponse( ModelBasicAuthorisation authorisation )
        {
            // A null argument is ignored, so the previous authorisation, if any, stays in place;
            // this method cannot be used to clear it.
            if (authorisation != null) _authorisation = authorisation;
        }

        public async Task<ModelBasicAuthorisation> Login(string username, string password, string clientId, string clientSecret)
        {
            // Login goes to the configured server URL, while every later call uses the InstanceUrl
            // from the result; the result is stored even when null, which then makes later calls
            // throw.
            _authorisation =
                await
                    GetSalesForceClient()
                        .LoginAsync(_serverDetail.Url, username, password, clientId, clientSecret, true);

            return _authorisation;
        }

        public async Task<bool> Logout()
        {
            // The stored authorisation is not cleared here, so GetSalesForceAuthication keeps
            // returning the old token after logout.
            return await
                    GetSalesForceClient()
                        .LogoutAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, true);
        }

        public async Task<ModelBasicAuthorisation> SoapLogin(string username, string password, string clientId, string organisationId)
        {
            // Same flow as Login but with an organisation id in place of a client secret; it
            // overwrites whatever authorisation Login or SetAuthResponse stored.
            _authorisation =
                await
                    GetSalesForceClient()
                        .SoapLoginAsync(_serverDetail.Url, username, password, clientId, organisationId, true);

            return _authorisation;
        }

        public async Task<bool> SoapLogout()
        {
            // As with Logout, _authorisation keeps its values afterwards.
            return await
                    GetSalesForceClient()
                        .SoapLogoutAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, true);
        }

        private async Task<ModelWorkOrder> GetWorkOrderDetails2( string workOrderId )
        {
            return await
                    GetSalesForceClient()
                        .GetWorkOrderAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId );
        }

        public async Task<ModelWorkOrder> GetWorkOrderDetails( string workOrderId )
        {
            // Looks the work order up by id alone; no user or technician id is sent.
            var resp = await
                            GetSalesForceClient()
                                .GetWorkOrderAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId );

            return resp;
        }

        public async Task<List<ModelWorkOrderBasic>> GetAvailableWorkOrders()
        {
            // The three work order list calls differ only in the client method they reach; each
            // sends UserId and TechnicianId from the stored authorisation along with the token.
            var resp =
                    await GetSalesForceClient()
                            .GetAvailableWorkOrdersAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, _authorisation.UserId, _authorisation.TechnicianId );

            return resp;
        }

        public async Task<List<ModelWorkOrderBasic>> GetMyWorkOrders()
        {
            var resp =
                    await GetSalesForceClient()
                            .GetMyWorkOrdersAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, _authorisation.UserId, _authorisation.TechnicianId);

            return resp;
        }

        public async Task<List<ModelWorkOrderBasic>> GetCombinedWorkOrders()
        {
            var resp =
                    await GetSalesForceClient()
                        .GetCombinedWorkOrdersAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, _authorisation.UserId, _authorisation.TechnicianId);

            return resp;
        }

        public async Task<bool> AcceptWorkOrder( string workOrderId )
        {
            // Accepting sends the user and technician ids with the work order id, while
            // DeAcceptWorkOrder below sends only the work order id.
            var resp =
                await GetSalesForceClient()
                        .AcceptWorkOrderAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, _authorisation.UserId, _authorisation.TechnicianId, workOrderId);

            return resp;
        }

        public async Task<bool> DeAcceptWorkOrder( string workOrderId )
        {
            var resp =
                await GetSalesForceClient()
                        .DeAcceptWorkOrderAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId );

            return resp;
        }

        public async Task<bool> CheckIn()
        {
            // Check-in and check-out carry only the instance URL and token, with no work order or
            // technician id.
            var resp = await GetSalesForceClient()
                                .TechnicianCheckInAsync( _authorisation.InstanceUrl, _authorisation.AuthToken );

            return resp;
        }

        public async Task<bool> CheckOut()
        {
            var resp =
                await
                    GetSalesForceClient()
                        .TechnicianCheckOutAsync(_authorisation.InstanceUrl, _authorisation.AuthToken);
            return resp;
        }

        public async Task<bool> UpdateWorkOrderStatus(string workOrderId, SalesForceEnums.WorkOrderStatus status)
        {
            // The status enum value is passed through unchanged, and the client's boolean result
            // is returned as is.
            var resp =
                await GetSalesForceClient()
                        .UpdateWorkOrderStatusAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, status);

            return resp;
        }

        public async Task<List<ModelInspectionSection>> GetInspectionSections( SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            // Sections are selected by inspection type together with work order id;
            // GetInspectionSignature uses the same pair.
            var resp =
                    await GetSalesForceClient()
                            .GetInspectionSectionsAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, inspectionType, workOrderId);

            return resp;
        }

        public async Task<ModelInspectionSection> GetInspectionSection( string sectionId )
        {
            var resp =
                    await GetSalesForceClient()
                            .GetInspectionSectionAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, sectionId);

            return resp;
        }

        public async Task<ModelInspectionSectionNote> GetInspectionSectionNote( string noteId )
        {
            var resp =
                await GetSalesForceClient()
                        .GetInspectionSectionNoteAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, noteId);
            return resp;
        }

        public async Task<List<ModelInspectionSectionNote>> GetInspectionSectionNotes( string sectionId )
        {
            var resp =
                await GetSalesForceClient()
                        .GetInspectionSectionNotesAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, sectionId);
            return resp;
        }

        public async Task<bool> DeleteInspectionSectionNote( string noteId )
        {
            // Deletion is by note id only; the client's boolean is returned without further
            // checks.
            var resp =
                    await GetSalesForceClient()
                            .DeleteInspectionSectionNoteAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, noteId);
            return resp;
        }

        public async Task<string> SaveInspectionSection(  ModelInspectionSection section)
        {
            // Returns whatever string the client gives back for the saved section.
            var resp =
                    await GetSalesForceClient()
                            .SaveInspectionSectionAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, section);
            return resp;
        }

        public async Task<bool> SaveInspectionSections( List<ModelInspectionSection> sections)
        {
            // The client returns a collection here rather than a flag; only whether it has any
            // entries is kept.
            var resp =
                await GetSalesForceClient()
                        .SaveInspectionSectionsAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, sections);
            // Any non-empty collection counts as success: one returned entry gives true, an empty
            // one gives false, even if several sections were sent.
            return resp.Count > 0;
        }

        public async Task<string> SaveInspectionSectionNote( ModelInspectionSectionNote note)
        {
            var resp =
                    await GetSalesForceClient()
                            .SaveInspectionSectionNoteAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, note);
            return resp;
        }

        public async Task<bool> SaveInspectionSectionNotes( List<ModelInspectionSectionNote> notes)
        {
            // Unlike SaveInspectionSections, the client's boolean is returned directly.
            var resp =
                    await GetSalesForceClient()
                            .SaveInspectionSectionNotesAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, notes);
            return resp;
        }

        public async Task<string> SaveInspectionSignature( ModelInspectionSignature signature)
        {
            // The signature model is sent whole, and the client's string result is returned
            // unchanged.
            var resp =
                await GetSalesForceClient()
                        .SaveInspectionSignatureAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, signature);

            return resp;
        }

        public async Task<ModelInspectionSignature> GetInspectionSignature( SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            var resp =
                    await GetSalesForceClient()
                            .GetInspectionSignatureAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, inspectionType, workOrderId);

            return resp;
        }

        public async Task<bool> SaveWorkOrderInspection( ModelWorkOrderInspection inspection)
        {
            var resp =
                    await GetSalesForceClient()
                            .SaveWorkOrderInspectionAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, inspection);

            return resp;
        }

        public async Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatus( string workOrderId )
        {
            // Reads the completion status by work order id; SaveWorkOrderCompletionStatus below
            // sends the whole model back and returns a string.
            var resp =
                await GetSalesForceClient()
                        .GetWorkOrderCompletionStatusAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId);

            return resp;
        }

        public async Task<string> SaveWorkOrderCompletionStatus( ModelWorkOrderCompletionStatus status)
        {
            var resp =
                    await GetSalesForceClient()
                            .SaveWorkOrderCompletionStatusAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, status);

            return resp;
        }

        public async Task<byte[]> GetImageBodyAsync(string imageBodyUrl)
        {
            // The image URL is passed to the client alongside the instance URL and token, and the
            // bytes come back as returned.
            var resp = await GetSalesForceClient()
                                .GetImageBodyAsync( _authorisation.InstanceUrl, _authorisation.AuthToken, imageBodyUrl);

            return resp;
        }

        public async Task<byte[]> GetAttachmentImageAsync( string noteId )
        {
            // Fetches image bytes by note id rather than by URL.
            var resp = await GetSalesForceClient()
                                .GetAttachmentImageAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, noteId);

            return resp;
        }

        public async Task<ModelInventoryMobileDevice> GetInventoryMobileDevice( string workOrderId )
        {
            // Inventory reads are keyed by work order id; the serial number and item lookups add
            // account, fitment centre, product, price book, currency and pricing filters.
            var resp = await GetSalesForceClient()
                                .GetInventoryMobileDeviceAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId);

            return resp;
        }

        public async Task<List<ModelInventoryPeripheral>> GetInventoryPeripheralCollection( string workOrderId )
        {
            var resp = await GetSalesForceClient()
                                    .GetInventoryPeripheralCollectionAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId);

            return resp;
        }

        public async Task<List<ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbers( string workOrderId, string accountId, string fitmentCenterId, string productName)
        {
            var resp = await GetSalesForceClient()
                                    .GetAvailableInventoryAssetSerialNumbersAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, accountId, fitmentCenterId, productName);

            return resp;
        }

        public async Task<List<ModelInventoryItem>> GetAvailableInventoryItems( string workOrderId, string caseProductId, string priceBookId, string currencyIsoCode, string pricingType )
        {
            var resp = await GetSalesForceClient()
            .GetAvailableInventoryItemsAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, caseProductId, priceBookId, currencyIsoCode, pricingType);

            return resp;
        }

        public async Task<bool> ChangeInventoryAssetSerialNumber(string workOrderId, string caseProductId, string newAssetId)
        {
            // Sends the work order, case product and new asset ids together; none of them is
            // checked here.
            var resp = await GetSalesForceClient()
                                    .ChangeInventoryAssetSerialNumberAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, caseProductId, newAssetId);
            
            return resp;
        }

        public async Task<bool> AddInventoryItem( string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity)
        {
            // The quantity is forwarded without range checks, so zero or negative values reach the
            // client as given.
            var resp = await GetSalesForceClient()
                                    .AddInventoryItemAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, parentCaseProductId, priceBookEntryId, quantity);
            
            return resp;
        }

        public async Task<bool> RemoveInventoryItem( string workOrderId, string caseProductId)
        {
            var resp = await GetSalesForceClient()
                                    .RemoveInventoryItemAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, caseProductId);
            
            return resp;
        }

        public async Task<bool> UpdateInventoryItemQuantity( string workOrderId, string caseProductId, int newQuantity)
        {
            // newQuantity is likewise forwarded without checks.
            var resp = await GetSalesForceClient()
                                    .UpdateInventoryItemQuantityAsync(_authorisation.InstanceUrl, _authorisation.AuthToken, workOrderId, caseProductId, newQuantity);
            
            return resp;
        }

        public Dictionary<string, string> GetSalesForceAuthication()
        {
            // Before any authorisation is stored, an empty dictionary is returned rather than
            // null.
            if (_authorisation == null) return new Dictionary<string, string>();

            // A new dictionary is built on each call, so callers may change it without touching
            // the stored authorisation.
            var authStuff = new Dictionary<string, string>();

            // Its string-to-string shape matches what RepoBase.SetAuthenticated takes, and that
            // method would skip any of these three values that are null or blank.
            authStuff.Add("sf-authToken", _authorisation.AuthToken);
            authStuff.Add("sf-userId", _authorisation.UserId);
            authStuff.Add("sf-instanceUrl", _authorisation.InstanceUrl);

            return authStuff;
        }
    }
}
