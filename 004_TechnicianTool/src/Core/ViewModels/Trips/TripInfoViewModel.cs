/*
 * Shows detailed information for one trip. Navigation hands a TripViewModel to Prepare, which
 * stores it and loads a text summary from the data service for the trip's UTC start and end into
 * TripInfo. The inherited IsLoading flag is raised around that call. Header text is built from the
 * shared asset details, and the back command closes this view through the stored navigation
 * service.
 */
using AutoMapper;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.Navigation;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Common.Enums;
using TechnicianTool.Core.Helpers;
using MvvmCross.Platform.Logging;

namespace TechnicianTool.Core.ViewModels.Trips
{
    public class TripInfoViewModel : MessengerBaseViewModel, IMvxViewModel<TripViewModel>
    {
        private readonly IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IAssetDetailsViewModel _assetDetailsViewModel;
        private string _tripInfo;
        /// <summary>
        /// Created up front so that FetchTripInfo always has a non-null trip to read if it runs
        /// before Prepare replaces this value.
        /// </summary>
        private TripViewModel tripVM = new TripViewModel();
        


        public TripInfoViewModel(IMvxLogProvider logProvider,
                                 IMvxNavigationService navigationService,
                                 IMvxMessenger messenger,
                                 IDataService dataService,
                                 IAssetDetailsViewModel assetDetailsViewModel)
                                    : base(logProvider, navigationService)
        {
            _dataService = dataService;
            AssetDetailsViewModel = assetDetailsViewModel;
            this.navigationService = navigationService;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            if (!HasExpired)
            {
                // The session handler runs only while HasExpired reads false.
                SessionExpiryHandler();
            }
        }

        /// <summary>
        /// Declared async void, so the caller cannot await the fetch: Prepare returns at the first
        /// await and TripInfo fills in later. FetchTripInfo catches its own errors, so none escape
        /// through this method.
        /// </summary>
        public async void Prepare(TripViewModel vm)
        {
            tripVM = vm;
            await FetchTripInfo();
            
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

        public string TripInfoPageTitle
        {
            get
            {
                return LanguageResolver.TripInfoPageTitle;
            }
        }

        public string InfoTimeSpan
        {
            get
            {
                // Reads the injected asset details on every get. For example, a truncated
                // description "Van" and registration "AB12" give "Van (AB12)".
                return AssetDetailsViewModel.TruncatedDescription + " (" + AssetDetailsViewModel.Registration + ")";
            }
        }

        public string TripInfo
        {
            get => _tripInfo;
            set
            {
                _tripInfo = value;
                RaisePropertyChanged(() => TripInfo);
            }
        }

        private IMvxAsyncCommand _backCommand;
        /// <summary>
        /// Created on first read and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand BackCommand => _backCommand ?? (_backCommand = new MvxAsyncCommand(DoBack));

        private bool _hasFetchedTripInfo = false;

        public bool HasFetchedTripInfo
        {
            get => _hasFetchedTripInfo;
            set
            {
                _hasFetchedTripInfo = value;
                RaisePropertyChanged(() => HasFetchedTripInfo);
            }
        }

        /// <summary>
        /// Queries by the trip's UTC start and end. A failing call is reported and IsLoading is
        /// cleared all the same. HasFetchedTripInfo is not set here.
        /// </summary>
        public async Task FetchTripInfo()
        {
            IsLoading = true;
            try
            {
                TripInfo = await _dataService.GetDetailedTripInfo(tripVM.StartDateTimeUTC, tripVM.EndDateTimeUTC);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError("Failed to load trip info", e, GetType().Name, nameof(FetchTripInfo));
            }
            finally
            {
                IsLoading = false;
            }
        }

        public override async Task DoBack()
        {
            await navigationService.Close(this);
        }

    }
}
