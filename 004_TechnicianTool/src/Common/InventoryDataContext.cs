/*
 * Pairs an inventory model item with its view-model row in two private properties.
 */
using TalsaTix.SalesForce.Api.Client.Core.Models;

namespace TechnicianTool.Common
{
    public class InventoryDataContext
    {
        public InventoryDataContext()
        { }

        private ModelInventoryItem      InventoryItem { get; set; }

        private Core.InventoryItemViewModel TableItem { get; set; }



    }
}
