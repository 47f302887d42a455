/*
 * Inventory item that also carries a list of child items. The constructor starts the list empty
 * rather than null.
 */
using System.Collections.Generic;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInventoryMobileDevice : ModelInventoryItem
    {
        public ModelInventoryMobileDevice()
        {
            ItemList = new List<ModelInventoryItem>();
        }

        public List<ModelInventoryItem> ItemList { get; set; }
    }
}
