/*
 * Builds and tracks the side menu for the signed-in user and routes menu choices to MvvmCross
 * navigation. The constructor picks one of two fixed menus from the stored user type and
 * subscribes to NavigateToMessage, whose handler reruns SelectFirstView. Menu taps flow through
 * SelectMenuItemCommand into ExecuteSelectMenuItemCommand, which navigates and then marks only the
 * matching menu entry as selected. ManageSelectedMenuItems clears those marks again as views show
 * or hide. The type-to-section tables and the static Logout and SelectFirstViewStatic let other
 * view models reuse the same rules without holding this instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Linq;

using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

using TechnicianTool.Common;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Mobile.Api.Client;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Core
{
    // This specialised ViewModel provides a common set of properties to Page and MenuBar ViewModels
    // It also provides method to answer which concretion of ViewModel maps on to a Section
    // The navigationPage has to change when any concrete (Section) viewModel changes.
    public class NavigationViewModel
        : MessengerBaseViewModel
    {
        /// <summary>
        /// Holds the subscription to NavigateToMessage (a finished job's signature): the first view again.
        /// </summary>
        readonly MvxSubscriptionToken _subscriptionToken;
        private string _orgName;
        private IUserSettings _userSettings;

        /// <summary>
        /// The menu is built only here, so a later change of user type is not reflected until a new
        /// instance is created.
        /// </summary>
        public NavigationViewModel(IMvxMessenger messenger, IUserSettings userSettings)
            : base (messenger)
        {
            // The user type decides which menu is built; any value other than the Prirator name
            // gets the standard work-order menu.
            _userSettings = userSettings;
            // The handler is posted to the main thread, so the menu command and property changes
            // from SelectFirstView run there. The token is kept in a field because the MvvmCross
            // messenger holds subscribers weakly by default.
            _subscriptionToken = messenger.SubscribeOnMainThread<NavigateToMessage>(message => SelectFirstView());
            if (_userSettings.UserType == UserType.Prirator.ToString())
                LoadPriratorMenu();
            else
                LoadMenu();
        }

        private List<MenuViewModel> _menuItems;
        public List<MenuViewModel> MenuItems
        {
            get
            {
                // Each get builds a new list of the main-menu entries only. The list is a copy,
                // but its MenuViewModel objects are the stored ones, so setting IsSelected on them
                // changes the menu state directly. Every entry built by LoadMenu and
                // LoadPriratorMenu has IsOnMainMenu set, so neither menu loses entries here.
                return _menuItems.Where(x => x.IsOnMainMenu).ToList();
            }			
            set
            {
                // Stores the list as given, unfiltered; the filter applies only on get. Replacing
                // the list is how the methods below make the bound menu redraw after they change
                // selection flags.
                _menuItems = value;
                RaisePropertyChanged(() => MenuItems);
            }
        }

        public string LoggedUser
        {
            get
            {
                // Read from the container on every get rather than from the _userSettings field.
                return Mvx.Resolve<IUserSettings>().Username;
            }               
        }

        public string ServerName
        {
            get
            {
                // No spaces are added between the three parts, so any spacing must come from the
                // localized strings.
                return LanguageResolver.ToThe + Mvx.Resolve<IUserSettings>().ServerName + LanguageResolver.server;
            }
        }

        public string LoggedInAs
        {
            get
            {
                return LanguageResolver.LoggedInAs;
            }
        }

        private void LoadMenu()
        {
            // MenuIndex runs from 1 to 4 in list order. GetIndexOfMainMenuItem returns 0 for a
            // type with no entry, which cannot clash with these values.
            _menuItems = new List<MenuViewModel>
            {
                new MenuViewModel() 
                {
                    Section = Section.WorkOrders,
                    Title = LanguageResolver.WorkOrders,
                    ViewModelType = typeof(WorkOrdersViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 1
                },
                new MenuViewModel() 
                {
                    Section = Section.MyWorkOrders,
                    Title = LanguageResolver.MyWorkOrders,
                    ViewModelType = typeof(MyWorkOrdersViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 2
                },
                new MenuViewModel() 
                {
                    Section = Section.Settings,
                    Title = LanguageResolver.Settings,
                    ViewModelType = typeof(SettingsViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 3
                },
                new MenuViewModel() 
                {
                    Section = Section.Logout,
                    Title = LanguageResolver.Logout,
                    ViewModelType = typeof(LoginViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 4
                }
            };
            // The field is set directly, bypassing the setter, so the change is raised here.
            RaisePropertyChanged(() => MenuItems);
        }

        private void LoadPriratorMenu()
        {
            // This menu has no work-order entries, so lookups for Section.MyWorkOrders on it
            // return null. Its indexes run from 1 to 3, so Settings is 2 here but 3 in the
            // standard menu.
            _menuItems = new List<MenuViewModel>
            {
                new MenuViewModel()
                {
                    Section = Section.Selections,
                    Title = LanguageResolver.SelectionViewTitle,
                    ViewModelType = typeof(SelectionsViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 1
                },                
                new MenuViewModel()
                {
                    Section = Section.Settings,
                    Title = LanguageResolver.Settings,
                    ViewModelType = typeof(SettingsViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 2
                },
                new MenuViewModel()
                {
                    Section = Section.Logout,
                    Title = LanguageResolver.Logout,
                    ViewModelType = typeof(LoginViewModel),
                    IsOnMainMenu = true,
                    MenuIndex = 3
                }
            };
            RaisePropertyChanged(() => MenuItems);
        }

		private MvxCommand<MenuViewModel> _SelectMenuItemCommand;
		public ICommand SelectMenuItemCommand
		{
			get
			{
				// Created on first access and then reused, so bindings always get the same command
				// instance.
				return _SelectMenuItemCommand ?? (_SelectMenuItemCommand = new MvxCommand<MenuViewModel>(ExecuteSelectMenuItemCommand));
			}
		}

        // When choosing a new Section, the current page has to change
        // The new viewmodel is loaded after the page loads
        private void ExecuteSelectMenuItemCommand(MenuViewModel item)
		{
            // Choosing the entry that is already selected does nothing: there is no navigation and
            // no list rebuild. For the same reason, SelectFirstView does not reopen a section that
            // is still marked selected.
            if (item == null || item.IsSelected)
                return;

            switch(item.Section)
            {
                case Section.WorkOrders:
                    NavigationService.Navigate<WorkOrdersViewModel>();                   
                    break;
                case Section.Organisations:
                    NavigationService.Navigate<OrganisationsViewModel>();
                    break;
                case Section.MyWorkOrders:
                    NavigationService.Navigate<MyWorkOrdersViewModel>();           
                    break;
                case Section.Settings:
                    // Only the Settings route clears the Bluetooth LE service's
                    // DisconnectOnNavigate flag, and it does so before the navigation starts.
                    Mvx.Resolve<ISharedBluetoothLeService>().DisconnectOnNavigate = false;
                    NavigationService.Navigate<SettingsViewModel>();                    
                    break;
                case Section.Selections:
                    NavigationService.Navigate<SelectionsViewModel>();
                    break;
                case Section.MyWorkOrder:
                    // Prirator users reach MyWorkOrder only while an asset is selected; other users
                    // always go there.
                    if (_userSettings.UserType == UserType.Prirator.ToString())
                    {
                        if (Mvx.Resolve<IDataService>().SelectedAsset != null)
                            NavigationService.Navigate<MyWorkOrderViewModel>();
                    }
                    else
                        NavigationService.Navigate<MyWorkOrderViewModel>();
                    break;
                case Section.AssetInstallSummary:
                    // Without a selected asset nothing opens. The break below ends the case either
                    // way, and the selection step after the switch still runs.
                    if (Mvx.Resolve<IDataService>().SelectedAsset != null)
                        NavigationService.Navigate<AssetInstallSummaryViewModel>();
                        break;
                case Section.Logout:
                    // The returned task is not awaited, so Close(this) runs as soon as Logout has
                    // cleared the settings and started the login navigation.
                    Logout(NavigationService);
                    Close(this);
                    break;
                case Section.Diagnostics:
                    break;
            }

            // Marks the chosen section as the only selected entry. For example, choosing Settings
            // in the standard menu selects entry 3 and unselects entries 1, 2 and 4. A section
            // with no entry, such as Organisations, leaves every entry unselected. Assigning the
            // new list through the setter raises the change for the bound menu.
            var items = new List<MenuViewModel>();
            var toUpdate = MenuItems?.Where(x => x.IsOnMainMenu).ToList();
            foreach (var it in toUpdate)
            {
                if (it.Section == item.Section)
                {
                    it.IsSelected = true;
                }
                else
                {
                    it.IsSelected = false;
                }
            }
            items.AddRange(toUpdate);
            MenuItems = items;
		}

        // After a section change the old viewmodels need to be closed
        // and a corresponding menuitem selected (or none at all)
        public void ManageSelectedMenuItems(Type viewModelType, bool isOnShow)
        {
            // Showing any view other than Settings or Selections clears every selection mark, and
            // only does so when a mark is set, which avoids a needless rebuild. Hiding Settings or
            // Selections clears only that view's own entry. All other cases leave the menu alone.
            if (isOnShow)
            {
                if (viewModelType != typeof(SettingsViewModel) && viewModelType != typeof(SelectionsViewModel))
                {
                    if (MenuItems != null && MenuItems.Count > 0)
                    {
                        var model = MenuItems.FirstOrDefault(x => x.IsSelected);
                        if (model != null)
                        {
                            UnselectMenuItems();
                        }
                    }
                }
            }
            else
            {
                if (viewModelType == typeof(SettingsViewModel) || viewModelType == typeof(SelectionsViewModel))
                {
                    if (MenuItems != null && MenuItems.Count > 0)
                    {
                        UnselectMenuItem(viewModelType);
                    }
                }
            }
        }

        private void UnselectMenuItem(Type viewModelType)
        {
            // Within this class it is called only for Settings and Selections, and both have their
            // own section in GetSectionForViewModelType.
            Section section = GetSectionForViewModelType(viewModelType);
            var items = new List<MenuViewModel>();
			// Null entries are dropped during the rebuild, and the rebuilt list is then assigned
			// so the bound menu refreshes.
			foreach (var it in MenuItems)
            {
                if (it != null)
                {
                    if (it.Section == section)
                    {
                        it.IsSelected = false;
                    }
                    items.Add(it);
                }
            }
            MenuItems = items;
        }

        private void UnselectMenuItems()
        {
            var items = new List<MenuViewModel>();
            // Same rebuild as UnselectMenuItem, except that every entry is cleared.
            foreach (var it in MenuItems)
            {
                if (it != null)
                {
                    it.IsSelected = false;
                    items.Add(it);
                }
            }
            MenuItems = items;
        }

        /// <summary>
        /// Static so that other view models can log out with their own navigation service. Settings
        /// are cleared before the login view opens. AutoLogin is set to false after Clear, so it is
        /// false whatever Clear leaves behind. The returned task is the login navigation.
        /// </summary>
        public static Task Logout(IMvxNavigationService navigationService)
        {
            // Log out from the data service
            var dataService = Mvx.Resolve<IDataService>();
            dataService.LogOut();
            // And reset app to logged out state
            var userSettings = Mvx.Resolve<IUserSettings>();
            userSettings.Clear();
            dataService.IsCheckedIn = false;
            userSettings.AutoLogin = false;
            // Go to the login view
            return navigationService.Navigate<LoginViewModel>();
        }

        public bool IsChildViewForViewModelType(Type type)
        {
            // Only TermsViewModel counts as a child view.
            if (type == typeof(TermsViewModel))
                return true;
            
            return false;
        }

        // A first level view will show on the slide view page
        // And not on the page with buttons because there is no
        // more depth to the navigation logic
        public bool IsFirstLevelViewForViewModelType(Type type)
        {
            // Only these three types count; SelectionsViewModel and MyWorkOrderViewModel, for
            // example, return false.
            if (type == typeof(WorkOrdersViewModel))
                return true;
            if (type == typeof(MyWorkOrdersViewModel))
                return true;
            if (type == typeof(SettingsViewModel))
                return true;

            return false;
        }

        // A method to map between a viewmodel and the corresponding menu item
        public Section GetSectionForViewModelType(Type type)
        {
            // Each check compares exact types in order, so a derived type does not match its base
            // type's entry and falls through to the default below.
            if (type == typeof(WorkOrdersViewModel))
                return Section.WorkOrders;
            else if (type == typeof(MyWorkOrderViewModel))
                return Section.MyWorkOrder;
            else if (type == typeof(MyWorkOrdersViewModel))
                return Section.MyWorkOrders;
            else if (type == typeof(SettingsViewModel))
                return Section.Settings;
            else if (type == typeof(OrganisationsViewModel))
                return Section.Organisations;
            else if (type == typeof(SitesViewModel))
                return Section.Sites;
            else if (type == typeof(AssetsSearchViewModel))
                return Section.AssetsSearch;
            else if (type == typeof(AssetsViewModel))
                return Section.Assets;
            else if (type == typeof(WorkOrderViewModel))
                return Section.WorkOrder;
            else if (type == typeof(InspectionViewModel))
                return Section.Inspection;
            else if (type == typeof(InspectionNotesViewModel))
                return Section.InspectionNotes;
            else if (type == typeof(CustomerSignatureViewModel))
                return Section.CustomerSignature;
            else if (type == typeof(DeviceConfigurationViewModel))
                return Section.DeviceConfiguration;
            else if (type == typeof(IncompleteWorkOrderViewModel))
                return Section.IncompleteWorkOrder;
            else if (type == typeof(AssetInstallSummaryViewModel))
                return Section.AssetInstallSummary;
            else if (type == typeof(InventoryRequirementsViewModel))
                return Section.InventoryRequirements;
            else if (type == typeof(BluetoothDeviceListViewModel))
                return Section.BluetoothDeviceList;
            else if (type == typeof(SetApnViewModel))
                return Section.SetApn;
            else if (type == typeof(DiagnosticsViewModel))
                return Section.Diagnostics;
            else if (type == typeof(EditDeviceSerialViewModel))
                return Section.EditSerial;
            else if (type == typeof(DiagnosticConfigDetailsViewModel))
                return Section.DiagnosticConfigDetails;
            else if (type == typeof(TermsViewModel))
                return Section.TermsAndConditions;
            else if (type == typeof(SelectionsViewModel))
                return Section.Selections;
            else if (type == typeof(SpeedCalibrationViewModel))
                return Section.SpeedCalibration;
            else if (type == typeof(RPMCalibrationViewModel))
                return Section.RPMCalibration;
            else if (type == typeof(SpeedCalibrationDistanceViewModel))
                return Section.SpeedDistanceCalibration;
            else if (type == typeof(CalibrationSelectionViewModel))
                return Section.CalibrationSelections;
            else if (type == typeof(ManualCalibrationViewModel))
                return Section.ManualCalibration;
            // Any unlisted type, such as LoginViewModel, or a null type maps to MyWorkOrders.
            return Section.MyWorkOrders;
        }

        private bool _useFragManager;

        /// <summary>
        /// A plain property with no change notification, so bindings do not see later changes.
        /// </summary>
        public bool UseFragManager
        {
            get { return _useFragManager; }
            set { _useFragManager = value; }
        }

        public bool HasSelections => false; 
        public int ToolbarHeight { get; set; }

        /// <summary>
        /// Read by SelectFirstView: when set for a Salesforce user, the Terms view opens instead of
        /// a menu section.
        /// </summary>
        public bool IsTermsViewSelected { get; set; }

        //For menu binding in calibration views
        public int GetIndexOfMainMenuItem(Type type)
        {
            // Returns the MenuIndex of the first main-menu entry for the type, or 0 when there is
            // none. For example, SettingsViewModel gives 3 in the standard menu and 2 in the
            // Prirator menu, and WorkOrdersViewModel gives 0 in the Prirator menu.
            return MenuItems.Where(m => m.IsOnMainMenu && m.ViewModelType == type).Select(m => m.MenuIndex).FirstOrDefault();
        }

        //Same as above
        public MenuViewModel GetMenuItemForMainMenuIndex(int index)
        {
            // Returns null when no main-menu entry has the index, such as index 4 in the Prirator
            // menu.
            return MenuItems.Where(m => m.IsOnMainMenu && m.MenuIndex == index).Select(m => m).FirstOrDefault();
        }

        public void SelectFirstView()
        {
            var userSettings = Mvx.Resolve<IUserSettings>();
            // Salesforce users are not Prirator users, so they get the standard menu, which has
            // both the Settings and the MyWorkOrders entries used below.
            if (userSettings.UserType.Equals(UserType.SalesForce.ToString()))
            {
                if (IsTermsViewSelected == true)
                {
                    // The Terms navigation runs on a thread-pool task that is not awaited, so this
                    // method returns at once and no menu entry is marked selected.
                    Task.Run(async () => await Mvx.Resolve<IMvxNavigationService>().Navigate<TermsViewModel>());
                }
                else
                {
                    // First-time Salesforce logins land on Settings and later ones on
                    // MyWorkOrders. Both go through the menu command, so the entry gets marked
                    // selected and one that is already selected is not reopened.
                    if (userSettings.IsSalesforceFirstTimeLogin == true)
                        SelectMenuItemCommand.Execute(MenuItems.FirstOrDefault(vm => vm.Section == Section.Settings));
                    else
                        SelectMenuItemCommand.Execute(MenuItems.FirstOrDefault(vm => vm.Section == Section.MyWorkOrders));
                }
            }
            else
            {
                // Selections exists only in the Prirator menu, so other non-Salesforce users pass
                // null and nothing happens.
                SelectMenuItemCommand.Execute(MenuItems.FirstOrDefault(vm => vm.Section == Section.Selections));
            }
        }

        /// <summary>
        /// Makes the same choice as SelectFirstView without an instance. It skips the Terms check
        /// and the menu marks and navigates directly with the given service. Every non-Salesforce
        /// user, Prirator or not, goes to Selections here.
        /// </summary>
        public static void SelectFirstViewStatic(IMvxNavigationService navigationService)
        {
            var userSettings = Mvx.Resolve<IUserSettings>();
            if (userSettings.UserType.Equals(UserType.SalesForce.ToString()))
            {
                if (userSettings.IsSalesforceFirstTimeLogin == true)
                    navigationService.Navigate<SettingsViewModel>();
                else
                    navigationService.Navigate<MyWorkOrdersViewModel>();
            }
            else
            {
                navigationService.Navigate<SelectionsViewModel>();
            }
        }

        public void NavigateToLogout()
        {
            // Goes through the menu command, so the logout also closes this view model; both menus
            // have a Logout entry.
            SelectMenuItemCommand.Execute(MenuItems.FirstOrDefault(vm => vm.Section == Section.Logout));
        }

        public void NavigateToLogin()
        {
            // Opens the login view directly, without logging out or changing the menu marks.
            NavigationService.Navigate<LoginViewModel>();
        }

        public void NavigateToTerms()
        {
            NavigationService.Navigate<TermsViewModel>();
        }

        public void SetUpForTablet()
        {
        }
    }
}
