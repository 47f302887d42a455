/*
 * Opt-in JSON mapping of a work order that carries nested relationship objects: Account,
 * Fitment_Center__r, Trackable_Asset__r and Contact. Flat read-only properties lift values out of
 * those objects with null-conditional access, so a missing relationship yields null instead of
 * throwing. Address builds one display string from the contact's three address parts. The lifted
 * properties and Address have no JsonProperty, so under opt-in serialisation they never appear in
 * or come from JSON.
 */
using System.ComponentModel;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoWorkOrderOld
    {
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Accept_Case__c")]
        public bool IsAccepted { get; set; }

        /// <summary>
        /// The remote case owner field is exposed under the name TechnicianId.
        /// </summary>
        [JsonProperty(PropertyName = "Case_Owner_Id__c")]
        public string TechnicianId { get; set; }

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

        [JsonProperty(PropertyName = "Fitment_Date__c")]
        public string FitmentDate { get; set; }

        [JsonProperty(PropertyName = "Fitment_Time__c")]
        public string FitmentTime { get; set; }

        [JsonProperty(PropertyName = "Product_Serial__c")]
        public string DeviceSerial { get; set; }

        [JsonProperty(PropertyName = "Config_Group_Name__c")]
        public string ConfigurationGroup { get; set; }

        [JsonProperty(PropertyName = "Integration_status__c")]
        public string ConfigurationStatus { get; set; }

        [JsonProperty(PropertyName = "Config_Product__c")]
        public string MobileDeviceType { get; set; }

        /// <summary>
        /// Has no JsonProperty, so deserialisation never fills it and serialisation never writes
        /// it; only code can set it.
        /// </summary>
        public string AdditionalMobileDevice { get; set; }

        public string Address
        {
            get
            {
                // For example, "1 Main St", "Townsville" and "Aus" give "1 Main St, Townsville,
                // Aus.". With only the first two parts, "1 Main St, Townsville, " is trimmed and
                // its final comma removed, giving "1 Main St, Townsville". Blank or
                // whitespace-only parts are skipped, and if every part is blank the result is "".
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

        [JsonProperty(PropertyName = "Account")]
        public DtoAccount Account { get; set; }

        /// <summary>
        /// Null whenever Account was absent from the JSON. The same holds for the other
        /// relationship-backed properties below.
        /// </summary>
        public string AccountName => Account?.Name;

        public string PriraTorOrgId => Account?.PriraTorOrgId;
        public string EnvironmentKey => Account?.Environment;

        [JsonProperty(PropertyName = "Fitment_Center__r")]
        public DtoFitmentCenter Fitment { get; set; }

        public string FitmentPartner => Fitment?.Name;

        [JsonProperty(PropertyName = "Trackable_Asset__r")]
        public DtoAsset Asset { get; set; }

        public string PriraTorAssetId => Asset?.PriraTorAssetId;

        [JsonProperty(PropertyName = "Contact")]
        public DtoContact Contact { get; set; }

        public string ContactId => Contact?.ContactId;
        public string ContactName => Contact?.ContactName;
        public string ContactPhone => Contact?.ContactPhone;
        public string ContactMobile => Contact?.ContactMobile;

        public string Address1 => Contact?.Address1;

        public string Address2 => Contact?.Address2;

        public string Address3 => Contact?.Address3;

        /// <summary>
        /// Nested shapes for the relationship objects. Each is opt-in, so only the listed fields
        /// are bound.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoAccount
        {
            [JsonProperty(PropertyName = "Id")]
            public string AccountId { get; set; }

            [JsonProperty(PropertyName = "Name")]
            public string Name { get; set; }

            [JsonProperty(PropertyName = "PriraTorOrgId__c")]
            public string PriraTorOrgId { get; set; }

            [JsonProperty(PropertyName = "Environment_Key__c")]
            public string Environment { get; set; }
        }

        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoFitmentCenter
        {
            [JsonProperty(PropertyName = "Id")]
            public string FitmentId { get; set; }

            [JsonProperty(PropertyName = "Name")]
            public string Name { get; set; }
        }

        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoAsset
        {
            [JsonProperty(PropertyName = "Id")]
            public string Id { get; set; }

            [JsonProperty(PropertyName = "PriraTorAssetId__c")]
            public string PriraTorAssetId { get; set; }
        }

        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoContact
        {
            #region DTO

            [JsonProperty(PropertyName = "Id")]
            public string ContactId { get; set; }

            [JsonProperty(PropertyName = "Name")]
            public string ContactName { get; set; }

            [JsonProperty(PropertyName = "Phone")]
            public string ContactPhone { get; set; }

            [JsonProperty(PropertyName = "MobilePhone")]
            public string ContactMobile { get; set; }

            /// <summary>
            /// Address1, Address2 and Address3 hold the contact's street, city and country fields
            /// respectively.
            /// </summary>
            [JsonProperty(PropertyName = "Physical_Street__c")]
            public string Address1 { get; set; }

            [JsonProperty(PropertyName = "Physical_City__c")]
            public string Address2 { get; set; }

            [JsonProperty(PropertyName = "Physical_Country__c")]
            public string Address3 { get; set; }

            #endregion
        }
    }
}
