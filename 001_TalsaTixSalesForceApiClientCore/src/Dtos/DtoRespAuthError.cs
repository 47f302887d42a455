/*
 * Maps the error and error_description fields of a failed authentication response; under OptIn
 * only these two properties are read.
 */
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoRespAuthError
    {
        [JsonProperty(PropertyName = "error_description")]
        public string ErrorDescription { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
    }
}
