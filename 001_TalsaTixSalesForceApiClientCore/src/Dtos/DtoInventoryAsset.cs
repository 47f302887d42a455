/*
 * Read-side binding for an inventory asset record: Id, Name, product name, account and active
 * flag. Active__c binds to a non-nullable bool, so a field missing from the JSON reads as false.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class DtoInventoryAsset
    {
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Active__c")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "AccountId")]
        public string AccountId { get; set; }

        [JsonProperty(PropertyName = "Product_Name__c")]
        public string ProductName { get; set; }
    }
}
