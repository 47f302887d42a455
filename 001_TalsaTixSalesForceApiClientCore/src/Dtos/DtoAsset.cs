/*
 * Defines the JSON shape of an asset record for Newtonsoft: DtoAssetUpdate holds the descriptive,
 * status, organisation and site fields, and DtoAsset extends it by inheritance, so any field added
 * to DtoAssetUpdate also appears in DtoAsset. The JSON key comes from each PropertyName, not from
 * the C# name. Renaming a property leaves the wire format unchanged, while editing a PropertyName
 * changes which field is read and sent.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    /// <summary>
    /// The update shape has no AssetId, so an update never sends the PriraTorAssetId__c field;
    /// only DtoAsset adds it.
    /// </summary>
    internal class DtoAssetUpdate
    {
        [JsonProperty(PropertyName = "Account__c")]
        public string AccountId { get; set; }

        [JsonProperty(PropertyName = "Prirator_Registration__c")]
        public string RegistrationNumber { get; set; }

        [JsonProperty(PropertyName = "Description__c")]
        public string Description { get; set; }

        /// <summary>
        /// SiteName and PriraTorSiteName further down bind to two different JSON fields,
        /// Prirator_Site__c and PriraTor_Site_Name__c.
        /// </summary>
        [JsonProperty(PropertyName = "Prirator_Site__c")]
        public string SiteName { get; set; }

        [JsonProperty(PropertyName = "Fleet_Manager_Prirator_Status__c")]
        public string AssetStatus { get; set; }

        [JsonProperty(PropertyName = "Vehicle_Type__c")]
        public string AssetType { get; set; }

        [JsonProperty(PropertyName = "Make__c")]
        public string Make { get; set; }

        [JsonProperty(PropertyName = "Model__c")]
        public string Model { get; set; }

        [JsonProperty(PropertyName = "Year__c")]
        public string Year { get; set; }

        [JsonProperty(PropertyName = "Vehicle_Colour__c")]
        public string Colour { get; set; }

        [JsonProperty(PropertyName = "Fleet_Number__c")]
        public string FleetNumber { get; set; }

        [JsonProperty(PropertyName = "Engine_Number__c")]
        public string EngineNumber { get; set; }

        /// <summary>
        /// VinNumber binds to the chassis number field.
        /// </summary>
        [JsonProperty(PropertyName = "Vehicle_Chassis_Number__c")]
        public string VinNumber { get; set; }

        [JsonProperty(PropertyName = "Fuel_Type__c")]
        public string FuelType { get; set; }

        [JsonProperty(PropertyName = "EnvironmentId__c")]
        public string EnvironmentId { get; set; }

        /// <summary>
        /// These four numeric fields are value types, so they cannot be null. An unset one holds 0,
        /// and 0 is what gets written unless serializer settings drop default values.
        /// </summary>
        [JsonProperty(PropertyName = "PriraTorOrgId__c")]
        public long OrganisationGroupId { get; set; }

        [JsonProperty(PropertyName = "PriraTorOrgID_4Digit__c")]
        public int LegacyOrganisationGroupId { get; set; }
        
        [JsonProperty(PropertyName = "PriraTorSiteID__c")]
        public int LegacySiteGroupId { get; set; }

        [JsonProperty(PropertyName = "PriraTorFMID__c")]
        public int LegacyAssetId { get; set; }

        /// <summary>
        /// OrganisationLegalEntityName binds to the database-name field, not to a field named for a
        /// legal entity.
        /// </summary>
        [JsonProperty(PropertyName = "PriraTor_Database_Name__c")]
        public string OrganisationLegalEntityName { get; set; }

        [JsonProperty(PropertyName = "PriraTor_Site_Name__c")]
        public string PriraTorSiteName { get; set; }

        [JsonProperty(PropertyName = "Vin_Source__c")]
        public string VinSource { get; set; }
    }

    internal class DtoAsset : DtoAssetUpdate
    {
        /// <summary>
        /// This id is a string, while the other PriraTor id fields in the base class are long or
        /// int.
        /// </summary>
        [JsonProperty(PropertyName = "PriraTorAssetId__c")]
        public string AssetId { get; set; }
    }
}
