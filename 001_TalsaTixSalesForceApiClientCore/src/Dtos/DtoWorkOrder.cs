/*
 * Read model for a case-based work order, including the related Contact and the Opportunity record
 * bound from OpportunityId__r. Scalar fields bind directly, and the two related records are
 * flattened into null-propagating properties, so callers can read ContactName or PriceBook2Id
 * without checking the related objects. Address joins the contact's street, city and country into
 * one line. AdditionalMobileDevice has no JsonProperty, so under opt-in serialization it is never
 * read from or written to JSON.
 */
using System.ComponentModel;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoWorkOrder
    {
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Accept_Case__c")]
        public bool IsAccepted { get; set; }

        [JsonProperty(PropertyName = "Technician__c")]
        public string TechnicianId { get; set; }

        [JsonProperty(PropertyName = "OwnerId")]
        public string OwnerId { get; set; }

        /// <summary>
        /// WorkOrderNumber binds to the case's CaseNumber field, and CaseType below binds to the
        /// standard Type field.
        /// </summary>
        [JsonProperty(PropertyName = "CaseNumber")]
        public string WorkOrderNumber { get; set; }

        [JsonProperty(PropertyName = "Subject")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "Priority")]
        public string Priority { get; set; }

        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "Account_Name__c")]
        public string AccountName { get; set; }

        /// <summary>
        /// These org and asset ids stay strings here, unlike the numeric org fields in the asset
        /// DTO.
        /// </summary>
        [JsonProperty(PropertyName = "PriraTorOrgId__c")]
        public string PriraTorOrgId { get; set; }

        [JsonProperty(PropertyName = "Environment_Key__c")]
        public string EnvironmentKey { get; set; }

        [JsonProperty(PropertyName = "PriraTorAssetId__c")]
        public string PriraTorAssetId { get; set; }

        [JsonProperty(PropertyName = "Fitment_Partner__c")]
        public string FitmentPartner { get; set; }

        /// <summary>
        /// Fitment date and time arrive as separate raw strings, and nothing here parses them.
        /// </summary>
        [JsonProperty(PropertyName = "Fitment_Date__c")]
        public string FitmentDate { get; set; }

        [JsonProperty(PropertyName = "Fitment_Time__c")]
        public string FitmentTime { get; set; }

        [JsonProperty(PropertyName = "AccountId")]
        public string AccountId { get; set; }

        [JsonProperty(PropertyName = "Fitment_Center__c")]
        public string FitmentCenterId { get; set; }

        [JsonProperty(PropertyName = "Case_Type_Sub_Category__c")]
        public string CaseTypeSubCategory { get; set; }

        [JsonProperty(PropertyName = "Type")]
        public string CaseType { get; set; }

        [JsonProperty(PropertyName = "Product_Serial__c")]
        public string DeviceSerial { get; set; }

        [JsonProperty(PropertyName = "Config_Group_Name__c")]
        public string ConfigurationGroup { get; set; }

        [JsonProperty(PropertyName = "Integration_status__c")]
        public string ConfigurationStatus { get; set; }

        [JsonProperty(PropertyName = "Config_Product__c")]
        public string MobileDeviceType { get; set; }

        public string AdditionalMobileDevice { get; set; }

        public string Address
        {
            get
            {
                // Street and city are each appended with ", " and country with "." if they are not
                // blank. Street "A" and city "B" without a country give "A, B, ", which is trimmed
                // to "A, B," and then loses the comma to become "A, B". Adding country "C" gives
                // "A, B, C.". A null Contact or all-blank parts give "".
                string address = "";
                if (!string.IsNullOrWhiteSpace(Address1)) address += $"{Address1}, ";
                if (!string.IsNullOrWhiteSpace(Address2)) address += $"{Address2}, ";
                if (!string.IsNullOrWhiteSpace(Address3)) address += $"{Address3}.";

                // trim off leading and trailing spaces
                address = address.Trim();

                // then remove the comma if we ended with one
                if (address.EndsWith(",")) address = address.Remove(address.Length - 1, 1);

                return address;
            }
        }

        #region Case Contact

        /// <summary>
        /// When Contact is null, each Contact-derived property below returns null.
        /// </summary>
        [JsonProperty(PropertyName = "Contact")]
        public DtoContact Contact { get; set; }

        public string ContactId => Contact?.ContactId;
        public string ContactName => Contact?.ContactName;
        public string ContactPhone => Contact?.ContactPhone;
        public string ContactMobile => Contact?.ContactMobile;

        public string Address1 => Contact?.Address1;
        public string Address2 => Contact?.Address2;
        public string Address3 => Contact?.Address3;

        #endregion

        #region Opportunity

        /// <summary>
        /// The __r key binds the related opportunity record itself rather than its Id.
        /// </summary>
        [JsonProperty(PropertyName = "OpportunityId__r")]
        public DtoOpportunity Opportunity { get; set; }

        public string PriceBook2Id => Opportunity?.PriceBook2Id;
        public string CurrencyIsoCode => Opportunity?.CurrencyIsoCode;

        #endregion

        #region Classes for linked records

        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoContact
        {
            [JsonProperty(PropertyName = "Id")]
            public string ContactId { get; set; }

            [JsonProperty(PropertyName = "Name")]
            public string ContactName { get; set; }

            [JsonProperty(PropertyName = "Phone")]
            public string ContactPhone { get; set; }

            [JsonProperty(PropertyName = "MobilePhone")]
            public string ContactMobile { get; set; }

            /// <summary>
            /// Address1 to Address3 are street, city and country, the order in which Address joins
            /// them.
            /// </summary>
            [JsonProperty(PropertyName = "Physical_Street__c")]
            public string Address1 { get; set; }

            [JsonProperty(PropertyName = "Physical_City__c")]
            public string Address2 { get; set; }

            [JsonProperty(PropertyName = "Physical_Country__c")]
            public string Address3 { get; set; }
        }

        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoOpportunity
        {
            [JsonProperty(PropertyName = "PriceBook2Id")]
            public string PriceBook2Id { get; set; }

            [JsonProperty(PropertyName = "CurrencyISOCode")]
            public string CurrencyIsoCode { get; set; }
        }

        #endregion
    }
}
