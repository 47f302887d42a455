/*
 * Authorisation result that adds the token type, issue time and signature strings to the shared
 * base fields.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelAuthorisation : ModelAuthBase
    {
        public string TokenType { get; set; }
        public string IssuedAt { get; set; }
        public string Signature { get; set; }

        public ModelAuthorisation()
        {
        }
    }
}
