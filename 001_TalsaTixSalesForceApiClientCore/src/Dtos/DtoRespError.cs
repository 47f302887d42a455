/*
 * Maps one error entry with its code, message and list of field names. DtoRespErrors is a list of
 * these entries, so a JSON array of errors can be read into one object.
 */
using System.Collections.Generic;
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using SalesForceEnums = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;
using Debug = System.Diagnostics.Debug;
using System.Diagnostics;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoRespError
    {
        [JsonProperty(PropertyName = "errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        /// <summary>
        /// Stays null when the JSON has no fields entry.
        /// </summary>
        [JsonProperty(PropertyName = "fields")]
        public string[] Fields { get; set; }

    }

    internal class DtoRespErrors : List<DtoRespError>
    {
        public DtoRespErrors() : base()
        {

        }
    }
}
