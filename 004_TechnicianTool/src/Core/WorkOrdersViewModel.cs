/*
 * View model for the work orders list. All behaviour comes from OrdersBaseViewModel; Init only
 * clears IsShowingMyOrders, so the screen starts with that flag off.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System.Reactive.Linq;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Core
{
    public class WorkOrdersViewModel : OrdersBaseViewModel
    {
        public WorkOrdersViewModel(IMvxMessenger messenger)
            : base(messenger)
        {       
        }

        public void Init()
        {
            IsShowingMyOrders = false;
        }
    }
}
