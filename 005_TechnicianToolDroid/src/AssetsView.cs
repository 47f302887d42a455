/*
 * A fragment with no logic of its own that is shown in the navigation activity's content frame. It
 * inflates the customer_search layout through MvvmCross, so all of its behaviour comes from
 * bindings in that layout.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid;

namespace TechnicianTool.Droid
{
	[MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
	[Register("techniciantool.droid.AssetsView")]
	public class AssetsView : MvxFragment
	{
		public override global::Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			HasOptionsMenu = true;
			base.OnCreateView(inflater, container, savedInstanceState);
			
			// With a null root, the attach flag has nothing to attach to; the inflated view is
			// returned for the fragment manager to place.
			return this.BindingInflate(Resource.Layout.customer_search, null, true);
		}
	}
}
