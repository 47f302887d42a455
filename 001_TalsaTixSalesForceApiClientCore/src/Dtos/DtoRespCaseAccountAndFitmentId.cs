/*
 * Maps a case record reduced to its Id, its AccountId and the Id held in Fitment_Center__c, which
 * the class exposes as FitmentCenterId.
 */
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DtoRespCaseAccountAndFitmentId
    {
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "AccountId")]
        public string AccountId { get; set; }
        [JsonProperty(PropertyName = "Fitment_Center__c")]
        public string FitmentCenterId { get; set; }
    }
}
