/*
 * Base inventory line item that identifies the device, asset, product, serial and IMEI numbers. It
 * keeps a count both as an int and as a string, and nothing here ties the two together.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInventoryItem
    {
        public ModelInventoryItem()
        {
            
        }
        public string Id { get; set; }
        public string DeviceId { get; set; }
        public string AssetId { get; set; }
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public string PricingType { get; set; }
        public string SerialNumber { get; set; }
        public string ImeiNumber { get; set; }
        public int Quantity { get; set; }
        public string QuantityString { get; set; }
    }
}
