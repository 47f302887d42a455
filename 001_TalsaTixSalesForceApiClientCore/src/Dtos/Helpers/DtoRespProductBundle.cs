/*
 * Maps a product bundle record's Id, Type__c and AF_Price_Plan__c fields from the JSON response;
 * the constructor leaves all three null.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespProductBundle
	{
		public DtoRespProductBundle()
		{
			ProductBundleId = null;
			Type = null;
			PricePlan = null;
		}

        [JsonProperty(PropertyName = "Id")]
        public string ProductBundleId { get; set; }

        [JsonProperty(PropertyName = "Type__c")]
        public string Type { get; set; }

        /// <summary>
        /// Kept as the raw text of AF_Price_Plan__c.
        /// </summary>
        [JsonProperty(PropertyName = "AF_Price_Plan__c")]
        public string PricePlan { get; set; }
	}
}
