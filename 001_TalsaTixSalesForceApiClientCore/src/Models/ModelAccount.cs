/*
 * Holds an account's Salesforce record Id and its AXAccountNumber value as plain settable strings.
 */
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public sealed class ModelAccount
    {
        // Id
        public string Id { get; set; }

        // AXAccountNumber
        public string AXAccountNumber { get; set; }
    }
}
