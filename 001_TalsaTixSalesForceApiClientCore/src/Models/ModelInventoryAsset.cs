/*
 * Inventory asset record with a serial number, product name, active flag and owning account id.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInventoryAsset
    {
        public string Id { get; set; }
        public string SerialNumber { get; set; }
        public string ProductName { get; set; }
        public bool IsActive { get; set; }
        public string AccountId { get; set; }

        public ModelInventoryAsset()
        {
        }
    }
}
