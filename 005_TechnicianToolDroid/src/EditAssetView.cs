/*
 * Shows the asset-editing screen as a fragment in the navigation activity's content frame. It
 * inflates FragmentEditAsset through MvvmCross binding, so the layout's controls bind to this
 * fragment's view model.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Droid.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Added to the back stack, so Back returns to MyWorkOrder.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.EditAssetView")]
    public class EditAssetView : MvxFragment
    {
        public EditAssetView()
        {
            // Keeps this fragment instance, and so its fields, when the activity is recreated, for
            // example on rotation.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.FragmentEditAsset, null);
        }
    }
}
