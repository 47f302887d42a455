/*
 * Shows asset diagnostics as a fragment: it inflates a bound layout, fills the asset details and a
 * peripheral list from DiagnosticsViewModel, and runs the view model's next command when the Next
 * button is tapped. Because the list sits inside a ScrollView, its height is set by hand from the
 * measured heights of its items. This happens on resume and each time the view model raises
 * PeripheralItemsUpdatedInteraction. Resuming also clears IsBackgrounded and starts an
 * authorisation check followed by a data load off the UI thread. For Bluetooth assets,
 * ViewDestroyedInteraction unbinds the BluetoothLE service connection.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using System;
using System.Linq;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Droid.Classes.AdapterItems;
using TechnicianTool.Droid.Classes.Helpers;
using TechnicianTool.Droid.Views.Assets;
using TechnicianTool.Droid.Views.Navigation;

namespace TechnicianTool.Droid.Views.Diagnostics
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.visable_container, addToBackStack: true)]
    [Register("techniciantool.droid.views.diagnostics.diagnosticsdiew")]
    public class DiagnosticsView : MvxFragment
    {
        /// <summary>
        /// Number of extra item heights added as slack when sizing the list. With items 100px tall,
        /// 7 adds 700px.
        /// </summary>
        public int EXTRA_SPACE_FOR_LONG_TEXT = 7;
        private View _view;
        private MvxListView _listView;
        private InstallAdapter _adapter;
        private Button _next;
        private const float _textSize = 16;
        private LinearLayout _assetDetailsContent;
        private LinearLayout _assetDetailsHeader;
        private AssetDetailsView _assetDetails;
        private TextView _listItemLabel;
        private MvxListView _peripheralStatusList;
        private ProgressBar _progressBar;
        private ScrollView _scrollView;
        private IMvxInteraction _viewDestroyedInteraction;
        private DiagnosticsViewModel viewModel;
        private IMvxInteraction _peripheralItemsUpdatedInteraction;

        public DiagnosticsView() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            InitView();

            return _view;
        }

        private void InitViewEvents()
        {
            // Stops the scroll view's children from taking focus.
            _scrollView.DescendantFocusability = DescendantFocusability.BlockDescendants;

            _next.Click += (object sender, EventArgs e) =>
            {
                ViewModel.NextCommand.Execute(null);
            };
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            TranslucentHelper.NormalNavigationBar(this);
        }

        private void InitViewControls()
        {
            _next = _view.FindViewById<Button>(Resource.Id.buttonNext);
            _listView = _view.FindViewById<MvxListView>(Resource.Id.listView2);
            _progressBar = _view.FindViewById<ProgressBar>(Resource.Id.assetsSpinner);

            // The adapter is built on this fragment's binding context, so it shares the view model
            // the bindings below use.
            _adapter = new InstallAdapter(Activity, (IMvxAndroidBindingContext)BindingContext, true);
            _listView.Adapter = _adapter;
            _scrollView = _view.FindViewById<ScrollView>(Resource.Id.scrollView);

            _assetDetailsContent = _view.FindViewById<LinearLayout>(Resource.Id.asset_details_content);
            _assetDetailsHeader = _view.FindViewById<LinearLayout>(Resource.Id.asset_details_header);

            _listItemLabel = _view.FindViewById<TextView>(Resource.Id.listItemLabel);
            // Looks up the same listView2 as _listView, so the ItemsSource binding fills the list
            // that holds _adapter and that SetListViewHeightBasedOnChildren measures.
            _peripheralStatusList = _view.FindViewById<MvxListView>(Resource.Id.listView2);

            _assetDetailsContent.Visibility = ViewStates.Visible;
        }

        private void InitView()
        {
            HasOptionsMenu = true;
            // Controls are looked up on _view, so InitViewControls, InitBindings and
            // InitViewEvents must run after this inflate, in that order, because the bindings and
            // click handler use the fields it sets.
            _view = this.BindingInflate(Resource.Layout.diagnostics, null);
            _assetDetails = new AssetDetailsView(_view);

            InitViewControls();
            InitBindings();
            InitViewEvents();
        }

        private void InitBindings()
        {
            // The asset details helper creates the binding set and binds its own fields; the list,
            // label and spinner bindings are added to that set and applied together.
            var set = _assetDetails.InitAssetDetailsBinding<DiagnosticsView, DiagnosticsViewModel>(this);

            set.Bind(this).For(view => view.PeripheralItemsUpdatedInteraction).To(viewModel => viewModel.PeripheralItemsUpdatedInteraction).OneWay();

            // The destroy interaction is bound only for Bluetooth, so the service unbind in
            // OnViewDestroyedInteraction can only happen for Bluetooth assets.
            if (ViewModel.IsBluetooth)
            {
                set.Bind(this).For(view => view.ViewDestroyedInteraction).To(viewModel => viewModel.ViewDestroyedInteraction).OneWay();
            }

            set.Bind(_progressBar).For(pg => pg.Visibility).To(vm => vm.IsLoading).WithConversion<MvxVisibilityValueConverter>();

            set.Bind(_peripheralStatusList).For(lil => lil.ItemsSource).To(vm => vm.PeripheralItems);
            set.Bind(_peripheralStatusList).For(lil => lil.Visibility).To(vm => vm.HasTableItems).WithConversion<MvxVisibilityValueConverter>();

            set.Bind(_listItemLabel).For(lil => lil.Text).To(vm => vm.NoTableItemsText);
            // Uses the inverted converter, so the label shows only while the list is hidden and
            // the two never show together.
            set.Bind(_listItemLabel).For(lil => lil.Visibility).To(vm => vm.HasTableItems).WithConversion<MvxInvertedVisibilityValueConverter>();

            set.Apply();
        }

        public override void OnPause()
        {
            ViewModel.IsBackgrounded = true;
            base.OnPause();
        }

        public override void OnResume()
        {
            Resume();
            base.OnResume();
        }

        private void Resume()
        {
            // Restores the list height for items already loaded, posted to the UI thread before
            // the reload below.
            if (ViewModel.PeripheralItems != null && ViewModel.PeripheralItems.Any())
            {
                Activity.RunOnUiThread(() =>
                {
                    SetListViewHeightBasedOnChildren();
                    _view.RequestLayout();
                });
            }

            ViewModel.IsBackgrounded = false;
            
          
            // The authorisation check runs off the UI thread and is awaited before LoadData
            // starts, so the load always follows it.
            Task.Run(async () =>
            {
                await ViewModel.IsAuthorisedToUpdateAsset();
                await ViewModel.LoadData(true, true);
            });
        }

        public IMvxInteraction ViewDestroyedInteraction
        {
            get { return _viewDestroyedInteraction; }
            set
            {
                // Detaching the old handler first keeps a rebinding from leaving two subscriptions
                // that each fire.
                if (_viewDestroyedInteraction != null)
                    _viewDestroyedInteraction.Requested -= OnViewDestroyedInteraction;

                _viewDestroyedInteraction = value;
                _viewDestroyedInteraction.Requested += OnViewDestroyedInteraction;
            }
        }

        /// <summary>
        /// async void because it is an event handler.
        /// </summary>
        private async void OnViewDestroyedInteraction(object sender, EventArgs e)
        {
            if (BluetoothLE.ServiceConnection != null)
            {
                await (BluetoothLE.ServiceConnection as BluetoothLEServiceConnection).Unbind();
            }
        }

        private void SetListViewHeightBasedOnChildren()
        {
            try
            {
                // The measure spec is built from the list's current width in Unspecified mode.
                int desiredWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);
                int totalHeight = 0;
                View view = null;

                // Each item is measured through the adapter, and the previous item view is passed
                // back in as the view to reuse.
                for (int i = 0; i < _adapter.Count; i++)
                {
                    view = _adapter.GetView(i, view, _listView);
                    if (i == 0)
                    {
                        view.LayoutParameters = new ViewGroup.LayoutParams(desiredWidth, ViewGroup.LayoutParams.WrapContent);
                    }
                    // A height spec of 0 is Unspecified mode, so each item reports its full
                    // natural height.
                    view.Measure(desiredWidth, 0);
                    totalHeight += view.MeasuredHeight;
                }

                // Slack is based on the last item measured. Example: 3 items of 100px give 300,
                // plus 100 × 7 = 1000.
                totalHeight += view.MeasuredHeight * EXTRA_SPACE_FOR_LONG_TEXT; // add some space for long table items

                ViewGroup.LayoutParams layoutParameters = _listView.LayoutParameters;
                // Adds one divider between each pair of items, plus 190px more for Bluetooth.
                // Continuing the example with 2px dividers: 1000 + 2 × 2 = 1004, or 1194 with
                // Bluetooth.
                layoutParameters.Height = ViewModel.IsBluetooth ? (totalHeight + (_listView.DividerHeight * (_adapter.Count - 1)) + 190) : (totalHeight + (_listView.DividerHeight * (_adapter.Count - 1)));

                _listView.LayoutParameters = layoutParameters;
            }
            catch (Exception ex)
            {
                // A measuring failure is reported instead of thrown, and the list keeps its
                // previous height.
                ErrorHandler.HandleError("SetListViewHeightBasedOnChildren error", ex, GetType().Name, "SetListViewHeightBasedOnChildren");
            }
        }

        /// <summary>
        /// Caches the cast on first access; it is null if the bound view model is not a
        /// DiagnosticsViewModel.
        /// </summary>
        public new DiagnosticsViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as DiagnosticsViewModel);

        public IMvxInteraction PeripheralItemsUpdatedInteraction
        {
            get
            {
                return _peripheralItemsUpdatedInteraction;
            }

            set
            {
                if (_peripheralItemsUpdatedInteraction != null)
                    _peripheralItemsUpdatedInteraction.Requested -= OnPeripheralItemsUpdatedInteraction;

                _peripheralItemsUpdatedInteraction = value;
                _peripheralItemsUpdatedInteraction.Requested += OnPeripheralItemsUpdatedInteraction;
            }
        }

        private void OnPeripheralItemsUpdatedInteraction(object sender, EventArgs e)
        {
            // The resize, focus change and keyboard call touch views, so they are posted to the UI
            // thread because the interaction may be raised from a background load.
            Activity.RunOnUiThread(() =>
            {
                SetListViewHeightBasedOnChildren();
                _view.RequestLayout();
                // Moving focus to Next and hiding the soft keyboard by the view's window token
                // closes any keyboard that was open when the list refreshed.
                _next.RequestFocus();
                InputMethodManager imm = (InputMethodManager)_view.Context.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(_view.WindowToken, 0);
            });
        }
    }
}
