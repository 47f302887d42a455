/*
 * Fragment that shows the bound edit_asset layout in nav_host_fragment, is not added to the back
 * stack, and keeps its instance when the activity is recreated.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid.Views.Assets
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.nav_host_fragment, false)]
    [Register("techniciantool.droid.views.assets.EditAssetView")]
    public class EditAssetView : MvxFragment
    {
        public EditAssetView()
        {
            // Keeps this fragment object, and its fields, across activity recreation such as
            // rotation.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with no parent, and this view replaces the base result.
            var view = this.BindingInflate(Resource.Layout.edit_asset, null);
            return view;
        }
    }
}
