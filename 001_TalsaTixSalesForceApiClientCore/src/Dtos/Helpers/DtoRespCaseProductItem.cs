/*
 * Reads a case product's Bundled_Product__r relationship and exposes the bundled product's name
 * through ItemName.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers
{
    [JsonObject(MemberSerialization.OptIn)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class DtoRespCaseProductItem
	{
		public DtoRespCaseProductItem()
		{
			ProductItem = null;
		}
		[JsonProperty(PropertyName = "Bundled_Product__r")]
		public DtoRespBundledProductItem ProductItem { get; set; }
		/// <summary>
		/// Gives null when the relationship is missing, rather than throwing.
		/// </summary>
		public string ItemName => ProductItem?.ProductName;
	}
}
