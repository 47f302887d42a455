/*
 * Holds the display and edit state of one unit on the assembly and disassembly page. It covers
 * localized labels, identity fields that swap blank values for placeholder text, edit-mode
 * styling, and the mobile device and peripheral item lists with flags derived from them. The
 * edit-serial command sends a snapshot of the identity fields to the serial editor.
 * GetConfigGroup, SaveNewInventoryItem and FetchItemsList go through the shared data service: they
 * read its current work order and set its HasInventoryItemChanged flag. A successful save is
 * announced through the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.UI;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common;
using TechnicianTool.Mobile.Api.Shared.Models.Config;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Represents a viewmodel for a UNIT used in the Assembly and Disassembly page
    /// </summary>
    public class InventoryUnitViewModel : MessengerBaseViewModel
    {
        /// <summary>
        /// Resolved from the MvvmCross container in the constructor rather than injected, so its
        /// CurrentWorkOrder and HasInventoryItemChanged are the same shared state other code sees.
        /// </summary>
        private IDataService _dataService;
        public IMvxMessenger _messenger;

        public InventoryUnitViewModel(IMvxMessenger messenger) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
            _messenger = messenger;
        }

        /// <summary>
        /// Each label is read from LanguageResolver on every get; some are upper-cased with the
        /// invariant culture so the casing does not depend on the device locale.
        /// </summary>
        public string Itemheading => LanguageResolver.ItemHeading.ToUpperInvariant();
        public string UnitTypeLabel => LanguageResolver.UnitType;
        public string ConfigGroupLabel => LanguageResolver.ConfigGroup;
        public string SerialLabel => LanguageResolver.Serial;
        public string IMEILabel => LanguageResolver.IMEI.ToUpperInvariant();
        public string QuantityHeading => LanguageResolver.QuantityHeading.ToUpperInvariant();
        public string AddNewItemLabel => LanguageResolver.AddItemLabel;
        public string NotApplicableLabel => LanguageResolver.NotApplicable;

        private string _id;
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        private string _unitType;
        public string UnitType
        {
            get
            {
                return _unitType;
            }
            // Null or empty input is stored as the localized not-applicable text, so after any
            // assignment UnitType is never null or empty; GetConfigGroup relies on this when it
            // compares against that text.
            set
            {
                _unitType = value;
                if (string.IsNullOrEmpty(value))
                {
                    _unitType = LanguageResolver.NotApplicable;
                }
                RaisePropertyChanged(() => UnitType);
            }
        }

        private string _serial;
        public string Serial
        {
            get
            {
                return _serial;
            }
            // Null or empty input is replaced by the add-serial prompt, so the view shows a prompt
            // instead of a blank, and Serial reads back the prompt text rather than an empty
            // string.
            set
            {
                _serial = value;
                if (string.IsNullOrEmpty(value))
                {
                    _serial = LanguageResolver.AddSerialNumberLabel;
                }
                RaisePropertyChanged(() => Serial);
            }
        }

        private string _iMEI;
        public string IMEI
        {
            get
            {
                return _iMEI;
            }
            set
            {
                _iMEI = value;
                RaisePropertyChanged(() => IMEI);
            }
        }


        /// <summary>
        /// Starts as the primary colour and is switched between green and primary by the EditMode
        /// setter.
        /// </summary>
        private MvxColor _serialTextColor = Colors.Primary;
        public MvxColor SerialTextColor
        {
            get => _serialTextColor;
            set
            {
                _serialTextColor = value;
                RaisePropertyChanged(() => SerialTextColor);
            }
        }

        private string _configGroup;
        public string ConfigGroup
        {
            get
            {
                return _configGroup;
            }
            set
            {
                _configGroup = value;
                RaisePropertyChanged(() => ConfigGroup);
            }
        }

        /// <summary>
        /// List of Mobile Device Inventory Items available to install
        /// </summary>
        private List<InventoryItemViewModel> _mobileDeviceItems;
        public List<InventoryItemViewModel> MobileDeviceItems
        {
            get => _mobileDeviceItems;
            // Recomputes IsMobileNotAvailable with a null-or-empty test: assigning an empty list
            // sets it true, while assigning a list of three items sets it false.
            set
            {
                _mobileDeviceItems = value;
                IsMobileNotAvailable = MobileDeviceItems == null || MobileDeviceItems.Count <= 0;
                RaisePropertyChanged(() => MobileDeviceItems);
            }
        }

        /// <summary>
        /// List of Peripherals Inventory Items available to install
        /// </summary>
        private List<InventoryItemViewModel> _peripheralsInventoryItems;
        public List<InventoryItemViewModel> PeriperheralInventoryItems
        {
            get => _peripheralsInventoryItems;
            // Recomputes IsPeripheralItemsAvailable with the same null-or-empty test used for the
            // mobile list, so null or zero items give true and any items give false.
            set
            {
                _peripheralsInventoryItems = value;
                IsPeripheralItemsAvailable = _peripheralsInventoryItems == null || PeriperheralInventoryItems.Count <= 0;
                RaisePropertyChanged(() => PeriperheralInventoryItems);
            }
        }

        private List<InventoryItemViewModel> _inventoryItemsDropDownList = new List<InventoryItemViewModel>();
        /// <summary>
        /// List of Inventory Items available to install from Inventory Data
        /// </summary>
        public List<InventoryItemViewModel> InventoryItemsDropDownList
        {
            get => _inventoryItemsDropDownList;
            // Any assignment, even an empty list, sets HasFetchInventoryItems; FetchItemsList
            // stores its result through this setter.
            set
            {
                _inventoryItemsDropDownList = value;
                HasFetchInventoryItems = true;
                RaisePropertyChanged(() => InventoryItemsDropDownList);
            }
        }

        private bool _editMode;
        public bool EditMode
        {
            get => _editMode;
            // Both the colour and the serial are derived from the new mode, and Serial is written
            // in both cases. That write goes through the Serial setter, which swaps null or empty
            // for the prompt, so after any EditMode assignment Serial is non-empty and a Serial
            // change is raised.
            set
            {
                _editMode = value;
                SerialTextColor = _editMode ? Colors.TalsatixGreen : Colors.Primary;
                Serial = _editMode && string.IsNullOrEmpty(Serial) ? LanguageResolver.AddSerialNumberLabel : Serial;
                RaisePropertyChanged(() => EditMode);
            }
        }

        private string _addDrawable = "ic_add";
        public string AddDrawable => _addDrawable;

        /// <summary>
        /// These plain auto-properties raise no change notification; DoEditSerial copies
        /// ProductName, ProductId and DeviceId into the edit parameter.
        /// </summary>
        public string ProductName { get; set; }
        public string ProductId { get; set; }
        public string DeviceId { get; set; }
        public string AssetId { get; set; }
        public string PricingType { get; set; }
        public string ParentId { get; set; }

        private bool _isNotAvailable;
        public bool IsPeripheralNotAvailable
        {
            get => _isNotAvailable;
            // Routes through IsPeripheralAvailable, so the two flags always hold opposite values
            // and both raise notifications.
            set
            {
                _isNotAvailable = value;
                IsPeripheralAvailable = !_isNotAvailable;
                RaisePropertyChanged(() => IsPeripheralNotAvailable);
            }
        }

        private bool _isPeripheralAvailable;
        public bool IsPeripheralAvailable
        {
            get => _isPeripheralAvailable;
            // Also writes the opposite backing field directly, which keeps the pair complementary
            // but raises no notification for IsPeripheralNotAvailable.
            set
            {
                _isPeripheralAvailable = value;
                _isNotAvailable = !_isPeripheralAvailable;
                RaisePropertyChanged(() => IsPeripheralAvailable);
            }
        }

        private bool _isPeripheralItemsAvailable;
        public bool IsPeripheralItemsAvailable
        {
            get => _isPeripheralItemsAvailable;
            set
            {
                _isPeripheralItemsAvailable = value;
                RaisePropertyChanged(() => IsPeripheralItemsAvailable);
            }
        }

        private bool _isMobileNotAvailable;
        public bool IsMobileNotAvailable
        {
            get => _isMobileNotAvailable;
            set
            {
                _isMobileNotAvailable = value;
                RaisePropertyChanged(() => IsMobileNotAvailable);
            }
        }

        private bool _addButtonMode;
        public bool AddButtonMode
        {
            get => _addButtonMode;
            set
            {
                _addButtonMode = value;
                RaisePropertyChanged(() => AddButtonMode);
            }
        }

        public bool HasFetchInventoryItems { get; set; }

        private IMvxAsyncCommand _editSerialCommand;
        /// <summary>
        /// The command is created on first read and cached, so later reads return the same
        /// instance.
        /// </summary>
        public ICommand EditSerialCommand => _editSerialCommand ?? (_editSerialCommand = new MvxAsyncCommand(DoEditSerial));
        /// <summary>
        /// Packs the identity fields into a SimpleInventoryViewModel and navigates to the serial
        /// editor. Serial may be the add-serial prompt text when no serial was set; IMEI, AssetId,
        /// PricingType and ParentId are not passed.
        /// </summary>
        private async Task DoEditSerial()
        {
            var parameter = new SimpleInventoryViewModel
            {
                Id = Id,
                UnitType = UnitType,
                Serial = Serial,
                ProductName = ProductName,
                ProductId = ProductId,
                DeviceId = DeviceId
            };

            await NavigationService.Navigate<EditDeviceSerialViewModel, SimpleInventoryViewModel>(parameter);
        }

        /// <summary>
        /// Requires UnitType to have been assigned first, because calling Equals on a null UnitType
        /// throws. The lookup key is the current work order's environment, organisation and asset,
        /// not this unit's AssetId.
        /// </summary>
        public async Task GetConfigGroup()
        {
            var configGroupItem = await _dataService.GetConfigurationGroupSummary(_dataService.CurrentWorkOrder.EnvironmentKey, _dataService.CurrentWorkOrder.OrganisationId, _dataService.CurrentWorkOrder.AssetId);
            // Takes the summary's group only when a summary came back and the unit type is not the
            // not-applicable text; otherwise the group shows not-applicable.
            ConfigGroup = configGroupItem != null && !UnitType.Equals(LanguageResolver.NotApplicable) ? configGroupItem.ConfigurationGroup : LanguageResolver.NotApplicable;
        }

        public async Task SaveNewInventoryItem(InventoryItemViewModel ivm)
        {
            // The data service returns a boolean success flag for adding the item under
            // ivm.ParentId with the converted quantity.
            var hasSavedInventoryItem = await _dataService.AddInventoryItem(ivm.ParentId, ivm.Id, ivm.ItemValue.ToInt());
            if (hasSavedInventoryItem)
            {
                // The shared flag is overwritten on every call, so it reflects only the most
                // recent save attempt.
                _dataService.HasInventoryItemChanged = true;

                // Subscribers to InventoryUpdateMessage receive the same ivm instance that was
                // saved.
                Messenger.Publish(new InventoryUpdateMessage(ivm));
            }
            else
            {
                _dataService.HasInventoryItemChanged = false;

                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(
                    LanguageResolver.AddNewItemError,
                    ToastGravity.Top,
                    2000);
            }
        }

        /// <summary>
        /// A non-null MobileDeviceItems, even an empty one, selects the mobile branch; otherwise
        /// PeriperheralInventoryItems is read and must not be null. Both branches make the same
        /// data-service call, and the only difference is the type stamped on each returned item.
        /// The returned list is the same instance stored in InventoryItemsDropDownList.
        /// </summary>
        public async Task<List<InventoryItemViewModel>> FetchItemsList()
        {
            if (MobileDeviceItems != null)
            {
                var _ = MobileDeviceItems.Select(x => x.Id).ToList();
                InventoryItemsDropDownList = await _dataService.GetAvailableInventoryItems(this);
                // Tags every fetched item so later code can tell mobile device rows from
                // peripheral rows.
                foreach (var item in InventoryItemsDropDownList)
                {
                    item.InventoryType = InventoryItemViewModel.InventoryEnumType.Mobile;
                }
            }
            else
            {
                var _ = PeriperheralInventoryItems.Select(x => x.Id).ToList();
                InventoryItemsDropDownList = await _dataService.GetAvailableInventoryItems(this);
                foreach (var item in InventoryItemsDropDownList)
                {
                    item.InventoryType = InventoryItemViewModel.InventoryEnumType.Peripheral;
                }
            }

            return InventoryItemsDropDownList;
        }
    }
}
