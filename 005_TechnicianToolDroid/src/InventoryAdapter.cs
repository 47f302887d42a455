/*
 * Binds each inventory row to the row_editable layout and, for rows whose view model is editable,
 * attaches touch, focus, text and keyboard-action handlers to the quantity EditText. Touching a
 * row gives focus to an EditText inside it and shows the soft keyboard. When the field gains
 * focus, its text is stored in _oldQty, the field is cleared and the row is highlighted. When it
 * loses focus, the stored value comes back, or an "Updating..." hint appears while the data
 * service reports an update in progress. The fields _view, vm and _oldQty are shared by all rows,
 * so each holds whatever row was bound or focused most recently.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    public class InventoryAdapter : MvxAdapter
    {
        private View _view;
        private InventoryItemViewModel vm;
        private string _oldQty;
        private string _newQty;
        private View previousRow;

        public InventoryAdapter(Context context, IMvxAndroidBindingContext bindingContext)
          : base(context, bindingContext)
        {
        }

        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return 0;
            }
            else
                return 1;
        }

        public override int ViewTypeCount
        {
            get
            {
                return 1;
            }
        }

        protected override IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
        {
            return base.CreateBindableView(dataContext, parent, templateId);
        }

        protected override View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
        {
            // Every row uses row_editable, whatever templateId the caller passes in.
            templateId = Resource.Layout.row_editable;
            // Dropping convertView makes the base class build a new view on every call, so the
            // handlers added below go onto that new view and never onto a recycled one.
            if (convertView != null)
            {
                convertView = null;
            }

            _view = base.GetBindableView(convertView, dataContext, parent, templateId);
            // vm is dereferenced right away, so dataContext must be an InventoryItemViewModel; any
            // other type leaves vm null.
            vm = dataContext as InventoryItemViewModel;

            if (vm.IsEditable)
            {
                _view.Touch += _view_Touch;
                EditText editText = _view.FindViewById<EditText>(Resource.Id.EditItemFieldAmount);

                // A field whose InputType is Null gets no length filter and no handlers.
                if (editText.InputType != InputTypes.Null)
                {
                    // Limits the entry to 3 characters, for example "120" is accepted but a fourth
                    // keystroke is dropped.
                    editText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });
                    editText.TextChanged += EditItemField_TextChanged;
                    editText.FocusChange += EditItemField_FocusChange;
                    // The keyboard's Done saves the row's quantity.
                    var rowVM = vm;
                    // The handler captures rowVM rather than the vm field, because vm is
                    // overwritten when the next row is bound.
                    editText.EditorAction += (sender, e) => rowVM.EditCommand.Execute(null);
                }
            }
            return _view;
        }

        void _view_Touch(object sender, Android.Views.View.TouchEventArgs e)
        {
            var senderView = sender as View;
            // The row takes focus first, then RecursiveLoopChildren moves focus into its EditText.
            senderView.RequestFocusFromTouch();
            ViewGroup tmpView = (ViewGroup)senderView;
            RecursiveLoopChildren(tmpView);
            senderView.RequestLayout();
        }

        void EditItemField_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            EditText editText = sender as EditText;
            RelativeLayout rowParent = GetChildParent(editText);

            if (!editText.HasFocus)
            {
                // An empty field, or changed text while no update is running, falls back to
                // _oldQty. For example, focusing "5" stores "5" and clears the field, and leaving
                // it empty restores "5".
                if (string.IsNullOrEmpty(editText.Text) || (editText.Text != _oldQty && !Mvx.Resolve<IDataService>().IsBusyUpdating))
                {
                    editText.Text = _oldQty;
                    rowParent.SetBackgroundColor(Colors.Transparent2);
                }
                else if (editText.Text != _oldQty && Mvx.Resolve<IDataService>().IsBusyUpdating)
                {
                    // Changed text while the data service is busy is replaced by a hint, and the
                    // cursor is hidden until the row is rebound.
                    editText.Text = string.Empty;
                    editText.Hint = "Updating...";
                    editText.SetHintTextColor(Colors.TalsaTixGreen);
                    editText.SetCursorVisible(false);
                    rowParent.SetBackgroundColor(Colors.Transparent2);
                }
            }
            else
            {
                // Saves the current quantity before clearing, so the lose-focus branch can restore
                // it.
                _oldQty = editText.Text;
                editText.Text = string.Empty;
                rowParent.SetBackgroundResource(Resource.Drawable.beige_green);
            }
        }

        /// <summary>
        /// Keeps the cursor at the end after every change, including the clearing and restoring
        /// done in the focus handler.
        /// </summary>
        void EditItemField_TextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as EditText).SetSelection((sender as EditText).Text.Length);
        }

        public void RecursiveLoopChildren(ViewGroup parent)
        {
            // Children are walked from last to first, so when there are several EditTexts, the
            // first in layout order requests focus last and keeps it.
            for (int i = (parent.ChildCount - 1); i >= 0; i--)
            {
                View child = parent.GetChildAt(i);

                if (child is ViewGroup)
                {
                    RecursiveLoopChildren((ViewGroup)child);
                }
                else if (child != null && child is EditText)
                {
                    child.RequestFocus();
                    // _view here is only the most recently bound row, and it is used just for its
                    // Context.
                    InputMethodManager imgr = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
                    imgr.ShowSoftInput(child, Android.Views.InputMethods.ShowFlags.Implicit);
                }
            }
        }

        /// <summary>
        /// Returns the EditText's grandparent when that is a RelativeLayout, otherwise null. The
        /// focus handler tints this view, so the layout must keep the field exactly two levels
        /// below a RelativeLayout.
        /// </summary>
        public RelativeLayout GetChildParent(View child)
        {
            var viewParent = child.Parent;
            if (viewParent != null)
            {
                if (viewParent is ViewGroup)
                {
                    var viewParentParent = (viewParent as ViewGroup).Parent;

                    if (viewParentParent != null)
                    {
                        if (viewParentParent is RelativeLayout)
                        {
                            return viewParentParent as RelativeLayout;
                        }
                    }
                }
            }
            return null;
        }
    }
}
