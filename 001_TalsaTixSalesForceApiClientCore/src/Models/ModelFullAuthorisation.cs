/*
 * Pairs an authorisation result with its system user record.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelFullAuthorisation
    {
        public ModelAuthorisation Auth { get; set; }

        public ModelSystemUser User { get; set; }
    }
}
