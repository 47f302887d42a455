/*
 * Activity that shows the server list for login, with a toolbar and swipe-to-refresh. OnCreate
 * sets the layout, sets up the toolbar and then links the refresh gesture to the view model's
 * RefreshCommand when a view model is there. The up arrow closes the activity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using Android.Content.Res;
using Android.Support.V4.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using TechnicianTool.Core;
using MvvmCross.Droid.Views.Attributes;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TechnicianTool.Droid
{
    [MvxActivityPresentation]
    [Activity(Name = "techniciantool.droid.LoginServersView", Theme = "@style/_TalsaTixNoBar")]
    public class LoginServersView : MvxAppCompatActivity<LoginServersViewModel>
    {
        MvxSwipeRefreshLayout _refresher;

        Toolbar _actionBar;
        TextView titleTextView;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.LoginServersView);

            SetupActionBar();

            var set = this.CreateBindingSet<LoginServersView, LoginServersViewModel>();
            set.Apply();

            _refresher = FindViewById<MvxSwipeRefreshLayout>(Resource.Id.servers_list_swipe);
            // The spinner cycles through four colour resources while refreshing.
            _refresher.SetColorSchemeResources(Resource.Color.refresh_color_1, Resource.Color.refresh_color_2,
                Resource.Color.refresh_color_3, Resource.Color.refresh_color_4);
            var vm = ViewModel;
            // When the view model is null, no refresh command is set and the gesture has no
            // command to run.
            if (vm != null)
            {
                _refresher.RefreshCommand = vm.RefreshCommand;
            }
        }



        public override bool OnSupportNavigateUp()
        {
            // Finishes the activity and returns true, which marks the up navigation as handled.
            this.Finish();
            return true;
        }

        void SetupActionBar()
        {
            _actionBar = FindViewById<Toolbar>(Resource.Id.appBarTop);
            _actionBar.SetTitleTextColor((int)Colors.TalsaTixGreen);
            SetSupportActionBar(_actionBar);
            SupportActionBar.Elevation = 0;
            // The toolbar's own title is blank; the custom title_label TextView shows the title
            // text, in upper case, instead.
            SupportActionBar.Title = string.Empty;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            _actionBar.NavigationIcon = ContextCompat.GetDrawable(this, Resource.Drawable.ic_arrow_back_white_24dp);
            titleTextView = FindViewById<TextView>(Resource.Id.title_label);
            titleTextView.Text = LanguageResolver.ServerSelection.ToUpperInvariant();
        }
    }
}
