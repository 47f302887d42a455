/*
 * Runs the server selection screen as an activity with its own toolbar and a pull-to-refresh area.
 * OnCreate loads the layout, sets up the toolbar and an uppercase custom title, applies a binding
 * set, and then gives the swipe gesture to the view model's refresh command. The toolbar's up
 * arrow closes the activity.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Binding.BindingContext;
using TechnicianTool.Core;
using Android.App;
using Android.Support.V4.Content;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TechnicianTool.Droid.Views.Login
{
    [MvxActivityPresentation]
    [Activity(Theme = "@style/_TalsaTixNoBar", Name = "techniciantool.droid.views.login.LoginServersView")]
    public class LoginServersView : MvxAppCompatActivity<LoginServersViewModel>
    {
        private MvxSwipeRefreshLayout _refresher;
        private Toolbar _actionBar;
        private TextView titleTextView;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.view_login_servers);

            SetupActionBar();

            var set = this.CreateBindingSet<LoginServersView, LoginServersViewModel>();


            set.Apply();

            _refresher = FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _refresher.SetColorSchemeResources(Resource.Color.TalsaTixRed, Resource.Color.TalsaTixGreen, Resource.Color.ColorAccentTechtoolGreener, Resource.Color.TalsaTixTel);
            // When ViewModel is null, the refresh command is left unset instead of failing here.
            if (ViewModel != null)
            {
                _refresher.RefreshCommand = ViewModel.RefreshCommand;
            }
        }

        /// <summary>
        /// Closes this activity when the toolbar's up arrow is tapped; returning true marks the
        /// navigation as handled.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            Finish();
            return true;
        }

        private void SetupActionBar()
        {
            _actionBar = FindViewById<Toolbar>(Resource.Id.toolbar);

            _actionBar.SetTitleTextColor(Colors.TalsaTixGreen);
            SetSupportActionBar(_actionBar);

            SupportActionBar.Elevation = 0;

            // The built-in title is blanked because the text is shown in the layout's own
            // actionBarTitle view.
            SupportActionBar.Title = string.Empty;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            // Replaces the default up-arrow drawable with the white back arrow.
            _actionBar.NavigationIcon = ContextCompat.GetDrawable(this, Resource.Drawable.ic_arrow_back_white_48dp);

             titleTextView = FindViewById<TextView>(Resource.Id.actionBarTitle);
             titleTextView.Text = LanguageResolver.ServerSelection.ToUpperInvariant();
        }

    }

}
