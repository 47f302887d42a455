/*
 * Maps a product record's Id, AXItemId__c and Pricing_Type__c fields from the JSON response.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespProduct
	{
		public DtoRespProduct()
		{
			ProdId = null;
			ProdName = null;
		}

        [JsonProperty(PropertyName = "Id")]
        public string ProdId { get; set; }

        /// <summary>
        /// ProdName holds the AXItemId__c value, not the record's Name field.
        /// </summary>
        [JsonProperty(PropertyName = "AXItemId__c")]
        public string ProdName { get; set; }

        [JsonProperty(PropertyName = "Pricing_Type__c")]
        public string PricingType { get; set; }
	}
}
