/*
 * Opt-in JSON mapping of a work order record: only properties marked JsonProperty are read or
 * written, using the remote field names as keys. All fields except IsAccepted are plain strings,
 * so no date or identifier parsing happens here.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoWorkOrderBasic
    {
        #region DTO

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Account_Name__c")]
        public string AccountName { get; set; }

        /// <summary>
        /// The remote CaseNumber field is exposed under the name WorkOrderNumber.
        /// </summary>
        [JsonProperty(PropertyName = "CaseNumber")]
        public string WorkOrderNumber { get; set; }

        [JsonProperty(PropertyName = "Subject")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "Site_Physical_City__c")]
        public string SitePhysicalCity { get; set; }

        [JsonProperty(PropertyName = "Fitment_Partner__c")]
        public string FitmentPartner { get; set; }

        [JsonProperty(PropertyName = "Fitment_Date__c")]
        public string FitmentDate { get; set; }

        [JsonProperty(PropertyName = "Fitment_Time__c")]
        public string FitmentTime { get; set; }

        [JsonProperty(PropertyName = "PriraTorAssetId__c")]
        public string PriraTorAssetId { get; set; }

        [JsonProperty(PropertyName = "PriraTorOrgId__c")]
        public string PriraTorOrgId { get; set; }

        [JsonProperty(PropertyName = "Environment_Key__c")]
        public string EnvironmentKey { get; set; }

        [JsonProperty(PropertyName = "Technician__c")]
        public string TechnicianId { get; set; }

        [JsonProperty(PropertyName = "OwnerId")]
        public string OwnerId { get; set; }

        /// <summary>
        /// Serialised as a JSON boolean. If the field is absent from the response, it stays false.
        /// </summary>
        [JsonProperty(PropertyName = "Accept_Case__c")]
        public bool IsAccepted { get; set; }

        #endregion
    }
}
