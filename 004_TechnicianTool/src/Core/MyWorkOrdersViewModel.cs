/*
 * Order list view model that sets IsShowingMyOrders on construction and takes everything else from
 * OrdersBaseViewModel.
 */
using MvvmCross.Plugins.Messenger;


namespace TechnicianTool.Core
{
    public class MyWorkOrdersViewModel : OrdersBaseViewModel
    {
        public MyWorkOrdersViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
            IsShowingMyOrders = true;
        }
    }
}
