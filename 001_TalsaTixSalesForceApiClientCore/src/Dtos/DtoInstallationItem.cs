/*
 * Two small update payloads keyed by a device record Id. One writes a new Quantity__c value and
 * the other a new Asset__c reference. In each, Id is flagged neither createable nor updateable,
 * the changed field is updateable only, and the constructor sets both values together.
 */
using Newtonsoft.Json;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
// ReSharper disable InconsistentNaming

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqUpdateInventoryQuantity
    {
        public DtoReqUpdateInventoryQuantity(string deviceId, int newQuantity)
        {
            Id = deviceId;
            NewQuantity = newQuantity;
        }

        [JsonProperty(PropertyName = "Id")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string Id { get; set; }

        /// <summary>
        /// As an int this always serializes as a number, and 0 is written rather than left out
        /// unless serializer settings drop defaults.
        /// </summary>
        [JsonProperty(PropertyName = "Quantity__c")]
        [DtoUpdateable(true)]
        [DtoCreateable(false)]
        public int NewQuantity { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqUpdateInventoryAsset
    {
        public DtoReqUpdateInventoryAsset(string deviceId, string newAssetId)
        {
            Id = deviceId;
            NewAssetId = newAssetId;
        }

        [JsonProperty(PropertyName = "Id")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Asset__c")]
        [DtoUpdateable(true)]
        [DtoCreateable(false)]
        public string NewAssetId { get; set; }
    }
}
