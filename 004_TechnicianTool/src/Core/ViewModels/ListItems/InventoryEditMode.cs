/*
 * Holds one settable flag, EditMode, which is false until set.
 */
namespace TechnicianTool.Core.ViewModels.ListItems
{
	public class InventoryEditMode
	{
		public InventoryEditMode()
		{
		}

		public bool EditMode
		{
			get;
			set;
		}
	}
}
