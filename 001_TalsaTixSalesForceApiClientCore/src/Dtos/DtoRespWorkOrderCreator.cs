/*
 * Maps a record's Id together with CreatedById, the Id of the user who created it; only these two
 * fields are read.
 */
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoRespWorkOrderCreator
    {
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "CreatedById")]
        public string CreatedById { get; set; }
    }
}
