/*
 * Maps a result holding an id, a success flag and an errors value whose JSON shape is not fixed.
 */
using System;
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using SalesForceEnums = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;
using Debug = System.Diagnostics.Debug;
using System.Diagnostics;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoRespSuccess
    {
        /// <summary>
        /// A result built with this constructor starts unsuccessful until IsSuccessful is set.
        /// </summary>
        internal DtoRespSuccess()
        {
            IsSuccessful = false;
        }

        internal DtoRespSuccess(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "success")]
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Typed as object so the errors value is kept in whatever form the deserializer produces,
        /// whatever its JSON shape.
        /// </summary>
        [JsonProperty(PropertyName = "errors")]
        public Object Errors { get; set; }
    }
}
