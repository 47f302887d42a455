/*
 * Hosts a navigation shell activity: a left drawer menu bound to NavigationViewModel, a toolbar
 * with a custom title view, and a content frame whose fragments are shown one at a time.
 * ShowFragment maps a fragment's view model type to a Section and uses it to set the toolbar
 * title, toolbar visibility, drawer lock mode, navigation icon and checked menu row. Back
 * navigation (hardware key, toolbar Cancel icon, NavigateBackToFragment) pops the support back
 * stack and then runs ShowFragment again for the fragment left on top, so those settings follow
 * it. The activity also publishes itself through the static Instance, tracks foreground state to
 * force data refreshes, toasts reachability messages, and shows or dismisses a Bluetooth
 * connection dialog kept under a fixed fragment tag.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Com.Refractored.Controls;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Views.Assets;
using TechnicianTool.Droid.Views.Bluetooth;
using TechnicianTool.Droid.Views.Calibration;
using TechnicianTool.Droid.Views.Diagnostics;
using TechnicianTool.Droid.Views.Navigation;
using TechnicianTool.Droid.Views.Selections;
using TechnicianTool.Droid.Views.Settings;

namespace TechnicianTool.Droid.Views.Navigation
{
    /// <summary>
    /// SingleTop means a new launch intent reuses an instance already at the top, and the declared
    /// orientation and screen-size changes reach OnConfigurationChanged instead of recreating the
    /// activity.
    /// </summary>
    [MvxActivityPresentationAttribute]
    [Activity(Theme = "@style/_TalsaTixNoBar", Name = "techniciantool.droid.views.navigation.NavigationView", LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NavigationView : MvxAppCompatActivity<NavigationViewModel>
    {
        /// <summary>
        /// Drawer list adapter: MvxAdapter inflates or reuses each row and binds it, then this
        /// class adds a white label, a section icon with a shared tint, and the row height rule.
        /// </summary>
        public class CustomAdapter : MvxAdapter
        {
            private readonly NavigationViewModel _navModel;
            private readonly Context _context;
            /// <summary>
            /// Row height from the first bound row's layout params, cached so rows collapsed
            /// earlier can be given their full height again when their views are reused.
            /// </summary>
            private int? _rowHeight;

            public CustomAdapter(Context context, IMvxAndroidBindingContext bindingContext, NavigationViewModel navModel) : base(context, bindingContext)
            {
                this._navModel = navModel;
                this._context = context;
            }

            public override int GetItemViewType(int position)
            {
                var menuItem = GetRawItem(position);

                return 1;
            }

            public override int ViewTypeCount => 1;

            /// <summary>
            /// The base call inflates or reuses convertView and binds it to source. A source that
            /// is not a MenuViewModel gets only the white label and keeps its template layout.
            /// </summary>
            protected override View GetBindableView(View convertView, object source, ViewGroup parent, int templateId)
            {
                var myMenu = source as MenuViewModel;

                View view = null;

                view = base.GetBindableView(convertView, source, parent, templateId);

                var imageView = view.FindViewById<ImageView>(Resource.Id.root_holder_menu_icon);
                var label = view.FindViewById<TextView>(Resource.Id.root_holder_menu_text);
                label.SetTextColor(Color.White);

                if (myMenu == null)
                    return view;

                // The three asset and licensing sections share the car icon. Sections with no case
                // here leave the image view as it was inflated, or as it was last bound when the
                // view is reused.
                switch (myMenu.Section)
                {
                    case Section.Settings:
                        imageView.SetImageResource(Resource.Drawable.icon_settings_black_24dp);
                        break;
                    case Section.Summary:
                        imageView.SetImageResource(Resource.Drawable.icon_diagnostics_black_24dp);
                        break;
                    case Section.Diagnostics:
                        imageView.SetImageResource(Resource.Drawable.icon_dashboard_black_24dp);
                        break;
                    case Section.AssetSummary:
                    case Section.LicensingSearch:
                    case Section.LicensingInfo:
                        imageView.SetImageResource(Resource.Drawable.ic_directions_car_black_24dp);
                        break;
                    case Section.OrganisationsSelection:
                        imageView.SetImageResource(Resource.Drawable.icon_refresh_forward_black_24dp);
                        break;
                }

                // Applied after the switch, so the same tint goes onto every icon, including one
                // left over from a reused view.
                imageView.SetColorFilter(Colors.TalsaTixGreen);

                var layout = view.FindViewById<LinearLayout>(Resource.Id.root_holder);
                var layoutParams = layout.LayoutParameters;

                // The item with MenuIndex 0 collapses to a one-pixel row, so it stays in the list
                // without showing. Other rows get back the height the template gave them.
                if (_rowHeight == null)
                    _rowHeight = layoutParams.Height;
                // The height is cached before this row's params are changed, so the row being
                // bound cannot put its own collapsed height of 1 into the cache.
                if(myMenu.MenuIndex == 0)
                    layoutParams.Height = 1;
                else
                    layoutParams.Height = _rowHeight.Value;
                // Assigning LayoutParameters again makes the view request a layout with the new
                // height.
                layout.LayoutParameters = layoutParams;

                return view;
            }

            /// <summary>
            /// Every row counts as enabled and clickable, including the collapsed MenuIndex 0 row.
            /// </summary>
            public override bool IsEnabled(int position)
            {
                return true;
            }
        }

        public DrawerLayout _drawer;
        private MyActionBarDrawerToggle _drawerToggle;

        /// <summary>
        /// Title last set by ShowFragment. It is shown again when the drawer closes and after back
        /// navigation, because opening the drawer can change what the toolbar shows.
        /// </summary>
        public string _previousViewTitle;

        private MvxListView _drawerList;
        private RelativeLayout _left_drawer;

        // Reference to the reachability subscription token so that it doesn't get GCed.
        private readonly MvxSubscriptionToken _reachabilityToken;

        private Android.Support.V7.Widget.Toolbar _toolbar;

        /// <summary>
        /// Used both when adding the dialog and when checking for an existing one, so
        /// ShowBLEConnectionDialog adds at most one copy to the fragment manager.
        /// </summary>
        private const string BLUETOOTH_CONNECTION_VIEW_TAG = "bluetooth_connection_view";

        private NavigationViewModel _viewModel;
        /// <summary>
        /// Hides the base ViewModel and caches it on first read. A null from the base is not
        /// cached, so later reads ask the base again.
        /// </summary>
        public new NavigationViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel);

        // Global Singleton instance
        public static NavigationView Instance { get; set; }

        /// <summary>
        /// Static holders for an image file, its directory and a bitmap. Being static, they are
        /// shared across the process and outlive any single activity instance.
        /// </summary>
        public static class ImageDirectory
        {
            public static Java.IO.File File;
            public static Java.IO.File Dir;
            public static Bitmap AssetBitmap;
        }

        /// <summary>
        /// Created on the first ShowBLEConnectionDialog call and reused afterwards. Each show gives
        /// it a new view model.
        /// </summary>
        public BluetoothConnectionView BLEConnectionDialog;

        /// <summary>
        /// Subscribes before OnCreate runs. The weak reference keeps the messenger from holding the
        /// activity alive, while the token field keeps the subscription alive.
        /// </summary>
        public NavigationView()
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _reachabilityToken = messenger.Subscribe<ReachabilityMessage>(OnReachabilityChanged, MvxReference.Weak, null);
        }

        /// <summary>
        /// Handles the back key in this order: Diagnostics hands it to its view model, asset search
        /// ignores it, change-sites ignores it while saving, and anything else pops the back stack
        /// through CloseFragment. Other keys, and back with an empty content frame, go to the base
        /// activity.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                var current = SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
                if (current != null)
                {
                    // Back is consumed on Diagnostics even when its view model is null, so the
                    // activity never pops the stack from this screen by itself.
                    if (current is DiagnosticsView)
                    {
                        var currentView = current as DiagnosticsView;
                        if (!(current is DiagnosticsView))
                            return true;
                        var vm = currentView.ViewModel;
                        if (vm == null)
                            return true;
                        vm.DoBack();

                        return true;
                    }
                    // Back does nothing on the asset search screen.
                    if (current is AssetSearchView)
                    {
                        return true;
                    }
                    else if(current is ChangeAssetSitesView)
                    {
                        // While a save is running, back is swallowed so the screen stays. When no
                        // save is running, control falls through to CloseFragment.
                        var current2 = (current as ChangeAssetSitesView);
                        if (current2 != null && current2.IsSaving)
                        {
                            return true;
                        }
                    }

                    // CloseFragment pops the top entry and returns true, which consumes the key.
                    if (CloseFragment())
                        return true;

                    // Leave the app..
                    this.FinishAffinity();
                    Java.Lang.JavaSystem.Exit(0);
                }

                return base.OnKeyDown(keyCode, e);
            }

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Instance is set right after base.OnCreate so other code can reach this activity.
        /// SetContentView must come before the FindViewById calls, and the adapter needs ViewModel,
        /// which is resolved here through the cached property.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Instance = this;

            // SensorPortrait keeps the screen in portrait but lets it turn upside down with the
            // sensor.
            RequestedOrientation = ScreenOrientation.SensorPortrait;

            SetContentView(Resource.Layout.nav_view);

            _drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            //set up left hand menu
            _left_drawer = FindViewById<RelativeLayout>(Resource.Id.left_drawer);
            _drawerList = FindViewById<MvxListView>(Resource.Id.left_drawer_list);
            // The adapter shares this activity's binding context, so its rows are bound inside the
            // activity's data context.
            _drawerList.Adapter = new CustomAdapter(this, BindingContext, ViewModel);

            // Set the background of menu to custom shadow
            _drawer.SetDrawerShadow(Resource.Drawable.menu_shadow, (int)GravityFlags.Start);

            // Toolbar
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // This passes a resource ID rather than a colour value. The call with Colors.TalsaTixGreen
            // further down overrides it.
            _toolbar.SetTitleTextColor(Resource.Color.talsatix_green);

            // SupportActionBar is null until this call, so every SupportActionBar use below
            // depends on it.
            SetSupportActionBar(_toolbar);

            // The built-in title stays empty. The visible title is the custom toolbar_title
            // TextView written by UpdateCustomTitle.
            SupportActionBar.Title = _previousViewTitle = string.Empty;
            SupportActionBar.SetDisplayHomeAsUpEnabled(false);

            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowCustomEnabled(true);

            // Toolbar Title
            _toolbar.SetTitleTextColor((int)Colors.TalsaTixGreen);

            // Set the custom NavigationView drawer toggle button
            _drawerToggle = new MyActionBarDrawerToggle(this, _drawer, Resource.String.open_drawer, Resource.String.close_drawer);
            // Detect when the drawer is closed and update the title
            _drawerToggle.DrawerClosed += (a, b) =>
            {
                // Puts back the title of the current content after the drawer closes.
                UpdateCustomTitle(_previousViewTitle);

                // Calling onPrepareOptionsMenu() to show/hide actions according to the
                // state of navigation drawer.
                InvalidateOptionsMenu();
            };

            _drawerToggle.DrawerOpened += (a, b) => 
            {
                // Calling onPrepareOptionsMenu() to show/hide actions according to the
                // state of navigation drawer.
                InvalidateOptionsMenu();
            };

            _drawer.AddDrawerListener(_drawerToggle);

            // Select the first menu item (if we have not already done so).
            if (bundle == null && ViewModel != null)
            {
                Task.Run(() => ViewModel.SelectFirstView());
            }
        }

        /// <summary>
        /// When using the ActionBarDrawerToggle, you must call it during onPostCreate() and onConfigurationChanged()...
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // Brings the drawer indicator in line with the drawer's restored open or closed state.
            _drawerToggle.SyncState();
        }

        /// <summary>
        /// When using the ActionBarDrawerToggle, you must call it during onPostCreate() and onConfigurationChanged()...
        /// </summary>
        /// <param name="newConfig"></param>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            _drawerToggle.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Runs after InvalidateOptionsMenu in the drawer events. Every item is hidden while the
        /// drawer is open and shown again when it closes.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // If the nav drawer is open, hide action items related to the content view
            bool drawerOpen = _drawer.IsDrawerOpen(_left_drawer);
            for (int i = 0; i < menu.Size(); i++)
                menu.GetItem(i).SetVisible(!drawerOpen);

            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Reached for any options item, including the toolbar navigation button. The icon type is
        /// worked out again from the fragment on screen, not from the icon last set. An empty frame
        /// or a non-MvxFragment keeps MenuOn, which toggles the drawer.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
            var currentIconType = NavigationIcon.MenuOn;

            // get the current section from the displayed fragment
            // and get the icon type and configure our drawer layout..
            var currentView = fragment as MvxFragment;
            if(currentView != null)
            {
                var fragmentViewModelType = currentView.ViewModel.GetType();
                var currentSection = ViewModel.GetSectionForViewModelType(fragmentViewModelType);
                currentIconType = GetNavigationIcon(currentSection);
            }

            // Only Cancel closes the fragment. Menu and MenuOn both toggle the drawer here, so in
            // this method the two act the same.
            if (currentIconType == NavigationIcon.Cancel)
                CloseFragment();
            else
            {
                if (_drawer.IsDrawerOpen((int)GravityFlags.Start))
                    _drawer.CloseDrawers();
                else
                    _drawer.OpenDrawer((int)GravityFlags.Start);

                // Hides the soft keyboard of the asset search screen whenever the drawer is
                // toggled over it.
                if (fragment != null && fragment is AssetSearchView)
                {
                    (fragment as AssetSearchView).DismissKeyboard();
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // RunningMode.IsInForeground is static and OnPause sets it to false, so resuming after
            // a pause sets ForceFetch on the data service before the flag is set back to true.
            if (!RunningMode.IsInForeground)
            {
                Mvx.IoCProvider.Resolve<IDataService>().ForceFetch = true;
            }

            RunningMode.IsInForeground = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            RunningMode.IsInForeground = false;
        }

        protected override void OnDestroy()
        {
            // The BLE service is unbound before the base teardown runs.
            UnbindBLEServiceConnection();

            base.OnDestroy();
        }

        /// <summary>
        /// Starts Unbind on the thread pool without awaiting it, so callers such as OnDestroy carry
        /// on at once. Nothing is done when no service connection exists.
        /// </summary>
        private void UnbindBLEServiceConnection()
        {
            if (BluetoothLE.ServiceConnection != null)
                Task.Run(async () =>
                {
                    await (BluetoothLE.ServiceConnection as BluetoothLEServiceConnection).Unbind();
                });
        }

        private void OnReachabilityChanged(ReachabilityMessage obj)
        {
            // The message's Sender carries the reachability state as a boxed bool. Any other type
            // throws InvalidCastException here.
            bool isReachable = (bool)obj.Sender;

            string connectionLabel = isReachable ? LanguageResolver.InternetConnected : LanguageResolver.NoInternet;

            var toast = Toast.MakeText(this, connectionLabel, ToastLength.Short);
            // Shows the toast centred at the top, offset 100 pixels down.
            toast.SetGravity(GravityFlags.CenterHorizontal | GravityFlags.Top, 0, 100);
            toast.Show();
        }
        /// <summary>
        /// Display the content fragment for a selected menu item
        /// </summary>
        public bool ShowFragment(Type viewModelType)
        {
            // The finally block closes the drawer, so picking a menu item always closes it, even
            // if a step below throws. When nothing throws, the method always returns true.
            try
            {
                var section = ViewModel.GetSectionForViewModelType(viewModelType);
                string title = string.Empty;
                // Reset on every call. Only the TermsAndConditions case sets it back to true.
                ViewModel.IsTermsViewSelected = false;

                // Debug logging only: the fragment count and then each fragment's type.
                Android.Util.Log.Debug("NavigationView", "ShowFragment Fragment Count=" + SupportFragmentManager.Fragments.Count.ToString());

                for (int i = 0; i < SupportFragmentManager.Fragments.Count; i++)
                {
                    Android.Util.Log.Debug("NavigationView", "ShowFragment Fragment Count=" + SupportFragmentManager.Fragments[i].GetType()?.ToString());
                }

                // Many sections lock the drawer closed. In this class only CloseFragment unlocks
                // it, so a lock stays in place until back navigation passes through CloseFragment.
                // Cases that neither show nor hide the toolbar keep its current visibility.
                switch (section)
                {
                    case Section.Menu:
                        // A fixed literal, not a LanguageResolver string.
                        title = "MENU";
                        break;

                    case Section.AssetSummary:
                        title = LanguageResolver.AssetSummary.ToUpperInvariant();
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.Settings:
                        title = LanguageResolver.Settings.ToUpperInvariant();
                        DisplayToolBar();
                        break;
                    case Section.Splash:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.BluetoothDeviceList:
                        title = LanguageResolver.BluetoothDeviceList.ToUpperInvariant();
                        DisplayToolBar();
                        break;
                    // APN locks the drawer but leaves the toolbar as it was.
                    case Section.APN:
                        title = LanguageResolver.APN.ToUpperInvariant();
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        break;
                    case Section.Diagnostics:
                        title = LanguageResolver.InstallationDiagnostics.ToUpperInvariant();
                        DisplayToolBar();
                        if (SupportActionBar != null)
                        {
                            SupportActionBar.Show();
                        }
                        break;
                    case Section.DiagnosticDetails:
                        var service = Mvx.IoCProvider.Resolve<IDataService>();
                        title = LanguageResolver.InstallationDiagnostics.ToUpperInvariant();
                        break;
                    case Section.TermsAndConditions:
                        // This title is not upper-cased, unlike most others, and the whole action
                        // bar is hidden instead of only the toolbar.
                        title = LanguageResolver.TermsAndConditionsTitle;
                        ViewModel.IsTermsViewSelected = true;
                        if (SupportActionBar != null)
                        {
                            SupportActionBar.Hide();
                        }
                        break;
                    case Section.CalibrationTypeList:
                    case Section.FrequencyCalibram:
                    case Section.VinCalibrate:
                    case Section.CRCCalibrate:
                        // All four calibration screens take their title from the calibration
                        // service's current type name.
                        title = Mvx.IoCProvider.Resolve<ICalibrationService>().CalibrationTypeName;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        break;
                    case Section.CalibrateOptions:
                        // An exact, case-sensitive match on "speed". Any other value, null
                        // included, gives the RPM title.
                        if (Mvx.IoCProvider.Resolve<ICalibrationService>().SelectedFrequencyLine == "speed")
                        {
                            title = LanguageResolver.SpeedCalibration.ToUpperInvariant();
                        }
                        else
                        {
                            title = LanguageResolver.RPMCalibration.ToUpperInvariant();
                        }
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        break;
                    case Section.OrganisationsSelection:
                        title = LanguageResolver.OrganisationsSelectionViewTitle.ToUpperInvariant();
                        break;
                    case Section.SitesSelection:
                        title = LanguageResolver.SitesSelectionViewTitle.ToUpperInvariant();
                        break;
                    case Section.LicensingSearch:
                        // Entering licensing search unbinds the BLE service and sets
                        // SkipBLEScanning before the toolbar is shown.
                        UnbindBLEServiceConnection();

                        Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>().SkipBLEScanning = true;
                        title = LanguageResolver.AssetSearchViewTitle.ToUpperInvariant();
                        DisplayToolBar();
                        break;
                    case Section.LicensingInfo:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.AssetsSelection:
                        title = LanguageResolver.AssetsSelectionViewTitle.ToUpperInvariant();
                        break;
                    case Section.EditSites:
                        title = LanguageResolver.ChangeSitesSelectionViewTitle.ToUpperInvariant();
                        DisplayToolBar();
                        break;
                    case Section.LicensingAccessories:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.LicensingSummary:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.Sync:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.SyncResult:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.AssetSplash:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.AssetGeolocation:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.AssetPhoto:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    case Section.AssetScan:
                        title = string.Empty;
                        _drawer.SetDrawerLockMode(Android.Support.V4.Widget.DrawerLayout.LockModeLockedClosed);
                        RemoveToolBar();
                        break;
                    // Unlisted sections hide the toolbar and keep the empty title, and the drawer
                    // lock is left unchanged.
                    default:
                        RemoveToolBar();
                        break;
                }

                SetMenuIconAndBadge(GetNavigationIcon(section), false);

                // Highlight the selected item
                _drawerList.SetItemChecked(ViewModel.MenuItems.FindIndex(m => (Section)m.Id == section), true);

                // Stored so that a drawer close and later back navigation show this title again.
                _previousViewTitle = title;
                UpdateCustomTitle(_previousViewTitle);

                return true;
            }
            finally
            {
                _drawer.CloseDrawer(_left_drawer);
            }
        }

        /// <summary>
        /// Unlocks the drawer, undoing any lock ShowFragment set for the screen being left, and
        /// then pops one entry. It always returns true.
        /// </summary>
        public bool CloseFragment()
        {
            var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);

            _drawer.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
            NavigateBack();

            return true;
        }

        private void NavigateBack()
        {
            // Pops only the top entry and does it synchronously, so the content frame already
            // holds the previous fragment when UpdateNewFragmentNavigation reads it.
            SupportFragmentManager.PopBackStackImmediate(null, 0);
            UpdateCustomTitle(_previousViewTitle);
            UpdateNewFragmentNavigation();
        }

        /// <summary>
        /// Gets the new fragment in the backstack and updates NavigationView
        /// </summary>
        private void UpdateNewFragmentNavigation()
        {
            // Only an MvxFragment on top is handled. An empty frame or any other fragment type
            // leaves the toolbar, icon and drawer as they were. ShowFragment then sets the icon
            // and checked row again and also the title, toolbar and lock for the revealed screen.
            var fragment2 = SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
            var frag2View = fragment2 as MvxFragment;
            if (frag2View != null)
            {

                var fragmentViewModelType = frag2View.ViewModel.GetType();
                var currentSection = ViewModel.GetSectionForViewModelType(fragmentViewModelType);

                // Get the iconType for this section..
                SetMenuIconAndBadge(GetNavigationIcon(currentSection), false);

                // Highlight the selected item
                _drawerList.SetItemChecked(ViewModel.MenuItems.FindIndex(m => (Section)m.Id == currentSection), true);

                ShowFragment(fragmentViewModelType);
            }
        }

        /// <summary>
        /// Pops every back stack entry above the one whose name equals the target type's full name
        /// in lower case. For example, with 5 entries and matches at 1 and 3, index 3 is kept,
        /// itemsToKeep is 4 and one entry is popped. When the target is already on top or not
        /// found, nothing changes. Exceptions go to ErrorHandler.
        /// </summary>
        public void NavigateBackToFragment(Type targetFragmentType)
        {
            try
            {
                if (targetFragmentType != null && SupportFragmentManager != null)
                {
                    // Going back to the install summary sets SkipBLEScanning before anything is
                    // popped.
                    if (targetFragmentType == typeof(AssetInstallSummaryView))
                    {
                        Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>().SkipBLEScanning = true;
                    }

                    string targetFragementName = $"{targetFragmentType.Namespace}.{targetFragmentType.Name}".ToLower();

                    if (!string.IsNullOrEmpty(targetFragementName))
                    {
                        int backStackEntryCount = SupportFragmentManager.BackStackEntryCount;
                        int? targetFragmentIndex = null;
                        int fragmentsToRemove = 0;

                        if (backStackEntryCount > 0)
                        {
                            for (int i = 0; i < backStackEntryCount; i++)
                            {
                                // The loop never breaks, so the last match, the one nearest the
                                // top, wins.
                                if (SupportFragmentManager.GetBackStackEntryAt(i).Name.ToLower() == targetFragementName)
                                {
                                    targetFragmentIndex = i;
                                }
                            }

                            if (targetFragmentIndex != null)
                            {
                                int itemsToKeep = (int)targetFragmentIndex + 1;
                                fragmentsToRemove = (backStackEntryCount - itemsToKeep);

                                if (fragmentsToRemove >= 1)
                                {
                                    // Pops one entry at a time, each synchronously. The title and
                                    // navigation are refreshed once, after the last pop.
                                    for (int i = 1; i <= fragmentsToRemove; i++)
                                    {
                                        SupportFragmentManager.PopBackStackImmediate();
                                    }

                                    UpdateCustomTitle(_previousViewTitle);
                                    UpdateNewFragmentNavigation();
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Navigate back to fragment type error", ex, this.GetType().Name, nameof(NavigateBackToFragment));
            }
        }

        /// <summary>
        /// Sets the menu icon and badge based on the per section requirements
        /// </summary>
        /// <param name="icon">Navigation icon to show.</param>
        /// <param name="fromBackgroundService">Indicates whether this was triggered from the background service or not.</param>
        public void SetMenuIconAndBadge(NavigationIcon icon = NavigationIcon.Menu, bool fromBackgroundService = false)
        {
            // Menu and MenuOn load the same drawable and only Cancel differs. The drawable gets a
            // fixed RGB tint and becomes the toolbar navigation icon.
            Drawable toolDrawable = null;

            switch(icon)
            {
                case NavigationIcon.Menu:
                    toolDrawable = GetDrawable(Resource.Drawable.menu_icon_black_off);
                    break;
                case NavigationIcon.Cancel:
                    toolDrawable = GetDrawable(Resource.Drawable.ic_cancel_holo_dark);
                    break;
                case NavigationIcon.MenuOn:
                    toolDrawable = GetDrawable(Resource.Drawable.menu_icon_black_off);
                    break;
            }
            toolDrawable.SetTint(Color.Rgb(80, 184, 72));
            _toolbar.NavigationIcon = toolDrawable;
        }


        private void UpdateCustomTitle(string title)
        {
            // Looks up the title view on every call.
            var customTitle = FindViewById<TextView>(Resource.Id.toolbar_title);
            customTitle.Text = title;
        }

        private void RemoveToolBar()
        {
            // Gone takes the toolbar out of the layout, so the content frame can use its space.
            // DisplayToolBar brings it back.
            _toolbar.Visibility = ViewStates.Gone;
        }
        private void DisplayToolBar()
        {
            _toolbar.Visibility = ViewStates.Visible;
        }

        //icon type rules.. decision is based on the section
        private NavigationIcon GetNavigationIcon(Section section)
        {
            // Selection and edit screens get Cancel, so the toolbar button closes them. APN and
            // calibration screens get MenuOn, and all others get Menu, and both of those toggle
            // the drawer.
            switch (section)
            {
                case Section.OrganisationsSelection:
                case Section.SitesSelection:
                case Section.AssetsSelection:
                case Section.EditSites:
                    return NavigationIcon.Cancel;
                case Section.APN:
                case Section.CalibrationTypeList:
                case Section.CalibrateOptions:
                case Section.FrequencyCalibram:
                case Section.VinCalibrate:
                case Section.CRCCalibrate:
                    return NavigationIcon.MenuOn;
            }

            return NavigationIcon.Menu;
        }

        public System.Type ViewModelType => typeof(NavigationViewModel);

        /// <summary>
        /// The tag lookup stops a second copy from being added while one is already in the fragment
        /// manager. The single dialog instance is reused, but each show gives it a new view model
        /// carrying navigate. Errors go to ErrorHandler.
        /// </summary>
        public void ShowBLEConnectionDialog(bool navigate)
        {
            try
            {

                if (SupportFragmentManager.FindFragmentByTag(BLUETOOTH_CONNECTION_VIEW_TAG) == null)
                {
                    if (BLEConnectionDialog == null)
                    {
                        BLEConnectionDialog = new BluetoothConnectionView();
                    }
                    BLEConnectionDialog.ViewModel = new BluetoothConnectionViewModel() { Navigate = navigate };
                    // NoFrame with the translucent no-title theme shows the dialog without a frame
                    // over the current screen.
                    BLEConnectionDialog.SetStyle((int)DialogFragmentStyle.NoFrame, Android.Resource.Style.ThemeTranslucentNoTitleBar);
                    BLEConnectionDialog.Show(SupportFragmentManager, BLUETOOTH_CONNECTION_VIEW_TAG);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Show BLE connection dialog error", ex, this.GetType().Name, nameof(ShowBLEConnectionDialog));
            }
        }

        public void DismissBLEConnectionDialog()
        {
            try
            {
                // A dialog that is null, was never shown or is already dismissed counts as not
                // visible, so Dismiss is only called on one that is showing.
                if (BLEConnectionDialog?.IsVisible ?? false)
                {
                    BLEConnectionDialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("Dismiss BLE connection dialog error", ex, this.GetType().Name, nameof(DismissBLEConnectionDialog));
            }
        }

        public void Reauthenticate()
        {
            // Hands re-authentication to the view model's logout navigation.
            ViewModel.NavigateToLogout();
        }

    }
}
