/*
 * Represents one row of an inventory list: a label and value pair with type, colour, selection and
 * editing flags, each raising a property change when set. Some setters derive other state:
 * IsEditable picks ItemColor, IsSelected picks BackgroundColor, and an empty ItemLabel becomes the
 * not-applicable text. DoEdit validates the typed quantity and either removes the item at zero or
 * updates it through the data service. It publishes InventoryUpdateMessage so listeners refresh,
 * and holds IsBusyUpdating on the service while it works. Setting MustSaveQuantityUpdate to true
 * takes a different path: it copies the quantity into the data service's shared fields and
 * publishes the same message.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross.Platform.UI;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common;
using TechnicianTool.Core.Messages;
using TechnicianTool.Core.Models;
using TechnicianTool.Mobile.Api.Client;

using Akavache;
using System.Runtime.CompilerServices;

namespace TechnicianTool.Core
{
    public class InventoryItemViewModel : MessengerBaseViewModel
    {
        private IDataService _dataService;

        public IMvxMessenger _messenger;
        private string _id;
        private string _deviceId;

        private string _itemLabel;
        private string _parentId;
        private string _itemValue;
        private string _itemType;
        private bool _isEditable;
        private InventoryItemCellType _cellType;
        private bool _greyBackground;
        private bool _itemValueDarkBold;
        private InventoryEnumType _inventoryType;
        private bool _mustSaveQuantityUpdate;
        private int _index;
        private int _inventorySectionIndex;
        private bool _isQuantityEditable;
        private bool _isGreyedOut;
        private bool _hasSerialNumber;
        private bool _isSelected;
        private bool _goTriggerEdit;


        private IMvxAsyncCommand _doneCommand;
        private IMvxAsyncCommand _addCommand;
        private IMvxAsyncCommand _editCommand;

        /// <summary>
        /// Defaults until IsEditable or IsSelected is set: the Primary text colour and a
        /// transparent background.
        /// </summary>
        private MvxColor _itemColor = Colors.Primary;
        private MvxColor _backgroundColor = MvxColors.Transparent;


        public InventoryItemViewModel(IMvxMessenger messenger) : base(messenger)
        {
            _dataService = Mvx.Resolve<IDataService>();
            _messenger = messenger;
        }
        /// <summary>
        /// The values are fixed explicitly, so Unknown is also the default of an unset field.
        /// </summary>
        public enum InventoryEnumType
        {
            Unknown = 0,
            Mobile = 1,
            Peripheral = 2
        }


        #region Helper Properties

        public string PriceBookId { get; set; }
        public string CurrencyIsoCode { get; set; }
        public string PricingType { get; set; }

        public string Id
        {
            get { return _id; }
            set 
            { 
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }
        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                _deviceId = value;
                RaisePropertyChanged(() => DeviceId);
            }
        }
        /// <summary>
        /// Null or empty input is stored as the not-applicable text, so once set the label is never
        /// empty.
        /// </summary>
        public string ItemLabel
        {
            get { return _itemLabel; }
            set 
            { 
                _itemLabel = value;
                if (string.IsNullOrEmpty(value))
                    _itemLabel = LanguageResolver.NotApplicable;
                RaisePropertyChanged(() => ItemLabel);
            }
        }
        public string ParentId
        {
            get { return _parentId; }
            set
            {
                _parentId = value;
                RaisePropertyChanged(() => ParentId);
            }
        }
        public string ItemValue
        {
            get { return _itemValue; }
            set 
            {
                _itemValue = value;
                RaisePropertyChanged(() => ItemValue);
            }
        }
        public string ItemType
        {
            get { return _itemType; }
            set
            {
                _itemType = value;
                RaisePropertyChanged(() => ItemType);
            }
        }
        /// <summary>
        /// The change notification fires even when the colour did not change.
        /// </summary>
        public MvxColor ItemColor 
        {
            get { return _itemColor; }
            set 
            { 
                if (_itemColor != value)
                    _itemColor = value;
                RaisePropertyChanged(() => ItemColor);
            }
        }
        public bool IsEditable
        {
            get { return _isEditable; }
            set 
            { 
                _isEditable = value;
                // Editable rows are drawn in TalsatixGreen and others in Primary. This setter is what
                // keeps the colour in step with the flag.
                ItemColor = _isEditable ? Colors.TalsatixGreen : Colors.Primary;
                RaisePropertyChanged(() => IsEditable);
            }
        }       
        public InventoryItemCellType CellType
        {
            get { return _cellType; }
            set
            {
                _cellType = value;
                RaisePropertyChanged(() => CellType);
            }
        }
        public bool GreyBackground
        {
            get { return _greyBackground; }
            set
            {
                _greyBackground = value;
                RaisePropertyChanged(() => GreyBackground);
            }
        }
        public bool ItemValueDarkBold
        {
            get { return _itemValueDarkBold; }
            set
            {
                _itemValueDarkBold = value;
                RaisePropertyChanged(() => ItemValueDarkBold);
            }
        }
        public InventoryEnumType InventoryType
        {
            get { return _inventoryType; }
            set
            {
                _inventoryType = value;
                RaisePropertyChanged(() => InventoryType);
            }
        }
        public bool IsBusy { get; set; }
        /// <summary>
        /// Setting false only notifies. Setting true writes the index, the text and the parsed
        /// quantity into the data service, stores this row's Id as ParentId, and publishes an
        /// update. int.Parse throws on non-numeric ItemValue, and by then the flag, index and text
        /// are already written.
        /// </summary>
        public bool MustSaveQuantityUpdate
        {
            get { return _mustSaveQuantityUpdate; }
            set { 
                _mustSaveQuantityUpdate = value;
                RaisePropertyChanged(() => MustSaveQuantityUpdate);
                if (_mustSaveQuantityUpdate)
                {
                    Mvx.Resolve<IDataService>().IsItemQuantityUpdated = true;
                    Mvx.Resolve<IDataService>().ItemQuantityIndex = Index;
                    Mvx.Resolve<IDataService>().ItemQuantityValueString = ItemValue;
                    Mvx.Resolve<IDataService>().ItemQuantity = int.Parse(ItemValue);
                    var messageHub = Mvx.Resolve<IMvxMessenger>();
                    Mvx.Resolve<IDataService>().IsItemQuantityUpdated = true; // signal that data is ready to update
                    Mvx.Resolve<IDataService>().ParentId = Id;
                    messageHub.Publish(new InventoryUpdateMessage(this));
               }
            }
        }
        public int Index{ get; set;}

        public int InventorySectionIndex { get; set; }

        /// <summary>
        /// The getter ignores the stored field and is true only when ItemLabel is exactly "Serial",
        /// compared case-sensitively. The setter just stores the value and re-notifies.
        /// </summary>
        public bool IsQuantityEditable
        {
            get { 
                if(ItemLabel == "Serial")
                    return true;
                else return false;
            }
            set 
            { 
                _isQuantityEditable = value;
                RaisePropertyChanged(() => IsQuantityEditable);
            }
        }
        public bool IsGreyedOut 
        {
            get { return _isGreyedOut; }
            set 
            { 
                _isGreyedOut = value;
                RaisePropertyChanged(() => IsGreyedOut);
            }
        }
        // if this viewModel has a sub level for serial numbers if there are any
        public bool HasSerialNumber
        {
            get { return _hasSerialNumber; }
            set
            {
                _hasSerialNumber = value;
                RaisePropertyChanged(() => HasSerialNumber);
            }
        }
        public MvxColor BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                RaisePropertyChanged(() => BackgroundColor);
            }
        }
        /// <summary>
        /// Selected rows turn Grey and deselected ones White. The Transparent default applies only
        /// before the first assignment.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            { 
                _isSelected = value;
                if (value)
                {
                    BackgroundColor = Colors.Grey;
                }
                else
                {
                    BackgroundColor = Colors.White;
                }
                RaisePropertyChanged(() => IsSelected);
            }
        }
        /// <summary>
        /// Raises no property change, so a binding does not see updates to it.
        /// </summary>
        public bool GoTriggerEdit
        {
            get { return _goTriggerEdit; }
            set { 
                _goTriggerEdit = value;
            }
        }

        public string DoneButtonLabel
        {
            get { return LanguageResolver.Done; }
        }

        #endregion


        #region Command Interface 

        /// <summary>
        /// Commands are created once on first access and reused.
        /// </summary>
        public ICommand DoneCommand
        {
            get
            {
                _doneCommand = _doneCommand ?? new MvxAsyncCommand(DoDone);
                return _doneCommand;
            }
        }
        public ICommand AddCommand
        {
            get
            {
                _addCommand = _addCommand ?? new MvxAsyncCommand(DoAdd);
                return _addCommand;
            }
        }
        public ICommand EditCommand
        {
            get
            {
                _editCommand = _editCommand ?? new MvxAsyncCommand(DoEdit);
                return _editCommand;
            }
        }

        private async Task DoDone()
        {
            await NavigationService.Close(this);
        }

        /// <summary>
        /// IsLoading doubles as a re-entry guard, so a second tap during an update is ignored.
        /// </summary>
        public async Task DoEdit()
        {
            if (IsLoading)
                return;

            IsLoading = true;
            bool didRemove = false;
            _dataService.IsBusyUpdating = true;
            int quantity;

            // Empty or non-integer text such as "abc" shows an error toast, releases both busy
            // flags and stops before any server call.
            if (string.IsNullOrEmpty(ItemValue) || !int.TryParse(ItemValue, out quantity))
            {
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.InvalidQuantityError, ToastGravity.Top, 2000);
                _dataService.IsBusyUpdating = false;
                IsLoading = false;
                return;
            }

            // The argument is the assignment itself, so IsLoading stays true and the message is
            // built from the bool value true.
            Messenger.Publish(new InventoryUpdateMessage(IsLoading = true));

            // The test is a plain string comparison: "0" removes the item, while "00" parses to 0
            // and goes to UpdateItemQuantity with quantity 0.
            if (ItemValue.Equals("0"))
            {
                didRemove = await _dataService.RemoveInventoryItem(Id);
            }
            else
            {
                // ItemValue was already parsed into quantity above.
                didRemove = await _dataService.UpdateItemQuantity(Id, quantity);

            }

            // Despite its name, didRemove holds the result of whichever call ran. Both outcomes
            // publish an update, and HasInventoryItemChanged tells them apart.
            if (didRemove)
            {
                _dataService.HasInventoryItemChanged = true;
                Messenger.Publish(new InventoryUpdateMessage(this));

            }
            else
            {
                _dataService.HasInventoryItemChanged = false;
                Messenger.Publish(new InventoryUpdateMessage(this));
                Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.QuantityUpdateError, ToastGravity.Top, 2000);
            }
            // Both flags are released after either outcome, so the next edit can proceed.
            _dataService.IsBusyUpdating = false;
            IsLoading = false;

        }

        public async Task DoAdd()
        {
        }

        #endregion
    }
}
