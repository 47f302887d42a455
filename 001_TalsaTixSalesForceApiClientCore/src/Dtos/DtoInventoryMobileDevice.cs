/*
 * Maps a mobile device inventory record whose lookups arrive both as raw key ids (the __c fields)
 * and as nested related objects (the __r fields). The read-only properties pull values out of the
 * nested Bundled_Product__r and Device__r objects with null-conditional chains. Each returns null
 * as soon as any link in its chain is missing. None of them is serialized under OptIn.
 */
using TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal sealed class DtoInventoryMobileDevice
    {
        [DtoCreateable(false)]
        [DtoUpdateable(false)]
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Quantity__c is kept as text, not as a number.
        /// </summary>
        [JsonProperty(PropertyName = "Quantity__c")]
        public string Quantity { get; set; }

        [JsonProperty(PropertyName = "Bundled_Product__r")]
        public DtoRespBundledProduct BundledProduct { get; set; }

        [JsonProperty(PropertyName = "Bundled_Product__c")]
        public string BundledProductKeyId { get; set; }

        [JsonProperty(PropertyName = "Device__c")]
        public string DeviceKeyId { get; set; }

        [JsonProperty(PropertyName = "Device__r")]
        public DtoRespDevice Device { get; set; }

        /// <summary>
        /// Read from the nested object, whereas BundledProductKeyId is the raw Bundled_Product__c
        /// value; the two come from separate JSON fields.
        /// </summary>
        public string BundledProductId
        {
            get
            {
                return this.BundledProduct?.BundledProductId;
            }
        }

        public string ProductBundleId
        {
            get
            {
                return this.BundledProduct?.ProductBundle?.ProductBundleId;
            }
        }

        public string ItemName
        {
            get
            {
                return this.BundledProduct?.ProductName;
            }
        }

        /// <summary>
        /// ItemName and ProductName come from different places: the bundled product's own
        /// ProductName versus ProdName on its nested Product.
        /// </summary>
        public string ProductName
        {
            get
            {
                return this.BundledProduct?.Product?.ProdName;
            }
        }

        public string PricingType
        {
            get
            {
                return this.BundledProduct?.ProductBundle?.PricePlan;
            }
        }

        public string DeviceId
        {
            get
            {
                return this.Device?.DeviceId;
            }
        }

        public string AssetId
        {
            get
            {
                return this.Device?.Asset?.AssetId;
            }
        }

        /// <summary>
        /// Taken from the asset's AssetName; there is no separate serial field.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this.Device?.Asset?.AssetName;
            }
        }

        public string ImeiNumber
        {
            get
            {
                return this.Device?.Asset?.AssetImei;
            }
        }

    }
}
