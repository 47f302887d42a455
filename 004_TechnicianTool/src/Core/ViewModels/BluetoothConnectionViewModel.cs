/*
 * State for a Bluetooth connection progress screen. The constructor resolves its services from the
 * Mvx container rather than taking them as parameters, sets the connecting title, and reads the
 * device name and IMEI once from the services. The view drives the connection through the exposed
 * services and a 30-second timer whose Elapsed handler it supplies itself, and StopTimer must be
 * given that same handler to detach it. It can navigate to diagnostics or close itself. Unlike
 * BaseViewModel, its IsLoading sets no busy message.
 */
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System;
using System.Timers;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.ViewModels
{
    using Timer = System.Timers.Timer;

    public class BluetoothConnectionViewModel : MvxViewModel
    {
        private IMvxNavigationService _navigationService;
        private ISharedBluetoothLeService _sharedBluetoothLeService;
        private IUserInteraction _userInteraction;
        private IDataService _dataService;
        private IMvxMessenger _messenger;
        private Timer _timer;
        private bool _navigate;
        private bool _isLoading;
        private string _deviceIMEI;
        private string _deviceName;
        /// <summary>
        /// DeviceName and DeviceIMEI are copied here once and are not refreshed if the services
        /// change later.
        /// </summary>
        public BluetoothConnectionViewModel()
        {
            _navigationService = Mvx.Resolve<IMvxNavigationService>();

            _sharedBluetoothLeService = Mvx.Resolve<ISharedBluetoothLeService>();

            _userInteraction = Mvx.Resolve<IUserInteraction>();

            _dataService = Mvx.Resolve<IDataService>();

            _messenger = Mvx.Resolve<IMvxMessenger>();

            Title = LanguageResolver.ConnectingToText;

            DeviceName = _sharedBluetoothLeService.DeviceName;

            DeviceIMEI = _dataService.DeviceIMEI;
        }

        public IMvxMessenger Messenger => _messenger;

        public IDataService DataService => _dataService;

        public IUserInteraction UserInteraction => _userInteraction;

        public ISharedBluetoothLeService SharedBluetoothLeService => _sharedBluetoothLeService;

        public Timer Timer
        {
            get => _timer;
            set => _timer = value;
        }

        public bool Navigate
        {
            get => _navigate;
            // Stored without any change notification; nothing in this class reads it.
            set => _navigate = value;
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public string DeviceIMEI
        {
            get => _deviceIMEI;
            set
            {
                _deviceIMEI = value;
                RaisePropertyChanged(() => DeviceIMEI);
            }
        }

        public string DeviceName
        {
            get => _deviceName;
            set
            {
                _deviceName = value;
                RaisePropertyChanged(() => DeviceName);
            }
        }

        public void Close()
        {
            Mvx.Resolve<IMvxNavigationService>().Close(this);
        }

        /// <summary>
        /// Fire-and-forget: callers cannot await the navigation or observe its exceptions.
        /// </summary>
        public async void NavigateToDiagnostics()
        {
            await _navigationService.Navigate<DiagnosticsViewModel>();
        }

        public void StartTimer(ElapsedEventHandler elapsedEventHandler)
        {
            // 30000 ms is 30 seconds. A System.Timers.Timer repeats by default and raises Elapsed
            // on a thread-pool thread until it is stopped. A second call replaces Timer, and only
            // the newest timer can then be stopped through StopTimer.
            Timer = new Timer(30000);
            Timer.Elapsed += elapsedEventHandler;
            Timer.Start();
        }

        public void StopTimer(ElapsedEventHandler elapsedEventHandler)
        {
            // Safe to call when no timer is running; the handler is removed and Timer is cleared
            // so StartTimer can create a new one.
            if (Timer != null)
            {
                Timer.Stop();
                Timer.Elapsed -= elapsedEventHandler;
                Timer = null;
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
    }
}
