/*
 * Generic binding for a response that lists objects: the encoding, the maximum batch size, and the
 * sobjects array deserialized into a list of T.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class DtoGlobalResultDescription<T>
    {
        [JsonProperty(PropertyName = "encoding")]
        public string Encoding { get; set; }

        [JsonProperty(PropertyName = "maxBatchSize")]
        public int MaxBatchSize { get; set; }

        [JsonProperty(PropertyName = "sobjects")]
        public List<T> SObjects { get; set; }
    }
}
