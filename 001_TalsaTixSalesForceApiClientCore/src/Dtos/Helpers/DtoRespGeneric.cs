/*
 * Reads only the Id and Name fields of a record, so it fits any object queried for just those two
 * fields.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespGeneric
	{
		public DtoRespGeneric()
		{
			TheId = null;
			TheName = null;
		}
        [JsonProperty(PropertyName = "Id")]
        public string TheId { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string TheName { get; set; }
	}
}
