/*
 * Generic envelope for a paged query response. Records holds the current page and TotalSize the
 * full count. When Done is false, NextRecordsUrl gives the next page to fetch.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class DtoQueryResult<T>
    {
        [JsonProperty(PropertyName = "nextRecordsUrl")]
        public string NextRecordsUrl { get; set; }

        [JsonProperty(PropertyName = "totalSize")]
        public int TotalSize { get; set; }

        [JsonProperty(PropertyName = "done")]
        public bool Done { get; set; }

        [JsonProperty(PropertyName = "records")]
        public List<T> Records { get; set; }
    }
}
