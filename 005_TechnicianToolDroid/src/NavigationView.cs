/*
 * Hosts the app's screens as fragments inside one landscape activity, with a side drawer menu and
 * a toolbar whose title and navigation icon follow the screen on top. ShowFragment sets the title,
 * icon, drawer lock and checked menu row for a newly shown view model's section, and pushes the
 * prior title onto TitleStack. CloseFragment, NavigateBack and NavigateBackToFragment pop
 * fragments and titles together so the two stay aligned. The hardware back key and the toolbar
 * home button both lead into CloseFragment or the drawer. Lifecycle overrides track foreground
 * state for data refresh, announce connectivity changes and release the Bluetooth service binding,
 * while a nested adapter draws the drawer rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes.Bluetooth;
using TechnicianTool.Droid.Views;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;


namespace TechnicianTool.Droid
{
	/// <summary>
	/// Single activity hosting every screen as a fragment in content_frame; SingleTask keeps
	/// one instance, which the static Instance relies on.
	/// </summary>
	[MvxActivityPresentation]
	[Activity(Theme = "@style/_TalsaTixNoBar", LaunchMode = LaunchMode.SingleTask, Name = "techniciantool.droid.NavigationView", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan)]
	public class NavigationView : MvxAppCompatActivity<NavigationViewModel>
	{
		/// <summary>
		/// Public so other code can lock, open or close the drawer; the lock set for locked-closed
		/// sections is released only in CloseFragment.
		/// </summary>
		public DrawerLayout _drawer;
		MyActionBarDrawerToggle _drawerToggle;		
		/// <summary>
		/// Despite its name, this holds the title of the screen currently on top; ShowFragment
		/// pushes it onto TitleStack before replacing it, and the back paths restore it from there.
		/// </summary>
		public string _previousViewTitle;	
		MvxListView _drawerList;		
		RelativeLayout _left_drawer;
		MvxSubscriptionToken _reachabilityToken;		
		Android.Support.V7.Widget.Toolbar _toolbar;
		/// <summary>
		/// Titles of the screens beneath the current one, in back-stack order. Each back-stack pop
		/// is paired with one Pop here, so a push is skipped when the outgoing title is empty, as
		/// on the first screen.
		/// </summary>
		public Stack<string> TitleStack = new Stack<string>();
		private NavigationViewModel _viewModel;
		/// <summary>
		/// Created on first use by ShowBLEConnectionDialog and reused afterwards; each showing gets
		/// a new view model.
		/// </summary>
		public BluetoothConnectionView BLEConnectionDialog;
		public static NavigationView Instance { get; set; }

		public NavigationView()
		{
			var messenger = Mvx.Resolve<IMvxMessenger>();
			// The token is kept in a field because the MvvmCross messenger holds subscriptions
			// weakly by default, so dropping the token would let the subscription be collected.
			_reachabilityToken = messenger.Subscribe<ReachabilityMessage>(OnReachabilityChanged);
		}		

		public NavigationViewModel ViewModel
		{
			// Caches the base view model once it is non-null; before MvvmCross assigns one this
			// returns null and tries again on the next call.
			get { return _viewModel ?? (_viewModel = base.ViewModel as NavigationViewModel); }			
		}

		#region backbutton handling

		/// <summary>
		/// Implementation idea from: http://stackoverflow.com/questions/656250/in-android-how-to-handle-backbutton-to-navigate-to-some-other-activity
		/// </summary>
		/// <returns></returns>
		/// <param name="keyCode"></param>
		/// <param name="e"></param>
		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			// Only the back key gets custom handling; all other keys go straight to the base
			// activity.
			if (keyCode == Keycode.Back)
			{
				//1st of all find the current fragment
				var fragment = this.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
				if (fragment != null)
				{
					//it might be a fragment with overridden behaviour
					if (fragment is WorkOrdersView)
					{
						var workOrdersView = (fragment as WorkOrdersView);
						// On the work orders list, back toggles edit mode instead of leaving the
						// screen, and the key is consumed.
						workOrdersView.ViewModel.SwitchEditMode();
						return true;
					}

					//if there's nothing to override, go back to previous fragment
					if(CloseFragment())
					{
						return true;
					}
					else //if not - exit
					{
						this.FinishAffinity();
						Java.Lang.JavaSystem.Exit(0);
					}               
				}

				// Reached when no fragment occupies content_frame, so the base activity handles
				// back.
				return base.OnKeyDown(keyCode, e);
			}

			return base.OnKeyDown(keyCode, e);
		}

		#endregion

		protected override void OnCreate(Bundle bundle)
		{           
			base.OnCreate(bundle);
			// Set before any view lookup so fragments and services that reach the activity through
			// Instance during creation find this object.
			Instance = this;

			RequestedOrientation = ScreenOrientation.Landscape;

			SetContentView(Resource.Layout.NavigationView);

			_drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);			
			_left_drawer = FindViewById<RelativeLayout>(Resource.Id.left_drawer_layout);			
			_drawerList = (MvxListView)FindViewById<MvxListView>(Resource.Id.left_drawer);
			// The adapter receives the navigation view model so it can draw each drawer row from
			// its MenuViewModel.
			_drawerList.Adapter = new CustomAdapter(this, (IMvxAndroidBindingContext)this.BindingContext, ViewModel);

			_drawer.SetDrawerShadow(Resource.Drawable.drawer_shadow, (int)GravityFlags.Start);

			_toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

			_toolbar.SetTitleTextColor(Resource.Color.TalsaTixWhite);
			SetSupportActionBar(_toolbar);

			//empty at the beginning
			_previousViewTitle = string.Empty;

			// The visible title comes from the custom toolbar_title TextView through
			// UpdateCustomTitle, so the action bar's own title is kept empty.
			SupportActionBar.Title = _previousViewTitle;
			SupportActionBar.SetDisplayHomeAsUpEnabled(false);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.SetDisplayShowCustomEnabled(true);
			_toolbar.SetTitleTextColor((int)Colors.TalsaTixGreen);

			_drawerToggle = new MyActionBarDrawerToggle(this, _drawer, Resource.String.open, Resource.String.close);

			_drawerToggle.DrawerClosed += (a, b) =>
			{
				// Opening the drawer can leave a different title on show, so closing it restores
				// the current screen's title.
				UpdateCustomTitle(_previousViewTitle);
				// Invalidating the menu makes OnPrepareOptionsMenu run again, which hides or shows
				// the toolbar items to match the drawer state.
				this.InvalidateOptionsMenu();
			};

			_drawerToggle.DrawerOpened += (a,b) =>
			{
				this.InvalidateOptionsMenu();
			};

			_drawer.AddDrawerListener(_drawerToggle);

			// Only on a fresh start: when the activity is recreated with saved state, the fragment
			// manager restores the screens itself and selecting the first view would stack a
			// duplicate.
			if (bundle == null && ViewModel != null)
			{
				// The first view is selected off the UI thread, so this method returns and the
				// layout completes before that navigation begins.
				Task.Run(() => {
					ViewModel.SelectFirstView();
				});
			}
		}

		protected override void OnPostCreate(Bundle savedInstanceState)
		{
			base.OnPostCreate(savedInstanceState);
			// Called after restoration so the toggle's indicator matches whether the drawer came
			// back open or closed.
			_drawerToggle.SyncState();
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			// The manifest declares orientation and size changes as handled, so the activity is
			// not recreated and the toggle must be told of the new configuration directly.
			_drawerToggle.OnConfigurationChanged(newConfig);
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			bool drawerOpen = _drawer.IsDrawerOpen(_left_drawer);

			for (int i = 0; i < menu.Size(); i++)
			{
				// Every toolbar item is hidden while the drawer is open and shown again once it
				// closes.
				menu.GetItem(i).SetVisible(!drawerOpen);
			}

			return base.OnPrepareOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The items a screen adds are its own.
			if (item.ItemId != Android.Resource.Id.Home)
				return base.OnOptionsItemSelected(item);

			// The home button's action depends on the icon the current screen shows. A fragment
			// that is not an MvxFragment leaves the icon at None, so the button toggles the
			// drawer.
			var fragment = this.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
			NavigationIcon iconToSet = NavigationIcon.None;

			var mvxFragment = fragment as MvxFragment;
			if (mvxFragment != null)
			{
				var viewModelType = mvxFragment.ViewModel.GetType();
				var section = ViewModel.GetSectionForViewModelType(viewModelType);                

				iconToSet = GetNavigationIcon(section);
			}

			if (iconToSet == NavigationIcon.Back)
			{
				// Back-arrow screens such as the organisation and site pickers treat home as a
				// back press; hamburger and no-icon screens toggle the drawer instead.
				CloseFragment();
			}
			else
			{
				if (_drawer.IsDrawerOpen(GravityCompat.Start))						
					_drawer.CloseDrawers();						
				else							
					_drawer.OpenDrawer(GravityCompat.Start);				
			}

			return base.OnOptionsItemSelected(item);
		}

		protected override void OnResume()
		{
			base.OnResume();

			// The static flag is false after OnPause, so resuming from the background sets
			// ForceFetch on the data service, which makes the next data access refresh. A first
			// start needs the flag to begin false for this to happen.
			if (!RunningMode.IsInForeground)
			{
				Mvx.Resolve<IDataService>().ForceFetch = true;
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
			// The Bluetooth LE service binding is released with the activity so it does not
			// outlive its context.
			if (BluetoothLE.ServiceConnection != null)
			{
				BluetoothLE.ServiceConnection.Unbind();
			}

			base.OnDestroy();
		}

		private void OnReachabilityChanged(ReachabilityMessage obj)
		{			
			// The message's Sender carries the connectivity state as a boxed bool: true means
			// connected, false shows the no-internet text.
			var connected = (bool)obj.Sender;
			var msg = connected ? LanguageResolver.InternetConnected : LanguageResolver.NoInternet;

			Toast toast = Toast.MakeText(this, msg, ToastLength.Short);
			// The toast is placed near the top, centred, 100 pixels down from the top edge.
			toast.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal, 0, 100);
			toast.Show();
		}

		/// <summary>
		/// Called when a view model's screen is shown: it maps the view model type to a Section,
		/// then picks a title and any per-section side effects. Exceptions are not caught here; the
		/// finally block still closes the drawer before they propagate.
		/// </summary>
		public bool ShowFragment (System.Type viewModelType)
		{
            try
            {
                var section = ViewModel.GetSectionForViewModelType(viewModelType);
                string viewTitle = string.Empty;
                // Reset for every section and set again only by the terms case, so the flag
                // reflects whether the current screen is the terms view.
                ViewModel.IsTermsViewSelected = false;

                switch (section)
                {
                    case Section.MyWorkOrders:
                        viewTitle = LanguageResolver.MyWorkOrders.ToUpperInvariant();
                        break;
                    case Section.MyWorkOrder:
                        // SalesForce users see the order type of the current work order, or MyWorkOrder
                        // when there is none. Other users see AssetSummary.
                        if (Mvx.Resolve<IUserSettings>().UserType == UserType.SalesForce.ToString())
                        {
                            viewTitle = LanguageResolver.MyWorkOrder.ToUpperInvariant();
                            OrderViewModel workOrder = Mvx.Resolve<IDataService>().CurrentWorkOrder;
                            if(workOrder != null)
                            {
                                viewTitle = workOrder.OrderType.ToUpperInvariant();
                            }
                        }
                        else
                        {
                            viewTitle = LanguageResolver.AssetSummary.ToUpperInvariant();
                        }
                        break;
                    case Section.WorkOrders:
                        viewTitle = LanguageResolver.WorkOrders.ToUpperInvariant();
                        break;
                    case Section.Settings:
                        viewTitle = LanguageResolver.Settings.ToUpperInvariant();
                        break;
                    case Section.WorkOrder:
                        viewTitle = LanguageResolver.WorkOrder.ToUpperInvariant();
                        break;
                    case Section.AssetInstallSummary:
                        if (Mvx.Resolve<IUserSettings>().UserType == UserType.SalesForce.ToString())
                        {
                            viewTitle = LanguageResolver.NewInstallation.ToUpperInvariant();
                        }
                        else
                        {
                            viewTitle = LanguageResolver.InstallSummary.ToUpperInvariant();
                        }
                        break;
                    case Section.CustomerSignature:
                        // The signature step assumes a current work order exists; with none, this
                        // line throws.
                        viewTitle = Mvx.Resolve<IDataService>().CurrentWorkOrder.OrderType.ToUpperInvariant();
                        break;
                    case Section.InventoryRequirements:
                        if(Mvx.Resolve<IDataService>().CurrentWorkOrder != null)
                        {
                            viewTitle = Mvx.Resolve<IDataService>().CurrentWorkOrder.OrderType.ToUpperInvariant();
                        }
                        else
                        {
                            viewTitle = LanguageResolver.InventoryRequirementHeading.ToUpperInvariant();
                        }
                        break;
                    case Section.BluetoothDeviceList:
                        if (Mvx.Resolve<IDataService>().CurrentWorkOrder != null)
                        {
                            viewTitle = Mvx.Resolve<IDataService>().CurrentWorkOrder.OrderType.ToUpperInvariant();
                        }
                        else
                        {
                            viewTitle = LanguageResolver.BluetoothDeviceList.ToUpperInvariant();
                        }
                        break;
                    case Section.SetApn:
                        viewTitle = LanguageResolver.APN.ToUpperInvariant();
                        // Locking the drawer closed keeps the user inside this flow;
                        // GetNavigationIcon also gives this section no icon, so only back leaves
                        // it, through CloseFragment, which unlocks the drawer.
                        _drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                        break;
                    case Section.Diagnostics:
                        if (Mvx.Resolve<IDataService>().CurrentWorkOrder != null)
                        {
                            viewTitle = Mvx.Resolve<IDataService>().CurrentWorkOrder.OrderType.ToUpperInvariant();
                        }
                        else
                        {
                            viewTitle = LanguageResolver.InstallationDiagnostics.ToUpperInvariant();
                        }
                        // Shown again here because the terms screen hides the action bar.
                        SupportActionBar.Show();
                        break;
                    case Section.TermsAndConditions:
                        // The terms title is used as it is, without uppercasing.
                        viewTitle = LanguageResolver.TermsAndConditionsTitle;
                        ViewModel.IsTermsViewSelected = true;

                        if(SupportActionBar != null)
                        {
                            SupportActionBar.Hide();
                        }
                        break;
                    case Section.Selections:
                        if (BluetoothLE.ServiceConnection != null)
                        {
                            BluetoothLE.ServiceConnection.Unbind();
                        }

                        // Going to the selections screen ends the Bluetooth session: the service
                        // is unbound and later scanning is skipped.
                        Mvx.Resolve<ISharedBluetoothLeService>().SkipBLEScanning = true;
                        // With a null name and flag 1 (inclusive), the fragment manager pops every
                        // back-stack entry, so the selections screen starts with no history
                        // beneath it.
                        this.SupportFragmentManager.PopBackStackImmediate(null, 1);
                        viewTitle = LanguageResolver.SelectionViewTitle.ToUpperInvariant();
                        break;
                    case Section.SpeedCalibration:
                    case Section.RPMCalibration:
                    case Section.SpeedDistanceCalibration:
                    case Section.ManualCalibration:
                        // Every calibration mode shows the name the calibration service holds,
                        // instead of a fixed resource string.
                        viewTitle = Mvx.Resolve<ICalibrationService>().CalibrationTypeName;
                        _drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                        break;
                    case Section.CalibrationSelections:
                        // Only the exact lowercase value "speed" gives the speed title; any other
                        // value, null included, gives the RPM title.
                        if (Mvx.Resolve<ICalibrationService>().SelectedFrequencyLine == "speed")
                        {
                            viewTitle = LanguageResolver.SpeedCalibration.ToUpperInvariant();
                        }
                        else
                        {
                            viewTitle = LanguageResolver.RPMCalibration.ToUpperInvariant();
                        }
                        _drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
                        break;
                    case Section.Organisations:
                        viewTitle = LanguageResolver.OrganisationsSelectionViewTitle.ToUpperInvariant();
                        break;
                    case Section.Sites:
                        viewTitle = LanguageResolver.SitesSelectionViewTitle.ToUpperInvariant();
                        break;
                    case Section.AssetsSearch:
                        viewTitle = LanguageResolver.AssetsSearchViewTitle.ToUpperInvariant();
                        break;
                    case Section.Assets:
                        viewTitle = LanguageResolver.AssetsSearchViewTitle.ToUpperInvariant();
                        break;
                    default:
                        break;
                }

                // The outgoing title is saved so a later back navigation can restore it; the first
                // screen has an empty title and pushes nothing.
                if (!string.IsNullOrEmpty(_previousViewTitle))
                {
                    TitleStack.Push(_previousViewTitle);
                }

                this.SetMenuIconAndBadge(GetNavigationIcon(section));
				// Highlights the drawer row whose Section matches the new screen.
				_drawerList.SetItemChecked(ViewModel.MenuItems.FindIndex(m => m.Section == section), true);				
				_previousViewTitle = viewTitle;
				UpdateCustomTitle(_previousViewTitle);
				return true;
			}
            finally
            {
				// The drawer is closed whether or not the title logic succeeded, since selecting a
				// drawer row is one way to reach this method.
				_drawer.CloseDrawer(_left_drawer);
            }
        }

		/// <summary>
		/// Handles a back request. Every branch returns true, so a press is treated as handled even
		/// when it is blocked.
		/// </summary>
		public bool CloseFragment()
		{
			var fragment = this.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
			// Unlocked first so that leaving a locked section, such as a calibration screen, frees
			// the drawer again even if navigation is then blocked below.
			_drawer.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);

			if (fragment is WorkOrderView)
			{
				// A work order view model can set PreventNavigation to hold the user on the
				// screen; back then does nothing.
				if ((fragment as WorkOrderView).ViewModel.PreventNavigation)
				{
					return true;
				}
			}

			//do not allow nothing...
			if(fragment is MyWorkOrdersView || fragment is SelectionsView)
			{
				// The work orders list and the selections screen are treated as roots: back is
				// swallowed instead of popping them.
				return true;
			}

			// The screen that goes is hidden, as when its view model closes: its menu item is freed.
			if (fragment is MvxFragment closing)
			{
				ViewModel.ManageSelectedMenuItems(closing.ViewModel.GetType(), false);
			}

			NavigateBack();
			return true;
		}

		private void NavigateBack()
		{
			// Pops only the top entry and does so immediately, so the lookup in
			// UpdateNewFragmentNavigation already sees the fragment beneath.
			this.SupportFragmentManager.PopBackStackImmediate(null, 0);

			if (TitleStack != null && TitleStack.Count > 0)
			{
				// One title is popped per fragment popped; when the stack is empty the current
				// title is kept.
				_previousViewTitle = TitleStack.Pop();
			}

			UpdateCustomTitle(_previousViewTitle);
			UpdateNewFragmentNavigation();
		}

		/// <summary>
		/// Brings the toolbar icon and the checked drawer row in line with whatever fragment is now
		/// in content_frame after a pop; non-Mvx fragments are left as they are.
		/// </summary>
		private void UpdateNewFragmentNavigation()
		{
			var mvxFragment = this.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame) as MvxFragment;
			if(mvxFragment != null)
			{
				var viewModelType = mvxFragment.ViewModel.GetType();
				var section = ViewModel.GetSectionForViewModelType(viewModelType);
				this.SetMenuIconAndBadge(GetNavigationIcon(section));
				_drawerList.SetItemChecked(ViewModel.MenuItems.FindIndex(m => m.Section == section), true);
			}
		}

		public void NavigateBackToFragment (System.Type targetFragmentType)
		{
			try
			{
				if (targetFragmentType != null && this.SupportFragmentManager != null)
				{
					// Returning to the install summary skips BLE scanning, the same flag the
					// selections case sets.
					if(targetFragmentType == typeof(AssetInstallSummaryView))
					{
						Mvx.Resolve<ISharedBluetoothLeService>().SkipBLEScanning = true;
					}

					// Builds the back-stack entry name to look for: the lowercased namespace, a
					// dot, then the type name unchanged. For example, AssetInstallSummaryView in
					// namespace TechnicianTool.Droid.Views gives
					// "techniciantool.droid.views.AssetInstallSummaryView".
					string targetFragmentTagName = targetFragmentType.Namespace.ToLower() + "." + targetFragmentType.Name;

					if (!string.IsNullOrEmpty(targetFragmentTagName))
					{
						int backStackEntryCount = this.SupportFragmentManager.BackStackEntryCount;
						int? backStackTargetEntryIndex = null;
						int backStackFragmentsToPop = 0;

						if (backStackEntryCount > 0)
						{
							for (int i = 0; i < backStackEntryCount; i++)
							{
								if (this.SupportFragmentManager.GetBackStackEntryAt(i).Name == targetFragmentTagName)
								{
									// The loop does not stop at a match, so the last, most recent
									// entry with that name is the one chosen.
									backStackTargetEntryIndex = i;
								}
							}
						}

						if (backStackTargetEntryIndex != null)
						{
							var backEntryIndex = (int)backStackTargetEntryIndex + 1;

							// Number of entries above the target. For example, with 5 entries and
							// the target at index 2, 5 - 3 = 2 entries are popped, leaving the
							// target on top; a target already on top gives 0 and nothing changes.
							// A type with no entry leaves the back stack as it is.
							backStackFragmentsToPop = backStackEntryCount - backEntryIndex;

							if (backStackFragmentsToPop >= 1)
							{
								for (int i = 1; i <= backStackFragmentsToPop; i++)
								{
									this.SupportFragmentManager.PopBackStackImmediate();

									// Each pop is matched by one title pop so TitleStack stays
									// aligned with the back stack.
									if (TitleStack != null && TitleStack.Count > 0)
									{
										_previousViewTitle = TitleStack.Pop();
									}
								}

								UpdateCustomTitle(_previousViewTitle);
								UpdateNewFragmentNavigation();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are reported through ErrorHandler instead of being thrown to the
				// caller.
				ErrorHandler.HandleError("Navigate back to fragment type error", ex, this.GetType().Name, "NavigateBackToFragment");
			}
		}

		public void SetMenuIconAndBadge (NavigationIcon icon = NavigationIcon.Menu, bool fromBackgroundService = false)
		{
			Android.Graphics.Drawables.Drawable menuIcon = null;

			switch (icon)
			{
				case NavigationIcon.Menu:
					// Menu shows the hamburger drawable, Back the back arrow layer, and None
					// removes the icon; any other value also leaves it null.
					menuIcon = ContextCompat.GetDrawable(this, Resource.Drawable.Hamburger);
					break;
				case NavigationIcon.Back:
					menuIcon = ContextCompat.GetDrawable(this, Resource.Drawable.back_button_layer);
					break;
				case NavigationIcon.None:
					menuIcon = null;
					break;
				default:
					break;
			}

			_toolbar.NavigationIcon = menuIcon;
		}

		void UpdateCustomTitle(string title)
		{
			FindViewById<TextView>(Resource.Id.toolbar_title).Text = title;
		}

		/// <summary>
		/// Picker screens reached from the drawer get a back arrow; the APN and calibration flows
		/// get no icon; every other section gets the hamburger that opens the drawer.
		/// </summary>
		NavigationIcon GetNavigationIcon(Section section)
		{
			switch (section)
			{
				case Section.Organisations:
				case Section.Sites:
				case Section.AssetsSearch:
				case Section.Assets:
					return NavigationIcon.Back;
				case Section.SetApn:
				case Section.RPMCalibration:
				case Section.SpeedCalibration:
				case Section.SpeedDistanceCalibration:
				case Section.ManualCalibration:
				case Section.CalibrationSelections:
					return NavigationIcon.None;
				default:
					return NavigationIcon.Menu;
			}
		}

		public void ShowBLEConnectionDialog (bool navigate)
		{
			try
			{
				if (BLEConnectionDialog == null)
				{
					// Created once and reused for later showings.
					this.BLEConnectionDialog = new BluetoothConnectionView();
				}

				// A fresh view model on each call carries the navigate flag for this showing.
				this.BLEConnectionDialog.ViewModel = new BluetoothConnectionViewModel() { Navigate = navigate };

				this.BLEConnectionDialog.SetStyle(Android.Support.V4.App.DialogFragment.StyleNoFrame, Android.Resource.Style.ThemeTranslucentNoTitleBar);
				// Shown as a frameless translucent dialog under the tag
				// "bluetooth_connection_view".
				this.BLEConnectionDialog.Show(this.SupportFragmentManager, "bluetooth_connection_view");
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleError("Show BLE connection dialog error", ex, this.GetType().Name, "ShowBLEConnectionDialog");
			}
		}

		public void DismissBLEConnectionDialog ()
		{
			try
			{
				// Dismissed only when visible, so calling this with no dialog or a hidden one does
				// nothing.
				if (BLEConnectionDialog?.IsVisible == true)
				{
					this.BLEConnectionDialog.Dismiss();
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleError("Dismiss BLE connection dialog error", ex, this.GetType().Name, "DismissBLEConnectionDialog");
			}
		}

		public void Reauthenticate()
		{
			// Defers to the navigation view model's logout navigation.
			ViewModel.NavigateToLogout();
		}

		/// <summary>
		/// Drawer list adapter that styles each bound row: white text and an icon chosen from the
		/// row's section.
		/// </summary>
		public class CustomAdapter : MvxAdapter
		{
			private NavigationViewModel _navModel;
			private Context _context;

			public CustomAdapter(Context context, IMvxAndroidBindingContext bindingContext, NavigationViewModel navModel) : base(context, bindingContext)
			{
				_navModel = navModel;
				_context = context;
			}

			public override int GetItemViewType(int position)
			{
				int type = 1;

				var rawItem = GetRawItem(position);

				return type;
			}

			public override int ViewTypeCount {
				get {
						// All rows share one layout, matching GetItemViewType, which returns 1 for
						// every position.
						return 1;
				}
			}

			protected override View GetBindableView(View convertView, object source, ViewGroup parent, int templateId)
			{
				var itemModel = source as MenuViewModel;
				var view = base.GetBindableView(convertView, source, parent, templateId);				
				var imgView = view.FindViewById<ImageView>(Resource.Id.image_menu);				
				var textView = view.FindViewById<TextView>(Resource.Id.text_menu);
				textView.SetTextColor(Color.White);

				// Items that are not MenuViewModel are returned as bound, without an icon or
				// height change.
				if(itemModel == null)
				{
					return view;
				}

				// Sections not listed keep whatever image the row template or a reused view
				// already has.
				switch (itemModel.Section)
				{
					case Section.MyWorkOrders:
						imgView.SetImageResource(Resource.Drawable.MyJobsIcon);						
						break;
					case Section.WorkOrders:
						imgView.SetImageResource(Resource.Drawable.all_jobs);						
						break;
					case Section.Settings:
						imgView.SetImageResource(Resource.Drawable.SettingsIcon);						
						break;
					case Section.AssetInstallSummary:
						imgView.SetImageResource(Resource.Drawable.InstallIcon);
						break;
					case Section.Diagnostics:
						imgView.SetImageResource(Resource.Drawable.InstallationDiagnostics);						
						break;
					case Section.MyWorkOrder:
						imgView.SetImageResource(Resource.Drawable.AssetIcon);						
						break;
					case Section.Organisations:
					case Section.Selections:
						imgView.SetImageResource(Resource.Drawable.back_button_layer);
						break;
					default:
						break;
				}

				LinearLayout layoutWrapper = view.FindViewById<LinearLayout>(Resource.Id.layoutWrapper);
				ViewGroup.LayoutParams param = layoutWrapper.LayoutParameters;

				// The row with MenuIndex 0 is collapsed to a height of 1 pixel, so it takes a list
				// position but is practically invisible.
				if(itemModel.MenuIndex == 0)
				{
					param.Height = 1;
				}
  #pragma warning disable CS0618 // Type or member is obsolete
                layoutWrapper.LayoutParameters = param;
  #pragma warning restore CS0618

                return view;
			}

			public override bool IsEnabled(int position)
			{
				// Every row is clickable, whatever its content.
				return true;
			}
		}

		/// <summary>
		/// Static fields hold a file, a directory and a bitmap for the life of the process, shared
		/// by any code that reaches them through this nested class.
		/// </summary>
		public static class ImageDirectory
		{
			public static Java.IO.File File;
			public static Java.IO.File Dir;
			public static Bitmap AssetBitmap;
		}

		/// <summary>
		/// Exposes the type of the navigation view model this activity is bound to.
		/// </summary>
		public Type ViewModelType => typeof(NavigationViewModel);
	}
}
