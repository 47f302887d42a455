/*
 * Reads only the Name field of a bundled product; DtoRespCaseProductItem holds it as its nested
 * item.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespBundledProductItem
	{
		public DtoRespBundledProductItem()
		{
			ProductName = null;
		}

        [JsonProperty(PropertyName = "Name")]
        public string ProductName { get; set; }
	}
}
