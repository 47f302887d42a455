/*
 * Inventory message with three constructors: each fills only the field matching its argument and
 * leaves the others null or false.
 */
using MvvmCross.Plugins.Messenger;

namespace TechnicianTool.Core
{
	public class InventoryUpdateMessage : MvxMessage
	{
		public InventoryItemViewModel inventoryItemVM;
		public InventoryAddItemViewModel addInventoryVM;
		public bool loading;

		public InventoryUpdateMessage(InventoryItemViewModel sender) : base(sender)
		{
			inventoryItemVM = sender;
		}

		public InventoryUpdateMessage(InventoryAddItemViewModel _sender) : base(_sender)
		{
			addInventoryVM = _sender;
		}

        public InventoryUpdateMessage(bool sender) : base(sender)
        {
            loading = sender;
        }
    }
}
