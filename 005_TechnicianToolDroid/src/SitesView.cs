/*
 * Shows the sites list as a fragment in the navigation host and adds pull-to-refresh. After the
 * base helper inflates `sites_view`, the swipe layout is bound to the view model, so its spinner
 * and gesture follow the view model's loading state and refresh command. Resume handling goes to
 * the inherited helper.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Runtime;
using Android.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V4;
using TechnicianTool.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// `true` adds this fragment transaction to the back stack, unlike the work order views.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.SitesView")]
    public class SitesView : SelectionsBaseView
    {
        private MvxSwipeRefreshLayout _refresher;

        public SitesView()
        {
            // Keeps this fragment instance across configuration changes.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = CreateView(Resource.Layout.sites_view);

            _refresher = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refresher);
            // The refresh spinner cycles through these four colours while it spins.
            _refresher.SetColorSchemeResources(Resource.Color.materialPurple, Resource.Color.materialOrange, Resource.Color.materialBlue, Resource.Color.materialRed);

            var set = this.CreateBindingSet<SitesView, SitesViewModel>();
            // The spinner shows while `IsLoading` is true, and a pull gesture runs
            // `RefreshCommand`; `Apply` makes both bindings take effect.
            set.Bind(_refresher).For(r => r.Refreshing).To(vm => vm.IsLoading);
            set.Bind(_refresher).For(r => r.RefreshCommand).To(vm => vm.RefreshCommand);
            set.Apply();

            return view;
        }

        public override void OnResume()
        {
            Resume();
        }
    }
}
