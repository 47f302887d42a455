/*
 * Inventory item with its own list of child items. The constructor creates the list empty, so it
 * is not null.
 */
using System.Collections.Generic;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInventoryPeripheral : ModelInventoryItem
    {
        public ModelInventoryPeripheral()
        {
            ItemList = new List<ModelInventoryItem>();
        }
        public List<ModelInventoryItem> ItemList { get; set; }
    }
}
