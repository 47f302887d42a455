/*
 * Fragment that inflates the bound assets layout into nav_host_fragment under the
 * NavigationViewModel host and adds itself to the back stack. Each time it resumes, it asks its
 * view model to check the selected site.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes.Helpers;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Views.Assets
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.nav_host_fragment, true)]
    [Register("techniciantool.droid.views.assets.AssetsView")]
    public class AssetsView : MvxFragment
    {
        private AssetsViewModel viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Set before the base call so the fragment takes part in the options menu.
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);

            // The inflated view is returned in place of the base result, so the bindings attach to
            // it.
            var view = this.BindingInflate(Resource.Layout.assets, null, true);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs after base.OnResume on every resume, including a return from another fragment.
            ViewModel.CheckSelectedSite();
        }

        /// <summary>
        /// Typed view model, cached once the cast succeeds. It is null if the base view model has
        /// another type.
        /// </summary>
        public new AssetsViewModel ViewModel
        {
            get => viewModel ?? (viewModel = base.ViewModel as AssetsViewModel);
        }
    }
}
