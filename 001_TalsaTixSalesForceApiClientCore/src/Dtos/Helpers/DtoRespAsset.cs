/*
 * Maps an asset record's Id, Name and IMEI__c fields from the JSON response; with opt-in
 * serialization, only these three attributed properties are read or written.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespAsset
	{
		public DtoRespAsset()
		{
			AssetId = null;
			AssetName = null;
			AssetImei = null;
		}

        [JsonProperty(PropertyName = "Id")]
        public string AssetId { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string AssetName { get; set; }

        [JsonProperty(PropertyName = "IMEI__c")]
        public string AssetImei { get; set; }
	}
}
