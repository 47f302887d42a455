/*
 * Lets the user pick a replacement serial number for one inventory item handed in through Prepare,
 * and saves the choice through the data service. Prepare seeds the edit text and filter query from
 * the item and starts a timer. On each tick, OnTimer compares the edit text with ModelSerialNumber
 * and, when it differs, refilters TotalSerials into AvailableSerialNumbers through FetchSerials.
 * FetchSerialNumbers loads TotalSerials for the item's product name, and SearchString narrows that
 * list into FilteredList. Selecting a row enables Done, which sends the item's Id and the selected
 * serial's Id to the data service, sets its HasInventorySerialNumberChanged flag and closes the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;

using TalsaTix.SalesForce.Api.Client.Core.Models;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;

using TechnicianTool.Common;


namespace TechnicianTool.Core
{
    /// <summary>
    /// This is the view model for the Edit Serial Number View
    /// </summary>
    public class EditDeviceSerialViewModel : MessengerBaseViewModel, IMvxViewModel<SimpleInventoryViewModel>
    {
        #region Local Vars
        /// <summary>
        /// Resolved in Prepare rather than the constructor, so FetchSerialNumbers and DoDone depend
        /// on Prepare having run first.
        /// </summary>
        private IDataService _dataService;

        /// <summary>
        /// Created by StartTimer with OnTimer as its callback and torn down by StopTimer. Null
        /// means no timer is running.
        /// </summary>
        private Timer _timer;
        private int TimerPeriod = 2000;
        private double _timerCount;

        private double _timeFillerCounter;

        private double _responseTime;

        /// <summary>
        /// Case-sensitive substring that FetchSerials matches against each serial. Prepare and
        /// OnTimer set it.
        /// </summary>
        public string SerialNumberFilterQuery;
        #endregion

        #region Observable Member Vars
        private string _unitHeading;
        private string _editTextViewString;
        private string _modelSerialNumber;
        private string _modelId;
        private string _modelItemValue;
        /// <summary>
        /// Copy of ModelSerialNumber taken at the end of every timer tick.
        /// </summary>
        public string ModelSerialNumber_Snapshot;
        private bool _hasFetchedSerials;
        private ObservableCollection<SerialNumberViewModel> _filteredList;
        private string _searchString;
        private string _debug1;
        private string _debug2;
        private string _debug3;
        private SerialNumberViewModel _selectedSerialNumber;
        private MvxColor _doneButtonColor = Colors.TalsaTixGreenDisabled;
        private bool _isDoneButtonEnabled;
        private bool _hasSelectedSerial;
        #endregion

        #region Commands
        private IMvxAsyncCommand _cancelCommand;
        private IMvxAsyncCommand _doneCommand;
        private IMvxAsyncCommand<SerialNumberViewModel> serialNumberSelectedCommand;
        #endregion

        /// <summary>
        /// The TotalSerials property is an auto-property and neither reads nor writes this field.
        /// FetchSerialNumbers fills the property.
        /// </summary>
        private List<SerialNumberViewModel> _totalSerials = new List<SerialNumberViewModel>();
        /// <summary>
        /// Starts as an empty list so the Clear call in the first FetchSerials has an instance to
        /// work on.
        /// </summary>
        private List<SerialNumberViewModel> _availableSerialNumbers = new List<SerialNumberViewModel>();

        #region Constructor
        public EditDeviceSerialViewModel(MvvmCross.Plugins.Messenger.IMvxMessenger messenger) : base(messenger)
        {
        }
        #endregion

        #region Overridden Methods / Triggers
        /// <summary>
        /// Runs when navigation passes in the inventory item. Everything the rest of the class
        /// relies on is set here: the data service, the item, the filter query and the timer.
        /// </summary>
        public async void Prepare(SimpleInventoryViewModel vm)
        {
            _dataService = Mvx.Resolve<IDataService>();

            SimpleInventoryVM = vm;
            UnitHeading = SimpleInventoryVM.UnitType;

            // The item's Serial holds the add-serial label text when it has no serial yet. In that
            // case the edit box starts empty and the filter falls back to "no serial".
            if (SimpleInventoryVM.Serial == LanguageResolver.AddSerialNumberLabel)
            {
                SerialNumberFilterQuery = "no serial";
                ModelSerialNumber = "";
            }
            else
            {
                ModelSerialNumber = SimpleInventoryVM.Serial;
                SerialNumberFilterQuery = ModelSerialNumber;
            }

            IsDoneButtonEnabled = false;
            // Seeding the edit text with the same value as ModelSerialNumber makes the first timer
            // tick find no change, so nothing is refiltered until the user types.
            EditTextViewString = ModelSerialNumber;

            // StartTimer does nothing while a timer exists, so stopping first guarantees a fresh
            // timer if Prepare runs again.
            StopTimer();
            StartTimer();
        }
        #endregion

        #region Observable Properties
        public string UnitHeading
        {
            get { return _unitHeading; }
            set
            {
                // The stored value gains a space and the localized serial word. For example,
                // "Router" becomes "Router SERIAL" when SerialText is "SERIAL", so reading the
                // property back does not return the assigned text.
                _unitHeading = value + " " + SerialText;
                RaisePropertyChanged(() => UnitHeading);
            }
        }

        public string SerialNumberLabel => LanguageResolver.SerialNumber;
        public string SerialText => LanguageResolver.Serial.ToUpperInvariant();

        public string CancelButtonLabel => LanguageResolver.Cancel.ToUpperInvariant();
        public string DoneButtonLabel => LanguageResolver.Done.ToUpperInvariant();

        public string EditTextViewString
        {
            get { return _editTextViewString; }
            set
            {
                _editTextViewString = value;
                RaisePropertyChanged(() => EditTextViewString);
            }
        }
        public string ModelSerialNumber
        {
            get { return _modelSerialNumber; }
            set
            {
                _modelSerialNumber = value;
                RaisePropertyChanged(() => ModelSerialNumber);
            }
        }
        public List<SerialNumberViewModel> TotalSerials { get; set; }
        public List<SerialNumberViewModel> AvailableSerialNumbers
        {
            get { return _availableSerialNumbers; }
            set
            {
                _availableSerialNumbers = value;
                RaisePropertyChanged(() => AvailableSerialNumbers);
            }
        }
        public bool HasFetchedSerials
        {
            get { return _hasFetchedSerials; }
            set
            {
                _hasFetchedSerials = value;
                RaisePropertyChanged(() => HasFetchedSerials);
            }
        }
        public ObservableCollection<SerialNumberViewModel> FilteredList
        {
            get { return _filteredList; }
            set
            {
                _filteredList = value;
                RaisePropertyChanged(() => FilteredList);
            }
        }
        public SimpleInventoryViewModel SimpleInventoryVM { get; set; }
        /// <summary>
        /// Filters TotalSerials into FilteredList without regard to case. Null or empty input
        /// restores the full list. With 1 or 2 characters the previous FilteredList is kept. From 3
        /// characters on, only serials containing the text remain, so "abc" matches "XABCX".
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                if (string.IsNullOrEmpty(value))
                {
                    // Writes the backing field directly, so FilteredList's own notification is
                    // raised by hand after both branches.
                    _filteredList = new ObservableCollection<SerialNumberViewModel>(TotalSerials);
                }
                else if (_searchString.Length >= 3)
                {
                    _filteredList = new ObservableCollection<SerialNumberViewModel>(TotalSerials.Where((s) => s.Serial.ToLowerInvariant().Contains(_searchString.ToLowerInvariant())));
                }
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }
        public string Debug1
        {
            get { return _debug1; }
            set
            {
                _debug1 = value;
                RaisePropertyChanged(() => Debug1);
            }
        }

        public string Debug2
        {
            get { return _debug2; }
            set
            {
                _debug2 = value;
                RaisePropertyChanged(() => Debug2);
            }
        }

        public string Debug3
        {
            get { return _debug3; }
            set
            {
                _debug3 = value;
                RaisePropertyChanged(() => Debug3);
            }
        }
        public MvxColor DoneButtonColor
        {
            get { return _doneButtonColor; }
            set
            {
                _doneButtonColor = value;
                RaisePropertyChanged(() => DoneButtonColor);
            }
        }
        public SerialNumberViewModel SelectedSerialNumber
        {
            get { return _selectedSerialNumber; }
            set
            {
                _selectedSerialNumber = value;
                RaisePropertyChanged(() => SelectedSerialNumber);
            }
        }
        public bool IsDoneButtonEnabled
        {
            get { return _isDoneButtonEnabled; }
            set
            {
                _isDoneButtonEnabled = value;
                DoneButtonColor = _isDoneButtonEnabled ? Colors.TalsatixGreen : Colors.TalsaTixGreenDisabled;
                RaisePropertyChanged(() => IsDoneButtonEnabled);
            }
        }
        public bool HasSelectedSerial
        {
            get { return _hasSelectedSerial; }
            set
            {
                _hasSelectedSerial = value;
                RaisePropertyChanged(() => HasSelectedSerial);
            }
        }
        #endregion

        #region Conditions / Validations
        /// <summary>
        /// Pairs with CheckHasFetchedAll. It clears both fetched flags and shows loading until the
        /// serial list is marked fetched again.
        /// </summary>
        public void ResetHasFetchedIsLoading()
        {
            HasFetchedSerials = false;
            HasFetched = false;
            IsLoading = true;
        }

        /// <summary>
        /// Does nothing while HasFetchedSerials is false, so loading stays on.
        /// </summary>
        public void CheckHasFetchedAll()
        {
            if (HasFetchedSerials)
            {
                HasFetched = true;
                HasFetchedSerials = true;
                IsLoading = false;
            }
        }
        #endregion

        #region Data Methods
        /// <summary>
        /// Only re-raises notifications so bindings re-read the current lists; no data is fetched.
        /// </summary>
        public void Reload()
        {
            RaisePropertyChanged(() => TotalSerials);
            RaisePropertyChanged(() => FilteredList);
        }
        /// <summary>
        /// Loads the full serial list once per fetch cycle. HasFetched short-circuits later calls
        /// until DoCancel resets it.
        /// </summary>
        public async Task FetchSerialNumbers()
        {
            if (HasFetched)
            {
                return;
            }

            IsLoading = true;
            try
            {
                TotalSerials = await _dataService.GetAvailableInventorySerialNumbers(SimpleInventoryVM.ProductName);
                FilteredList = new ObservableCollection<SerialNumberViewModel>(TotalSerials);
                HasFetched = true;
            }
            finally
            {
                // IsLoading is cleared only when the load got as far as setting HasFetched. If the
                // service call throws, loading stays on and the exception propagates to the
                // caller.
                if (HasFetched)
                {
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Narrows the already loaded TotalSerials, so FetchSerialNumbers must have filled it.
        /// OnTimer clears HasFetchedSerials before calling, otherwise this returns at once.
        /// </summary>
        public async Task FetchSerials()
        {
            if (HasFetchedSerials)
            {
                return;
            }
            try
            {
                // Empties the previous list instance in place before the new filtered list
                // replaces it.
                AvailableSerialNumbers.Clear();
                // Matching is case-sensitive, unlike SearchString. "ab1" does not match "AB123".
                AvailableSerialNumbers = TotalSerials.Where(o => o.Serial.Contains(SerialNumberFilterQuery)).ToList();
                HasFetchedSerials = true;
            }
            finally
            {
                // Runs even if filtering throws. In that case HasFetchedSerials is still false, so
                // nothing changes.
                CheckHasFetchedAll();
            }
        }

        /// <summary>
        /// Builds 120 zero-padded serials, each 13 characters long. For example, i = 7 gives 12
        /// zeros plus "7", i = 42 gives 11 zeros plus "42", and i = 110 gives 10 zeros plus "110".
        /// </summary>
        private List<SerialNumberViewModel> CreateTotalSerials()
        {
            var serials = new List<SerialNumberViewModel>();
            for (int i = 0; i < 120; i++)
            {
                string serialnumber;
                {
                    if (i < 10)
                        serialnumber = "000000000000";
                    else if (i < 100)
                        serialnumber = "00000000000";
                    else
                        serialnumber = "0000000000";
                }

                serialnumber += (i).ToString();


                var s = new SerialNumberViewModel
                {
                    Serial = serialnumber
                };
                serials.Add(s);
            }

            return serials;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first read and then cached, so the view always binds to the
        /// same instance.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(DoCancel);
                return _cancelCommand;
            }
        }

        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvxAsyncCommand(DoDone);
                return _doneCommand;
            }
        }

        public ICommand SerialNumberSelectedCommand
        {
            get
            {
                serialNumberSelectedCommand = serialNumberSelectedCommand ?? new MvxAsyncCommand<SerialNumberViewModel>(DoSelectItem);
                return serialNumberSelectedCommand;
            }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Resets HasFetched so the next fetch reloads from the service, and marks the shared data
        /// service as unchanged before closing.
        /// </summary>
        private async Task DoCancel()
        {
            HasFetched = false;
            IsLoading = false;
            Mvx.Resolve<IDataService>().HasInventorySerialNumberChanged = false;
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Acts only after a selection has enabled Done. Otherwise the tap is ignored.
        /// </summary>
        private async Task DoDone()
        {
            if (IsDoneButtonEnabled)
            {
                IsLoading = true;

                // Sends the inventory item's Id and the chosen serial's Id, not the serial text.
                var result = await _dataService.ChangeInventoryAssetSerialNumber(SimpleInventoryVM.Id, SelectedSerialNumber.Id);
                if (!result)
                {
                    Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.SerialNumberError, ToastGravity.Top, 2000);
                }

                // The flag is set and the view closes whether or not the change succeeded. A
                // failure only adds the error toast.
                Mvx.Resolve<IDataService>().HasInventorySerialNumberChanged = true;
                IsLoading = false;
                await NavigationService.Close(this);
            }
        }

        /// <summary>
        /// A selection with a null Serial is stored but leaves Done disabled. Copying the serial
        /// into SearchString also narrows FilteredList to matching entries once it has 3 or more
        /// characters.
        /// </summary>
        private async Task DoSelectItem(SerialNumberViewModel serialVm)
        {
            SelectedSerialNumber = serialVm;
            if (SelectedSerialNumber.Serial != null)
            {
                SearchString = SelectedSerialNumber.Serial;
                IsDoneButtonEnabled = true;
            }
        }

        /// <summary>
        /// Putting the serial into the edit text means the next timer tick sees a change and
        /// refilters AvailableSerialNumbers to that serial.
        /// </summary>
        public async Task DoSelectTableItem(SerialNumberViewModel serialVm)
        {
            SelectedSerialNumber = serialVm;
            if (SelectedSerialNumber.Serial != null)
            {
                EditTextViewString = SelectedSerialNumber.Serial;
                HasSelectedSerial = true;
                IsDoneButtonEnabled = true;
            }
        }

        /// <summary>
        /// Marks the serial as changed and blocks until the close completes before returning.
        /// </summary>
        public void DoSelectTableItemSerialNumber(SerialNumberViewModel serialVM)
        {
            Mvx.Resolve<IDataService>().HasInventorySerialNumberChanged = true;
            NavigationService.Close(this).GetAwaiter().GetResult();
        }
        #endregion

        #region Timer Methods
        public void StartTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer(OnTimer, true, 3000,
                    TimerPeriod, true);
            }
        }

        /// <summary>
        /// Nulling the field lets a later StartTimer create a new timer.
        /// </summary>
        public void StopTimer()
        {
            if (_timer != null)
            {
                _timer.Cancel();
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Detects typing by polling, since ModelSerialNumber holds the text seen at the previous
        /// tick. For example, if it holds "AB12" and the box now holds "AB123", the query becomes
        /// "AB123" and the list is refiltered.
        /// </summary>
        public async void OnTimer(object timerObject)
        {
            _timerCount++;
            if (EditTextViewString != ModelSerialNumber)
            {
                SerialNumberFilterQuery = EditTextViewString;
                // Clearing this flag is what stops FetchSerials from returning early.
                HasFetchedSerials = false;
                FetchSerials();
            }
            // Syncing here makes later ticks do nothing until the text changes again.
            ModelSerialNumber = EditTextViewString;
            ModelSerialNumber_Snapshot = ModelSerialNumber;
        }
        #endregion
    }

}
