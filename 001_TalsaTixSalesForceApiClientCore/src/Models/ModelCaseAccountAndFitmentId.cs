/*
 * Plain settable strings for a case Id and the account and fitment center ids linked to that case.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelCaseAccountAndFitmentId
    {
        // Id
        public string Id { get; set; }

        // Account
        public string AccountId { get; set; }
        // Fitment Center
        public string FitmentCenterId { get; set; }
    }
}
