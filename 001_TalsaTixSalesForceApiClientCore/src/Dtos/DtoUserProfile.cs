/*
 * Maps a user record with its Id, ContactId and UserName, and exposes the TechTool_Permission__c
 * text as Roles, a single unparsed string.
 */
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoUserProfile
    {
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "ContactId")]
        public string ContactId { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "TechTool_Permission__c")]
        public string Roles { get; set; }

    }
}
