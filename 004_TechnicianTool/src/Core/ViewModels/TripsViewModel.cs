/*
 * Shows a list of trips for the asset held in the shared asset details view model. FetchTrips
 * loads a given number of trips once. An empty list or a failure closes the page through DoBack. A
 * non-empty list is stored in TripList and sets HasFetchedTrips, so later calls return at once.
 * Choosing a trip navigates to TripInfoViewModel with that trip as the parameter, and the back and
 * trip action methods each close this view model.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Mobile.Api.Common.Models.Fleet;
using TechnicianTool.Core.ViewModels.Trips;

namespace TechnicianTool.Core.ViewModels
{
    public class TripsViewModel : MessengerBaseViewModel
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IUserInteraction _userInteraction;

        private IAssetDetailsViewModel _assetDetailsViewModel;
        private TripViewModel _selectedTrip;
        private ObservableCollection<TripViewModel> _tripList;

        private bool _hasFetchedTrips;

        private IMvxAsyncCommand _backCommand;
        private MvxCommand<TripViewModel> _selectTripInfoCommand;

        public TripsViewModel(
            IMvxLogProvider logProvider
            , IMvxNavigationService navigationService
            , IMvxMessenger messenger
            , IUserSettings userSettings
            , IDataService dataService
            , IAssetDetailsViewModel assetDetailsViewModel
            , IUserInteraction userInteraction
            ) : base(logProvider, navigationService)
        {
            _dataService = dataService;
            AssetDetailsViewModel = assetDetailsViewModel;
            this.navigationService = navigationService;
            _userInteraction = userInteraction;
        }
        public override void ViewAppeared()
        {
            //Dont display popup if session has expired.
            base.ViewAppeared();
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get => _assetDetailsViewModel;
            set
            {
                _assetDetailsViewModel = value;
                RaisePropertyChanged(() => AssetDetailsViewModel);
            }
        }
        public TripViewModel SelectedTrip
        {
            get { return _selectedTrip; }
            set
            {
                // Null values are ignored, so a binding cannot clear the selection once a trip has
                // been set.
                if (value != null)
                {
                    _selectedTrip = value;
                    RaisePropertyChanged(() => SelectedTrip);
                }
            }
        }
        public string DescriptionRegistration
        {
            // Joins the short description and the registration; for example, description "Van" and
            // registration "AB1" give "Van (AB1)". AssetDetailsViewModel must be set.
            get => AssetDetailsViewModel.TruncatedDescription + " (" + AssetDetailsViewModel.Registration + ")";
        }
        public ObservableCollection<TripViewModel> TripList
        {
            get => _tripList;
            set
            {
                _tripList = value;
                RaisePropertyChanged(() => TripList);
            }
        }

        public string TripsPageTitle { get { return LanguageResolver.TripsPageTitle; } }

        public bool HasFetchedTrips
        {
            get
            {
                return _hasFetchedTrips;
            }
            set
            {
                _hasFetchedTrips = value;
                RaisePropertyChanged(() => HasFetchedTrips);
            }
        }


        public async Task FetchTrips(int quantity)
        {
            // Once a non-empty list has been stored, further calls do nothing; a null result
            // leaves the flag false, so a later call fetches again.
            if (HasFetchedTrips)
                return;
            IsLoading = true;
            try
            {
                // The requested quantity and this view model are passed straight to the data
                // service.
                var trips = await _dataService.FetchTripList(quantity, this);
                if (trips != null)
                {
                    if (trips.Count > 0)
                    {
                        HasFetchedTrips = true;
                        TripList = trips;
                    }
                    else
                    {
                        // Loading is cleared before the page closes, and the finally block clears
                        // it again.
                        IsLoading = false;
                        await DoBack();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is treated like an empty result: loading is cleared and the page
                // closes.
                IsLoading = false;
                await DoBack();
            }
            finally
            {
                IsLoading = false;
            }
        }

        public ICommand BackCommand => _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
        public ICommand SelectTripInfoCommand
        {
            get => _selectTripInfoCommand = _selectTripInfoCommand ?? new MvxCommand<TripViewModel>(SelectTripInfo);
        }

        /// <summary>
        /// This is async void because it is the target of a synchronous MvxCommand; the try block
        /// keeps navigation errors inside this method, where they go to the error handler.
        /// </summary>
        public async void SelectTripInfo(TripViewModel _selectedTrip)
        {
            try
            {
                await navigationService.Navigate<TripInfoViewModel, TripViewModel>(_selectedTrip);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("TripsViewModel failed to select trip!", ex, this.GetType().Name, nameof(SelectTripInfo));
            }
        }
        public override async Task DoBack()
        {
            await navigationService.Close(this);
        }

        /// <summary>
        /// Each of these trip action methods only closes this view model, the same as DoBack.
        /// </summary>
        public async Task DoTripEvent()
        {
            await navigationService.Close(this);
        }
        public async Task DoTripTacho()
        {
            await navigationService.Close(this);
        }
        public async Task DoTripInfo()
        {
            await navigationService.Close(this);
        }
        public async Task DoTripPlot()
        {
            await navigationService.Close(this);
        }

    }
}
