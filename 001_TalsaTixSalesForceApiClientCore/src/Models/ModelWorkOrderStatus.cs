/*
 * Minimal pair of a work order id and its status text.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public sealed class ModelWorkOrderStatus
    {
        public string Id { get; set; }
        public string Status { get; set; }
    }
}
