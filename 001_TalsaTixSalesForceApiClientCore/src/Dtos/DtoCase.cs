/*
 * Builds the JSON payload for a requested inventory change on a case. DtoReqInventoryUpdate holds
 * the action, selection, bundle, quantity and serial, and nests a main object and a pricebook
 * entry, which in turn nests a product. Each nested object emits an attributes block built from a
 * fixed record type name and its own current Id. CaseType, CaseTypeSubCategory and DeviceIsActive
 * are not JSON members and only steer the action choice. Action stays null until ProcessPreSave
 * runs, so that call must come before serialization for the action field to be filled.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqInventoryUpdate
    {
        public DtoReqInventoryUpdate(string caseTypeSubCategory, string caseType, bool deviceIsActive)
        {
            // Initialise runs first so every field starts from a known value. The constructor then
            // overwrites the three values it was given.
            Initialise();
            CaseTypeSubCategory = caseTypeSubCategory;
            CaseType = caseType;
            DeviceIsActive = deviceIsActive;
            IsSelected = true;
        }

        private void Initialise()
        {
            Action = null;
            IsSelected = true;
            ProductBundleId = null;
            Quantity = 0;
            SerialNumberId = null;
            MainObject = null;
            PricebookEntry = null;
            CaseTypeSubCategory = null;
            CaseType = null;
            DeviceIsActive = true;
        }

        [JsonProperty(PropertyName = "action")]
        public string Action { get; private set; }

        [JsonProperty(PropertyName = "isSelected")]
        public bool IsSelected { get; private set; }

        [JsonProperty(PropertyName = "productBundleId")]
        public string ProductBundleId { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public int Quantity { get; set; }

        [JsonProperty(PropertyName = "serial")]
        public string SerialNumberId { get; set; }

        [JsonProperty(PropertyName = "mainObject")]
        public DtoReqInvMainObject MainObject { get; set; }

        [JsonProperty(PropertyName = "pricebookEntry")]
        public DtoReqInvPricebookEntry PricebookEntry { get; set; }

        public string CaseTypeSubCategory { get; set; }

        public string CaseType { get; set; }

        public bool DeviceIsActive { get; set; }

        public void ProcessPreSave()
        {
            // Precedence works like this. The sub-category "De-Install to Re-Install" wins
            // outright. Otherwise an Upgrade or Downgrade on an active device becomes
            // "De-Install", and otherwise a De-Installation also becomes "De-Install". Anything
            // else becomes "Install", including null values and an Upgrade on an inactive device.
            // All comparisons are exact and case-sensitive.
            Action = CaseTypeSubCategory == "De-Install to Re-Install"
                ? "De to Re-Install"
                : (CaseType == "Upgrade" || CaseType == "Downgrade") && DeviceIsActive
                    ? "De-Install"
                    : CaseType == "De-Installation"
                        ? "De-Install"
                        : "Install";
            // IsSelected is only ever set to true, so every serialized request goes out selected.
            IsSelected = true;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqInvMainObject
    {
        internal DtoReqInvMainObject()
        {
            Id = null;
            CaseId = null;
            BundledProductId = null;
            DeviceId = null;
            CaseProductId = null;
        }

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Case__c")]
        public string CaseId { get; set; }

        [JsonProperty(PropertyName = "Bundled_Product__c")]
        public string BundledProductId { get; set; }

        [JsonProperty(PropertyName = "Device__c")]
        public string DeviceId { get; set; }

        [JsonProperty(PropertyName = "Case_Product__c")]
        public string CaseProductId { get; set; }

        [JsonProperty(PropertyName = "attributes")]
        public DtoReqInvAttributes Attributes => new DtoReqInvAttributes("Case_Product__c", Id);
    }

    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqInvPricebookEntry
    {
        internal DtoReqInvPricebookEntry()
        {
            Id = null;
            CurrencyIsoCode = null;
            Product2Id = null;
            Product2 = null;
        }

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "CurrencyIsoCode")]
        public string CurrencyIsoCode { get; set; }

        [JsonProperty(PropertyName = "Product2Id")]
        public string Product2Id { get; set; }

        [JsonProperty(PropertyName = "Product2")]
        public DtoReqInvProduct2 Product2 { get; set; }

        [JsonProperty(PropertyName = "attributes")]
        public DtoReqInvAttributes Attributes => new DtoReqInvAttributes("PricebookEntry", Id);
    }

    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqInvProduct2
    {
        internal DtoReqInvProduct2()
        {
            Id = null;
        }

        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "attributes")]
        public DtoReqInvAttributes Attributes => new DtoReqInvAttributes("Product2", Id);
    }

    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqInvAttributes
    {
        public DtoReqInvAttributes(string type, string id)
        {
            Type = type;
            // If either type or id is null or empty, Url stays null and the object serializes with
            // a null url. Otherwise, for example, type "Product2" with id "abc" gives
            // "/services/data/v39.0/sobjects/Product2/abc".
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
            {
                Url = null;
                return;
            }

            Url = $"/services/data/v39.0/sobjects/{type}/{id}";
        }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }
}
