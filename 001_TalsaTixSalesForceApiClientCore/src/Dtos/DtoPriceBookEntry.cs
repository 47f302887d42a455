/*
 * Binds a pricebook entry with its nested Product2 record and exposes the product's id, name and
 * pricing type as flat properties. Those flat properties are read-only, null-propagating views
 * over Product2, so each returns null when the entry has no product. Only Id carries the
 * createable and updateable flags, and both are false.
 */
using Newtonsoft.Json;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
// ReSharper disable InconsistentNaming

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoPriceBookEntry
    {
        public DtoPriceBookEntry()
        {
            Id = null;
            UnitPrice = null;
            CurrencyIsoCode = null;
        }

        [JsonProperty(PropertyName = "Id")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "UnitPrice")]
        public string UnitPrice { get; set; }

        /// <summary>
        /// The key is spelled CurrencyISOCode. On read, Newtonsoft falls back to case-insensitive
        /// matching, but on write it emits this exact spelling.
        /// </summary>
        [JsonProperty(PropertyName = "CurrencyISOCode")]
        public string CurrencyIsoCode { get; set; }

        [JsonProperty(PropertyName = "Product2Id")]
        public string Product2Id { get; set; }

        [JsonProperty(PropertyName = "Product2")]
        public DtoProduct2 Product2 { get; set; }

        public string ProductId => Product2?.Id;
        public string ProductName => Product2?.Name;

        public string ProductPricingType => Product2?.PricingType;

        [JsonObject(MemberSerialization.OptIn)]
        internal class DtoProduct2
        {
            public DtoProduct2()
            {
                Id = null;
                Name = null;
                PricingType = null;
            }

            [JsonProperty(PropertyName = "Id")]
            public string Id { get; set; }
            [JsonProperty(PropertyName = "Name")]
            public string Name { get; set; }
            [JsonProperty(PropertyName = "Pricing_Type__c")]
            public string PricingType { get; set; }
        }
    }
}
