/*
 * Shows the general work orders list as a fragment in the navigation host's content frame. View
 * creation, resume and options menu handling are passed to shared `OrdersBaseView` helpers, and
 * the typed view model is cached after its first lookup.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.Converters;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Hosted by `NavigationViewModel` inside `content_frame`; `false` keeps the transaction off
    /// the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, false)]
    [Register("techniciantool.droid.WorkOrdersView")]
    public class WorkOrdersView : OrdersBaseView
    {
        private WorkOrdersViewModel viewModel;
        public WorkOrdersView()
        {
            // Retains the fragment instance, and with it the cached view model, across
            // configuration changes.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Uses the same `services_view` layout as the user's own work orders view.
            return CreateView(Resource.Layout.services_view);
        }

        public override void OnResume()
        {
            Resume();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // Menu creation and item selection both go through the base helpers, which return
            // whether the item was handled.
            CreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return OptionsItemSelected(item);
        }

        /// <summary>
        /// Holds the first successful cast; a null or mismatched `base.ViewModel` leaves the field
        /// null, so the cast is repeated.
        /// </summary>
        public new WorkOrdersViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as WorkOrdersViewModel);        
    }
}
