/*
 * Shows an asset's GPS position on a map and keeps it current over Bluetooth LE. Navigation calls
 * Prepare with a starting position, which also subscribes OnConnectionStateChanged to connection
 * messages. Each Connected message starts LoadData in the background, which repeatedly calls
 * GetRefreshedGPSData to read the GPS parameter from the device, convert it and turn LatitudeValue
 * and LongitudeValue into Location. Polling stops once the diagnostics cancellation source on the
 * shared Bluetooth service is cancelled. The view model is also its own single map pin, and map
 * clicks or user-location updates overwrite Location directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Logging;
using MvvmCross.Core.Navigation;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common.Enums;
using TechnicianTool.Common.Enums.Bluetooth;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Helpers.Bluetooth;
using TechnicianTool.Core.Interfaces;
using TechnicianTool.Core.Map;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.ViewModels.Diagnostics
{
    public class DiagnosticsMapsViewModel : MessengerBaseViewModel, IMvxViewModel<DiagnosticsMapViewModel>, IMapPinInfo
    {
        #region Fields
        /// <summary>
        /// Static, so at most one LoadData body runs at a time across every instance of this view
        /// model.
        /// </summary>
        private static SemaphoreSlim _loadDataLock = new SemaphoreSlim(1);
        private PermissionResponse _locationStatus;
        private ParameterDataConverter _parameterDataConverter;
        private Coordinate _location;
        private string _locationString;
        private bool _shouldGetUserLocation;
        private ISharedBluetoothLEService _sharedBluetoothLeService;
        private bool _isLoading;
        /// <summary>
        /// A 0 or 1 flag, changed only through Interlocked, that marks a connection-triggered load
        /// as running.
        /// </summary>
        private int _connectLoadRunning;
        private bool _canAccessMap;
        private double _latitudeValue;
        private double _longitudeValue;
        private IMvxAsyncCommand _backCommand;
        private IMvxAsyncCommand _refreshCommand;
        private IMvxCommand<Coordinate> _onMapClickCommand;
        private IMvxCommand<Coordinate> _onMyLocationUpdatedCommand;
        #endregion

        public DiagnosticsMapsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
                                        IMvxMessenger messenger, ISharedBluetoothLEService sharedBluetoothLeService)
                                        : base(logProvider, navigationService)
        {
            SharedBluetoothLeService = sharedBluetoothLeService;
            _parameterDataConverter = new ParameterDataConverter();
        }

        /// <summary>
        /// SessionExpiryHandler is called only while HasExpired is false.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (HasExpired == false)
            {
                SessionExpiryHandler();
            }
        }

        /// <summary>
        /// Latitude and Longitude are derived from Location, so a non-zero pair is rewrapped in a
        /// new Coordinate, which raises Location and Pins again. If either is 0 (for example
        /// latitude 0 with longitude 10), the screen asks for the user's location instead.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            if(Longitude != 0 && Latitude != 0)
            {
                Location = new Coordinate(Latitude, Longitude);
            }
            else
            {
                ShouldGetUserLocation = true;
            }
        }

        public Coordinate Location
        {
            get { return _location; }
            // Any assignment, null included, turns off the user-location request, so a known
            // position takes precedence over the device's own location.
            set
            {
                SetProperty(ref _location, value);
                RaisePropertyChanged(() => Pins);
                ShouldGetUserLocation = false;
            }
        }

        public string LocationString
        {
            get { return _locationString; }
            set
            {
                _locationString = value;
                RaisePropertyChanged(() => LocationString);
            }
        }

        public bool ShouldGetUserLocation
        {
            // True only when requested and permission is Granted; a request made before permission
            // arrives takes effect once LocationStatus changes.
            get { return _shouldGetUserLocation && LocationStatus == PermissionResponse.Granted; }
            set
            {
                SetProperty(ref _shouldGetUserLocation, value);
                RaisePropertyChanged(() => Pins);
            }
        }

        public PermissionResponse LocationStatus
        {
            get { return _locationStatus; }
            // ShouldGetUserLocation and PermissionGranted are both derived from this value, so
            // both are raised here.
            set
            {
                SetProperty(ref _locationStatus, value);
                RaisePropertyChanged(() => ShouldGetUserLocation);
                RaisePropertyChanged(() => PermissionGranted);
            }
        }

        public bool PermissionGranted => LocationStatus == PermissionResponse.Granted;

        /// <summary>
        /// Builds a new collection on every read holding only this instance; raising Pins makes the
        /// map read it again and pick up the current Location.
        /// </summary>
        public MvxObservableCollection<IMapPinInfo> Pins
        {
            get
            {
                var pins = new MvxObservableCollection<IMapPinInfo>();

                pins.Add(this);

                return pins;
            }
        }

        /// <summary>
        /// Returns 0 when Location is null, which ViewAppearing treats as having no position.
        /// </summary>
        public double Latitude => Location?.Latitude ?? 0;

        public double Longitude => Location?.Longitude ?? 0;
        
        public ISharedBluetoothLEService SharedBluetoothLeService
        {
            get 
            { 
                return _sharedBluetoothLeService; 
            }
            set 
            {
                _sharedBluetoothLeService = value; 
            }
        }

        /// <summary>
        /// Has its own field, separate from the IsLoading that the load methods check.
        /// </summary>
        public bool IsLoadingGPS
        {
            get 
            { 
                return _isLoading; 
            }
            set
            {
                _isLoading = value; 
                RaisePropertyChanged(() => IsLoadingGPS);
            }
        }

        public bool CanAccessMap
        {
            get 
            { 
                return _canAccessMap; 
            }
            set 
            {
                _canAccessMap = value; 
                RaisePropertyChanged(() => CanAccessMap);
            }
        }        

        /// <summary>
        /// Calls DeviceParameterHelper.GetGPSParameter on each read; GetRefreshedGPSData requests
        /// only this one parameter.
        /// </summary>
        public DeviceParameter DeviceParametersToFetch
        {
            get
            {
                return DeviceParameterHelper.GetGPSParameter();
            }
        }

        /// <summary>
        /// Set by Prepare and read after every fetch to build Location.
        /// </summary>
        public double LatitudeValue
        {
            get
            {
                return _latitudeValue;
            }
            set
            {
                _latitudeValue = value;
                RaisePropertyChanged(() =>LatitudeValue);
            }
        }

        public double LongitudeValue
        {
            get
            {
                return _longitudeValue;
            }
            set
            {
                _longitudeValue = value;
                RaisePropertyChanged(() =>LongitudeValue);
            }
        }

        public ICommand BackCommand
        {
            get
            {
                _backCommand = _backCommand ?? new MvxAsyncCommand(DoBack);
                return _backCommand;
            }
        }

        public IMvxAsyncCommand RefreshLatLngCommand
        {
            get
            {
                _refreshCommand = _refreshCommand ?? new MvxAsyncCommand(GetRefreshedGPSData);
                return _refreshCommand;
            }
        }

        public string Title
        {
            get
            {
                return LanguageResolver.AssetLocation;
            }
        }

        public string Description
        {
            get
            {
                return LanguageResolver.SelectionAsset;
            }
        }
        
        public double Radius 
        { 
            get
            {
                return 0;
            }            
        }

        /// <summary>
        /// Created on first read and exposed through its IMvxCommand&lt;Coordinate&gt; interface.
        /// </summary>
        public IMvxCommand<Coordinate> OnMapClickCommand
        {
            get
            {
                return _onMapClickCommand ?? (_onMapClickCommand = new MvxAsyncCommand<Coordinate>(OnMapClickAsync));
            }
        }

        public IMvxCommand<Coordinate> OnMyLocationUpdatedCommand
        {
            get
            {
                return _onMyLocationUpdatedCommand ?? (_onMyLocationUpdatedCommand = new MvxAsyncCommand<Coordinate>(OnMyLocationUpdatedAsync));
            }
        }

        /// <summary>
        /// Example: latitude 51.5 and longitude -0.12 give "[ 51.5 , -0.12 ]", formatted in the
        /// current culture. Task.FromResult only makes the method awaitable.
        /// </summary>
        private async Task OnMapClickAsync(Coordinate coordinate)
        {
          Location = coordinate;
          LocationString = "[ " + Location.Latitude.ToString() + " , " + Location.Longitude.ToString() + " ]";
          await Task.FromResult(true);
        }

        public async Task GetRefreshedGPSData()
        {
            // A fresh source on every call means CancelDiagnosticsToken on the shared service
            // cancels the current fetch; the previous source is replaced without being cancelled.
            SharedBluetoothLeService.DiagnosticsCancelTokenSource = new CancellationTokenSource();
            var listOfParameters = new List<DeviceParameter> { DeviceParametersToFetch };
            var parameterValues = new Dictionary<DeviceParameter, string>();
            try
            {
                _parameterDataConverter = new ParameterDataConverter(this);
                parameterValues = await Bluetooth.BluetoothLE.ServiceConnection.GetParameters(listOfParameters, SharedBluetoothLeService.DiagnosticsCancelTokenSource.Token);
                if (!IsLoading)
                {
                    IsLoading = true;
                }

                // On cancellation, conversion is skipped and IsLoading stays true, but Location is
                // still set below from the current values.
                if (!SharedBluetoothLeService.DiagnosticsCancelTokenSource.Token.IsCancellationRequested)
                {
                    _parameterDataConverter.ConvertGPSData(parameterValues);
                    IsLoading = false;
                }
            }
            catch (Exception ex)
            {
                // The type must match exactly: these two are rethrown so that LoadData can clear
                // IsLoading, while any other exception is logged and execution continues.
                if (ex.GetType() == typeof(TaskCanceledException) || ex.GetType() == typeof(OperationCanceledException))
                    throw ex;
                ErrorHandler.HandleError("GetNonFMDiagnostics error", ex, GetType().Name, "GetRefreshedGPSData");
            }

            // Whatever LatitudeValue and LongitudeValue hold at this point becomes Location; after
            // an error those are the previous values.
            var coordinate = new Coordinate()
            {
                Latitude = LatitudeValue,
                Longitude = LongitudeValue
            };
            Location = coordinate;
        }

        public void OnConnectionStateChanged(ConnectionStateMessage message)
        {
            // Only a non-null Connected message counts, and CompareExchange lets just one caller
            // switch the flag from 0 to 1, so Connected messages that arrive during a load are
            // ignored.
            if (message != null && message.State == ConnectionState.Connected && Interlocked.CompareExchange(ref _connectLoadRunning, 1, 0) == 0)
            {
                // Cleared first so that LoadData's IsLoading check lets the load proceed.
                IsLoading = false;
                // Not awaited. The finally block resets the flag even if LoadData throws, so the
                // next Connected message can start a new load.
                System.Threading.Tasks.Task.Run(async () =>
                {
                    try
                    {
                        await LoadData();
                    }
                    finally
                    {
                        Interlocked.Exchange(ref _connectLoadRunning, 0);
                    }
                });
            }
        }

        public async Task LoadData(bool getPermissions = false, bool displayLoader = true)
        {
            // Fetches once, then calls itself with the loader hidden, repeating until the token is
            // cancelled or IsLoading is already true on entry.
            await _loadDataLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (!IsLoading)
                {
                    if (displayLoader)
                    {
                        IsLoading = true;
                    }
                    await GetRefreshedGPSData();       
                     // Must be released before the recursive call: the semaphore allows a single
                     // holder, so the nested WaitAsync would otherwise never complete.
                     _loadDataLock.Release();

                    // GetRefreshedGPSData replaced the source, so this checks the token of the
                    // fetch that just finished.
                    if (!SharedBluetoothLeService.DiagnosticsCancelTokenSource.Token.IsCancellationRequested)
                    {
                        await LoadData(false, false);
                    }
                }
                else
                {
                    // A load is already marked as running, so the lock is released straight away.
                    _loadDataLock.Release();
                }
            }
            catch (Exception ex)
            {
                // Every exception is swallowed; only cancellation and timeout types also clear
                // IsLoading, letting a later LoadData run.
                _loadDataLock.Release();

                if (ex.GetType() == typeof(TaskCanceledException) || ex.GetType() == typeof(OperationCanceledException) || ex.GetType() == typeof(TimeoutException))
                    IsLoading = false;
            }
        }

        public override async Task DoBack()
        {
            await NavigationService.Close(this);
        }

        private async Task OnMyLocationUpdatedAsync(Coordinate location)
        {
            Location = location;
            await Task.FromResult(true);
        }

        /// <summary>
        /// Called by navigation with the starting position; a null parameter throws. Setting
        /// Location turns off the user-location request, and subscribing through the shared service
        /// replaces any connection handler another screen registered there.
        /// </summary>
        public void Prepare(DiagnosticsMapViewModel parameter)
        {
            LatitudeValue = parameter.Latitude;
            LongitudeValue = parameter.Longitude;
            CanAccessMap = parameter.CanAccessMap;
            Location = new Coordinate() { Latitude = parameter.Latitude, Longitude = parameter.Longitude };
            SharedBluetoothLeService.ConnectionStateMessageSubscribe(OnConnectionStateChanged);
        }
    }

    /// <summary>
    /// Navigation parameter that carries the starting position and map-access flag into Prepare.
    /// </summary>
    public class DiagnosticsMapViewModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool CanAccessMap { get; set; }
    }
}
