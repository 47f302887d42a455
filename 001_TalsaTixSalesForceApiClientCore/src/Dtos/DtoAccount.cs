/*
 * Maps an account record's Id and AX_Account_Number__c JSON fields onto two string properties
 * through Newtonsoft attributes.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    internal class DtoAccount
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("AX_Account_Number__c")]
        public string AXAccountNumber { get; set; }
    }
}
