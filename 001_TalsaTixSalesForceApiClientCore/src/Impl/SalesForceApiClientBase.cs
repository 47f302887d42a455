/*
 * Implements the Salesforce operations the client facades expose as protected async methods, most
 * with synchronous wrappers. Each call builds a short-lived HttpServiceApiClient for the given
 * instance url and token, runs SOQL built by SalesForceQueries or an sObject or Apex REST request,
 * and maps the DTOs it gets back to models. One HttpClient is held for the life of this object and
 * lent to every service and auth client, each created with disposal off, so only Dispose here may
 * release it. Several flows read before they write: accepting, de-accepting, completing and
 * inventory changes query current rows first, and a missing row usually stops them with an
 * exception before any update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TalsaTix.SalesForce.Api.Client.Core.Dtos;
using TalsaTix.SalesForce.Api.Client.Core.Http;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Impl
{
    /// <summary>
    /// The sign-in, data and query calls behind the Mobile client facades. Sign-in goes to the
    /// server base url; every other call goes to the instance url with the session token, as SOQL
    /// queries (SalesForceQueries) and sObject writes mapped through ModelDtoExtensions.
    /// </summary>
    public abstract class SalesForceApiClientBase : IDisposable
    {
        /// <summary>
        /// sObject name of the device record whose asset ChangeInventoryAssetSerialNumberAsync
        /// changes.
        /// </summary>
        private const string TableDevice = "Device__c";
        /// <summary>
        /// Apex REST endpoints of the instance: technician check-in/out and the inventory update
        /// that adds an item under a unit.
        /// </summary>
        private const string ApiTechnicianCheckIn = "TechnicianCheckIn";
        private const string ApiTechnicianCheckOut = "TechnicianCheckOut";
        private const string ApiInventoryUpdate = "InventoryUpdate";

        /// <summary>
        /// Not readonly because Dispose sets it to null; calls made after that pass on or use a
        /// null client.
        /// </summary>
        private HttpClient _httpClient;
        private readonly bool _disposeHttpClient;

        protected SalesForceApiClientBase(HttpClient httpClient, bool disposeHttpClient)
        {
            // A null argument gets a fresh HttpClient, but disposal still follows
            // disposeHttpClient, so that client is released only when the caller passed true.
            _httpClient = httpClient ?? new HttpClient();
            _disposeHttpClient = disposeHttpClient;
        }

        /// <summary>
        /// Disposes the HttpClient only when this client was told it owns it.
        /// </summary>
        public void Dispose()
        {
            if (_disposeHttpClient) _httpClient?.Dispose();
            // Clearing the field turns a second Dispose into a no-op.
            _httpClient = null;
        }

        private HttpServiceApiClient GetServiceClient(string instanceUrl, string authToken)
        {
            // Builds a new wrapper for every call, all sharing the one HttpClient. false stops the
            // wrapper from disposing that client.
            return new HttpServiceApiClient(instanceUrl, authToken, _httpClient, false);
        }

        private static T RunSync<T>(Func<Task<T>> call)
        {
            // Task.Run moves the async work off the caller's synchronization context before
            // blocking, which avoids the deadlock a context-bound continuation would cause.
            // GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException.
            return Task.Run(call).GetAwaiter().GetResult();
        }

        #region Authentication

        protected async Task<ModelBasicAuthorisation> LoginAsync(string serverBaseUrl, string username, string password, string clientId, string clientSecret, bool configureAwait = true)
        {
            // The auth client targets LoginUrl for the server base url and shares the HttpClient
            // without owning it.
            var authClient = new HttpAuthApiClient(SalesForceUrlUtils.LoginUrl(serverBaseUrl), _httpClient, false);
            var auth = await authClient.ApiLoginAsync(username, password, clientId, clientSecret, configureAwait).ConfigureAwait(configureAwait);
            // Login is complete only after the profile query below also succeeds. An error from
            // that query propagates to the caller instead of returning a partial authorisation.
            return await ToAuthorisationAsync(auth, username, serverBaseUrl).ConfigureAwait(configureAwait);
        }

        protected ModelBasicAuthorisation Login(string serverBaseUrl, string username, string password, string clientId, string clientSecret)
        {
            // Passing false makes the inner awaits use ConfigureAwait(false), so none of them
            // needs a context while RunSync blocks.
            return RunSync(() => LoginAsync(serverBaseUrl, username, password, clientId, clientSecret, false));
        }

        /// <summary>
        /// Revokes the session token (POST /services/oauth2/revoke).
        /// </summary>
        protected async Task<bool> LogoutAsync(string instanceUrl, string authToken, bool configureAwait = true)
        {
            // The token is sent as a single form field named token.
            var content = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("token", authToken) });
            // This call bypasses HttpServiceApiClient, so no bearer header is sent and a failure
            // status returns false instead of throwing. instanceUrl should have no trailing slash,
            // or the path gains a double slash.
            var response = await _httpClient.PostAsync(string.Format("{0}/services/oauth2/revoke", instanceUrl), content).ConfigureAwait(configureAwait);
            return response.IsSuccessStatusCode;
        }

        protected bool Logout(string instanceUrl, string authToken)
        {
            return RunSync(() => LogoutAsync(instanceUrl, authToken, false));
        }

        /// <summary>
        /// The SOAP answer carries no instance url, so the server base url stands for it.
        /// </summary>
        protected async Task<ModelBasicAuthorisation> SoapLoginAsync(string serverBaseUrl, string username, string password, string clientId, string organisationId, bool configureAwait = true)
        {
            // LoginSoapUrl serves both the SOAP login and the SOAP logout below.
            var authClient = new HttpAuthApiClient(SalesForceUrlUtils.LoginSoapUrl(serverBaseUrl), _httpClient, false);
            var auth = await authClient.SoapLoginAsync(username, password, clientId, organisationId, configureAwait).ConfigureAwait(configureAwait);
            return await ToAuthorisationAsync(auth, username, serverBaseUrl).ConfigureAwait(configureAwait);
        }

        /// <summary>
        /// Ends the session with the partner API's logout call.
        /// </summary>
        protected async Task<bool> SoapLogoutAsync(string serverBaseUrl, string authToken, bool configureAwait = true)
        {
            // The token is XML-escaped with SecurityElement.Escape, so characters such as & or <
            // in it cannot break the envelope.
            var envelope = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>"
                           + "<x:Envelope xmlns:x=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:urn1=\"urn:partner.soap.sforce.com\">"
                           + "<x:Header><urn1:SessionHeader><urn1:sessionId>" + System.Security.SecurityElement.Escape(authToken)
                           + "</urn1:sessionId></urn1:SessionHeader></x:Header>"
                           + "<x:Body><urn1:logout/></x:Body></x:Envelope>";
            var content = new StringContent(envelope, System.Text.Encoding.UTF8, "text/xml");
            // Only the HTTP status decides the result; the SOAP body is not inspected.
            var response = await _httpClient.PostAsync(SalesForceUrlUtils.LoginSoapUrl(serverBaseUrl), content).ConfigureAwait(configureAwait);
            return response.IsSuccessStatusCode;
        }

        protected ModelBasicAuthorisation SoapLogin(string serverBaseUrl, string username, string password, string clientId, string organisationId)
        {
            return RunSync(() => SoapLoginAsync(serverBaseUrl, username, password, clientId, organisationId, false));
        }

        protected bool SoapLogout(string serverBaseUrl, string authToken)
        {
            return RunSync(() => SoapLogoutAsync(serverBaseUrl, authToken, false));
        }

        protected Task<ModelSystemUser> GetSystemUserAsync(string userId, string authToken) { throw new NotImplementedException(); }
        protected ModelSystemUser GetSystemUser(string userId, string authToken) { throw new NotImplementedException(); }

        protected async Task<ModelUserProfile> GetUserProfileAsync(string instanceUrl, string authToken, string userId)
        {
            // Only the first row is used, and an empty result gives null.
            var users = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoUserProfile>(SalesForceQueries.UserProfileGetQuery(userId));
            return users.FirstOrDefault()?.ToModel();
        }

        /// <summary>
        /// The technician is the contact of the signed-in user, read from its user record.
        /// </summary>
        private async Task<ModelBasicAuthorisation> ToAuthorisationAsync(DtoRespAuth auth, string username, string serverBaseUrl)
        {
            // Falls back to serverBaseUrl when the login answer has a blank instance url, so the
            // profile query still has a host.
            var instanceUrl = string.IsNullOrWhiteSpace(auth.InstanceUrl) ? serverBaseUrl : auth.InstanceUrl;
            var profile = await GetUserProfileAsync(instanceUrl, auth.AccessToken, auth.UserId);
            // A missing profile leaves ContactId null instead of failing the sign-in.
            auth.ContactId = profile?.ContactId;
            // The model is built from the username as typed and the server base url, not from the
            // resolved instance url.
            return auth.ToBasicModel(username, serverBaseUrl);
        }

        #endregion

        #region Work Orders

        protected async Task<List<ModelWorkOrderBasic>> GetAvailableWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId)
        {
            // The available, mine and combined list calls differ only in the SalesForceQueries
            // builder that supplies the SOQL. Every page is read before mapping.
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoWorkOrderBasic>(SalesForceQueries.GetAvailableWorkOrdersBasicQuery(userId, technicianId));
            return dtos.ToModel(technicianId, instanceUrl);
        }

        protected async Task<List<ModelWorkOrderBasic>> GetMyWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoWorkOrderBasic>(SalesForceQueries.GetMyWorkOrdersBasicQuery(userId, technicianId));
            return dtos.ToModel(technicianId, instanceUrl);
        }

        protected async Task<List<ModelWorkOrderBasic>> GetCombinedWorkOrdersAsync(string instanceUrl, string authToken, string userId, string technicianId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoWorkOrderBasic>(SalesForceQueries.GetCombinedWorkOrdersBasicQuery(userId, technicianId));
            return dtos.ToModel(technicianId, instanceUrl);
        }

        protected async Task<ModelWorkOrder> GetWorkOrderAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoWorkOrder>(SalesForceQueries.WorkOrderDetailsQuery(workOrderId));
            // Returns null when the id matches no work order.
            return dtos.FirstOrDefault()?.ToModel(instanceUrl);
        }

        protected async Task<bool> AcceptWorkOrderAsync(string instanceUrl, string authToken, string userId, string technicianId, string workOrderId)
        {
            var client = GetServiceClient(instanceUrl, authToken);
            // First throws InvalidOperationException when no status row comes back, so an unknown
            // id fails before any write.
            var current = (await client.QueryAllPagesAsync<DtoWorkOrderStatus>(SalesForceQueries.WorkOrderStatusQuery(workOrderId))).First();
            // The current status read above goes into the accept request along with the user and
            // technician ids, and the request is sent as a PATCH.
            var response = await client.UpdateAsync(SalesForceQueries.TableWorkOrder, workOrderId,
                new DtoReqAcceptWorkOrder(workOrderId, userId, technicianId, current.Status));
            return response.IsSuccessful;
        }

        /// <summary>
        /// Hands the work order back to the user who created it.
        /// </summary>
        protected async Task<bool> DeAcceptWorkOrderAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var client = GetServiceClient(instanceUrl, authToken);
            // The creator is queried first, and First throws if the work order is not found.
            var creator = (await client.QueryAllPagesAsync<DtoRespWorkOrderCreator>(SalesForceQueries.GetWorkOrderCreatedByIdQuery(workOrderId))).First();
            var response = await client.UpdateAsync(SalesForceQueries.TableWorkOrder, workOrderId,
                new DtoReqDeAcceptWorkOrder(workOrderId, creator.CreatedById));
            return response.IsSuccessful;
        }

        protected async Task<bool> TechnicianCheckInAsync(string instanceUrl, string authToken)
        {
            // The body is an empty JSON object; check-in and check-out differ only in the endpoint
            // name.
            var response = await GetServiceClient(instanceUrl, authToken).HttpPostRestApiAsync<DtoRespSuccess>(ApiTechnicianCheckIn, new { });
            return response.IsSuccessful;
        }

        protected async Task<bool> TechnicianCheckOutAsync(string instanceUrl, string authToken)
        {
            var response = await GetServiceClient(instanceUrl, authToken).HttpPostRestApiAsync<DtoRespSuccess>(ApiTechnicianCheckOut, new { });
            return response.IsSuccessful;
        }

        protected async Task<ModelWorkOrderStatus> GetWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoWorkOrderStatus>(SalesForceQueries.WorkOrderStatusQuery(workOrderId));
            return dtos.FirstOrDefault()?.ToModel();
        }

        protected async Task<bool> UpdateWorkOrderStatusAsync(string instanceUrl, string authToken, string workOrderId, SalesForceEnums.WorkOrderStatus status)
        {
            // Sends only the status record through a PATCH with the updateable resolver.
            var response = await GetServiceClient(instanceUrl, authToken).UpdateAsync(SalesForceQueries.TableWorkOrder, workOrderId, new DtoWorkOrderStatus(workOrderId, status));
            return response.IsSuccessful;
        }

        /// <summary>
        /// Completes the work order only when every section of its inspections is ticked.
        /// </summary>
        protected async Task<bool> CompleteWorkOrderAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var client = GetServiceClient(instanceUrl, authToken);
            var sections = await client.QueryAllPagesAsync<DtoInspection>(SalesForceQueries.InspectionSectionQuery(
                SalesForceEnums.InspectionType.All, workOrderId, null, SalesForceEnums.InspectionSectionType.All));
            // An order with no sections counts as incomplete and is never updated; Any stops at
            // the first unticked section.
            if (sections.Count == 0 || sections.Any(s => !s.IsComplete)) return false;
            var response = await client.UpdateAsync(SalesForceQueries.TableWorkOrder, workOrderId, new DtoWorkOrderCompleted(workOrderId));
            return response.IsSuccessful;
        }

        #endregion

        #region Inspection

        protected async Task<List<ModelInspectionSection>> GetInspectionSectionsAsync(string instanceUrl, string authToken, SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInspection>(SalesForceQueries.InspectionSectionQuery(
                inspectionType, workOrderId, null, SalesForceEnums.InspectionSectionType.All));
            return dtos.ToModel(inspectionType, workOrderId);
        }

        protected async Task<ModelInspectionSection> GetInspectionSectionAsync(string instanceUrl, string authToken, string sectionId)
        {
            // Looks up by section id alone: both type filters are All and the work order id is
            // null.
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInspection>(SalesForceQueries.InspectionSectionQuery(
                SalesForceEnums.InspectionType.All, null, sectionId, SalesForceEnums.InspectionSectionType.All));
            return dtos.FirstOrDefault()?.ToModel();
        }

        protected async Task<ModelInspectionSection> GetInspectionSectionAsync(string instanceUrl, string authToken, string workorderId, SalesForceEnums.InspectionType inspectionType, SalesForceEnums.InspectionSectionType sectionType)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInspection>(SalesForceQueries.InspectionSectionQuery(
                inspectionType, workorderId, null, sectionType));
            // When several rows match, only the first is mapped.
            return dtos.FirstOrDefault()?.ToModel();
        }

        protected async Task<ModelInspectionSectionNote> GetInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoAttachment>(SalesForceQueries.InspectionSectionNoteQuery(null, noteId));
            return dtos.FirstOrDefault()?.ToSectionNoteModel();
        }

        protected async Task<List<ModelInspectionSectionNote>> GetInspectionSectionNotesAsync(string instanceUrl, string authToken, string sectionId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoAttachment>(SalesForceQueries.InspectionSectionNoteQuery(sectionId, null));
            return dtos.ToModel();
        }

        protected Task<bool> DeleteInspectionSectionNoteAsync(string instanceUrl, string authToken, string noteId)
        {
            // Notes are stored as Attachment records, so deleting a note deletes its attachment.
            return GetServiceClient(instanceUrl, authToken).DeleteAsync(SalesForceQueries.TableAttachment, noteId);
        }

        protected Task<string> SaveInspectionSectionAsync(string instanceUrl, string authToken, ModelInspectionSection section)
        {
            var dto = section.ToDto();
            // A blank dto.Id creates a record and any other value updates it, as SaveRecordAsync
            // decides.
            return SaveRecordAsync(GetServiceClient(instanceUrl, authToken), SalesForceQueries.TableInspection, dto.Id, dto);
        }

        protected async Task<Dictionary<SalesForceEnums.InspectionSectionType, string>> SaveInspectionSectionsAsync(string instanceUrl, string authToken, List<ModelInspectionSection> sections)
        {
            var ids = new Dictionary<SalesForceEnums.InspectionSectionType, string>();
            // A null list yields an empty map.
            foreach (var section in sections ?? new List<ModelInspectionSection>())
            {
                // The map is keyed by SectionType, so two sections of the same type are both saved
                // but only the later id is kept.
                ids[section.SectionType] = await SaveInspectionSectionAsync(instanceUrl, authToken, section);
            }
            return ids;
        }

        protected Task<string> SaveInspectionSectionNoteAsync(string instanceUrl, string authToken, ModelInspectionSectionNote note)
        {
            var dto = note.ToDto();
            return SaveRecordAsync(GetServiceClient(instanceUrl, authToken), SalesForceQueries.TableAttachment, dto.Id, dto);
        }

        protected async Task<bool> SaveInspectionSectionNotesAsync(string instanceUrl, string authToken, List<ModelInspectionSectionNote> notes)
        {
            // Starts true and ANDs in each result, so it turns false if any note comes back
            // without an id; an empty list returns true.
            var saved = true;
            foreach (var note in notes ?? new List<ModelInspectionSectionNote>())
            {
                // Notes are saved one at a time, and each returned id is written back onto its
                // note, so calling this again updates those notes rather than creating new ones.
                note.Id = await SaveInspectionSectionNoteAsync(instanceUrl, authToken, note);
                saved &= !string.IsNullOrWhiteSpace(note.Id);
            }
            return saved;
        }

        /// <summary>
        /// The image goes to an attachment on the work order; the inspection's Signature record is
        /// created or updated beside it. Returns the attachment id, which is the signature's id.
        /// </summary>
        protected async Task<string> SaveInspectionSignatureAsync(string instanceUrl, string authToken, ModelInspectionSignature signature)
        {
            // Validation happens before any request is sent.
            signature.ValidateModel();
            var client = GetServiceClient(instanceUrl, authToken);
            var attachment = signature.ToAttachmentDto();
            // The attachment is saved first; its id is the value this method returns.
            var attachmentId = await SaveRecordAsync(client, SalesForceQueries.TableAttachment, attachment.Id, attachment);

            var record = signature.ToInspectionDto();
            // Passing true selects the record whose description reads "<type> Signature". Any id
            // already on the dto is replaced, and a null lookup makes SaveRecordAsync create the
            // record.
            record.Id = await GetSignatureRecordIdAsync(client, signature.InspectionType, signature.WorkOrderId, true);
            await SaveRecordAsync(client, SalesForceQueries.TableInspection, record.Id, record);
            return attachmentId;
        }

        /// <summary>
        /// Null when the work order holds no signature image for this inspection type.
        /// </summary>
        protected async Task<ModelInspectionSignature> GetInspectionSignatureAsync(string instanceUrl, string authToken, SalesForceEnums.InspectionType inspectionType, string workOrderId)
        {
            // Every type other than PreInspection maps to the post-inspection file name prefix.
            var fileName = inspectionType == SalesForceEnums.InspectionType.PreInspection ? DtoAttachment.InspectionTypePre : DtoAttachment.InspectionTypePost;
            var attachments = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoAttachment>(SalesForceQueries.AttachmentQuery(workOrderId, null));
            // Picks the last attachment, in query order, whose Name starts with the prefix,
            // compared case-insensitively; unnamed attachments are skipped.
            var attachment = attachments.LastOrDefault(a => a.Name != null && a.Name.StartsWith(fileName, StringComparison.OrdinalIgnoreCase));
            if (attachment == null) return null;

            var signature = attachment.ToSignatureModel();
            // The inspection type is set from the argument after mapping.
            signature.InspectionType = inspectionType;
            return signature;
        }

        protected async Task<ModelWorkOrderCompletionStatus> GetWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInspection>(SalesForceQueries.InspectionSignatureQuery(
                SalesForceEnums.InspectionType.PostInspection, workOrderId, null));
            // Skips the record described as the signature and maps the first other post-inspection
            // record; if there is none, the result is null.
            return dtos.FirstOrDefault(d => !IsSignatureRecord(d, SalesForceEnums.InspectionType.PostInspection))?.ToCompletionStatusModel();
        }

        /// <summary>
        /// The completion status is the post-inspection Signature record of the work order that is
        /// not the signature's own.
        /// </summary>
        protected async Task<string> SaveWorkOrderCompletionStatusAsync(string instanceUrl, string authToken, ModelWorkOrderCompletionStatus status)
        {
            status.ValidateModel();
            var client = GetServiceClient(instanceUrl, authToken);
            var record = status.ToInspectionDto();
            // Only a status with no id looks up an existing record. Passing false asks for the
            // non-signature record, and if none exists the id stays null and a new record is
            // created.
            if (string.IsNullOrWhiteSpace(record.Id))
                record.Id = await GetSignatureRecordIdAsync(client, SalesForceEnums.InspectionType.PostInspection, status.WorkOrderId, false);
            // The saved id is also written back onto the model.
            status.Id = await SaveRecordAsync(client, SalesForceQueries.TableInspection, record.Id, record);
            return status.Id;
        }

        /// <summary>
        /// Saves the sections, then the notes (a note without a section id takes the id of its
        /// section type), then the signature when one has been drawn.
        /// </summary>
        protected async Task<bool> SaveWorkOrderInspectionAsync(string instanceUrl, string authToken, ModelWorkOrderInspection inspection)
        {
            var sectionIds = await SaveInspectionSectionsAsync(instanceUrl, authToken, inspection.Sections);
            foreach (var section in inspection.Sections ?? new List<ModelInspectionSection>())
            {
                // Every section in the list was saved and added its type above, so each lookup
                // finds a key.
                section.Id = sectionIds[section.SectionType];
            }

            var notes = inspection.Notes ?? new List<ModelInspectionSectionNote>();
            // Notes that already have a section id keep it. Notes whose type matches no saved
            // section stay without one and are saved as they are.
            foreach (var note in notes.Where(n => string.IsNullOrWhiteSpace(n.SectionId) && sectionIds.ContainsKey(n.SectionType)))
            {
                note.SectionId = sectionIds[note.SectionType];
            }
            // Notes are saved after the sections so they can carry the new section ids.
            var saved = await SaveInspectionSectionNotesAsync(instanceUrl, authToken, notes);

            // A null or empty ImageData skips the signature. The returned flag reflects the notes
            // only, because a signature failure throws rather than returning false.
            if (inspection.Signature?.ImageData != null && inspection.Signature.ImageData.Length > 0)
            {
                inspection.Signature.Id = await SaveInspectionSignatureAsync(instanceUrl, authToken, inspection.Signature);
            }
            return saved;
        }

        /// <summary>
        /// A work order's Signature records of an inspection type: the signature's own (described as
        /// "PostInspection Signature", say) and, after the post-inspection, the completion status.
        /// </summary>
        private static async Task<string> GetSignatureRecordIdAsync(HttpServiceApiClient client, SalesForceEnums.InspectionType inspectionType, string workOrderId, bool signature)
        {
            var records = await client.QueryAllPagesAsync<DtoInspection>(SalesForceQueries.InspectionSignatureQuery(inspectionType, workOrderId, null));
            // With signature true this returns the record whose description matches, and with
            // false the first that does not; either is null when no such record exists.
            return records.FirstOrDefault(r => IsSignatureRecord(r, inspectionType) == signature)?.Id;
        }

        /// <summary>
        /// Example: PostInspection gives "PostInspection Signature" from the enum name. The
        /// comparison is exact and case-sensitive.
        /// </summary>
        private static bool IsSignatureRecord(DtoInspection record, SalesForceEnums.InspectionType inspectionType) => record.Description == $"{inspectionType} Signature";

        /// <summary>
        /// Creates the record when it has no id yet, otherwise updates it; returns its id.
        /// </summary>
        private static async Task<string> SaveRecordAsync(HttpServiceApiClient client, string objectName, string recordId, object record)
        {
            // A null, empty or whitespace id all count as new and lead to a create.
            if (string.IsNullOrWhiteSpace(recordId))
                return (await client.CreateAsync(objectName, record)).Id;

            // The update response is not checked here, because an error status already throws
            // inside the client.
            await client.UpdateAsync(objectName, recordId, record);
            return recordId;
        }

        #endregion

        #region Inventory

        protected async Task<ModelInventoryMobileDevice> GetInventoryMobileDeviceAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInventoryMobileDevice>(SalesForceQueries.InventoryMobileDeviceQuery(workOrderId));
            // The whole list of rows is mapped into a single device model.
            return dtos.ToMobileDeviceModel();
        }

        protected async Task<List<ModelInventoryPeripheral>> GetInventoryPeripheralCollectionAsync(string instanceUrl, string authToken, string workOrderId)
        {
            // Uses the same DTO type as the device query; only the SOQL differs.
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInventoryMobileDevice>(SalesForceQueries.InventoryPeripheralsQuery(workOrderId));
            return dtos.ToPeripheralModel();
        }

        /// <summary>
        /// The serial number is the asset of the case product's device, so the device gets the new
        /// asset.
        /// </summary>
        protected async Task<bool> ChangeInventoryAssetSerialNumberAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string newAssetId)
        {
            var client = GetServiceClient(instanceUrl, authToken);
            // GetInventoryLineAsync throws when caseProductId is not one of this work order's
            // lines.
            var line = await GetInventoryLineAsync(client, workOrderId, caseProductId);
            // The Device record named by the line's DeviceKeyId is patched, not the case product
            // itself.
            var response = await client.UpdateAsync(TableDevice, line.DeviceKeyId, new DtoReqUpdateInventoryAsset(line.DeviceKeyId, newAssetId));
            return response.IsSuccessful;
        }

        /// <summary>
        /// Sends the unit line, the price book entry and the quantity to the instance's inventory
        /// update, which adds the item under that unit.
        /// </summary>
        protected async Task<bool> AddInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string parentCaseProductId, string priceBookEntryId, int quantity)
        {
            var client = GetServiceClient(instanceUrl, authToken);
            // Three reads come before the post: the work order for its case type fields, the
            // parent line and the price book entry. First throws if the order or the entry is
            // missing.
            var workOrder = (await client.QueryAllPagesAsync<DtoWorkOrder>(SalesForceQueries.WorkOrderDetailsQuery(workOrderId))).First();
            var parent = await GetInventoryLineAsync(client, workOrderId, parentCaseProductId);
            var entry = (await client.QueryAllPagesAsync<DtoPriceBookEntry>(SalesForceQueries.InventoryGetItemQuery(priceBookEntryId))).First();

            // A parent line without a device counts as inactive.
            var request = new DtoReqInventoryUpdate(workOrder.CaseTypeSubCategory, workOrder.CaseType, parent.Device?.IsActive ?? false)
            {
                ProductBundleId = parent.ProductBundleId,
                Quantity = quantity,
                MainObject = new DtoReqInvMainObject
                {
                    Id = parent.Id, CaseId = workOrderId, BundledProductId = parent.BundledProductKeyId, DeviceId = parent.DeviceKeyId
                },
                PricebookEntry = new DtoReqInvPricebookEntry
                {
                    Id = entry.Id, CurrencyIsoCode = entry.CurrencyIsoCode, Product2Id = entry.Product2Id, Product2 = new DtoReqInvProduct2 { Id = entry.Product2Id }
                }
            };
            // ProcessPreSave is called after every field is set and before the request is posted.
            request.ProcessPreSave();

            var response = await client.HttpPostRestApiAsync<DtoRespSuccess>(ApiInventoryUpdate, request);
            return response.IsSuccessful;
        }

        protected Task<bool> RemoveInventoryItemAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId)
        {
            // Removing an item deletes its CaseProduct record by id.
            return GetServiceClient(instanceUrl, authToken).DeleteAsync(SalesForceQueries.TableCaseProduct, caseProductId);
        }

        protected async Task<bool> UpdateInventoryItemQuantityAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, int newQuantity)
        {
            // Only the quantity is sent, through a PATCH on the CaseProduct record.
            var response = await GetServiceClient(instanceUrl, authToken).UpdateAsync(SalesForceQueries.TableCaseProduct, caseProductId,
                new DtoReqUpdateInventoryQuantity(caseProductId, newQuantity));
            return response.IsSuccessful;
        }

        protected async Task<List<ModelInventoryAsset>> GetAvailableInventoryAssetSerialNumbersAsync(string instanceUrl, string authToken, string workOrderId, string accountId, string fitmentCenterId, string productName)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoInventoryAsset>(SalesForceQueries.InventoryAvailableAssetsQuery(accountId, fitmentCenterId, productName));
            return dtos.ToModel();
        }

        /// <summary>
        /// The price book's extra-cost items, less those the given unit already holds.
        /// </summary>
        protected async Task<List<ModelInventoryItem>> GetAvailableInventoryItemsAsync(string instanceUrl, string authToken, string workOrderId, string caseProductId, string priceBook2Id, string currencyIsoCode, string pricingType)
        {
            var client = GetServiceClient(instanceUrl, authToken);
            // The SOQL filters the entries by price book, currency and pricing type.
            var entries = await client.QueryAllPagesAsync<DtoPriceBookEntry>(SalesForceQueries.InventoryAvailableItemsQuery(priceBook2Id, currencyIsoCode, pricingType));

            List<string> excluded = null;
            // Without a case product id nothing is excluded and the full list is returned.
            if (!string.IsNullOrWhiteSpace(caseProductId))
            {
                var lines = await client.QueryAllPagesAsync<DtoInventoryMobileDevice>(SalesForceQueries.InventoryMobileDeviceAndPeripheralsQuery(workOrderId));
                // Exclusion applies only when the id matches one of the order's lines. An unknown
                // id leaves excluded null, which is the same as excluding nothing.
                if (lines.Any(l => l.Id.IsEqualTo(caseProductId))) excluded = lines.ToInventoryAvailableItems(caseProductId);
            }
            return entries.ToInventoryItemModel(excluded);
        }

        protected async Task<ModelCaseAccountAndFitmentId> GetInventoryCaseAccountAndFitmentAsync(string instanceUrl, string authToken, string workOrderId)
        {
            var dtos = await GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<DtoRespCaseAccountAndFitmentId>(SalesForceQueries.InventoryExtraCaseDetailsQuery(workOrderId));
            return dtos.FirstOrDefault()?.ToModel();
        }

        protected Task<ModelAccount> GetAccountAsync(string instanceUrl, string authToken, string accountNo) { throw new NotImplementedException(); }
        protected Task<ModelAsset> GetAssetAsync(string instanceUrl, string authToken, string assetId) { throw new NotImplementedException(); }
        protected Task<string> AddAssetAsync(string instanceUrl, string authToken, ModelAsset asset) { throw new NotImplementedException(); }
        protected Task<bool> UpdateAssetAsync(string instanceUrl, string authToken, ModelAsset asset) { throw new NotImplementedException(); }

        /// <summary>
        /// A unit or item line of the work order, with its device.
        /// </summary>
        private static async Task<DtoInventoryMobileDevice> GetInventoryLineAsync(HttpServiceApiClient client, string workOrderId, string caseProductId)
        {
            var lines = await client.QueryAllPagesAsync<DtoInventoryMobileDevice>(SalesForceQueries.InventoryMobileDeviceAndPeripheralsQuery(workOrderId));
            // First throws InvalidOperationException when no line has that id, which stops callers
            // before any write.
            return lines.First(l => l.Id.IsEqualTo(caseProductId));
        }

        #endregion

        #region Query

        protected Task<List<T>> QueryAsync<T>(string instanceUrl, string authToken, string query)
        {
            // Every page is read, so a large query comes back as one list.
            return GetServiceClient(instanceUrl, authToken).QueryAllPagesAsync<T>(query);
        }

        protected List<T> Query<T>(string instanceUrl, string authToken, string query)
        {
            return RunSync(() => QueryAsync<T>(instanceUrl, authToken, query));
        }

        protected Task<T> GetByIdAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait = true)
        {
            return GetServiceClient(instanceUrl, authToken).QueryByIdAsync<T>(objectName, recordId, configureAwait);
        }

        protected T GetById<T>(string instanceUrl, string authToken, string objectName, string recordId, bool configureAwait = true)
        {
            // Blocks through RunSync, passing false for the inner await.
            return RunSync(() => GetByIdAsync<T>(instanceUrl, authToken, objectName, recordId, false));
        }

        protected Task<T> GetAsync<T>(string instanceUrl, string authToken, string urlSuffix)
        {
            return GetServiceClient(instanceUrl, authToken).HttpGetAsync<T>(urlSuffix);
        }

        protected T Get<T>(string instanceUrl, string authToken, string urlSuffix)
        {
            return RunSync(() => GetAsync<T>(instanceUrl, authToken, urlSuffix));
        }

        protected async Task<ModelResponse> UpdateAsync<T>(string instanceUrl, string authToken, string objectName, string recordId, object recordIdData)
        {
            // The PATCH reply is mapped to ModelResponse. A blank reply body becomes a success
            // that carries the record id taken from the url.
            return (await GetServiceClient(instanceUrl, authToken).UpdateAsync(objectName, recordId, recordIdData)).ToModel();
        }

        protected ModelResponse Update(string instanceUrl, string authToken, string objectName, string recordId, object recordData)
        {
            return RunSync(() => UpdateAsync<object>(instanceUrl, authToken, objectName, recordId, recordData));
        }

        protected async Task<ModelResponse> CreateAsync(string instanceUrl, string authToken, string objectName, object objectData)
        {
            // Only createable fields are sent, and the reply, including the new id, is mapped to
            // ModelResponse.
            return (await GetServiceClient(instanceUrl, authToken).CreateAsync(objectName, objectData)).ToModel();
        }

        protected ModelResponse Create(string instanceUrl, string authToken, string objectName, object objectData)
        {
            return RunSync(() => CreateAsync(instanceUrl, authToken, objectName, objectData));
        }

        protected Task<bool> DeleteAsync(string instanceUrl, string authToken, string objectName, string recordId)
        {
            return GetServiceClient(instanceUrl, authToken).DeleteAsync(objectName, recordId);
        }

        protected bool Delete(string instanceUrl, string authToken, string objectName, string recordId)
        {
            return RunSync(() => DeleteAsync(instanceUrl, authToken, objectName, recordId));
        }

        protected Task<byte[]> GetImageBodyAsync(string instanceUrl, string authToken, string imageBodyUrl)
        {
            // imageBodyUrl is resolved through FormatUrl like any other suffix.
            return GetServiceClient(instanceUrl, authToken).GetImageBodyAsync(imageBodyUrl);
        }

        protected Task<byte[]> GetAttachmentImageAsync(string instanceUrl, string authToken, string attachmentId)
        {
            return GetServiceClient(instanceUrl, authToken).GetAttachmentImageAsync(attachmentId);
        }

        protected Task<bool> DeleteAttachmentAsync(string instanceUrl, string authToken, string attachmentId)
        {
            // Deletes an Attachment by id, the same request DeleteInspectionSectionNoteAsync
            // sends.
            return GetServiceClient(instanceUrl, authToken).DeleteAsync(SalesForceQueries.TableAttachment, attachmentId);
        }

        #endregion
    }
}
