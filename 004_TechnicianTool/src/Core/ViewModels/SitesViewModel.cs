/*
 * Lists sites, filters them by name or breadcrumb, and saves the one the user picks. Each time the
 * view appears, RefreshSites fetches the list on a background task and copies it into
 * FilteredList, and SearchString rebuilds FilteredList from SiteList. Picking a site through the
 * command, SelectedItem or DoneCommand clears the previous site's tick, saves the new one,
 * publishes a SelectionsChangeMessage and closes. The ISelections members expose the command and a
 * copied list through the shared interface.
 */
using System;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using TechnicianTool.Core.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common;
using TechnicianTool.Core.Messages;

namespace TechnicianTool.Core.ViewModels
{
    public class SitesViewModel : MessengerBaseViewModel, ISelections
    {
        private readonly IDataService _dataService;

        private MvxCommand<SiteViewModel> _selectAndBackCommand;
        private ObservableCollection<SiteViewModel> _siteList;
        private ObservableCollection<SiteViewModel> _filteredList;
        private SiteViewModel _selectedItem;

        private string _searchString;

        public SitesViewModel(IMvxMessenger messenger,
            IDataService dataService)
            : base(messenger)
        {
            _dataService = dataService;
        }

        public void Init()
        {
            // Init must run for ModelName to hold the sites title.
            ModelName = LanguageResolver.SitesSelectionViewTitle;
        }

        public override void ViewAppearing()
        {
            // Not awaited, so the view appears before the list is fetched, and IsLoading covers
            // the wait.
            Task.Run(async () => await RefreshSites());
            base.ViewAppearing();
        }

        public ICommand SelectAndBackCommand
        {
            get
            {
                _selectAndBackCommand = _selectAndBackCommand ?? new MvxCommand<SiteViewModel>(SelectSite);
                return _selectAndBackCommand;
            }
        }

        public ObservableCollection<SiteViewModel> SiteList
        {
            get
            {
                return _siteList;
            }

            set
            {
                _siteList = value;
                RaisePropertyChanged(() => SiteList);
            }
        }

        public ObservableCollection<SiteViewModel> FilteredList
        {
            get
            {
                return _filteredList;
            }
        }

        /// <summary>
        /// Routes the interface's command to the same cached select command.
        /// </summary>
        ICommand ISelections.SelectedCommand => SelectAndBackCommand;

        /// <summary>
        /// Each read builds a new ISelection collection from the current filter, or returns null
        /// before the first fetch, so changes to it do not reach FilteredList.
        /// </summary>
        ObservableCollection<ISelection> ISelections.FilteredList => _filteredList == null ? null : new ObservableCollection<ISelection>(_filteredList);

        /// <summary>
        /// Applies the site picked last, as a tap on its row does.
        /// </summary>
        public ICommand DoneCommand => new MvxCommand(() => SelectSite(SelectedItem));

        /// <summary>
        /// Counted on each read and returns "0" before any fetch; no change is raised for it.
        /// </summary>
        public string SelectedCount => (_siteList?.Count(s => s.Selected) ?? 0).ToString();

        public NavigationFrom NavigationFrom { get; set; }

        public SiteViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Null is ignored, so clearing the selection never runs SelectSite.
                if(value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    SelectSite(_selectedItem);
                }
            }
        }

        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                _searchString = value;

                // Before the first fetch the text is kept, but the filter is not rebuilt or
                // raised.
                if (_siteList == null) return;

                // Unlike the organisation screen, an empty search gives a fresh copy of SiteList,
                // never the list itself.
                if (string.IsNullOrEmpty(value)) _filteredList = new ObservableCollection<SiteViewModel>(_siteList);
                else
                {
                    var filteredList = _siteList.Where(
                    o =>
                    {
                        // A site is kept when its name or its breadcrumb holds the text, ignoring
                        // case, and empty fields are skipped. So "dep" keeps a site named "Main
                        // Depot" and also one whose breadcrumb is "North / Depot 2".
                        return (!string.IsNullOrEmpty(o.Name) && o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())) 
                       || (!string.IsNullOrEmpty(o.BreadCrumb) && o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant()));
                    });

                    _filteredList = new ObservableCollection<SiteViewModel>(filteredList);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public string FilterBoxLocalization
        {
            get
            {
                return LanguageResolver.FilterBox;
            }
        }

        public async Task RefreshSites()
        {
            IsLoading = true;

            try
            {
                SiteList = await _dataService.FetchSites();

                //* Refresh the filtered list with the updated site-list
                _filteredList = new ObservableCollection<SiteViewModel>(_siteList);
                RaisePropertyChanged(() => FilteredList);

                IsLoading = false;
            }
            catch (Exception e)
            {
                IsLoading = false;
                ErrorHandler.HandleError("SitesViewModel failed to refresh sites!", e, this.GetType().Name, "RefreshSites");
            }
        }

        private async void SelectSite(SiteViewModel selectedSite)
        {
            if (selectedSite == null)
                return;

            try
            {
                IsLoading = true;

                var currentSite = await _dataService.GetSelectedSite();
                if (currentSite != null)
                {
                    // The stored site id is a string and is parsed to long here; a non-numeric id
                    // throws, and the catch below handles it. A site missing from the list is skipped.
                    var previousSite = _siteList.FirstOrDefault(s => s.SiteId == long.Parse(currentSite.Id));
                    if (previousSite != null) previousSite.Selected = false;
                }

                if (selectedSite != null)
                {
                    // Saves the site, tells listeners the new name, then closes; unlike the
                    // organisation screen, there is no onward navigation.
                    await _dataService.UpdateSelectedSite(selectedSite);
                    Messenger.Publish(new SelectionsChangeMessage(this, selectedSite?.Name));
                    Close(this);
                }
            }

            catch (Exception e)
            {
                // Errors are reported with the class and method names, and the finally clears
                // IsLoading either way.
                ErrorHandler.HandleError("SitesViewModel failed to select site!", e, this.GetType().Name, "SelectSite");
            }

            finally
            {
                IsLoading = false;
            }
        }

        public override async Task RefreshData()
        {
            // IsRefreshing blocks overlapping refreshes, and the cache is cleared before
            // RefreshSites fetches again.
            if (!IsRefreshing)
            {
                IsRefreshing = true;
                await _dataService.ClearCache();
                await Task.Run(async () => await RefreshSites().ConfigureAwait(false));
                IsRefreshing = false;
            }
        }
    }
}
