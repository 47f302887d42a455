/*
 * Shows trip history for the asset held in a shared IAssetDetailsViewModel, whose environment,
 * asset id and organisation id select the trip fetched from IDataService. FetchLastTripForAsset
 * stores the result in LastTrip and sets HasFetchedLastTrip. The constructor seeds LastTrip with
 * an empty TripModel so that bindings have an object before any fetch. Trips starts as a fixed
 * list of four placeholder names. Back closes this page through the injected navigation service,
 * and the session expiry handler is started on appearance unless HasExpired is already true.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using TechnicianTool.Core.ViewModels.Interfaces;
using TechnicianTool.Core.Messages;

using TechnicianTool.Mobile.Api.Shared.Models.Fleet;

namespace TechnicianTool.Core
{
    public class TripHistoryViewModel : MessengerBaseViewModel, IViewModelWithAssetDetails
    {

        private IDataService _dataService;
        private readonly IMvxNavigationService navigationService;
        private IMvxAsyncCommand _backCommand;

        #region Fields

        #region Private

        private string _currentTrip = "select a trip";
        private IAssetDetailsViewModel _assetDetailsViewModel;
        private string _detailedTripHistory;
        private bool _hasFetchedTrips;
        private bool _hasFetchedLastTrip;
        private SettingViewModel _currentMeasurementType;
        private SettingViewModel _currentConsumptionType;
        
        #endregion

        #region Public
        public string CurrentTrip;
        
        #endregion

        #endregion Fields

        #region Constructor
        public TripHistoryViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IMvxMessenger messenger,
            IDataService dataService, IAssetDetailsViewModel assetDetailsViewModel) : base(logProvider, navigationService)
        {
            _dataService = dataService;
            AssetDetailsViewModel = assetDetailsViewModel;
            this.navigationService = navigationService;
            // Gives bindings a non-null trip before FetchLastTripForAsset runs; a fetch that
            // returns null still replaces it with null.
            LastTrip = new TripModel();
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (!HasExpired)
            {
                SessionExpiryHandler();
            }
        }
        #endregion Constructor
        #region Properties
        #region Commands
        public ICommand BackCommand
        {
            get
            {
                // Each read builds a new command; nothing is cached here.
                _backCommand = new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }
        public override async Task DoBack()
        {
            // Closes through the navigation service stored by the constructor.
            await navigationService.Close(this);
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


        public IAssetDetailsViewModelHelper AssetDetailsViewModelHelper { get; set; }

        public string InstructionsText => LanguageResolver.TripHistoryInstructionsText;
        public string BackButtonLabel => LanguageResolver.Back.ToUpperInvariant();
        #endregion Commands
        public string DetailedTripHistory
        {
            get => _detailedTripHistory;
            set
            {
                _detailedTripHistory = value;
                RaisePropertyChanged(() => DetailedTripHistory);
            }
        }
        /// <summary>
        /// This property raises no change notification, so a bound view sees a new value only when
        /// it reads the property again.
        /// </summary>
        public bool HasFetchedTrips { get => _hasFetchedTrips; set => _hasFetchedTrips = value; }
        public bool HasFetchedLastTrip
        {
            get => _hasFetchedLastTrip;
            set
            {
                _hasFetchedLastTrip = value;
                RaisePropertyChanged(() => HasFetchedLastTrip);
            }
        }

        public SettingViewModel CurrentMeasurementType
        {
            get => _currentMeasurementType;
            set
            {
                _currentMeasurementType = value;
                RaisePropertyChanged(() => CurrentMeasurementType);
            }
        }

        public SettingViewModel CurrentConsumptionType
        {
            get => _currentConsumptionType;
            set
            {
                _currentConsumptionType = value;
                RaisePropertyChanged(() => CurrentConsumptionType);
            }
        }

        /// <summary>
        /// Starts with four fixed names; the getter below swaps in an empty list only if the field
        /// becomes null.
        /// </summary>
        private List<string> _trips = new List<string>()
        {"trip01","trip02", "trip03", "trip04"};

        public List<string> Trips
        {
            get
            {
                if (_trips == null)
                {
                    _trips = new List<string>();
                }
                return _trips;
            }
        }

        public List<TripModel> TripList { get; set; }
        
        private TripModel _lastTrip;
        public TripModel LastTrip
        {
            get => _lastTrip;
            set
            {
                _lastTrip = value;
                RaisePropertyChanged(() => LastTrip);
            }
        }
        #endregion Properties

        /// <summary>
        /// Request last trip model for specified asset
        /// </summary>
        public async Task FetchLastTripForAsset()
        {
            try
            {
                // All three identifiers come from the shared asset details, so those must be
                // populated before this is called.
                var tripModel = await _dataService.GetLatestTripForAsset(
                    AssetDetailsViewModel.Environment,
                    AssetDetailsViewModel.LongAssetId,
                    AssetDetailsViewModel.OrganisationId);

                // LastTrip is assigned even when the service returns null. HasFetchedLastTrip is
                // only ever set to true here, so a later null result leaves an earlier true in
                // place.
                LastTrip = tripModel;
                if (LastTrip != null)
                {
                    HasFetchedLastTrip = true;
                }
            }
            finally
            {
                // There is no catch: a service exception propagates to the caller after IsLoading
                // is cleared. This method clears IsLoading but never sets it.
                IsLoading = false;
            }
        }
    }
}
