/*
 * Shows a trips screen as a fragment: while its bound layout is created, it starts fetching
 * `quantity` trips on a background task, sets the navigation menu icon, and binds loading state
 * from TripsViewModel. The back button awaits the view model's DoBack. Each resume resets the
 * shared data service's ForceFetch flag to false.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.Trips
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, addToBackStack: true)]
    [Register("techniciantool.droid.views.trips.TripsView")]
    public class TripsView : MvxFragment
    {
        private Android.Views.View _view;
        private TextView tvAssetDescription;
        private TextView tvAssetRegistration;
        private NavigationView _navigationView;
        private TripsViewModel viewModel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);

            // The fetch is not awaited, so it runs while the layout below is still being inflated
            // and bound.
            Task.Run(async () =>
            {
                await ViewModel.FetchTrips(quantity);
            });

            // The navigation view may not exist yet, so the icon call is skipped when Instance is
            // null.
            _navigationView = NavigationView.Instance;
            _navigationView?.SetMenuIconAndBadge(NavigationIcon.Menu, false);

            _view = this.BindingInflate(Resource.Layout.trips_view, null, true);
            InitBindings();
            InitBackButton();
            return _view;
        }

        public override void OnAttach(Android.Content.Context context)
        {
            // Sets the translucent navigation flag on the host window before the helper call and
            // before the base attach.
            Activity.Window.AddFlags(WindowManagerFlags.TranslucentNavigation);
            TranslucentHelper.NormalNavigationBar(this);

            base.OnAttach(context);
        }

        public override void OnDetach()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDetach();
        }

        public override void OnDestroy()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDestroy();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Resolved from the MvvmCross container each time, so the reset acts on the shared
            // data service.
            Mvx.IoCProvider.Resolve<IDataService>().ForceFetch = false;
        }

        /// <summary>
        /// Caches the cast on first access; it is null if the bound view model is not a
        /// TripsViewModel.
        /// </summary>
        public new TripsViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as TripsViewModel);

        private void InitBindings()
        {
            var set = this.CreateBindingSet<TripsView, TripsViewModel>();

            var spinner = _view.FindViewById<ProgressBar>(Resource.Id.assetsSpinner);
            // Tints the spinner's indeterminate drawable light gray by multiplying its colours.
            spinner.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            // These bind to targets named by string on the fragment itself.
            set.Bind(this).For("HasFetchedTrips").To(vm => vm.HasFetchedTrips);
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading);
            set.Apply();
        }

        private void InitBackButton()
        {
            var button = _view.FindViewById<ImageButton>(Resource.Id.nav_back_button);
            // async lambda handler, so DoBack is awaited inside the click event without blocking
            // the UI thread.
            button.Click += async (o, e) =>
            {
                await ViewModel.DoBack();
            };
        }

        /// <summary>
        /// Number of trips requested by FetchTrips. It is set by the field initializer before
        /// OnCreateView reads it.
        /// </summary>
        private int quantity  = 5;
    }
}
