/*
 * Shows the organisation selection screen as a fragment in the navigation screen's content frame.
 * OnCreateView inflates the bound layout, tints the progress wheel light gray and gives the
 * refresh indicator four colours. It then binds the pull gesture to the selection view model's
 * refresh command and the indicator's refreshing state to its IsRefreshing flag, and returns the
 * inflated view.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
        true)]
    [Register("techniciantool.droid.SelectionsView")]
    public class SelectionsView : MvxFragment
    {
        private MvxSwipeRefreshLayout _refresher;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Lets the fragment take part in the host activity's options menu callbacks.
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.organisation_selection, null, true);

            // Progressbar configuration
            var whiteRotatingWheel = view.FindViewById<ProgressBar>(Resource.Id.progress1);
            // Multiply mode scales each colour channel of the wheel drawable by light gray's, so
            // white pixels become that gray.
            whiteRotatingWheel.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            _refresher = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refresher);
            // The indicator cycles through these four colours, in this order, while refreshing.
            _refresher.SetColorSchemeResources(Resource.Color.orange, Resource.Color.green, Resource.Color.lightblue, Resource.Color.blue);

            var bindings = this.CreateBindingSet<SelectionsView, SelectionsViewModel>();
            // The refresh indicator follows the view model's refresh flag, so it stops when the
            // refresh ends.
            bindings.Bind<MvxSwipeRefreshLayout>(_refresher).For(r => r.RefreshCommand).To(vm => vm.RefreshCommand);
            bindings.Bind<MvxSwipeRefreshLayout>(_refresher).For(r => r.Refreshing).To(vm => vm.IsRefreshing);

            // The refresh layout follows the view model only after the set is applied.
            bindings.Apply();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
