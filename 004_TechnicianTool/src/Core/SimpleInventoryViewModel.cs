/*
 * Plain view model holding six string fields of an inventory item, with no change notifications
 * raised.
 */
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core
{
	public class SimpleInventoryViewModel : MvxViewModel
	{
        
		public SimpleInventoryViewModel()
		{
		}

        public string Id { get; set; }
        public string UnitType { get; set; }
        public string Serial { get; set; }
        public string ProductName { get; set; }
        public string ProductId { get; set; }
        public string DeviceId { get; set; }

    }
}
