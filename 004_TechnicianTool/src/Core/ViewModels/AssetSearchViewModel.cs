/*
 * Drives the asset search screen: choosing an organisation, running a text search and navigating
 * on to the results. GetSelectedOrganisation fetches the organisation list on its first call and
 * picks the only entry or the one marked Selected. Later calls read the stored selection and map
 * it with AutoMapper. Search needs a selected organisation and a non-empty string. It fetches
 * assets and the selected organisation together under a 60 second limit, stamps the organisation
 * name on each asset, and goes to AssetMenuViewModel for one hit or AssetsViewModel for several.
 * IsSearching and IsNavigating together form IsBusy, which blocks SelectOrganisation.
 */
using AutoMapper;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Common;
using TechnicianTool.Core.ViewModels.MenuPage;

namespace TechnicianTool.Core.ViewModels
{
    public class AssetSearchViewModel : MessengerBaseViewModel
    {
        private readonly IMapper _mapper;
        private readonly IMvxNavigationService navigationService;

        private IUserInteraction _userInteraction;
        private IDataService _dataService;
        private bool _orgSelectionInitialized;

        /// <summary>
        /// Stores the injected services. The details view model passed in is the shared instance
        /// that Search fills through UpdateDetails when exactly one asset matches.
        /// </summary>
        public AssetSearchViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            IMvxMessenger messenger, IDataService dataService,
            IMapper mapper, IAssetDetailsViewModel assetDetailsViewModel, IUserInteraction userInteraction)
            : base(logProvider, navigationService)
        {
            _dataService = dataService;
            this.navigationService = navigationService;
            _mapper = mapper;
            _userInteraction = userInteraction;
            AssetDetailsViewModel = assetDetailsViewModel;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // SessionExpiryHandler from the base class is invoked only while HasExpired is false.
            if (!HasExpired)
                SessionExpiryHandler();
        }

        private IAssetDetailsViewModel _assetDetailsViewModel;
        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get
            {
                return _assetDetailsViewModel;
            }
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }

        private MvxAsyncCommand _searchCommand;
        /// <summary>
        /// The command is built on first access and reused afterwards. It runs Search
        /// asynchronously.
        /// </summary>
        public ICommand SearchCommand => _searchCommand = _searchCommand ?? new MvxAsyncCommand(Search);

        private MvxAsyncCommand _selectOrganisationCommand;
        public ICommand SelectOrganisationCommand => _selectOrganisationCommand = _selectOrganisationCommand ?? new MvxAsyncCommand(SelectOrganisation);
        private ObservableCollection<AssetViewModel> _assetList;
        public ObservableCollection<AssetViewModel> AssetList
        {
            get => _assetList;
            set
            {
                _assetList = value;
                RaisePropertyChanged(() => AssetList);
            }
        }

        private string _searchString;
        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                RaisePropertyChanged(() => SearchString);
            }
        }
        public string OrganisationTitle => LanguageResolver.SelectionOrg;

        private string _selectedOrganisationName;

        public string SelectedOrganisationName
        {
            get => _selectedOrganisationName;
            set => SetProperty(ref _selectedOrganisationName, value);
        }
        private OrganisationViewModel _selectedOrganisation;

        /// <summary>
        /// The setter keeps SelectedOrganisationName in step with the selection. A null selection
        /// shows LanguageResolver.NoneSelectedLabel instead of a name.
        /// </summary>
        public OrganisationViewModel SelectedOrganisation
        {
            get
            {
                return _selectedOrganisation;
            }
            set
            {
                _selectedOrganisation = value;
                SelectedOrganisationName = _selectedOrganisation != null ? _selectedOrganisation.Name : LanguageResolver.NoneSelectedLabel;
            }
        }


        private bool _isSearching;
        private bool _isNavigating;

        /// <summary>
        /// True when either flag is set. Both flag setters raise IsBusy's notification, since
        /// IsBusy has no backing field of its own.
        /// </summary>
        public bool IsBusy => IsSearching | IsNavigating; 

        public bool IsSearching
        {
            get => _isSearching;
            set
            {
                _isSearching = value;
                RaisePropertyChanged(() => IsSearching);
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public bool IsNavigating
        {
            get => _isNavigating;
            set
            {
                _isNavigating = value;
                RaisePropertyChanged(() => IsNavigating);
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string SearchDescription => LanguageResolver.AssetSearch;

        public async Task GetSelectedOrganisation(bool clearCache = false)
        {
            // Clearing the selection first briefly sets the name to NoneSelectedLabel. The next
            // line then overwrites it with the loading text until the fetch finishes.
            SelectedOrganisation = null;
            OrganisationViewModel organisation = null;

            SelectedOrganisationName = LanguageResolver.Loading;

            // The first call reads the full organisation list. Every later call skips the list and
            // reads only the stored selection.
            if (!_orgSelectionInitialized)
            {
                // A null result from the data service becomes an empty collection. An empty list
                // leaves organisation null, so SelectedOrganisation ends up null.
                var organisations = await _dataService.FetchOrganisations() ?? new ObservableCollection<OrganisationViewModel>();

                // If there is only one organisation, select it
                if (organisations.Count == 1)
                {
                    organisation = organisations.FirstOrDefault();
                    if (organisation != null)
                    {
                        // With a single organisation, the choice is also written back through the
                        // data service, so that later calls taking the else branch find it stored.
                        await _dataService.UpdateSelectedOrganisation(organisations.FirstOrDefault());
                    }
                }
                else if (organisations.Count > 1)
                {
                    // With several organisations and none marked Selected, nothing is chosen and
                    // the name shows NoneSelectedLabel. For example, three organisations with no
                    // flag set give a null selection.
                    if (organisations.Any(x => x.Selected))
                    {
                        organisation = organisations.FirstOrDefault(x => x.Selected);
                    }
                }
                SelectedOrganisation = organisation;
                // Set only after a first pass completes. Until then SelectOrganisation refuses to
                // navigate.
                _orgSelectionInitialized = true;
            }
            else
            {
                var organisation1 = await _dataService.GetSelectedOrganisation();
                SelectedOrganisation = organisation1 != null ? _mapper.Map<OrganisationViewModel>(organisation1) : null;
            }
        }
        public async Task SelectOrganisation()
        {
            // Returns without navigating while a search or navigation is in progress, or before
            // the first organisation load has finished.
            if (IsBusy || !_orgSelectionInitialized)
            {
                return;
            }

            await navigationService.Navigate<OrganisationsViewModel>();
        }

        public async Task Search()
        {
            // Without a selected organisation, the user gets a toast and no fetch is started.
            if (SelectedOrganisation == null)
            {
                _userInteraction.ToastAlert(LanguageResolver.OrgNotSelected, ToastGravity.Top, 2000);
                return;
            }

            // An empty or null search string ends the search silently, with no message.
            if (string.IsNullOrEmpty(_searchString))
            {
                return;
            }

            IsSearching = true;

            var getAssetsTask = _dataService.FetchAssetList(_searchString);
            var getSelectedOrgTask = _dataService.GetSelectedOrganisation();

            // The timer races the combined fetch. If 60000 ms pass first, the user sees a timeout
            // toast and the results are ignored, although the fetch tasks are not cancelled.
            var timeoutTask = Task.Delay(60000);
            var resultTask = Task.WhenAll(getAssetsTask, getSelectedOrgTask);

            if (await Task.WhenAny(resultTask, timeoutTask) == timeoutTask)
            {
                _userInteraction.ToastErrorAlert(LanguageResolver.AssetSearchTimeout, ToastGravity.Top, 2000);
                IsSearching = false;                
                return;
            }

            try
            {
                // Awaiting again rethrows any fetch exception. IsSearching is cleared before it
                // propagates, so the busy state does not stick.
                await Task.WhenAll(getAssetsTask, getSelectedOrgTask);
            }
            catch
            {
                IsSearching = false;
                throw;
            }

            // Assigning the field bypasses the AssetList setter. The explicit notification below
            // is raised only after every asset has its organisation name.
            _assetList = getAssetsTask.Result;

            var selectedOrganisation = getSelectedOrgTask.Result;

            if (selectedOrganisation != null && _assetList != null)
            {
                foreach (var asset in _assetList)
                {
                    asset.Organisation = selectedOrganisation.Name ?? string.Empty;
                }
            }
            await RaisePropertyChanged(() => AssetList);

            if (_assetList != null && _assetList.Count > 0)
            {
                // With exactly one match, the asset is marked selected and copied into the shared
                // details view model. Navigation then takes the first item of the list.
                if (_assetList.Count == 1)
                {
                    var vehicle = _assetList.FirstOrDefault();
                    vehicle.Selected = true;
                    AssetDetailsViewModel.UpdateDetails(vehicle);

                    var selectedVehicle = new ObservableCollection<AssetViewModel>();
                    selectedVehicle.Add(vehicle);
                    IsSearching = false;
                    await NavigateTo<AssetMenuViewModel>(_assetList);
                }
                else
                {
                    IsSearching = false;
                    await NavigateTo<AssetsViewModel>(_assetList);
                }
            }
            else
            {
                // With no results or a null list, the search only clears its busy flag.
                IsSearching = false;
            }
        }

        /// <summary>
        /// Chooses the target by the type argument and passes the matching parameter object.
        /// AssetMenuViewModel receives assets[0], so the list must hold at least one item. For any
        /// other type argument, IsNavigating is still set and cleared without navigating.
        /// </summary>
        private async Task NavigateTo<TViewModel>(ObservableCollection<AssetViewModel> assets) where TViewModel : IMvxViewModel
        {
            IsNavigating = true;

            if (typeof(TViewModel) == typeof(MyWorkOrderViewModel))
            {
                await navigationService.Navigate<MyWorkOrderViewModel>();
            }
            else if (typeof(TViewModel) == typeof(AssetsViewModel))
            {
                await navigationService.Navigate<AssetsViewModel, AssetsList>(new AssetsList { AssetList = assets });
            }
            else if (typeof(TViewModel) == typeof(AssetMenuViewModel))
            {
                await navigationService.Navigate<AssetMenuViewModel, SelectedAsset>(new SelectedAsset { selectedAsset = assets[0] });
            }

            IsNavigating = false;
        }
    }

    /// <summary>
    /// A holder for one AssetViewModel in a public field, passed as the navigation parameter for
    /// AssetMenuViewModel.
    /// </summary>
    public class SelectedAsset
    {
        public AssetViewModel selectedAsset;
    }

    /// <summary>
    /// A holder for a single TripViewModel in a public field.
    /// </summary>
    public class SelectedTrip
    {
        public TripViewModel selectedTrip;
    }
}
