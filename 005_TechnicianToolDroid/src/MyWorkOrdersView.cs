/*
 * Shows the current user's work orders as a fragment inside the navigation host's content frame.
 * Inflating the layout, resuming and handling the options menu are all passed to helpers inherited
 * from `OrdersBaseView`. The typed view model is looked up once and then cached.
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
    /// The host activity belongs to `NavigationViewModel`, the fragment goes into `content_frame`,
    /// and `false` keeps this transaction off the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, false)]
    [Register("techniciantool.droid.MyWorkOrdersView")]
    public class MyWorkOrdersView : OrdersBaseView
    {
        private MyWorkOrdersViewModel viewModel;
        public MyWorkOrdersView()
        {
            // The fragment instance survives configuration changes such as rotation, so the cached
            // view model field is kept as well.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Builds the view from the shared `services_view` layout through the base helper.
            return CreateView(Resource.Layout.services_view);
        }

        public override void OnResume()
        {
            Resume();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            CreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return OptionsItemSelected(item);
        }

        /// <summary>
        /// Caches the first successful cast; while `base.ViewModel` is null or of another type, the
        /// field stays null and the cast is tried again on each access.
        /// </summary>
        public new MyWorkOrdersViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as MyWorkOrdersViewModel);
    }
}
