/*
 * Maps a device record from the JSON response: id, name, active flag, service contract, and the
 * nested asset and bundled product relationships.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespDevice
	{
		public DtoRespDevice()
		{
			DeviceId = null;
			DeviceName = null;
			ServiceContract = null;
			IsActive = false;
			// Creating the nested objects up front means code reading Asset or BundledProduct gets
			// an empty object, not null, when the response omits those relationships.
			Asset = new DtoRespAsset();
			BundledProduct = new DtoRespBundledProduct();
		}

        [JsonProperty(PropertyName = "Id")]
        public string DeviceId { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string DeviceName { get; set; }

        [JsonProperty(PropertyName = "Active__c")]
        public bool IsActive { get; set; }

        [JsonProperty(PropertyName = "Service_Contract__c")]
        public string ServiceContract { get; set; }

        [JsonProperty(PropertyName = "Asset__r")]
        public DtoRespAsset Asset { get; set; }

        [JsonProperty(PropertyName = "Bundled_Product__r")]
        public DtoRespBundledProduct BundledProduct { get; set; }
	}
}
