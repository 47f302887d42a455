/*
 * Shows the events recorded for one trip: either the active events or the full list, chosen by the
 * TripViewModel passed to Prepare. Prepare stores the trip, uses its IsActiveEvents flag to pick
 * which data-service fetch to call, and fills EventsList. DoRefresh, reached through
 * RefreshCommand, moves the trip's end time to the current UTC moment and fetches active events
 * again. IsLoading is raised for each fetch and lowered afterwards, and the page title also
 * follows the trip's active flag.
 */
using MvvmCross.Core.ViewModels;
using AutoMapper;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;

using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using Microsoft.AppCenter.Analytics;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Common;
using TechnicianTool.Core.Services.Contracts;
using MvvmCross.Plugins.Messenger;
using Plugin.Connectivity.Abstractions;
using IMvxBundle = MvvmCross.Core.ViewModels.IMvxBundle;
using MvvmCross.Platform.IoC;


namespace TechnicianTool.Core.ViewModels.Events
{
    public class EventsViewModel : MessengerBaseViewModel, IMvxViewModel<TripViewModel>
    {

        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IUserInteraction _userInteraction;

        /// <summary>
        /// Starts as an empty trip so that EventsPageTitle and DoRefresh can read it before Prepare
        /// replaces it with the navigation parameter.
        /// </summary>
        private TripViewModel tripVM = new TripViewModel();


        IAssetDetailsViewModel _assetDetailsViewModel;
        public IAssetDetailsViewModel AssetDetailsViewModel
        {
            get => _assetDetailsViewModel;
            set { _assetDetailsViewModel = value; RaisePropertyChanged(() => AssetDetailsViewModel); }
        }

        /// <summary>
        /// Joins the asset's truncated description and its registration, so a description "Van"
        /// with registration "R1" shows as "Van (R1)".
        /// </summary>
        public string DescriptionRegistration =>this.AssetDetailsViewModel.TruncatedDescription +" ("+ this.AssetDetailsViewModel.Registration + ")";

        #region Properties

        public string EventsPageTitle => (tripVM.IsActiveEvents) ? LanguageResolver.ActiveEventsPageTitle : LanguageResolver.EventsPageTitle;
        public EventsViewModel(IMvxLogProvider logProvider,
                                        IMvxNavigationService navigationService,

                                        IMvxMessenger messenger,
                                        IAssetDetailsViewModel assetDetailsViewModel, IDataService dataService, IUserInteraction userInteraction

                                       ) : base(logProvider, navigationService)
        {
            AssetDetailsViewModel = assetDetailsViewModel;
            _dataService = dataService;
            this.navigationService = navigationService;
            _userInteraction = userInteraction;
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }

        #endregion
        public override async Task DoBack()
        {
            await navigationService.Close(this);
        }
        #region INotifyPropertyChanged

        private bool _hasFetchedTripInfo;
        public bool HasFetchedTripInfo
        {
            get { return _hasFetchedTripInfo; }
            set { _hasFetchedTripInfo = value; RaisePropertyChanged(() => HasFetchedTripInfo); }
        }
        private bool _showRefreshButton;
        /// <summary>
        /// Copied from the trip in Prepare; true means Prepare fetched the active events rather
        /// than the full list.
        /// </summary>
        public bool IsActiveEvent
        {
            get { return _showRefreshButton; }
            set { _showRefreshButton = value; RaisePropertyChanged(() => IsActiveEvent); }
        }


        private ObservableCollection<EventViewModel> _eventsList;
        public ObservableCollection<EventViewModel> EventsList
        {
            get => _eventsList;
            set
            {
                _eventsList = value;
                RaisePropertyChanged(() => EventsList);
            }
        }

        #endregion
        #region Commands

        MvxAsyncCommand _backCommand;
        public ICommand BackCommand
        {
            get
            {
                return _backCommand ??
                    (_backCommand = new MvxAsyncCommand(DoBack));
            }
        }

        #endregion
  
        #region Commands

        private MvxAsyncCommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ??
                    (_refreshCommand = new MvxAsyncCommand(DoRefresh));
            }
        }

        /// <summary>
        /// Only the end of the window moves, while the start and trip date stay as Prepare set
        /// them, so each refresh widens the range up to now. The finally block lowers IsLoading
        /// even when the fetch throws, and the exception still reaches the command.
        /// </summary>
        public async Task DoRefresh()
        {
            IsLoading = true;
            // Gives 24-hour time with no zone suffix or fractional seconds; the value comes from
            // UtcNow, so it is UTC even though the string does not say so.
            const string LongDateFormat = "yyyy-MM-ddTHH:mm:ss";
            try
            {
                tripVM.EndDateTimeUTC = DateTime.UtcNow.ToString(LongDateFormat);
                EventsList = await _dataService.FetchActiveEventsListForTrip(tripVM.StartDateTimeUTC,tripVM.EndDateTimeUTC,tripVM.DateOfTrip);
            }
            finally
            {
                IsLoading = false;
            }
        }


        /// <summary>
        /// The trip is stored before the fetch, so later title reads and refreshes use it. A failed
        /// fetch is sent to App Center Analytics as an event carrying the error message, and
        /// EventsList stays as it was. IsLoading is lowered after either outcome.
        /// </summary>
        public async void Prepare(TripViewModel parameter)
        {
            IsLoading = true;

            tripVM = parameter;
            IsActiveEvent = parameter.IsActiveEvents;
            try
            {

            if (IsActiveEvent)
            {
                EventsList = await _dataService.FetchActiveEventsListForTrip(
                                    tripVM.StartDateTimeUTC,
                                    tripVM.EndDateTimeUTC,
                                    tripVM.DateOfTrip);
            }
            else {
                EventsList = await _dataService.FetchEventsListForTrip(
                                    tripVM.StartDateTimeUTC,
                                    tripVM.EndDateTimeUTC,
                                    tripVM.DateOfTrip);
            }

            }
            catch (Exception e)
            {
                var m = "Failed to load Events , err=" + e.Message;
                Analytics.TrackEvent(m);
            }

            IsLoading = false;

        }
        #endregion
    }
}
