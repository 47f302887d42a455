/*
 * Shows a landscape map screen with one marker at the latitude and longitude held by
 * DiagnosticsMapsViewModel. OnCreate sets the layout and action bar, wires the refresh button and
 * asks the map fragment for its map asynchronously. OnMapReady then draws the marker through
 * AddPosition and keeps the map instance. Refresh shows the progress bar, asks the view model for
 * fresh GPS data and requests the map again, so AddPosition runs again with whatever coordinates
 * the view model holds at that point.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Core.Navigation;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Core.ViewModels.Diagnostics;

namespace TechnicianTool.Droid.Views
{
    /// <summary>
    /// NoHistory keeps the activity out of the back stack, so leaving it finishes it.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Name = "techniciantool.droid.views.diagnostics.DiagnosticsMapsView",
        Theme = "@style/_TalsaTixNoBar",
        NoHistory = true)]

    public class DiagnosticsMapsView : MvxAppCompatActivity<DiagnosticsMapsViewModel>, IOnMapReadyCallback
    {
        private Android.Support.V7.Widget.Toolbar _actionBar;
        ImageButton refreshButton;
        private TextView titleTextView;
        private ProgressBar _progressBar;
        private GoogleMap GoogleMap;
        private MapFragment mapFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.RequestedOrientation = ScreenOrientation.SensorLandscape;
            SetContentView(Resource.Layout.diagnostics_maps_view);
            var set = this.CreateBindingSet<DiagnosticsMapsView, DiagnosticsMapsViewModel>();
            set.Apply();
            // SetupActionBar must run before the Click subscription below, because it is what
            // assigns refreshButton.
            SetupActionBar();
            _progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
            refreshButton.Click += RefreshButton_Click;
            mapFragment = (MapFragment)FragmentManager.FindFragmentById(Resource.Id.mapfragment_container);
            // Passing this as the callback makes the fragment call OnMapReady once the map is
            // available.
            mapFragment.GetMapAsync(this);
        }


        private void RefreshButton_Click(object sender, EventArgs e)
        {
            _progressBar.Visibility = Android.Views.ViewStates.Visible;
            ViewModel.GetRefreshedGPSData();
            // Requesting the map again triggers OnMapReady, which clears and redraws the marker.
            mapFragment.GetMapAsync(this);
        }

        public override bool OnSupportNavigateUp()
        {
            Finish();
            return true;
        }

        private void SetupActionBar()
        {
            _actionBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.action_bar);
            _actionBar.SetTitleTextColor(Colors.TalsaTixGreen);
            SetSupportActionBar(_actionBar);
            SupportActionBar.Elevation = 0;
            SupportActionBar.Title = string.Empty;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            _actionBar.NavigationIcon = ContextCompat.GetDrawable(this, Resource.Drawable.ic_arrow_back_24dp);
            // The toolbar's navigation arrow hands back navigation to the view model instead of
            // finishing the activity directly.
            _actionBar.NavigationClick += (sender, e) => {
                ViewModel.DoBack();
            };
            titleTextView = FindViewById<TextView>(Resource.Id.title_tv);
            refreshButton = FindViewById<ImageButton>(Resource.Id.action_bar_refresh);
            titleTextView.Text = LanguageResolver.DiagnoticsMap;
            refreshButton.Visibility = Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// A null map is ignored. Clear removes any earlier marker, so only one marker is ever
        /// shown; the camera then animates to that position at ZoomAmount, which is 17 by default.
        /// </summary>
        public void AddPosition(GoogleMap googleMap)
        {
            if (googleMap != null)
            {               
                googleMap.Clear();
                MarkerOptions markerOptions = new MarkerOptions();
                LatLng position = new LatLng(ViewModel.LatitudeValue, ViewModel.LongitudeValue);
                markerOptions.SetPosition(position);
                googleMap.AddMarker(markerOptions);
                // Turning off the map toolbar hides the directions and open-in-maps buttons that
                // appear after a marker is tapped.
                googleMap.UiSettings.MapToolbarEnabled = false;
                googleMap?.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(position, ZoomAmount));
            }
        }

        /// <summary>
        /// The base ViewModel is read once and cached in _viewModel for all later calls.
        /// </summary>
        public DiagnosticsMapsViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel);
        private DiagnosticsMapsViewModel _viewModel;


        public float ZoomAmount { get; set; } = 17;

        public void OnMapReady(GoogleMap googleMap)
        {
            AddPosition(googleMap);
            GoogleMap = googleMap;
        }
    }
}
