/*
 * Result of one call, with an id, a success flag and loosely typed errors.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelResponse
    {
        public string Id { get; set; }

        public bool IsSuccessful { get; set; }

        public object Errors { get; set; }
    }
}
