/*
 * Shows the trip information page as a fragment placed in the navigation host's content frame and
 * added to the back stack. OnCreateView inflates the layout through MvvmCross binding and stores
 * it in _view. It then wires the IsLoading binding and the back button, and both of those look up
 * controls in _view, so the inflate must come first. The back button hands off to the view model's
 * DoBack, reached through the ViewModel property, which casts the base view model once and caches
 * it.
 */
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Common;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels.Trips;

namespace TechnicianTool.Droid.Views.Trips
{
    /// <summary>
    /// Puts the fragment into the content_frame container of the NavigationViewModel host;
    /// addToBackStack lets the system back key pop it and return to the previous page.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
         addToBackStack: true)]
    [Register("techniciantool.droid.views.trips.TripInfoView")]
    public class TripInfoView : MvxFragment
    {
        private View _view;
        /// <summary>
        /// Cache for the cast view model, empty until ViewModel is first read.
        /// </summary>
        private new TripInfoViewModel viewModel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null parent, so the root's layout params are not resolved against
            // container.
            _view = this.BindingInflate(Resource.Layout.page_tripinfo, null);

            InitBindings();

            InitBackButton();

            return _view;
        }

        /// <summary>
        /// Gets ViewModel.
        /// </summary>
        public new TripInfoViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as TripInfoViewModel);

        /// <summary>
        /// Init view <see cref="ViewModelBinding"/>
        /// </summary>
        private void InitBindings()
        {
            var set = this.CreateBindingSet<TripInfoView, TripInfoViewModel>();

            //Sets up the Progress Bar colour
            var ActivityIndicator = _view.FindViewById<ProgressBar>(Resource.Id.activityIndicator);
            // Multiply tints the indeterminate spinner drawable toward light gray.
            ActivityIndicator.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);

            // One-way, so view-model IsLoading changes reach the view's IsLoading property, found
            // by name, and nothing flows back.
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading).OneWay();
            set.Apply();
        }

        private void InitBackButton()
        {
            var backButton = _view.FindViewById<ImageButton>(Resource.Id.BackButton);
            backButton.Click += async (o, e) =>
            {
                // The ViewModel getter runs at click time, so the cast and cache happen here if
                // they had not already.
                await ViewModel.DoBack();
            };
        }
    }
}
