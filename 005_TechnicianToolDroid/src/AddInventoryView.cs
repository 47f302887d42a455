/*
 * Dialog fragment for adding an inventory item to one inventory unit. The constructor takes the
 * unit's drop-down list, and Initialise turns it into spinner labels and a preselected item before
 * OnCreateView builds the spinner. Spinner choices and quantity edits both write into the shared
 * _selectedItem, whose ItemValue holds the quantity as text. The Add button validates that item,
 * sets its ParentId and saves it through the unit view model in the background while the dialog
 * closes; Cancel only closes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;
using System;
using TechnicianTool.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.Models;
using MvvmCross.Droid.Support.V4;

namespace TechnicianTool.Droid
{
    [Register("techniciantool.droid.AddInventoryView")]
    public class AddInventoryView : MvxDialogFragment
    {
        private View _view;
        private EditText _itemValueField;
        private EditText _quantityValueField;
        private List<string> _inventoryLabels;
        private InventoryItemViewModel _selectedItem;
        private InventoryUnitViewModel _unitVM;
        public List<InventoryItemViewModel> _generalinventoryItems;
        /// <summary>
        /// Resolved from the MvvmCross container when the fragment object is created.
        /// </summary>
        private IDataService _dataService = Mvx.Resolve<IDataService>();

        public AddInventoryView(InventoryUnitViewModel unitVM)
        {
            _unitVM = unitVM;
            GeneralInventoryItems = _unitVM.InventoryItemsDropDownList;
            // Runs before OnCreateView, so _inventoryLabels and _selectedItem already exist when
            // the spinner adapter is built.
            Initialise();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.AddInventoryView, null);
            var itemValueSpinner = _view.FindViewById<Spinner>(Resource.Id.item_value_spinner);
            _quantityValueField = _view.FindViewById<EditText>(Resource.Id.quantity_value_edit);
            var quantityUnderline = _view.FindViewById<View>(Resource.Id.quantity_value_underline);
            var spinnerArrayAdapter = new ArrayAdapter<string>(Context, Resource.Layout.mixspinner, _inventoryLabels);
            itemValueSpinner.Adapter = spinnerArrayAdapter;

            // Maps the chosen spinner label back to its view model by comparing labels
            // case-insensitively; if labels repeat, the first match wins. The quantity typed so
            // far is carried over to the newly selected item, and an empty field is reset to "1".
            itemValueSpinner.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
            {
                if (GeneralInventoryItems != null)
                {
                    var spinner = sender as Spinner;

                    //Get selected inventory item domain model
                    _selectedItem = GeneralInventoryItems.FirstOrDefault(arg => arg.ItemLabel.ToLowerInvariant().Equals(spinner.GetItemAtPosition(e.Position).ToString().ToLowerInvariant()));

                    //Prevent issue with empty edit view text field
                    _selectedItem.ItemValue = !string.IsNullOrEmpty(_quantityValueField.Text) ? _quantityValueField.Text : (_quantityValueField.Text = "1");
                }
            };

            //Set quantity value field to 1
            _quantityValueField.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(3) });
            _quantityValueField.FocusChange += _quantityValueField_FocusChange;
            // Asks for the soft keyboard to be shown when the dialog window appears.
            Dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            // The length filter applied above allows at most three characters, for example "999".
            // This initial "1" is set before TextChanged is attached, so setting it does not run
            // _quantityValue_TextChanged.
            _quantityValueField.Text = "1";
            _quantityValueField.TextChanged += _quantityValue_TextChanged;

            var btnOk = _view.FindViewById(Resource.Id.btn_add);
            btnOk.Click += (object sender, EventArgs e) =>
            {
                // An item is accepted only if its label differs from the spinner prompt and its
                // quantity is neither empty nor "0".
                if (!_selectedItem.ItemLabel.Equals(itemValueSpinner.Prompt)
                    && !String.IsNullOrEmpty(_selectedItem.ItemValue)
                    && !_selectedItem.ItemValue.Equals("0"))
                {
                    // The publish, the ParentId assignment and the save run on a thread pool
                    // thread. The continuation is scheduled on the UI thread's synchronization
                    // context, so the error toast is shown there.
                    Task.Run(async () =>
                    {
                        _unitVM._messenger.Publish<InventoryUpdateMessage>(new InventoryUpdateMessage(true));
                        _selectedItem.ParentId = _unitVM.Id;
                        await _unitVM.SaveNewInventoryItem(_selectedItem);
                    }).ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.AddNewItemError, ToastGravity.Top, 2000);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    // Dismiss runs as soon as the task is started, so the dialog closes without
                    // waiting for the save to finish.
                    this.Dismiss();

                }
                else
                {
                    // Quantity problems are reported first. For quantity "0", the field text and
                    // underline turn red and the invalid-quantity toast appears; otherwise the
                    // label must have matched the prompt.
                    if (string.IsNullOrEmpty(_selectedItem.ItemValue) || _selectedItem.ItemValue.Equals("0"))
                    {
                        _quantityValueField.SetTextColor(Colors.Red);
                        quantityUnderline.SetBackgroundColor(Colors.Red);
                        Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.InvalidQuantityError, ToastGravity.Bottom, 2000);
                    }
                    else
                    {
                        Mvx.Resolve<IUserInteraction>().ToastErrorAlert("The item value is invalid, please select a valid value", ToastGravity.Bottom, 2000);
                    }
                }
            };


            var btnCancel = _view.FindViewById(Resource.Id.btn_cancel);
            btnCancel.Click += (object sender, EventArgs e) =>
            {
                this.Dismiss();
            };

            return _view;
        }

        /// <summary>
        /// Plain accessor over the public _generalinventoryItems field; the spinner handler reads
        /// it to map labels back to items.
        /// </summary>
        public List<InventoryItemViewModel> GeneralInventoryItems
        {
            get
            {
                return _generalinventoryItems;
            }
            set
            {
                _generalinventoryItems = value;
            }
        }

        private void _quantityValue_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var quantityTextField = (sender as EditText);
            // Every edit, including deleting down to an empty string, is copied into the currently
            // selected item, and the caret is moved back to the end of the text.
            _selectedItem.ItemValue = quantityTextField.Text;
            quantityTextField.SetSelection(quantityTextField.Text.Length);
        }

        private void _quantityValueField_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // When the field gains focus, the caret jumps to the end, so typing appends to the
            // existing quantity.
            if (e.HasFocus)
            {
                (sender as EditText).SetSelection(_quantityValueField.Text.Length);
            }
        }


        private void Initialise()
        {
            // For a null or empty list, the spinner gets no labels and a fresh
            // InventoryItemViewModel built with the unit's messenger stands in as the selection,
            // so the handlers that write ItemValue have an object to use. The user is also told
            // that the list is unavailable.
            if (GeneralInventoryItems == null ||
                GeneralInventoryItems.Count <= 0)
            {
                _inventoryLabels = new List<string>();
                _selectedItem = new InventoryItemViewModel(_unitVM._messenger);

                Mvx.Resolve<IUserInteraction>().ToastAlert(LanguageResolver.InventoryListUnavailable, ToastGravity.Bottom, 2000);
            }
            else
            {
                // Labels keep list order and the first item starts selected, which matches the
                // spinner's initial position.
                _inventoryLabels = GeneralInventoryItems.Select(x => x.ItemLabel).ToList();
                _selectedItem = GeneralInventoryItems.FirstOrDefault();
            }

        }

    }
}
