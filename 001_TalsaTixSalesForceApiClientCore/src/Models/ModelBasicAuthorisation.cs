/*
 * Authorisation type that adds no members of its own to the base.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelBasicAuthorisation : ModelAuthBase
    {
        public ModelBasicAuthorisation()
        {
        }
    }
}
