/*
 * Maps a bundled product record from the JSON response, including the nested Product__r and
 * Product_Bundle__r relationship objects as DtoRespProduct and DtoRespProductBundle.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespBundledProduct
	{
		public DtoRespBundledProduct()
		{
			BundledProductId = null;
			ProductName = null;
		}
        [JsonProperty(PropertyName = "Id")]
        public string BundledProductId { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string ProductName { get; set; }

        /// <summary>
        /// The constructor does not set this or ProductBundle, so both stay null when the response
        /// leaves out these relationships.
        /// </summary>
        [JsonProperty(PropertyName = "Product__r")]
        public DtoRespProduct Product { get; set; }

        [JsonProperty(PropertyName = "Product_Bundle__r")]
        public DtoRespProductBundle ProductBundle { get; set; }
	}
}
