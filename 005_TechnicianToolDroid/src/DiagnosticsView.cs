/*
 * Fragment shown in the navigation view model's content frame that displays a unit's diagnostics
 * list, a collapsible asset-details panel and an inventory requirements heading. Its HasFetched,
 * IsFetchingData and IsLoading properties are bound to the view model, and their setters do the
 * work: a finished fetch resizes the list and reloads peripheral items, and a fetch request on a
 * Bluetooth unit starts a device read. Bluetooth units read parameters through
 * BluetoothLE.ServiceConnection on resume or when a Connected message arrives; other units fetch
 * through the view model. OnDestroy clears the flags, unsubscribes and unbinds the service
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platform;
using TechnicianTool.Common;
using TechnicianTool.Common.Enums;
using TechnicianTool.Common.Enums.Bluetooth;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Droid.Classes.Bluetooth;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.DiagnosticsView")]
    public class DiagnosticsView : MvxFragment
    {
        private View _view;
        private MvxListView _listView;
        private InstallAdapter _adapter;
        private ISharedBluetoothLeService _sharedBluetoothLeService;
        private Button _next;
        private const float TextSize = 16f;
        private LinearLayout asset_details_content;
        private LinearLayout assetDetailsHeader;

        private AssetDetailsView _assetDetails;

        /// <summary>
        /// Toggles the details panel between Visible and Gone. OnCreateView starts it Visible, so
        /// the first tap on the header hides it.
        /// </summary>
        public async void OnAssetDetailsClicked(object sender, EventArgs e)
        {
            if (asset_details_content.Visibility == ViewStates.Visible)
            {
                asset_details_content.Visibility = ViewStates.Gone;
            }
            else
            {
                asset_details_content.Visibility = ViewStates.Visible;
            }
        }

        public DiagnosticsView()
        {
            // The shared Bluetooth LE service holds the subscription tokens, the parameter list
            // and the loading and refreshing flags that this view reads and sets.
            _sharedBluetoothLeService = Mvx.Resolve<ISharedBluetoothLeService>();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Marks this fragment as contributing items to the options menu.
            HasOptionsMenu = true;

            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.DiagnosticsView, null);
            _assetDetails = new AssetDetailsView(_view);

            _next = _view.FindViewById<Button>(Resource.Id.btn_next);

            _listView = _view.FindViewById<MvxListView>(Resource.Id.plistView);

            // The list adapter shares this fragment's binding context, so its rows bind against
            // the same view model.
            _adapter = new InstallAdapter(Activity, (IMvxAndroidBindingContext)BindingContext, true);

            _listView.Adapter = _adapter;
			// The asset-details helper returns a binding set. The three view properties are added
			// to that set before Apply, so their setters run whenever the matching view model
			// values change.
			var set = _assetDetails.InitAssetDetailsBinding<DiagnosticsView, DiagnosticsViewModel>(this);
			set.Bind(this).For((DiagnosticsView v) => v.HasFetched).To((DiagnosticsViewModel vm) => vm.HasFetched);
			set.Bind(this).For((DiagnosticsView v) => v.IsFetchingData).To((DiagnosticsViewModel vm) => vm.IsFetchingData);
			set.Bind(this).For((DiagnosticsView v) => v.IsLoading).To((DiagnosticsViewModel vm) => vm.IsLoading);
			set.Apply();

            asset_details_content = _view.FindViewById<LinearLayout>(Resource.Id.asset_details_content);
            assetDetailsHeader = _view.FindViewById<LinearLayout>(Resource.Id.asset_details_content_header);
            assetDetailsHeader.Click += OnAssetDetailsClicked;
            asset_details_content.Visibility = ViewStates.Visible;

            var progressBar = _view.FindViewById<ProgressBar>(Resource.Id.myBar);
            // Multiply mode tints the indeterminate progress drawable light grey.
            progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, Android.Graphics.PorterDuff.Mode.Multiply);
            var swipeRefreshLayout = _view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            swipeRefreshLayout.SetColorSchemeResources(Resource.Color.xam_dark_blue, Resource.Color.xam_purple, Resource.Color.xam_gray, Resource.Color.xam_yellow);
            // Pull-to-refresh invokes the view model's RefreshCommand.
            swipeRefreshLayout.RefreshCommand = ViewModel.RefreshCommand;

            TextView subTitleText = _view.FindViewById<TextView>(Resource.Id.InventoryRequirementsTitle);
            // The heading is the inventory list text, a space, then the requirements text. The
            // first part is coloured green and the part after the space grey: for "Tank" and
            // "requirements", green covers 0–4 and grey covers 5–17.
            var str = new SpannableString(ViewModel.InventoryViewList + " " + ViewModel.InventoryRequirementsText);

            str.SetSpan(new ForegroundColorSpan(Colors.TalsaTixGreen), 0, ViewModel.InventoryViewList.Length, SpanTypes.InclusiveInclusive);
            str.SetSpan(new ForegroundColorSpan(Colors.GreyText), (ViewModel.InventoryViewList.Length + 1), ViewModel.InventoryViewList.Length + 1 + ViewModel.InventoryRequirementsText.Length, SpanTypes.InclusiveInclusive); // foregroundcolor          
            subTitleText.SetText(str, TextView.BufferType.Spannable);

            _next.Click += (object sender, EventArgs e) =>
            {
                // For Bluetooth units, the view model's loading flag is cleared before NextCommand
                // runs.
                if (ViewModel.IsBluetooth)
                {
                    ViewModel.IsLoading = false;
                }
                ViewModel.NextCommand.Execute(null);
            };

            return _view;
        }

        //Resume view and bluetooth data setup upon successful connection
        private void Resume()
        {
            // Marks the shared service as no longer refreshing and as disconnecting on navigation,
            // before subscribing and starting a read.
            _sharedBluetoothLeService.IsBluetoothRefreshing = false;
            _sharedBluetoothLeService.DisconnectOnNavigate = true;
            //subscribe to messages from bluetooth
            SubscribeToMessages();
            //Check if not already fetching data
            if (!ViewModel.IsLoading && !ViewModel.IsFetchingData)
            {
                // IsLoading is set before the read starts, so a second Resume or an IsFetchingData
                // request sees the guard and does not start another read.
                ViewModel.IsLoading = true;
                // The compatibility check and the configuration read run in sequence on a thread
                // pool thread and are not awaited. Meanwhile, ExtractDataFromDevice starts the
                // device read on the calling thread.
                Task.Run(async () =>
                {
                    await ViewModel.CheckMobileUnitUpdateComnpatibility();
                    await ViewModel.GetMobileUnitConfiguration();
                });

                ExtractDataFromDevice();
            }

            //Hide keyboard
            _next.RequestFocus();
            // Moving focus to the Next button and hiding the soft input keeps the keyboard closed
            // when the view resumes.
            InputMethodManager imm = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);
        }


       
        /// <summary>
        /// Subscribes to messages from service.
        /// </summary>
        private void SubscribeToMessages()
        {
            // Each subscription is made only when its token is null, so repeated calls from
            // OnResume and from Connected messages skip an existing one. The data subscription
            // comes from the view model; the connection-state subscription comes from the service,
            // with OnConnectionStateChanged as its callback.
            if (_sharedBluetoothLeService.DataMessageToken == null)
            {
                ViewModel.SetSubscriptionToken();
            }

            if (_sharedBluetoothLeService.ConnectionStateMessageToken == null)
            {
                _sharedBluetoothLeService.ConnectionStateMessageSubscribe(OnConnectionStateChanged);
            }
        }

       
        public override void OnResume()
        {
            base.OnResume();
            // Bluetooth units go through Resume. Other units fetch diagnostic data on a thread
            // pool thread, which this lifecycle method does not await.
            if (ViewModel.IsBluetooth)
            {
                Resume();
            }
            else
            {
                Task.Run(async () => {
                      await ViewModel.FetchDiagnosticData();
                });            
            }
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnDestroy()
        {
            // Both flags are cleared before unsubscribing, so the guards in Resume and
            // IsFetchingData no longer see a read as running.
            ViewModel.IsLoading = false;
            ViewModel.IsFetchingData = false;
            _sharedBluetoothLeService.UnsubscribeFromMessages();

            // The service connection is unbound only if one exists.
            if (BluetoothLE.ServiceConnection != null)
            {              
                BluetoothLE.ServiceConnection.Unbind();
            }

            base.OnDestroy();
        }

        private void OnConnectionStateChanged(ConnectionStateMessage message)
        {
            // Only a Connected message has an effect: it clears both flags so the guard in Resume
            // passes and a fresh read starts. Null messages and other states are ignored.
            if (message != null && message.State == ConnectionState.Connected)
            {
                ViewModel.IsFetchingData = false;
                ViewModel.IsLoading = false;

                Resume();
            }
        }
        /// <summary>
        /// Fetch diagnostic data from device with Bluetooth service
        /// </summary>
        public void ExtractDataFromDevice()
        {
            // Nothing happens without a service connection. Otherwise, earlier hex strings are
            // cleared and the parameter list is replaced before being rebuilt.
            if (BluetoothLE.ServiceConnection != null)
            {
                _sharedBluetoothLeService.HexStrings.Clear();
                _sharedBluetoothLeService.DeviceParameters = new List<BluetoothParameterModel>();

                //Convert DeviceParameter enum to list of Parameter models
                if (_sharedBluetoothLeService.DeviceParameters.Count == 0)
                {
                    // Adds one BluetoothParameterModel per DeviceParameter value, in enum order,
                    // except the two frequency input configurations.
                    foreach (DeviceParameter param in Enum.GetValues(typeof(DeviceParameter)))
                    {
                        // The frequency input configurations are fetched singly, not with the
                        // diagnostics.
                        if (param == DeviceParameter.FrequencyInput1Configuration || param == DeviceParameter.FrequencyInput2Configuration)
                        {
                            continue;
                        }

                        _sharedBluetoothLeService.DeviceParameters.Add(new BluetoothParameterModel()
                        {
                            ParameterEntity = param
                        }) ;
                        
                    }
                }
                
                //Populate MUC parameters with bluetooth data
                if (BluetoothLE.ServiceConnection.GetParameterData() != "Success")
                {
                    // GetParameterData reports its outcome as a string. Any value other than
                    // "Success" shows the extract error toast and clears both flags, so a later
                    // fetch can start.
                    Mvx.Resolve<IUserInteraction>().ToastErrorAlert(LanguageResolver.DataExtractError,ToastGravity.Bottom,2000);
                    ViewModel.IsLoading = false;
                    ViewModel.IsFetchingData = false;
                }
            }
        }

        public void DisplayParameter(String data)
        {
        }
        /// <summary>
        /// Resizes the listView to fit in all child items with initialised height
        /// </summary>
        public void SetListViewHeightBasedOnChildren()
        {            
            // Builds a width spec in Unspecified mode from the list's current width; the first row
            // is given it as its layout width, with wrapping height.
            int uiUnitWidth = View.MeasureSpec.MakeMeasureSpec(_listView.Width, MeasureSpecMode.Unspecified);
            int totalHeight = 0;
            View view = null;
            // Rows come from the adapter, reusing the previous row view as convertView. Each is
            // measured with a height spec of 0 (unspecified), so it takes its natural height.
            for (int i = 0; i < _adapter.Count; i++)
            {
                view = _adapter.GetView(i, view, _listView);
                if (i == 0)
                {
                    view.LayoutParameters = new ViewGroup.LayoutParams(uiUnitWidth, ViewGroup.LayoutParams.WrapContent);
                }
                view.Measure(uiUnitWidth, 0);
                totalHeight += view.MeasuredHeight;
            }

            // Added to the list height only for Bluetooth units.
            var marginValue = 190;
      

            ViewGroup.LayoutParams newParams = _listView.LayoutParameters;
            if (ViewModel.IsBluetooth)
            {
                // The height is the sum of row heights plus one divider between each pair of rows.
                // For example, three rows of 100 with a divider of 2 give 304, or 494 for a
                // Bluetooth unit.
                newParams.Height = totalHeight + _listView.DividerHeight * (_adapter.Count - 1) + marginValue;
            }
            else
            {
                 newParams.Height = totalHeight + _listView.DividerHeight * (_adapter.Count - 1);
            }
               
            _listView.LayoutParameters = newParams;

            // For Bluetooth units, loading ends once the list has been sized.
            if (ViewModel.IsBluetooth)
            {
                ViewModel.IsLoading = false;
            }

        }
        public DiagnosticsViewModel ViewModel
        {
            get
            {
                // The cast view model is cached once it is non-null; until then, each access casts
                // base.ViewModel again.
                return viewModel ?? (viewModel = base.ViewModel as DiagnosticsViewModel);
            }
        }
	    private DiagnosticsViewModel viewModel;

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // For Bluetooth units, the value is mirrored to the shared service's
                // IsBluetoothLoading.
                _isLoading = value;
                if (ViewModel.IsBluetooth)
                {
                    _sharedBluetoothLeService.IsBluetoothLoading = value;
                }
            }
        }
        private bool _isLoading;

        public bool HasFetched
        {
            get
            {
                return _hasFetched;
            }
            set
            {
                _hasFetched = value;
                // Only a change to true has an effect: the list is resized and laid out again, the
                // keyboard is hidden and the view model's peripheral items are reloaded. A false
                // value is only stored.
                if (_hasFetched == true)
                {
                    SetListViewHeightBasedOnChildren();
                    _view.RequestLayout();
                    //Hide keyboard
                    _next.RequestFocus();
                    InputMethodManager imm = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(_view.WindowToken, HideSoftInputFlags.None);

                    ViewModel.ReloadPeripheralItems();
                }                
            }
        }
        private bool _hasFetched;

        public bool IsFetchingData
        {
            get
            {
                return _isFetchingData;
            }
            set
            {
                // For Bluetooth units, the value is mirrored to the shared service's
                // IsBluetoothRefreshing.
                _isFetchingData = value;
                if (ViewModel.IsBluetooth)
                {
                    _sharedBluetoothLeService.IsBluetoothRefreshing = value;
                }
                
                // On a Bluetooth unit, true acts as a refresh request. If the view model is not
                // loading, it starts the same configuration reads and device extraction as Resume.
                // If it is loading, the request is dropped by setting the property back to false,
                // which re-enters this setter and only mirrors false to the service.
                if(value == true && ViewModel.IsBluetooth)
                {
                    //if not already loading Task
                    if (!ViewModel.IsLoading)
                    {
                        Task.Run(async () => {
                            await ViewModel.CheckMobileUnitUpdateComnpatibility();
                            await ViewModel.GetMobileUnitConfiguration();
                        });
                        ExtractDataFromDevice();
                    }
                    else
                    {
                        IsFetchingData = false;
                    }
                }
            }
        }
        private bool _isFetchingData;


        /// <summary>
        /// Same steps as the Next button handler attached in OnCreateView.
        /// </summary>
        private void OnNextClick(object sender, EventArgs e)
        {
            if (ViewModel.IsBluetooth)
            {
                ViewModel.IsLoading = false;
            }
            ViewModel.NextCommand.Execute(null);
        }
    }
}
