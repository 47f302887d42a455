/*
 * Backs an inventory screen for the current work order: it loads a mobile device and its
 * peripherals through the shared IDataService and flattens them into rows for a table. There are
 * two load paths. FetchMobileDevice and FetchSerialisedPeripherals fill InventoryUnitViewModel
 * objects, while FetchMobileDeviceiOS, FetchPeripheralsiOS and FetchConfigDetail fill raw models
 * that Combine_MobilePeripheralsOther turns into InventoryTableSource rows and a total height.
 * InventoryUpdateMessage messages drive reloads and quantity saves, and the HasFetched flags gate
 * repeat fetches and decide, through CheckHasFetchedAll, when loading ends. Row selection passes
 * item details to other screens through properties on the data service rather than through
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using MobileUnitConfig;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using TechnicianTool.Mobile.Api.Shared.Models.Config;
using TechnicianTool.Common;
using TechnicianTool.Core.ViewModels.ListItems;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Receives an InventoryEditMode through Prepare. The EditMode it sets controls whether rows
    /// are editable, whether add-item rows appear and whether item lists are fetched in the
    /// background.
    /// </summary>
    public class InventoryRequirementsViewModel : MessengerBaseViewModel, IMvxViewModel<InventoryEditMode>
    {
        #region Initialisation
        /// <summary>
        /// Resolved from the Mvx container rather than injected. Besides the service calls, it
        /// holds the current work order, the change flags and the values exchanged with other
        /// screens, such as ParentId, ItemQuantity, ItemQuantityIndex and ExcludeItems.
        /// </summary>
        private IDataService _dataService;
        public IMvxMessenger _messenger;

        public InventoryRequirementsViewModel(IMvxMessenger messenger) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();

            // The subscription token lives on the shared data service, not on this instance, so a
            // newly built view model removes the subscription left by an earlier one before adding
            // its own. Without this step each new instance would add another handler for the same
            // messages.
            if (_dataService.InventorySubscriptionToken != null)
            {
                Messenger.Unsubscribe<InventoryUpdateMessage>(_dataService.InventorySubscriptionToken);
            }
            _dataService.InventorySubscriptionToken = Messenger.Subscribe<InventoryUpdateMessage>(OnInventoryUpdateReceived);
        }
        /// <summary>
        /// The value that remains is the one from inventoryMode. Because setting EditMode also sets
        /// InitialMode, InitialMode ends up as the inverse of that value.
        /// </summary>
        public async void Prepare(InventoryEditMode inventoryMode)
        {
            if (inventoryMode != null)
            {
                EditMode = false;
            }

            EditMode = inventoryMode.EditMode;
        }
        #endregion

        #region Model Properties
        
        /// <summary>
        /// Section counter stamped on every created row: 0 for the mobile device section, then 1, 2
        /// and so on for each peripheral. DoSelectItem maps a section n back to
        /// ModelInventoryPeripherals[n - 1].
        /// </summary>
        public int InventorySectionIndex = 0;

        private int _index;
        /// <summary>
        /// Running row counter used by CreateTableSourceItem. Combine_MobilePeripheralsOther resets
        /// it to -1, so the first row gets 0 and each row's Index equals its position in
        /// InventoryTableSource.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                RaisePropertyChanged(() => Index);
            }
        }

        private bool _mustRefresh;
        /// <summary>
        /// Set to true on every row selection, so views bound to it can react to each tap.
        /// </summary>
        public bool MustRefresh
        {
            get { return _mustRefresh; }
            set
            {
                _mustRefresh = value;
                RaisePropertyChanged(() => MustRefresh);
            }
        }

        private string _peripheralsHeadingCount;
        public string PeripheralsHeadingCount
        {
            get { return _peripheralsHeadingCount; }
            set
            {
                _peripheralsHeadingCount = value;
                RaisePropertyChanged(() => PeripheralsHeadingCount);
            }
        }

        private string _otherHeadingCount;
        public string OtherHeadingCount
        {
            get { return _otherHeadingCount; }
            set
            {
                _otherHeadingCount = value;
                RaisePropertyChanged(() => OtherHeadingCount);
            }
        }

        /// <summary>
        /// Read-only resource name for the add icon; with no setter, it never raises a change
        /// notification.
        /// </summary>
        private string _addDrawable = "ic_add";
        public string AddDrawable
        {
            get
            {
                return _addDrawable;
            }
        }

        private bool _editMode;
        /// <summary>
        /// Gets or sets the Edit Mode which determines whether the fields can be edited or not
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                // InventoryMode is assigned before EditMode's own notification, so bound views
                // receive the InitialMode change first.
                _editMode = value;
                //Inverse of Edit Mode
                InitialMode = !EditMode;
                RaisePropertyChanged(() => EditMode);
            }
        }

        private bool _initialMode;
        public bool InitialMode
        {
            get { return _initialMode; }
            set
            {
                _initialMode = value;
                RaisePropertyChanged(() => InitialMode);
            }
        }

        private bool _editLock;
        public bool EditLock
        {
            get { return _editLock; }
            set
            {
                _editLock = value;
                RaisePropertyChanged(() => EditLock);
            }
        }

        private bool _addButtonMode;
        public bool AddButtonMode
        {
            get { return _addButtonMode; }
            set
            {
                _addButtonMode = value;
                RaisePropertyChanged(() => AddButtonMode);
            }
        }

        private string _parentId;
        public string ParentId
        {
            get { return _parentId; }
            set
            {
                _parentId = value;

                // Update Parent ID Here

                if (!string.IsNullOrEmpty(_parentId))
                {
                    if (PeripheralListItems.Count >= 0)
                    {
                        // Only the first peripheral whose ParentId is null or empty receives the
                        // new value; peripherals that already have a parent id are left unchanged.
                        var item = PeripheralListItems.Find(obj => string.IsNullOrEmpty(obj.ParentId));
                        if (item != null)
                        {
                            item.ParentId = _parentId;
                        }
                    }
                }
            RaisePropertyChanged(() => ParentId);
            }
        }

        /// <summary>
        /// Set by FetchMobileDeviceiOS from whether the fetched serial is non-empty. Both table
        /// builders grey out item rows while it is false.
        /// </summary>
        private bool _haveMobileDeviceSerialNumber;
        public bool HaveMobileDeviceSerialNumber
        {
            get { return _haveMobileDeviceSerialNumber; }
            set
            {
                _haveMobileDeviceSerialNumber = value;
                RaisePropertyChanged(() => HaveMobileDeviceSerialNumber);
            }
        }

        /// <summary>
        /// Filled by FetchConfigDetail, which stores the literal "None" when no summary is
        /// returned. A null value instead makes the table show LanguageResolver.None in a greyed
        /// row.
        /// </summary>
        private string _configGroup;
        public string ConfigGroup
        {
            get { return _configGroup; }
            set
            {
                _configGroup = value;
                RaisePropertyChanged(() => ConfigGroup);
            }
        }

        /// <summary>
        /// Raw mobile device model from FetchMobileDeviceiOS. AddMobileDeviceToTableSource and
        /// DoSelectItem read its members directly, so it must be loaded before either of them runs.
        /// </summary>
        private ModelInventoryMobileDevice _modelInventoryMobileDevice;
        public ModelInventoryMobileDevice ModelInventoryMobileDevice
        {
            get { return _modelInventoryMobileDevice; }
            set
            {
                _modelInventoryMobileDevice = value;
                RaisePropertyChanged(() => ModelInventoryMobileDevice);
            }
        }

        /// <summary>
        /// Raw peripheral models from FetchPeripheralsiOS, in the same order as the table's
        /// peripheral sections. DoSelectItem indexes them by section number minus one.
        /// </summary>
        private List<ModelInventoryPeripheral> _modelInventoryPeripherals;
        public List<ModelInventoryPeripheral> ModelInventoryPeripherals
        {
            get { return _modelInventoryPeripherals; }
            set
            {
                _modelInventoryPeripherals = value;
                RaisePropertyChanged(() => ModelInventoryPeripherals);
            }
        }

        /// <summary>
        /// Unit view models from FetchSerialisedPeripherals. Each fetch replaces the whole list, so
        /// bound views rely on this setter's notification and on ReLoadItems.
        /// </summary>
        private List<InventoryUnitViewModel> _peripheralListItems = new List<InventoryUnitViewModel>();
        public List<InventoryUnitViewModel> PeripheralListItems
        {
            get { return _peripheralListItems; }
            set
            {
                _peripheralListItems = value;
                RaisePropertyChanged(() => PeripheralListItems);
            }
        }

        private List<InventoryItemViewModel> _otherItems = new List<InventoryItemViewModel>();
        public List<InventoryItemViewModel> OtherItems
        {
            get { return _otherItems; }
            set
            {
                _otherItems = value;
                RaisePropertyChanged(() => OtherItems);
            }
        }

        /// <summary>
        /// Unit view model from FetchMobileDevice. When the service has no usable device, a
        /// placeholder filled with NotApplicable text takes its place.
        /// </summary>
        private InventoryUnitViewModel _mobileInventory;
        public InventoryUnitViewModel MobileInventory
        {
            get
            {
                return _mobileInventory;
            }
            set
            {
                _mobileInventory = value;
                RaisePropertyChanged(() => MobileInventory);
            }
        }

        private List<InventoryItemViewModel> _inventoryItemsDropDownList = new List<InventoryItemViewModel>();
        public List<InventoryItemViewModel> InventoryItemsDropDownList
        {
            get { return _inventoryItemsDropDownList; }
            set
            {
                _inventoryItemsDropDownList = value;
                RaisePropertyChanged(() => InventoryItemsDropDownList);
            }
        }

        /// <summary>
        /// Flat row list for the table, rebuilt in place by Combine_MobilePeripheralsOther. Because
        /// the same list object is cleared and refilled, the rebuild raises no property change for
        /// it.
        /// </summary>
        private List<InventoryItemViewModel> _inventoryTableSource = new List<InventoryItemViewModel>();
        public List<InventoryItemViewModel> InventoryTableSource
        {
            get { return _inventoryTableSource; }
            set
            {
                _inventoryTableSource = value;
                RaisePropertyChanged(() => InventoryTableSource);
            }
        }
        #endregion

        /// <summary>
        /// Display texts come from LanguageResolver. Most are upper-cased with the invariant
        /// culture, so their casing does not depend on the device locale. UnitTypeLabel,
        /// ConfigGroupLabel, SerialLabel, SerialNumberHeading, AddNewItemLabel and
        /// NotApplicableLabel keep the resolver's own casing.
        /// </summary>
        public string OKButtonLabel
        {
            get
            {
                return LanguageResolver.Ok.ToUpperInvariant();
            }
        }

        public string DoneButtonLabel
        {
            get
            {
                return LanguageResolver.Done.ToUpperInvariant();
            }
        }

        public string InventoryHeaderLabel
        {
            get
            {
                return LanguageResolver.InventoryRequirementHeading.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Row heights summed by CalculateRowHeightForSource. They are static and writable, so a
        /// change applies to every instance; Header rows use Constants.HeaderRowHeight instead.
        /// </summary>
        public static float SubHeaderRowHeight = 30f;
        public static float SeparatorRowHeight = 10f;
        public static float AddItemRowHeight = 25f;
        public static float DataItemRowHeight = 30f;
        public static float ListItemRowHeight = 30f;
        public static float DefaultItemRowHeight = 25f;
        public static float SpacerRowHeight = 10f;
        #region Resource Properties
        /// <summary>
        /// Returns the same text as InventoryHeaderLabel. Likewise, MobileDeviceHeading,
        /// MobileDevice and MobileDeviceLabel all return the same upper-cased text.
        /// </summary>
        public string InventoryHeading
        {
            get
            {
                return LanguageResolver.InventoryRequirementHeading.ToUpperInvariant();
            }

        }
            
        public string PeripheralsHeading
        {
            get { return LanguageResolver.PeripheralsHeading.ToUpperInvariant(); }

        }
        public string OtherHeading
        {
            get { return LanguageResolver.Other.ToUpperInvariant(); }

        }

        public string MobileDeviceHeading
        {
            get { return LanguageResolver.MobileDevice.ToUpperInvariant(); }
        }

        public string Itemheading
        {
            get { return LanguageResolver.ItemHeading.ToUpperInvariant(); }

        }

        public string MobileDevice
        {
            get { return LanguageResolver.MobileDevice.ToUpperInvariant(); }
        }

        public string MobileDeviceLabel
        {
            get
            {
                return LanguageResolver.MobileDevice.ToUpperInvariant();
            }
        }

        public string UnitTypeLabel {
            get {
                return LanguageResolver.UnitType;
            }

        }

        public string ConfigGroupLabel {
            get {
                return LanguageResolver.ConfigGroup;
            }

        }

        public string SerialLabel
        {
            get { return LanguageResolver.Serial; }

        }

        public string IMEILabel
        {
            get
            {
                return LanguageResolver.IMEI.ToUpperInvariant();
            }
        }

        public string SerialNumberHeading
        {
            get { return LanguageResolver.SerialNumberHeading; }

        }

        public string QuantityHeading
        {
            get { return LanguageResolver.QuantityHeading.ToUpperInvariant();
            }

        }

        public string AddNewItemLabel
        {
            get
            {
                return LanguageResolver.AddItemLabel;
            }
        }

        public string NotApplicableLabel
        {
            get { return LanguageResolver.NotApplicable; }

        }
        #endregion

        #region Model Flags
        /// <summary>
        /// Each flag marks that a load step has finished for the current data. CheckHasFetchedAll
        /// ends loading once both the device flag and the peripheral flag are set.
        /// </summary>
        private bool _hasFetchedMobileDevice;
        public bool HasFetchedMobileDevice
        {
            get { return _hasFetchedMobileDevice; }
            set
            {
                _hasFetchedMobileDevice = value;
                RaisePropertyChanged(() => HasFetchedMobileDevice);
            }
        }

        private bool _hasFetchedPeripherals;
        public bool HasFetchedPeripherals
        {
            get { return _hasFetchedPeripherals; }
            set
            {
                _hasFetchedPeripherals = value;
                RaisePropertyChanged(() => HasFetchedPeripherals);
            }
        }

        private bool _hasFetchedMobileItems;
        public bool HasFetchedMobileItems
        {
            get { return _hasFetchedMobileItems; }
            set
            {
                _hasFetchedMobileItems = value;
                RaisePropertyChanged(() => HasFetchedMobileItems);
            }
        }

        private bool _hasSaved;
        public bool HasSaved
        {
            get { return _hasSaved; }
            set
            {
                _hasSaved = value;
                RaisePropertyChanged(() => HasSaved);
            }
        }

        /// <summary>
        /// Only stops FetchConfigDetail from calling the service again; CheckHasFetchedAll does not
        /// consider it.
        /// </summary>
        private bool _hasFetchedConfig;
        public bool HasFetchedConfig
        {
            get { return _hasFetchedConfig; }
            set
            {
                _hasFetchedConfig = value;
                RaisePropertyChanged(() => HasFetchedConfig);

            }
        }

        /// <summary>
        /// Plain auto-property; unlike the flags above, it raises no change notification.
        /// </summary>
        public bool HasFetchAllLists { get; set; }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Dispatches inventory messages in a fixed order of checks: loading notice, then full
        /// refetch, then quantity save, then a reload by item type. Each branch returns, so a
        /// message is handled by the first check it matches.
        /// </summary>
        public void OnInventoryUpdateReceived(InventoryUpdateMessage inventoryMessage)
        {
            // A loading message only sets IsLoading and HasSaved, then stops; nothing is fetched.
            if (inventoryMessage.loading)
            {
                IsLoading = true;
                HasSaved = true;
                return;
            }

            if (inventoryMessage.addInventoryVM != null)
            {
                // The flags must be reset first: FetchMobileDeviceiOS returns early while
                // HasFetchedMobileDevice is true, and CheckHasFetchedAll only ends loading after
                // both fetches set their flags again.
                Task.Run(async () =>
                {
                    HasFetchedMobileDevice = false;
                    HasFetchedPeripherals = false;
                    HasFetched = false;
                    IsLoading = true;
                    try
                    {
                        // The device model is loaded before the peripherals. FetchMobileDeviceiOS
                        // handles its own errors, so the catch below mostly receives failures from
                        // FetchPeripheralsiOS.
                        await FetchMobileDeviceiOS();
                        await FetchPeripheralsiOS();
                    }
                    catch (Exception ex)
                    {
                        IsLoading = false;
                        Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top, 2000);
                        ErrorHandler.HandleError(ex);
                    }
                });
                
                return;
            }

            var inventoryItemVM = inventoryMessage.inventoryItemVM;
            // The work order, parent id and quantity are read from the data service before
            // Task.Run, so the saved values are those present when the message arrived. EditLock
            // blocks edits during the save. UpdateItemQuantity catches service errors itself, so
            // both flags are cleared afterwards even when the save fails.
            if (inventoryItemVM.MustSaveQuantityUpdate)
            {
                var workOrderId = Mvx.Resolve<IDataService>().CurrentWorkOrder.Id;
                var parentId = Mvx.Resolve<IDataService>().ParentId;
                var newQty = Mvx.Resolve<IDataService>().ItemQuantity;

                Task.Run(async () =>
                {
                    IsLoading = true;
                    EditLock = true;
                    await UpdateItemQuantity(workOrderId, parentId, newQty);
                    IsLoading = false;
                    EditLock = false;
                });
                return;
            }

            // Any item type other than Mobile or Peripheral falls through without a reload.
            // Clearing the matching fetched flag stops CheckHasFetchedAll from ending loading
            // early. The fetch methods still decide from their own state and the data service's
            // change flags whether to call the service.
            switch (inventoryItemVM.InventoryType)
            {
                case InventoryItemViewModel.InventoryEnumType.Mobile:
                    IsLoading = true;
                    HasSaved = true;
                    HasFetchedMobileDevice = false;
                    Task.Run(async () =>
                    {
                        await FetchMobileDevice();
                    });
                    break;
                case InventoryItemViewModel.InventoryEnumType.Peripheral:
                    IsLoading = true;
                    HasSaved = true;
                    HasFetchedPeripherals = false;
                    Task.Run(async () =>
                    {
                        await FetchSerialisedPeripherals();

                    });
                    break;
            }
        }
        /// <summary>
        /// Clears the fetched flags and HasFetched so the next fetches run and loading must
        /// complete again; IsLoading is left as it is.
        /// </summary>
        public void ResetHasFetchedIsLoading()
        {
            HasFetchedMobileDevice = false;
            HasFetchedPeripherals = false;
            HasFetched = false;
        }
        /// <summary>
        /// Loading ends only when both the mobile device and the peripherals are marked fetched.
        /// Each fetch's finally block and each background item load calls this, so whichever
        /// finishes last clears IsLoading.
        /// </summary>
        public void CheckHasFetchedAll()
        {
            if (HasFetchedMobileDevice && HasFetchedPeripherals)
            {
                HasFetched = true;
                IsLoading = false;
            }
        }
        /// <summary>
        /// Reloads the mobile device unit only when there is no MobileInventory yet, or when the
        /// data service reports an item change or a serial number change. For example, with
        /// MobileInventory loaded, HasInventoryItemChanged false and
        /// HasInventorySerialNumberChanged true, HasFetchedMobileDevice becomes false and the
        /// service is called.
        /// </summary>
        public async Task FetchMobileDevice()
        {
            if (MobileInventory == null)
            {
                HasFetchedMobileDevice = false;
            }
            else
            {
                // Data has changed and needs to be fetched again
                if (_dataService.HasInventoryItemChanged)
                {
                    HasFetchedMobileDevice = false;
                }
                else
                {
                    HasFetchedMobileDevice = _dataService.HasInventorySerialNumberChanged ? false : true;
                }
            }

            if (HasFetchedMobileDevice) return;

            try
            {
                IsLoading = true;
                // Call API to Get Inventory Mobile Device
                MobileInventory = await _dataService.GetInventoryMobileDevice(_dataService.CurrentWorkOrder.Id, Messenger);

                // A missing device, or one without UnitType or Id, is replaced by a placeholder
                // that shows NotApplicable text. The placeholder counts as fetched, so loading can
                // still finish.
                if (MobileInventory == null || string.IsNullOrEmpty(MobileInventory.UnitType) || string.IsNullOrEmpty(MobileInventory.Id))
                {
                    MobileInventory = new InventoryUnitViewModel(Messenger)
                    {
                        UnitType = LanguageResolver.NotApplicable,
                        Serial = LanguageResolver.NotApplicable,
                        ConfigGroup = LanguageResolver.NotApplicable
                    };

                    if (MobileInventory.MobileDeviceItems == null)
                    {
                        MobileInventory.IsMobileNotAvailable = true;
                    }
                    HasFetchedMobileDevice = true;
                }
                else
                {
                    // The config group loads in the background and is not awaited, so the device
                    // appears before its config group arrives and the fetched flags do not wait
                    // for it.
                    Task.Run(async () => await MobileInventory.GetConfigGroup());

                    MobileInventory.EditMode = EditMode;

                    // When the item list is empty, mark the mobile device as having no items
                    if (MobileInventory.MobileDeviceItems == null || MobileInventory.MobileDeviceItems.Count <= 0)
                    {
                        MobileInventory.IsMobileNotAvailable = true;
                        AddButtonMode = (EditMode && !string.IsNullOrEmpty(MobileInventory.Serial)) ? true : false;
                        MobileInventory.MobileDeviceItems = new List<InventoryItemViewModel>();

                    }
                    else
                    {
                        // Each item is tagged as a mobile item and given the device Id as both
                        // DeviceId and ParentId. OnInventoryUpdateReceived switches on the
                        // InventoryType set here when the item later sends an update.
                        foreach (var item in MobileInventory.MobileDeviceItems)
                        {
                            item.IsEditable = EditMode;
                            AddButtonMode = EditMode ? true : false;
                            item.InventoryType = InventoryItemViewModel.InventoryEnumType.Mobile;
                            item.DeviceId = MobileInventory.Id;
                            item.ParentId = MobileInventory.Id;
                        }
                    }

                    // In edit mode the fetched flag is set only after the selectable item list has
                    // loaded in the background. The finally block's CheckHasFetchedAll therefore
                    // does not end loading yet; the background task calls it again once done.
                    if (EditMode)
                    {
                        Task.Run(async () =>
                        {
                            await MobileInventory.FetchItemsList();
                            HasFetchedMobileDevice = true;
                            CheckHasFetchedAll();
                        });

                    }
                    else
                    {
                        HasFetchedMobileDevice = true;
                    }
                }

                RaisePropertyChanged(() => MobileInventory);

                // FetchSerialisedPeripherals reads the same shared change flag, so a peripheral
                // fetch that runs after this one no longer sees the item change. Neither fetch
                // clears HasInventorySerialNumberChanged.
                _dataService.HasInventoryItemChanged = false;
            }
            catch (Exception ex)
            {
                // Errors are only shown as a toast here; they are not passed to ErrorHandler.
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top, 2000);
            }
            finally
            {
                CheckHasFetchedAll();
            }
        }

        /// <summary>
        /// Follows the same reload rule as FetchMobileDevice, but keys on an empty list instead of
        /// a missing unit. For example, two loaded peripherals with both change flags false give
        /// HasFetchedPeripherals true and an immediate return.
        /// </summary>
        public async Task FetchSerialisedPeripherals()
        {
            if (PeripheralListItems == null || PeripheralListItems.Count <= 0)
            {
                HasFetchedPeripherals = false;
            }
            else
            {
                HasFetchedPeripherals = (_dataService.HasInventoryItemChanged || _dataService.HasInventorySerialNumberChanged) ? false : true;
            }

            if (HasFetchedPeripherals) return;

            try
            {
                IsLoading = true;
                PeripheralListItems.Clear();
                PeripheralListItems = await _dataService.GetInventorySerialisedPeripherals(_dataService.CurrentWorkOrder.Id);

                // With no peripherals, a single placeholder unit flagged IsPeripheralNotAvailable
                // is added so the view has something to show; it counts as fetched.
                if (PeripheralListItems == null || PeripheralListItems.Count <= 0)
                {
                    var inventoryUnitVM = new InventoryUnitViewModel(Messenger);
                    inventoryUnitVM.IsPeripheralNotAvailable = true;
                    inventoryUnitVM.AddButtonMode = false;
                    inventoryUnitVM.PeriperheralInventoryItems = new List<InventoryItemViewModel>();
                    PeripheralListItems.Add(inventoryUnitVM);
                    HasFetchedPeripherals = true;
                }
                else
                {
                    foreach (var peripheral in PeripheralListItems)
                    {
                        // Peripherals take the mobile device Id as their parent, or null when no
                        // mobile unit is loaded. The link is only set when FetchMobileDevice has
                        // completed first.
                        peripheral.ParentId = MobileInventory == null ? null : MobileInventory.Id;
                        peripheral.EditMode = EditMode;
                        peripheral.AddButtonMode = EditMode;
                        peripheral.IsPeripheralAvailable = true;

                        // Peripheral Contains No items
                        if (peripheral.PeriperheralInventoryItems == null || peripheral.PeriperheralInventoryItems.Count <= 0)
                        {
                            peripheral.PeriperheralInventoryItems = new List<InventoryItemViewModel>();
                        }
                        else
                        {
                            foreach (var item in peripheral.PeriperheralInventoryItems)
                            {
                                item.IsEditable = EditMode;
                                item.InventoryType = InventoryItemViewModel.InventoryEnumType.Peripheral;
                                item.ParentId = item.Id;
                            }
                        }
                        // In edit mode each peripheral loads its item list in the background.
                        // After each load, the flag is recomputed over all peripherals, so it
                        // becomes true, and triggers CheckHasFetchedAll, once every peripheral
                        // reports HasFetchInventoryItems. Faults in these loads go to
                        // ErrorHandler.
                        if (EditMode)
                        {

                            Task.Run(async () =>
                            {
                                await peripheral.FetchItemsList();
                                HasFetchedPeripherals = PeripheralListItems.All(arg => arg.HasFetchInventoryItems == true);
                                if (HasFetchedPeripherals)
                                {
                                    CheckHasFetchedAll();
                                }

                            }).ContinueWith((arg1, arg2) => ErrorHandler.HandleError(arg1.Exception), SynchronizationContext.Current, TaskContinuationOptions.OnlyOnFaulted);
                        }
                        else
                        {
                            // Outside edit mode no item lists are fetched, so the peripherals
                            // count as loaded straight away.
                            HasFetchedPeripherals = true;
                        }
                    }
                }
                RaisePropertyChanged(() => PeripheralListItems);

                _dataService.HasInventoryItemChanged = false;

            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top, 2000);
                ErrorHandler.HandleError(ex);
            }
            finally
            {
                CheckHasFetchedAll();
            }
        }

        /// <summary>
        /// Raises change notifications for both unit collections so views re-read them after their
        /// contents change in place.
        /// </summary>
        public void ReLoadItems()
        {
            RaisePropertyChanged(() => PeripheralListItems);
            RaisePropertyChanged(() => MobileInventory);

        }

        /// <summary>
        /// Returns the service's result, or false after showing a toast when the call throws. Only
        /// parentId and newQuantity reach the service.
        /// </summary>
        public async Task<bool> UpdateItemQuantity(string workOrderId, string parentId, int newQuantity)
        {
            bool response = false;
            try
            {
                response = await _dataService.UpdateItemQuantity(parentId, newQuantity);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(ex.Message, ToastGravity.Top, 2000);

            }
            return response;
        }
        #endregion

        #region Action Commands
        /// <summary>
        /// Commands are created on first access and then cached; NextCommand and DoneCommand both
        /// run DoDone.
        /// </summary>
        private MvvmCross.Core.ViewModels.MvxCommand _nextCommand;
        public ICommand NextCommand
        {
            get
            {
                _nextCommand = _nextCommand ?? new MvvmCross.Core.ViewModels.MvxCommand(DoDone);
                return _nextCommand;
            }
        }

        private MvvmCross.Core.ViewModels.MvxCommand _okCommand;
        public ICommand OkCommand
        {
            get
            {
                _okCommand = _okCommand ?? new MvvmCross.Core.ViewModels.MvxCommand(DoOk);
                return _okCommand;
            }
        }

        private MvvmCross.Core.ViewModels.MvxCommand _doneCommand;
        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvvmCross.Core.ViewModels.MvxCommand(DoDone);
                return _doneCommand;
            }
        }

        private MvvmCross.Core.ViewModels.MvxCommand<InventoryItemViewModel> _selectedCommand;
        public ICommand SelectedCommand
        {
            get
            {
                _selectedCommand = _selectedCommand ?? new MvvmCross.Core.ViewModels.MvxCommand<InventoryItemViewModel>(DoSelectItem);
                return _selectedCommand;
            }
        }
        /// <summary>
        /// Handles a tap on a table row and passes the row's details to other screens through
        /// properties on the data service.
        /// </summary>
        public void DoSelectItem(InventoryItemViewModel itemVM)
        {

            // Setting false first when the flag is already true gives bound views a false-to-true
            // change on every selection.
            if (MustRefresh)
            {
                MustRefresh = false;
            }
            MustRefresh = true;
            if (Mvx.Resolve<IDataService>().IsItemQuantityUpdated)
            {
                Mvx.Resolve<IDataService>().IsItemQuantityUpdated = false;
            }

            // Defaults for the product details sent with an add-item request.
            string productName = "ProductName";
            string assetId = "";
            string pricingType = "";
            switch (itemVM.CellType)
            {
                // A list row stores its label, value, row Index and Id on the data service, and
                // then the table is rebuilt. UpdateDataSourceItemQuantity later uses the stored
                // index to find the row again, which holds only while the rebuilt table keeps the
                // same row order.
                case InventoryItemCellType.ListItem:
                    Mvx.Resolve<IDataService>().ItemLabel = itemVM.ItemLabel;
                    Mvx.Resolve<IDataService>().ItemValue = itemVM.ItemValue;
                    Mvx.Resolve<IDataService>().ItemQuantityIndex = itemVM.Index;
                    Mvx.Resolve<IDataService>().ParentId = itemVM.Id;
                    Combine_MobilePeripheralsOther();
                    MustRefresh = true;
                    break;
                case InventoryItemCellType.DataItem:
                case InventoryItemCellType.AddItem:

                    // Only rows labelled exactly "Serial", or add-item rows, go further. Section 0
                    // reads the mobile device model and section n reads
                    // ModelInventoryPeripherals[n - 1]; for example, section 2 uses
                    // ModelInventoryPeripherals[1].
                    if (itemVM.ItemLabel == "Serial" || itemVM.CellType == InventoryItemCellType.AddItem)
                    {
                        if (itemVM.InventorySectionIndex >= 0)
                        {
                            if (itemVM.InventorySectionIndex == 0)
                            {
                                productName = ModelInventoryMobileDevice.ProductName;
                                assetId = ModelInventoryMobileDevice.Id;
                                pricingType = ModelInventoryMobileDevice.PricingType;
                            }
                            else
                            {
                                productName = ModelInventoryPeripherals[itemVM.InventorySectionIndex - 1].ProductName;
                                assetId = ModelInventoryPeripherals[itemVM.InventorySectionIndex - 1].Id;
                                pricingType = ModelInventoryPeripherals[itemVM.InventorySectionIndex - 1].PricingType;
                            }
                        }
                        else
                        {
                            productName = "No Product Name";
                        }

                        // For add-item rows, the parent asset Id and the items already present are
                        // stored on the data service and also sent in the request as ExcludeItems.
                        // The mobile device's list is built from item Ids, while a peripheral's
                        // list is built from item Names.
                        if (itemVM.CellType == InventoryItemCellType.AddItem)
                        {
                            List<string> excludeProduct = new List<string>();
                            AddItemViewModel addItemVM;
                            if (itemVM.InventorySectionIndex == 0)
                            {
                                Mvx.Resolve<IDataService>().AddItemParentId = ModelInventoryMobileDevice.Id;
                                foreach (var item in ModelInventoryMobileDevice.ItemList)
                                {
                                    excludeProduct.Add(item.Id);
                                }
                            }
                            else {
                                Mvx.Resolve<IDataService>().AddItemParentId = ModelInventoryPeripherals[itemVM.InventorySectionIndex - 1].Id;
                                foreach (var item in ModelInventoryPeripherals[itemVM.InventorySectionIndex - 1].ItemList)
                                {
                                    excludeProduct.Add(item.Name);
                                }
                            }

                            // The request carries the asset Id as both id and ParentId, along with
                            // the work order's price book, account and fitment center ids. It is
                            // handed to InventoryAddItemViewModel on navigation.
                            addItemVM = new AddItemViewModel
                            {
                                id = assetId,
                                WorkOrderId = _dataService.CurrentWorkOrder.Id,
                                ParentId = assetId,
                                PriceBookId = Mvx.Resolve<IDataService>().CurrentWorkOrder.PriceBookId,
                                PricingType = pricingType,
                                AccountId = _dataService.CurrentWorkOrder.AccountId,
                                FitmentCenterId = _dataService.CurrentWorkOrder.FitmentCenterId,
                                ProductName = productName,
                                ExcludeItems = excludeProduct
                            };
                            Mvx.Resolve<IDataService>().ExcludeItems = excludeProduct;

                            NavigationService.Navigate<InventoryAddItemViewModel, AddItemViewModel>(addItemVM);

                        }
                    }
                    break;
            }
        }

        #endregion

        #region UI Region
        /// <summary>
        /// Removes the message subscription held in the data service before closing, so a closed
        /// screen stops reacting to inventory updates.
        /// </summary>
        private void DoDone()
        {
           
            Messenger.Unsubscribe<InventoryUpdateMessage>(_dataService.InventorySubscriptionToken);
            this.Close(this);
        }

        /// <summary>
        /// Same steps as DoDone: unsubscribe, then close.
        /// </summary>
        private void DoOk()
        {
            Messenger.Unsubscribe<InventoryUpdateMessage>(_dataService.InventorySubscriptionToken);
            this.Close(this);
        }

        /// <summary>
        /// This method Adds the Mobile Device to Table Source, in either Echo Mode or Edit Mode
        /// </summary>
        public bool AddMobileDeviceToTableSource()
        {
            // isEditItem is passed as each row's isGreyedOut, so item-related rows are greyed when
            // the device has no serial number and shown normally when it has one.
            bool isEditItem = true;

   
            // Resetting the counter tags every row of this section as section 0;
            // AddPeripheralsToTableSource counts up from here.
            InventorySectionIndex = 0;

            // if SerialNumber != null or "", make isEditItem = false,~
            if (HaveMobileDeviceSerialNumber)
            {
                isEditItem = false;
            }
            else
            {
                isEditItem = true;
            }
            

            // Header, separator and sub-header rows are never greyed and carry the device Id.
            CreateTableSourceItem(LanguageResolver.INVENTORY, "", InventoryItemCellType.Header, false, ModelInventoryMobileDevice.Id, false);
            CreateTableSourceItem("", "", InventoryItemCellType.Separator, false, ModelInventoryMobileDevice.Id, false);
            CreateTableSourceItem(LanguageResolver.MOBILEDEVICE, "", InventoryItemCellType.SubHeader, false, ModelInventoryMobileDevice.Id, false);

            if (ModelInventoryMobileDevice.Name != null)
            {
                CreateTableSourceItem(UnitTypeLabel, ModelInventoryMobileDevice.Name, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }
            else {
                CreateTableSourceItem(UnitTypeLabel, LanguageResolver.None, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }

            if (ConfigGroup != null)
            {
                CreateTableSourceItem(ConfigGroupLabel, ConfigGroup, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }
            else 
            {
                // Only a missing config group greys its row, and the row then shows
                // LanguageResolver.None.
                CreateTableSourceItem(ConfigGroupLabel, LanguageResolver.None, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, true);
            }
 
            // The serial is shown only when the flag is set and the serial is non-empty; otherwise
            // the row shows the add-serial prompt text.
            if (HaveMobileDeviceSerialNumber && ModelInventoryMobileDevice.SerialNumber != null && ModelInventoryMobileDevice.SerialNumber != "")
            {
                CreateTableSourceItem(SerialLabel, ModelInventoryMobileDevice.SerialNumber, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }
            else 
            {
                CreateTableSourceItem(SerialLabel, LanguageResolver.AddSerialNumberLabel, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }

            if (ModelInventoryMobileDevice.ImeiNumber != null)
            {
                CreateTableSourceItem(IMEILabel, ModelInventoryMobileDevice.ImeiNumber, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }
            else {
            CreateTableSourceItem(IMEILabel, LanguageResolver.None, InventoryItemCellType.DataItem, false, ModelInventoryMobileDevice.Id, false);
            }

            CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, false, "", isEditItem);
            CreateTableSourceItem(LanguageResolver.Item, LanguageResolver.QTY, InventoryItemCellType.SubHeader, false, "", isEditItem);

           
            if (ModelInventoryMobileDevice.ItemList != null && ModelInventoryMobileDevice.ItemList.Count > 0)
            {
                foreach (var inventoryItem in ModelInventoryMobileDevice.ItemList)
                {
                    // The data service's ParentId is overwritten for each item, so after the loop
                    // it holds the last item's Id.
                    Mvx.Resolve<IDataService>().ParentId = inventoryItem.Id;
                    CreateTableSourceItem(inventoryItem.Name, inventoryItem.Quantity.ToString(), InventoryItemCellType.ListItem, false, inventoryItem.Id, isEditItem);
                }
            }
            else {
                // An empty item list shows one NotApplicable sub-header row in place of list rows.
                CreateTableSourceItem(LanguageResolver.NotApplicable, "", InventoryItemCellType.SubHeader, false, "", isEditItem);
            }

            // Add-item rows exist only in edit mode. DoSelectItem treats a tap on this row as an
            // add request for section 0.
            if (EditMode)
            {
                CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, false, "", isEditItem);
                CreateTableSourceItem(LanguageResolver.AddNewItem, "", InventoryItemCellType.AddItem, false, "", isEditItem);
            }

            CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, false, "", isEditItem);
            CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, false, "", isEditItem);


            return true;
        }

        // Have Serial Number : Set To False
        // Have No Serial Number: Set To True 

        /// <summary>
        /// This method adds peripherals to table source, creates each peripheral section one by one.
        /// </summary>
        public bool AddPeripheralsToTableSource()
        {

            // Uses the same greying rule as the mobile section, based on the mobile device's
            // serial.
            bool isEditItem = true;

            if (!HaveMobileDeviceSerialNumber)
            {
                isEditItem = true;
            }
            else
            {
                isEditItem = false;
            }
            // These leading rows keep the section counter left by the mobile section, which is 0
            // when this runs after AddMobileDeviceToTableSource.
            CreateTableSourceItem("", "", InventoryItemCellType.Spacer, true, "", isEditItem);
            CreateTableSourceItem(LanguageResolver.PERIPHERALS, "", InventoryItemCellType.SubHeader, true, "", isEditItem);

            if (ModelInventoryPeripherals != null && ModelInventoryPeripherals.Count > 0)
            {
                CreateTableSourceItem("", "", InventoryItemCellType.Separator, true, "", isEditItem);

                foreach (var inventoryPeripheral in ModelInventoryPeripherals)
                {
                    if (!HaveMobileDeviceSerialNumber)
                    {
                        isEditItem = true;
                    }
                    else
                    {
                        isEditItem = false;
                    }

                    // Incremented before any of this peripheral's rows are made, so the first
                    // peripheral's rows are section 1, which DoSelectItem maps to
                    // ModelInventoryPeripherals[0].
                    InventorySectionIndex++;

                    CreateTableSourceItem("", "", InventoryItemCellType.Spacer, true, "", isEditItem);

                    if (inventoryPeripheral.Name != null)
                    {
                        CreateTableSourceItem(UnitTypeLabel, inventoryPeripheral.Name, InventoryItemCellType.DataItem, true, inventoryPeripheral.Id, isEditItem);
                    }
                    else {
                        CreateTableSourceItem(UnitTypeLabel, LanguageResolver.None, InventoryItemCellType.DataItem, true, inventoryPeripheral.Id, isEditItem);
                    }

                    // Unlike the mobile section, any non-null serial is shown, even an empty one,
                    // and the greying depends on the mobile device's serial rather than this
                    // peripheral's.
                    if (inventoryPeripheral.SerialNumber != null)
                    {
                        CreateTableSourceItem(SerialLabel, inventoryPeripheral.SerialNumber, InventoryItemCellType.DataItem, true, inventoryPeripheral.Id, isEditItem);
                    }
                    else {
                        CreateTableSourceItem(SerialLabel, LanguageResolver.AddSerialNumberLabel, InventoryItemCellType.DataItem, true, inventoryPeripheral.Id, isEditItem);
                    }

                    if (inventoryPeripheral.ImeiNumber != null)
                    {
                        CreateTableSourceItem(IMEILabel, inventoryPeripheral.ImeiNumber, InventoryItemCellType.DataItem, true, inventoryPeripheral.Id, isEditItem);
                    }
                    else {
                        CreateTableSourceItem(IMEILabel, LanguageResolver.None, InventoryItemCellType.DataItem, true, inventoryPeripheral.Id, isEditItem);
                    }


                    CreateTableSourceItem("", "", InventoryItemCellType.Spacer, true, "", isEditItem);
                    CreateTableSourceItem("", "", InventoryItemCellType.Spacer, true, "", isEditItem);
                    CreateTableSourceItem(LanguageResolver.Item, LanguageResolver.QTY, InventoryItemCellType.SubHeader, true, inventoryPeripheral.Id, isEditItem);

                    if (inventoryPeripheral.ItemList != null && inventoryPeripheral.ItemList.Count > 0)
                    {
                        foreach (var inventoryItem in inventoryPeripheral.ItemList)
                        {
                            CreateTableSourceItem(inventoryItem.Name, inventoryItem.Quantity.ToString(), InventoryItemCellType.ListItem, true, inventoryItem.Id, isEditItem);
                        }
                    }
                    else
                    {
                        CreateTableSourceItem(LanguageResolver.NotApplicable, "", InventoryItemCellType.SubHeader, true, inventoryPeripheral.Id, isEditItem);
                    }

                    // Add-item rows again appear only in edit mode and carry this peripheral's
                    // section number, which DoSelectItem uses to find its model.
                    if (EditMode)
                    {
                        CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, true, "", isEditItem);
                        CreateTableSourceItem(LanguageResolver.AddNewItem, "", InventoryItemCellType.AddItem, true, "", isEditItem);
                    }

                    CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, true, "", isEditItem);
                    CreateTableSourceItem(" ", " ", InventoryItemCellType.Spacer, true, "", isEditItem);
                    // Each peripheral block closes with a separator that carries the peripheral's
                    // Id.
                    CreateTableSourceItem(" ", " ", InventoryItemCellType.Separator, true, inventoryPeripheral.Id, isEditItem);
                }
            }
            else {
                // With no peripherals, a single sub-header row with fixed text is shown, and it is
                // always greyed.
                CreateTableSourceItem("NO PERIPHERALS ", "IN INVENTORY", InventoryItemCellType.SubHeader, true, "", true);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the whole table and returns its height; Index starts at -1 so the first row
        /// gets 0. For example, a mobile device with two items in edit mode gives 15 rows, indexed
        /// 0 to 14: header, separator, sub-header, four data rows, spacer, item sub-header, two
        /// list rows, spacer, add row and two spacers.
        /// </summary>
        public float Combine_MobilePeripheralsOther()
        {
            InventoryTableSource.Clear();
            Index = -1;
            AddMobileDeviceToTableSource();
            AddPeripheralsToTableSource();
            return CalculateRowHeightForSource();
        }

        #region CreateTableSourceItem
        /// <summary>
        /// Only advances Index and adds no row, so any row created after it gets an Index one
        /// greater than its position in InventoryTableSource.
        /// </summary>
        public void CreateTableSourceItem2(ModelInventoryItem item, InventoryItemCellType cType, bool greyBackground)
        {

            Index++;
        }

        /// <summary>
        /// Appends one row stamped with the next Index, the current InventorySectionIndex and the
        /// current EditMode as IsEditable.
        /// </summary>
        public void CreateTableSourceItem(string itemlabel, string itemvalue, InventoryItemCellType cType, bool greyBackground, string id, bool isGreyedOut)
        {
            Index++;

            bool itemValueDarkBold = false;

            // Compared with a fixed string, while the builders pass UnitTypeLabel from
            // LanguageResolver, so the value is bold only when that text matches exactly.
            if (itemlabel == "Unit type")
            {
                itemValueDarkBold = true;
            }
            var item = new InventoryItemViewModel(Messenger)
            {
                Id = id,
                ItemLabel = itemlabel,
                ItemValue = itemvalue,
                CellType = cType,
                Index = Index,
                ItemValueDarkBold = itemValueDarkBold,
                GreyBackground = greyBackground,
                InventorySectionIndex = InventorySectionIndex,
                IsEditable = EditMode,
                IsGreyedOut = isGreyedOut
            };

            InventoryTableSource.Add(item);
        }

        #endregion
        /// <summary>
        /// This method calculates the height needed for the cell in the table source. 
        /// Based on different cell types, the height will vary.
        /// </summary>
        /// <returns>The row height for source.</returns>
        public float CalculateRowHeightForSource()
        {
			// Sums a height per row type. The 15-row mobile section above gives HeaderRowHeight +
			// 10 (separator) + 2×30 (sub-headers) + 4×30 (data) + 2×30 (list) + 25 (add row) +
			// 4×10 (spacers) = HeaderRowHeight + 315.
			float totalRowHeight = 0;

			foreach (var inventoryItem in InventoryTableSource)
            {
                switch (inventoryItem.CellType)
                {
                    case InventoryItemCellType.Header:
                        totalRowHeight += Constants.HeaderRowHeight;
                        break;

                    // addItemRow : 25
                    case InventoryItemCellType.AddItem:
                        totalRowHeight += AddItemRowHeight;
                        break;

                    // dataItemRow : 30 
                    case InventoryItemCellType.DataItem:
						totalRowHeight += DataItemRowHeight;
                        break;
                    // listItemRow : 30
                    case InventoryItemCellType.ListItem:
                        totalRowHeight += ListItemRowHeight;
                        break;

                    // separator : 10
                    case InventoryItemCellType.Separator:
                        totalRowHeight += SeparatorRowHeight;
                        break;

                    // subHeaderRow : 30
                    case InventoryItemCellType.SubHeader:
                        totalRowHeight += SubHeaderRowHeight;
                        break;

                    // spacer : 10
                    case InventoryItemCellType.Spacer:
                        totalRowHeight += SpacerRowHeight;
                        break;

                    // Any cell type not listed above falls back to DefaultItemRowHeight.
                    default:
                        totalRowHeight += DefaultItemRowHeight;
                        break;
                }
            }

            return totalRowHeight;
        }

        #endregion

      

        /// <summary>
        /// Applies a quantity chosen elsewhere: it clears the update flag, writes the new quantity
        /// text into the row at ItemQuantityIndex, then saves it for the data service's ParentId.
        /// The index must still point into the current table, since List indexing throws for an
        /// out-of-range value. Unlike UpdateItemQuantity, service errors reach the caller.
        /// </summary>
        public async Task UpdateDataSourceItemQuantity()
        {
            Mvx.Resolve<IDataService>().IsItemQuantityUpdated = false;
            InventoryTableSource[Mvx.Resolve<IDataService>().ItemQuantityIndex].ItemValue = Mvx.Resolve<IDataService>().ItemQuantityValueString;
            var parentId = Mvx.Resolve<IDataService>().ParentId;
            var newQty = Mvx.Resolve<IDataService>().ItemQuantity;
            await _dataService.UpdateItemQuantity(parentId, newQty);
        }

        #region FitmentCenter
        /// <summary>
        /// Loads the raw mobile device model for the table path and skips when it is already
        /// fetched. Errors go to ErrorHandler and leave the flag false, so CheckHasFetchedAll keeps
        /// loading on until a later fetch succeeds.
        /// </summary>
        public async Task FetchMobileDeviceiOS()
        {
            if (HasFetchedMobileDevice)
                return;
            try
            {
                
                ModelInventoryMobileDevice = await _dataService.FetchGetInventoryMobileDevice(_dataService.CurrentWorkOrder.Id);
                // A null or empty serial sets HaveMobileDeviceSerialNumber to false, which greys
                // item rows in both table sections.
                if (ModelInventoryMobileDevice.SerialNumber != null && ModelInventoryMobileDevice.SerialNumber != "")
                {
                    HaveMobileDeviceSerialNumber = true;
                }
                else
                {
                    HaveMobileDeviceSerialNumber = false;
                }
                
                HasFetchedMobileDevice = true;

            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
            }
            finally
            {
                CheckHasFetchedAll();
            }
        }

        /// <summary>
        /// Unlike the mobile fetch, this always calls the service and has no catch, so errors reach
        /// the caller after CheckHasFetchedAll has run. OnInventoryUpdateReceived turns them into a
        /// toast.
        /// </summary>
        public async Task FetchPeripheralsiOS()
        {
            try
            {
                
                ModelInventoryPeripherals = await _dataService.FetchGetInventoryPeripherals(_dataService.CurrentWorkOrder.Id);

                HasFetchedPeripherals = true;
                   
            }
            finally
            {
                CheckHasFetchedAll();
            }
        }

        /// <summary>
        /// Loads the configuration group once per instance from the work order's environment key,
        /// organisation and asset ids. It sets IsLoading, but only CheckHasFetchedAll clears it,
        /// and that needs the device and peripheral flags; errors reach the caller.
        /// </summary>
        public async Task FetchConfigDetail()
        {
            if (HasFetchedConfig)
                return;
            IsLoading = true;
            try
            {
                    
                    ConfigGroupSummaryModel configUnitModel = await _dataService.GetConfigurationGroupSummary(_dataService.CurrentWorkOrder.EnvironmentKey, _dataService.CurrentWorkOrder.OrganisationId, _dataService.CurrentWorkOrder.AssetId);

                if (configUnitModel != null)
                {
                    ConfigGroup = configUnitModel.ConfigurationGroup;
                }
                else {
                    // Storing the literal "None" keeps ConfigGroup non-null, so
                    // AddMobileDeviceToTableSource shows this text in an ungreyed row.
                    ConfigGroup = "None";
                }
                    
                HasFetchedConfig = true;
                  

            }
            finally
            {
                CheckHasFetchedAll();
            }
        }


      
        #endregion
    }



}
