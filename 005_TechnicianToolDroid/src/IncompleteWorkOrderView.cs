/*
 * Shows the incomplete work order screen as a retained fragment in the navigation content frame;
 * all of its content and behavior come from the bound layout inflated in OnCreateView.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{

    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.IncompleteWorkOrderView")]
    public class IncompleteWorkOrderView : MvxFragment
    {
        View _view;

        public IncompleteWorkOrderView()
        {
            this.RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                  Bundle savedInstanceState)
        {
            this.HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            // Binding inflation with no parent returns the layout as this fragment's root, bound
            // to its view model.
            this._view = this.BindingInflate(Resource.Layout.inspection_incompleteworkorder, null);
            return this._view;
        }
    }
}
