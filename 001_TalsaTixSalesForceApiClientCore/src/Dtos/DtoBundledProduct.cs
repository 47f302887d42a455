/*
 * Holds a bundled product's Id and Name for JSON binding. Id is flagged neither createable nor
 * updateable, and Name carries no such flags.
 */
using Newtonsoft.Json;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
// ReSharper disable InconsistentNaming

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoBundledProduct
    {
        [JsonProperty(PropertyName = "Id")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
    }
}
