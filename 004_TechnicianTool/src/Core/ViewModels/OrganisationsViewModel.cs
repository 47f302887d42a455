/*
 * Lists organisations, filters them by a search string and stores the one the user picks. Each
 * time the view appears, RefreshOrgs fetches the list on a background task and resets FilteredList
 * to it. SearchString narrows FilteredList without changing OrgList. Picking an org by command or
 * through SelectedItem clears the old org's tick, saves the new one and publishes a
 * SelectionsChangeMessage. The screen then closes, first opening SelectionsViewModel unless
 * Prepare recorded that the user came from there.
 */
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using MvvmCross.Core.Navigation;
using TechnicianTool.Core.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;
using System;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Messages;
using TechnicianTool.Common;
using MvvmCross.Platform;

namespace TechnicianTool.Core.ViewModels
{
    public class OrganisationsViewModel : MessengerBaseViewModel, IMvxViewModel<NavigationFrom>
    {
        private readonly IDataService _dataService;

        private MvxCommand<OrganisationViewModel> _selectAndBackCommand;
        private ObservableCollection<OrganisationViewModel> _orgList;
        private ObservableCollection<OrganisationViewModel> _filteredList;
        private OrganisationViewModel _selectedItem;

        private int _orgCount;
        private string _searchString;
        /// <summary>
        /// Set by Prepare from the navigation parameter and read by SelectOrg to decide whether to
        /// open the selections screen.
        /// </summary>
        private NavigationFrom _navigationFrom;

        public OrganisationsViewModel(IMvxMessenger messenger,
            IDataService dataService)
            : base(messenger)
        {
            _dataService = dataService;
        }

        public override void ViewAppearing()
        {
            // The refresh is not awaited, so the view appears at once and the list arrives later
            // while IsLoading is true.
            Task.Run(async() => await RefreshOrgs().ConfigureAwait(false));
            base.ViewAppearing();
        }

        public ICommand SelectAndBackCommand
        {
            get
            {
                _selectAndBackCommand = _selectAndBackCommand ?? new MvxCommand<OrganisationViewModel>(SelectOrg);
                return _selectAndBackCommand;
            }
        }

        public ObservableCollection<OrganisationViewModel> OrgList
        {
            get
            {
                return _orgList;
            }

            set
            {
                _orgList = value;
                // The count tracks the list assigned here; a null list throws, and RefreshOrgs
                // catches that.
                OrgCount = _orgList.Count;
                RaisePropertyChanged(() => OrgList);
            }
        }

        public ObservableCollection<OrganisationViewModel> FilteredList
        {
            get
            {
                return _filteredList;
            }
        }

        public OrganisationViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // A null assignment is ignored, so clearing the selection never triggers
                // SelectOrg.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    SelectOrg(_selectedItem);
                }
            }
        }

        public int OrgCount
        {
            get
            {
                return _orgCount;
            }
            set
            {
                _orgCount = value;
                RaisePropertyChanged(() => OrgCount);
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

                // Before the first fetch the text is kept, but nothing is filtered or raised.
                if (_orgList == null) return;

                // An empty search hands back OrgList itself. Otherwise a new collection holds the
                // orgs whose names contain the text, ignoring case, so "nor" keeps "North Depot".
                // Every org must have a non-null Name.
                _filteredList = string.IsNullOrEmpty(value) ? _orgList : new ObservableCollection<OrganisationViewModel>(_orgList.Where(
                    (o) =>
                    {
                        return o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant());
                    }));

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

        public async void Prepare(NavigationFrom navigationFrom)
        {
            _navigationFrom = navigationFrom;
        }


        public async Task RefreshOrgs()
        {
            IsLoading = true;

            try
            {
                OrgList = await _dataService.FetchOrganisations();

                //* Refresh the filtered list with the updated org-list
                _filteredList = _orgList;
                // FilteredList has no setter, so its change is raised by hand.
                RaisePropertyChanged(() => FilteredList);

                IsLoading = false;
            }
            catch (Exception e)
            {
                IsLoading = false;
                ErrorHandler.HandleError("OrganisationViewModel failed to refresh organisations!", e, this.GetType().Name, "RefreshOrgs");
            }
        }

        private async void SelectOrg(OrganisationViewModel selectedOrg)
        {
            if (selectedOrg == null)
                return;

            try
            {
                IsLoading = true;

                var currentOrg = await _dataService.GetSelectedOrganisation();
                if (currentOrg != null)
                {
                    // The stored org is matched by id against the current list; if it is not in
                    // the list, nothing is cleared.
                    var previousOrg = _orgList.FirstOrDefault(o => o.OrgId == currentOrg.Id);
                    if (previousOrg != null)
                        previousOrg.Selected = false;
                }

                if (selectedOrg != null)
                {
                    await _dataService.UpdateSelectedOrganisation(selectedOrg);
                    // Tells listeners the selection changed and carries the new org's name.
                    Messenger.Publish(new SelectionsChangeMessage(this, selectedOrg?.Name));

                    // When the user came from the selections screen, this one just closes; from
                    // anywhere else, SelectionsViewModel is opened first.
                    if (_navigationFrom != NavigationFrom.Selections)
                        await NavigationService.Navigate<SelectionsViewModel>();

                    Close(this);
                }
            }

            catch (Exception e)
            {
                // Any failure, including a lookup against a list not yet fetched, goes to the
                // error handler, and the finally still clears IsLoading.
                ErrorHandler.HandleError(e);
            }

            finally
            {
                IsLoading = false;
            }
        }

        public override async Task RefreshData()
        {
            // IsRefreshing guards against overlapping refreshes, and the cache is cleared before
            // the fetch runs.
            if (!IsRefreshing)
            {
                IsRefreshing = true;
                await _dataService.ClearCache();
                await Task.Run(async () => await RefreshOrgs().ConfigureAwait(false));
                IsRefreshing = false;
            }
        }
    }
}
