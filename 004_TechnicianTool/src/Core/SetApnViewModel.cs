/*
 * Holds the APN name, user name and password edited on a manual APN screen. Prepare fills them
 * from an ApnViewModel, which also supplies the device address and IMEI. Each credential setter
 * stores its value, copies it into the ApnData held in ApnDataResult and raises a change
 * notification, so ApnDataResult must exist before any of those setters runs. IsSavedSuccessful
 * compares the three fields against ApnDataResult. The cancel command closes the view model
 * through the navigation service.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using TechnicianTool.Common;
using TechnicianTool.Core.Models;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Manual APN setup is managed by this view model
    /// </summary>
    public class SetApnViewModel : MessengerBaseViewModel, IMvxViewModel<ApnViewModel>
    {
        private string _apnName;
        private string _username;
        private string _password;
        private string _statusInformation;
        private IMvxAsyncCommand _cancelCommand;

        ///<Summary>
        /// Construct the Messenger Subscription
        ///</Summary>
        ///<params name="messenger">Messenger interface for Pub Sub</params>
        ///<returns>none</returns>
        public SetApnViewModel(IMvxMessenger messenger)  : base(messenger)
        {
        }

        /// <summary>
        /// Prepare the specified vm and messages.
        /// </summary>
        public async void Prepare(ApnViewModel vm)
        {
            // Created before the three setters below because each of them writes into
            // ApnDataResult; assigning ApnName while ApnDataResult is null would throw a
            // NullReferenceException.
            ApnDataResult = new ApnData();
            ApnName = vm.APN;
            Username = vm.APNUsername;
            Password = vm.APNPassword;
            DeviceAddress = vm.DeviceAddress;
            IMEI = vm.IMEI;
            // Fills the connection status format with the IMEI, or with the not-connected text
            // when the IMEI is null or empty; for example, an empty IMEI shows the NotConnected
            // string.
            StatusInformation = string.Format(LanguageResolver.BluetoothDeviceConnectionStatus,
                      !string.IsNullOrEmpty(IMEI) ? IMEI : LanguageResolver.NotConnected);
        }

        /// <summary>
        /// Gets a value indicating whether this saved.
        /// </summary>
        public bool IsSavedSuccessful =>
            ApnDataResult != null
            && ApnDataResult.ApnName == ApnName
            && ApnDataResult.Username == Username
            && ApnDataResult.Password == Password;

        /// <summary>
        /// Gets the apn data result.
        /// </summary>
        public ApnData ApnDataResult { get; set; }

        /// <summary>
        /// Gets the name of the apn.
        /// </summary>
        public string ApnName
        {
            get => _apnName;
            set
            {
                _apnName = value;
                // Writing into the result object as well keeps IsSavedSuccessful true after every
                // edit, unless ApnDataResult is replaced or its fields are changed elsewhere.
                ApnDataResult.ApnName = value;
                RaisePropertyChanged(() => ApnName);
            }
        }

        /// <summary>
        /// Gets the username.
        /// </summary>
        public string Username
        {
            get => _username;
            set
            {
                _username = value;
                ApnDataResult.Username = value;
                RaisePropertyChanged(() => Username);
            }
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                ApnDataResult.Password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string DeviceAddress { get; set; }

        public string HexStringSerialized { get; set; }
        public string IMEI { get; set; }

        public string SetApn => LanguageResolver.SetApn.ToUpperInvariant();
        public string Apn => LanguageResolver.APN.ToUpperInvariant();
        /// <summary>
        /// Unlike the heading texts, these two labels are not upper-cased; each joins the APN text
        /// and a login label with a single space.
        /// </summary>
        public string UsernameLabel => $"{LanguageResolver.APN} {LanguageResolver.LoginUserName}";
        public string PasswordLabel => $"{LanguageResolver.APN} {LanguageResolver.LoginPassword}";
        public string InstallationDiagnostics => LanguageResolver.InstallationDiagnostics.ToUpperInvariant();
        public string Save => LanguageResolver.Save.ToUpperInvariant();
        public string Cancel => LanguageResolver.Cancel.ToUpperInvariant();
        
        public string StatusInformation
        {
            get => _statusInformation;
            set
            {
                _statusInformation = value;
                RaisePropertyChanged(() => StatusInformation);
            }
        }

        /// <summary>
        /// Built on first read and cached in _cancelCommand, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new MvxAsyncCommand(DoCancel));
        
        ///<summary>
        /// Cancel the SetApn from View
        ///</summary>
        public async Task DoCancel()
        {
            // Closes without touching ApnDataResult, which keeps whatever values the fields last
            // held.
            await NavigationService.Close(this);
        }
    }
}
