/*
 * Fragment that shows two lists, serialised peripherals and mobile-device items, each with its own
 * adapter, plus controls that open an add-item dialog. OnResume starts a background task that
 * fetches the mobile device and then the peripherals. The view model's fetched and saved flags are
 * bound to setters here. The fetched setters resize a list to the full height of its rows and ask
 * the view model to reload items. The peripherals and saved setters, and a down-press on the
 * background layout, also move focus off any quantity field and hide the keyboard. OnPause asks
 * the view model to reset its fetched and loading state.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.App;
using Android.Runtime;
using Android.Graphics;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views;
using TechnicianTool.Core;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using System.Threading.Tasks;
using Java.Lang;
using Java.Util;
using Android.Text;
using MvvmCross.Platform.Core;
using TechnicianTool.Common;
using static Android.Widget.AdapterView;
using Android.Support.V4.App;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.InventoryRequirementsView")]
    public class InventoryRequirementsView : MvxFragment
    {
        private View _view;
        private MvxListView _peripheralListView;
        private MvxListView _mobileItemsListView;
        private PeripheralInventoryAdapter _peripheralAdapter;
        private InventoryAdapter _mobileItemsAdapter;
        private MvxImageView _addMobileItemButton;
        private MvxImageView _addPeripheralItemButton;
        private InventoryRequirementsViewModel viewModel;

        private bool _hasFetchedMobileItems;
        private bool _hasFetchedPeripherals;
        private bool _hasSaved;

        public InventoryRequirementsView()
        {
            // Keeps this fragment object and its fields across activity recreation. OnCreateView
            // still runs again and rebuilds the views and adapters.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflates with MvvmCross bindings against this fragment's binding context, with no
            // root attached.
            _view = this.BindingInflate(Resource.Layout.inventory_requirements_view, null);

            LinearLayout linearLayout = _view.FindViewById<LinearLayout>(Resource.Id.linearlayout_parent_id);
            linearLayout.Touch += _view_Touch;
            // Making the parent focusable in touch mode lets _view_Touch pull focus away from a
            // quantity EditText, which triggers the adapter's lose-focus handling.
            linearLayout.FocusableInTouchMode = true;
            linearLayout.Focusable = true;

            ProgressBar progressBar = _view.FindViewById<ProgressBar>(Resource.Id.progressbar);
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, PorterDuff.Mode.Multiply);
            // The busy overlay marks every touch as handled, so the views beneath it cannot be
            // tapped while it is visible.
            _view.FindViewById<FrameLayout>(Resource.Id.busy_navigation_lock).Touch += (object sender, Android.Views.View.TouchEventArgs e) => { e.Handled = true; };

            _peripheralListView = _view.FindViewById<MvxListView>(Resource.Id.barcodes);
            _mobileItemsListView = _view.FindViewById<MvxListView>(Resource.Id.asset_part);

            // Both adapters share this fragment's binding context; only the peripheral adapter
            // receives the FragmentManager.
            _peripheralAdapter = new PeripheralInventoryAdapter(Activity, (IMvxAndroidBindingContext)BindingContext, FragmentManager);
            _peripheralListView.Adapter = _peripheralAdapter;

            _mobileItemsAdapter = new InventoryAdapter(Activity, (IMvxAndroidBindingContext)BindingContext);
            _mobileItemsListView.Adapter = _mobileItemsAdapter;
            var saveText = _view.FindViewById<TextView>(Resource.Id.savechangesview);
            _addMobileItemButton = _view.FindViewById<MvxImageView>(Resource.Id.addnewitem);
            // The save-changes text and the add button both open the same add dialog.
            saveText.Click += AddNewItemClickAction;
            _addMobileItemButton.Click += AddNewItemClickAction;

            // Each bound flag calls one of the property setters below whenever the view model
            // raises a change.
            var set = this.CreateBindingSet<InventoryRequirementsView, InventoryRequirementsViewModel>();
            set.Bind(this).For("HasFetched").To(vm => vm.HasFetched);
            set.Bind(this).For(view => view.HasFetchedMobileItems).To(vm => vm.HasFetchedMobileDevice);
            set.Bind(this).For(view => view.HasFetchedPeripherals).To(vm => vm.HasFetchedPeripherals);
            set.Bind(this).For(view => view.HasSaved).To(vm => vm.HasSaved);
            set.Apply();

            return _view;
        }

        private void _mobileItemsListView_ItemSelected(object sender,ItemSelectedEventArgs e)
        {
            var v = sender as View;
            if (v.Selected)
            {
                v.SetBackgroundColor(Colors.Red);
            }
            else
                v.SetBackgroundColor(Colors.MediumGray);
        }
        /// <summary>
        /// The dialog needs the drop-down list, so until that list is loaded the user sees a
        /// 3-second "Fetching..." toast instead. The viewModel field is filled once the ViewModel
        /// getter has been read, which OnResume does.
        /// </summary>
        void AddNewItemClickAction(object sender, EventArgs e)
        {
            if(viewModel.MobileInventory.InventoryItemsDropDownList != null)
                new AddInventoryView(viewModel.MobileInventory).Show(FragmentManager, "dialog");
            else
                Mvx.Resolve<IUserInteraction>().ToastAlert("Fetching...", ToastGravity.Top, 3000);
        }
        /// <summary>
        /// Sets the list's height to the sum of all its rows plus the dividers between them, so
        /// every row shows without the list scrolling. For example, 3 rows of 120 px with a 2 px
        /// divider give 360 + 2 × 2 = 364. desiredWidth holds this height total.
        /// </summary>
        public void SetListViewHeightBasedOnChildren(MvxListView _listview, InventoryAdapter _adapter)
        {
            int widthMeasureSpec = View.MeasureSpec.MakeMeasureSpec(_listview.Width, MeasureSpecMode.Unspecified);
            int desiredWidth = 0;
            View prototype = null;
            for (int i = 0; i < _adapter.Count; i++)
            {
                // The previous prototype is passed back in as convertView; InventoryAdapter
                // discards it and builds a fresh row each time.
                prototype = _adapter.GetView(i, prototype, _listview);
                if (i == 0)
                {
                    prototype.LayoutParameters = new ViewGroup.LayoutParams(widthMeasureSpec, -2);
                }
                // A height spec of 0 means Unspecified with size 0, so each row measures to its
                // natural height.
                prototype.Measure(widthMeasureSpec, 0);
                desiredWidth += prototype.MeasuredHeight;
            }
            ViewGroup.LayoutParams lp = _listview.LayoutParameters;
            lp.Height = desiredWidth + (_listview.DividerHeight * (_adapter.Count - 1));
            _listview.LayoutParameters = lp;
        }
        /// <summary>
        /// Same height calculation for the peripheral list, followed by ForceLayout on the list.
        /// </summary>
        public void SetListViewHeightBasedOnChildren(MvxListView _listview, PeripheralInventoryAdapter _adapter)
        {
            int widthMeasureSpec = View.MeasureSpec.MakeMeasureSpec(_listview.Width, MeasureSpecMode.Unspecified);
            int desiredWidth = 0;
            View prototype = null;
            for (int i = 0; i < _adapter.Count; i++)
            {
                prototype = _adapter.GetView(i, prototype, _listview);
                if (i == 0)
                {
                    prototype.LayoutParameters = new ViewGroup.LayoutParams(widthMeasureSpec, -2);
                }
                prototype.Measure(widthMeasureSpec, 0);
                desiredWidth += prototype.MeasuredHeight;
            }
            ViewGroup.LayoutParams lp = _listview.LayoutParameters;
            lp.Height = desiredWidth + (_listview.DividerHeight * (_adapter.Count - 1));
            _listview.LayoutParameters = lp;
            _listview.ForceLayout();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs off the UI thread, and the peripheral fetch starts only after the mobile-device
            // fetch completes.
            Task.Run(async () => {
                await ViewModel.FetchMobileDevice();
                await ViewModel.FetchSerialisedPeripherals();
            });
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.ResetHasFetchedIsLoading();
        }

        public void _view_Touch(object sender, Android.Views.View.TouchEventArgs e)
        {
            // Acts only on the down press, so a tap is handled once and not again for its move or
            // up events.
            if (e.Event.Action == MotionEventActions.Down)
            {
                ((sender as LinearLayout) as View).RequestFocus();

                //Close keyboard
                InputMethodManager iMEthodMgr = (InputMethodManager)_view.Context.GetSystemService(Android.Content.Context.InputMethodService);
                iMEthodMgr.HideSoftInputFromWindow(_view.WindowToken, 0);
            }
        }

        public InventoryRequirementsViewModel ViewModel
        {
            get
            {
                // Casts the base ViewModel on first access and caches it; the result is null if
                // the type differs.
                return viewModel ?? (viewModel = base.ViewModel as InventoryRequirementsViewModel);
            }
        }
        public bool HasFetchedMobileItems
        {
            get { return _hasFetchedMobileItems; }
            set
            {
                // Setting false only stores the flag; resizing happens only once rows have been
                // fetched into the adapter.
                _hasFetchedMobileItems = value;
                if (_hasFetchedMobileItems)
                {
                    SetListViewHeightBasedOnChildren(_mobileItemsListView, _mobileItemsAdapter);
                    _view.RequestLayout();
                    ViewModel.ReLoadItems();
                }
            }
        }

        public bool HasFetchedPeripherals
        {
            get { return _hasFetchedPeripherals; }
            set
            {
                _hasFetchedPeripherals = value;
                if (_hasFetchedPeripherals)
                {
                    SetListViewHeightBasedOnChildren(_peripheralListView, _peripheralAdapter);
                    _view.RequestLayout();
                    ViewModel.ReLoadItems();
                    // Moving focus to the add button takes it away from any quantity field, so
                    // that field runs its lose-focus handling before the keyboard is hidden.
                    _addMobileItemButton.RequestFocus();
                    InputMethodManager iMEthodMgr = (InputMethodManager)_view.Context.GetSystemService(Android.Content.Context.InputMethodService);
                    iMEthodMgr.HideSoftInputFromWindow(_view.WindowToken, 0);
                }
            }
        }
        public bool HasSaved
        {
            get { return _hasSaved; }
            set
            {
                _hasSaved = value;
                if (value)
                {
                    // After a save, focus leaves the quantity fields and the keyboard is closed.
                    _addMobileItemButton.RequestFocus();
                    InputMethodManager iMEthodMgr = (InputMethodManager)_view.Context.GetSystemService(Android.Content.Context.InputMethodService);
                    iMEthodMgr.HideSoftInputFromWindow(_view.WindowToken, 0);
                }
            }
        }
    }
}
