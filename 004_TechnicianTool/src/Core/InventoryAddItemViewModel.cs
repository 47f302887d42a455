/*
 * Drives a screen that adds one inventory item under a parent record. Navigation hands an
 * AddItemViewModel to Prepare, which sets defaults and resolves the data service.
 * FetchInventoryItems then loads the selectable items once, using the current work order and the
 * parent's pricing fields, and copies them into the bound DropDownList. Picking a row in
 * DoSelectTableItem records its id and name and decides whether Done is enabled.
 * ItemSelectedCommand restores the full list. DoDone sends the add to the server in the background
 * and closes the page at once, and reports the outcome with a toast and an InventoryUpdateMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Implementing IMvxViewModel&lt;AddItemViewModel&gt; is what lets MvvmCross navigation call
    /// Prepare with the parameter before the view appears.
    /// </summary>
    public class InventoryAddItemViewModel : MessengerBaseViewModel, IMvxViewModel<AddItemViewModel>
    {

        private List<ModelInventoryItem> _totalItems = new List<ModelInventoryItem>();

        private IDataService _dataService;
        public string SerialNumberFilterQuery;
        private bool _isDoneEnabled;
        private string _newQuantity;
        private List<string> _excludeItems;
        private string _itemName;
        private string _editTextViewString;
        private bool _hasFetchedItems;
        private bool _hasSelectedItem;
        private string _parentId;
        private string _itemId;
        private bool _hasSaved;

        private IMvxAsyncCommand _itemSelectedCommand;
        private IMvxAsyncCommand _doneCommand;
        private IMvxAsyncCommand _cancelCommand;
        /// <summary>
        /// Starts as an empty list, so refilling the dropdown before any fetch finds no items.
        /// </summary>
        private List<ModelInventoryItem> _availableItems = new List<ModelInventoryItem>();
        private ObservableCollection<ModelInventoryItem> _dropDownList = new ObservableCollection<ModelInventoryItem>();


        public InventoryAddItemViewModel(IMvxMessenger messenger) : base(messenger)
        {
        }
        /// <summary>
        /// Prepare must run before FetchInventoryItems or DoDone, because the constructor does not
        /// set _dataService.
        /// </summary>
        public async void Prepare(AddItemViewModel addItem)
        {
            ItemViewModel = addItem;
            _dataService = Mvx.Resolve<IDataService>();
            ItemViewModel.ExcludeItems = Mvx.Resolve<IDataService>().ExcludeItems;
            ItemViewModel.quantity = 1;
            ItemViewModel.ProductName = "BLANK";
            EditTextViewString = "1";
            ParentId = addItem.ParentId;

            // "0" means that no item has been chosen yet, and CheckDoneEnabled treats it that way.
            ItemId = "0";
            ItemQuantity = 1;
            // The prompt text stays until DoSelectTableItem replaces it with the chosen item's
            // name.
            ItemName = LanguageResolver.SelectItemToAdd;
        }
        public bool IsDoneEnabled
        {
            get { return _isDoneEnabled; }
            set {
                _isDoneEnabled = value;
                RaisePropertyChanged(() => IsDoneEnabled); 
            }
        }
        public ModelInventoryItem AddedItem { get; set; }

        public string NewQuantity
        {
            get { return _newQuantity; }
            set
            {
                _newQuantity = value;
                RaisePropertyChanged(() => NewQuantity);
            }
        }
        public List<string> ExcludeItems
        {
            get { return _excludeItems; }
            set {
                _excludeItems = value;
            }
        } 
        public string ItemName
        {
            get { return _itemName; }
            set { 
                _itemName = value; 
                RaisePropertyChanged(()=> ItemName);
            }
        }
        /// <summary>
        /// Both button labels are upper-cased with the invariant culture, so the casing does not
        /// change with the device locale.
        /// </summary>
        public string CancelButtonLabel
        {
            get { return LanguageResolver.Cancel.ToUpperInvariant(); }
        }
        public string DoneButtonLabel
        {
            get { return LanguageResolver.Done.ToUpperInvariant(); }
        }
        public string EditTextViewString
        {
            get { return _editTextViewString; }
            set { _editTextViewString = value; RaisePropertyChanged(()=> EditTextViewString); }
        }
        public List<ModelInventoryItem> TotalItems { get; set; }

        public List<ModelInventoryItem> AvailableItems
        {
            get { return _availableItems; }
            set {
                _availableItems = value;
                RaisePropertyChanged(() => AvailableItems);
            }
        }
        public ObservableCollection<ModelInventoryItem> DropDownList
        {
            get { return _dropDownList; }
            set { _dropDownList = value; RaisePropertyChanged(() =>DropDownList);
            }
        }
        public bool HasFetchedItems
        {
            get { return _hasFetchedItems; }
            set { _hasFetchedItems = value; RaisePropertyChanged(()=>HasFetchedItems); }
        }
        public bool HasSelectedItem
        {
            get { return _hasSelectedItem; }
            set { _hasSelectedItem = value; RaisePropertyChanged(() => HasSelectedItem); }
        }
        public AddItemViewModel ItemViewModel { get; set; }
        public InventoryUnitViewModel UnitViewModel { get; set; }
        public string ParentId { get; set; }
        public string ItemId { get; set; }
        public int ItemQuantity { get; set; }
        public bool HasSaved
        {
            get { return _hasSaved; }
            set { _hasSaved = value; RaisePropertyChanged(() => HasSaved); }
        }
        /// <summary>
        /// FetchInventoryItems returns early while HasFetched is true, so clearing it here is what
        /// lets the next fetch reach the server again.
        /// </summary>
        public void ResetHasFetchedIsLoading()
        {
            HasFetchedItems = false;
            HasFetched = false;
            IsLoading = true;
        }
        /// <summary>
        /// Does nothing while HasFetchedItems is false. Otherwise it marks everything fetched and
        /// clears the loading state.
        /// </summary>
        public void CheckHasFetchedAll()
        {
            if (HasFetchedItems)
            {
                HasFetched = true; // has fetched the inventory items
                HasFetchedItems = true; // has fetched all 
                IsLoading = false;
            }
        }

        public void Reload()
        {
        }

        /// <summary>
        /// Guarded by HasFetched, so repeated calls after a successful load reuse AvailableItems.
        /// If the service call throws, HasFetched stays false and the finally block leaves
        /// IsLoading true. The exception then propagates, and a later call tries again.
        /// </summary>
        public async Task FetchInventoryItems()
        {
            if (HasFetched)
                return;
            IsLoading = true;
            try
            {
                AvailableItems = await _dataService.FetchGetInventoryItems(_dataService.CurrentWorkOrder.Id, ItemViewModel.ParentId, 
                    ItemViewModel.PriceBookId, ItemViewModel.CurrencyIsoCode, ItemViewModel.PricingType);
                // A new collection is assigned rather than the old one being refilled, so the
                // setter raises a property change and the view rebinds to the fresh list.
                DropDownList = new ObservableCollection<ModelInventoryItem>(AvailableItems);;
                int count = 0;
                if (AvailableItems != null)
                    count = AvailableItems.Count;

                HasFetched = true;
            }
            finally
            {
                // The spinner is cleared only when the load completed.
                if (HasFetched)
                    IsLoading = false;
            }
        }

    #region "Commands" 

        /// <summary>
        /// Each command is created on first read and cached, so the bound view always gets the same
        /// instance.
        /// </summary>
        public ICommand ItemSelectedCommand
        {
 	 	    get
		    {
                _itemSelectedCommand = _itemSelectedCommand ?? new MvxAsyncCommand(DoItemSelectedDone);
                return _itemSelectedCommand;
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
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(DoCancel);
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Undoes DoSelectTableItem: it puts every available item back into the dropdown and clears
        /// HasSelectedItem.
        /// </summary>
        private async Task DoItemSelectedDone()
        {
            DropDownList.Clear();
            foreach (ModelInventoryItem item in AvailableItems)
                DropDownList.Add(item);

            HasSelectedItem = false;
        }
        /// <summary>
        /// A row whose quantity is 0 is raised to 1, with its display string updated to match. The
        /// row's quantity is not copied into ItemQuantity, so DoDone still sends the value that
        /// Prepare set.
        /// </summary>
        public async Task DoSelectTableItem(ModelInventoryItem itemVM)
        {
            if (itemVM.Quantity == 0)
            {
                itemVM.Quantity = 1;
                itemVM.QuantityString = itemVM.Quantity.ToString();
            }

            ItemId = itemVM.Id;
            ItemName = itemVM.Name;
            // Runs after ItemId is assigned, so the check sees the new id. For example, ItemId
            // "a1" with ItemQuantity 1 gives true.
            IsDoneEnabled = CheckDoneEnabled();
            // Emptying the dropdown hides the list once a choice is made.
            DropDownList.Clear();
            HasSelectedItem = true;
        }
        /// <summary>
        /// Resetting HasFetched makes a later FetchInventoryItems on this instance load again.
        /// </summary>
        private async Task DoCancel()
        {
            HasFetched = false;
            IsLoading = false;
            await NavigationService.Close(this);
        }
        /// <summary>
        /// Ignored while Done is disabled. IsInventoryItemAdded is set before the server answers,
        /// so it reads true even if the add later fails.
        /// </summary>
        public async Task DoDone()
        {
            if (IsDoneEnabled)
            {
                IsLoading = true;
                Mvx.Resolve<IDataService>().IsInventoryItemAdded = true;

                // Let this task run in the background "fire and forget"
                Task.Run(async () =>
                {
                    // Update on the server
                    if (await _dataService.AddInventoryItem(ParentId, ItemId, ItemQuantity))
                    {
                        // Runs on the background task, possibly after the page has closed. The
                        // message is how subscribers learn that the list changed.
                        Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.InventoryListItemAdded, ToastGravity.Top, 2000);
                        Messenger.Publish(new InventoryUpdateMessage(this));
                    }
                    else
                    {
                        Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.InventoryListErrorAddingItem, ToastGravity.Top, 2000);
                    }
                });

                // Closing does not wait for the background add, which still reads ParentId, ItemId
                // and ItemQuantity from this instance.
                await NavigationService.Close(this);
            }
        }
        /// <summary>
        /// IsLoading is cleared only when the service reports success. On false it stays true.
        /// </summary>
        private async void DoSelectItem(ListItemViewModel itemVm)
        {
            IsLoading = true;
            if (await _dataService.ChangeInventoryAssetSerialNumber(UnitViewModel.Id, itemVm.Id))
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Done is allowed either when a real item id is set with a positive quantity, or when
        /// AddedItem has both a name and a quantity string. Right after Prepare, ItemId is "0" and
        /// AddedItem is null, so the result is false.
        /// </summary>
        public bool CheckDoneEnabled()
        {
            if (ItemId != "0" && ItemQuantity > 0) 
            {
                return true;
            }
            else if(AddedItem != null && AddedItem.Name !=null && AddedItem.QuantityString != null) {
                return true;
            }
            return false;
        }



        #endregion
    }
}
