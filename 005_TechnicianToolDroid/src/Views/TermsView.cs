/*
 * Activity that shows the terms and conditions, locked to portrait, with a toolbar holding a back
 * icon and a title taken from the view model. OnCreate sets the layout before building the
 * toolbar, because SetupActionBar finds its views in that layout. The back icon hands control to
 * the view model's GoBack.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Droid.Classes.Helpers;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TechnicianTool.Droid.Views
{
    /// <summary>
    /// NoHistory keeps the activity off the back stack once the user leaves it.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Name = "techniciantool.droid.views.TermsView", Theme = "@style/_TalsaTixNoBar", NoHistory = true)]
    public class TermsView : MvxAppCompatActivity<TermsViewModel>
    {
        private Toolbar _actionBar;
        private TextView titleTextView;

        private TermsViewModel _viewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = ScreenOrientation.SensorPortrait;
            SetContentView(Resource.Layout.view_terms);

            // The binding set has no bindings; applying it only ties the binding context to this
            // activity.
            var set = this.CreateBindingSet<TermsView, TermsViewModel>();
            set.Apply();

            SetupActionBar();
        }

        /// <summary>
        /// Closes the activity and reports the up navigation as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            Finish();
            return true;
        }

        private void SetupActionBar()
        {
            _actionBar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _actionBar.SetTitleTextColor((int)Colors.TalsaTixGreen);
            SetSupportActionBar(_actionBar);
            this.SupportActionBar.Elevation = 0;
            // The toolbar's own title is cleared so that only the separate title TextView shows
            // text.
            this.SupportActionBar.Title = string.Empty;
            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SupportActionBar.SetDisplayShowHomeEnabled(true);
            this.SupportActionBar.SetDisplayShowCustomEnabled(true);
            _actionBar.NavigationIcon = ContextCompat.GetDrawable(this, Resource.Drawable.ic_back);
            _actionBar.NavigationClick += (object sender, Toolbar.NavigationClickEventArgs e) => {
                ViewModel.GoBack();
            };
            titleTextView = FindViewById<TextView>(Resource.Id.TitleTextView);
            titleTextView.Text = ViewModel.TermsAndConditionsTitle;
        }

        /// <summary>
        /// Typed view model from the base class, read once and then cached.
        /// </summary>
        public TermsViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel);
    }
}
