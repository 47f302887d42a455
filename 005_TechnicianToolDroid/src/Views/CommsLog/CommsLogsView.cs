/*
 * A fragment that shows five communication-log lists: firmware, configuration, settings, odometer
 * and engine hours. OnCreateView inflates the layout, finds the lists, applies bindings, hooks up
 * the back button, and starts the view model's fetches in the background. Each list gets a fixed
 * pixel height of estimatedRowHeight plus one estimatedCardHeight per log entry. That happens when
 * a HasFetched* property is set true with a non-empty collection, and also when any bound section
 * toggle writes ScrollViewAdjusted. The attach, detach and destroy hooks each call
 * TranslucentHelper to handle the activity's navigation bar.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using TechnicianTool.Core;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Classes.Helpers;

namespace TechnicianTool.Droid.Views.CommsLog
{
    /// <summary>
    /// Shown in content_frame of the NavigationViewModel host; the true argument adds the fragment
    /// to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel),Resource.Id.content_frame,true)]
    [Register("techniciantool.droid.views.commslog.commslogview")]
    class CommsLogsView: MvvmCross.Droid.Support.V4.MvxFragment
    {
        View _view;
        ListView MvxListViewFirmware;
        ListView MvxListViewConfig;
        ListView MvxListViewSetting;
        ListView MvxListViewOdometer;
        ListView MvxListViewEngineHours;
       
        /// <summary>
        /// These constants feed the height formula used below, in pixels. For example, 3 logs give
        /// 80 + 3 × 168 = 584 px.
        /// </summary>
        private int estimatedRowHeight = 80;
        private int estimatedCardHeight = 168;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view =  this.BindingInflate(Resource.Layout.CommsLogsView,null,true);

            MvxListViewFirmware = _view.FindViewById<ListView>(Resource.Id.lst_firmware);
            MvxListViewConfig = _view.FindViewById<ListView>(Resource.Id.lst_config);
            MvxListViewSetting = _view.FindViewById<ListView>(Resource.Id.lst_settings);
            MvxListViewOdometer = _view.FindViewById<ListView>(Resource.Id.lst_odometer);
            MvxListViewEngineHours = _view.FindViewById<ListView>(Resource.Id.lst_engine_hours);

            // Bindings are applied before the fetches start, so loading flags raised by the view
            // model reach the view.
            this.InitBindings();
            this.InitBackButton();
            // The fetches run one after another on a thread-pool thread, and each waits for the
            // previous one. The task is not awaited, so the view is returned at once. Any
            // exception ends the remaining fetches and stays inside the discarded task.
            Task.Run(async () =>
            {
                await ViewModel.FetchFirmwareLogs();
                await ViewModel.FetchConfigurationLogs();
                await ViewModel.FetchSettingsLogs();
                await ViewModel.FetchFirmwareLogs();
                await ViewModel.FetchOdometerLogs();
                await ViewModel.FetchEngineHoursLogs();
            });
            

            return _view;
        }

        public override void OnAttach(Android.Content.Context context)
        {
            // The translucent-navigation flag is added to the window before the helper runs and
            // before the base attach.
            this.Activity.Window.AddFlags(WindowManagerFlags.TranslucentNavigation);
            TranslucentHelper.NormalNavigationBar(this);
            base.OnAttach(context);
        }

        public override void OnDetach()
        { 
            // The same helper is called from detach and destroy, so it runs whichever of these
            // lifecycle steps happens.
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDetach();
        }

        public override void OnDestroy()
        {
            TranslucentHelper.NormalNavigationBar(this);
            base.OnDestroy();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// The cast result is cached on first use. If the base view model is not a
        /// CommsLogsViewModel, `as` gives null, nothing is cached, and the cast is tried again on
        /// the next access.
        /// </summary>
        public new CommsLogsViewModel ViewModel
        {
            get { return viewModel ?? (viewModel = base.ViewModel as CommsLogsViewModel); }
        }

        private bool _hasFetchedFirmwareLogs = false;
        private CommsLogsViewModel viewModel;
        /// <summary>
        /// The list is resized only when the value is true and the collection has entries. For
        /// example, 2 firmware logs set the height to 80 + 2 × 168 = 416 px, while false, null or
        /// empty leave the current height unchanged.
        /// </summary>
        public bool HasFetchedFirmwareLogs
        {
            get {
                return _hasFetchedFirmwareLogs;
            }
            set {
                _hasFetchedFirmwareLogs = value;

                
                
                if(_hasFetchedFirmwareLogs && ViewModel.FirmwareLogs != null && ViewModel.FirmwareLogs.Count > 0)
                {
                    MvxListViewFirmware.LayoutParameters.Height = estimatedRowHeight + (ViewModel.FirmwareLogs.Count * estimatedCardHeight);
                }
            }
        }

        private bool _hasFetchedConfigLogs = false;
        /// <summary>
        /// Same rule as the firmware property, applied to ConfigLogs and the configuration list.
        /// </summary>
        public bool HasFetchedConfigLogs
        {
            get
            {
                return _hasFetchedConfigLogs;
            }
            set
            {
                _hasFetchedConfigLogs = value;
                

                if (_hasFetchedConfigLogs && ViewModel.ConfigLogs != null && ViewModel.ConfigLogs.Count > 0)
                {
                    MvxListViewConfig.LayoutParameters.Height = estimatedRowHeight + (ViewModel.ConfigLogs.Count * estimatedCardHeight);
                }
            }
        }

        private bool _hasFetchedSettingsLogs = false;
        /// <summary>
        /// The settings list is sized from MobileCommandLogs, not from a collection named for
        /// settings.
        /// </summary>
        public bool HasFetchedSettingsLogs
        {
            get
            {
                return _hasFetchedSettingsLogs;
            }
            set
            {
                _hasFetchedSettingsLogs = value;


                if (_hasFetchedSettingsLogs && ViewModel.MobileCommandLogs != null && ViewModel.MobileCommandLogs.Count > 0)
                {
                    MvxListViewSetting.LayoutParameters.Height = estimatedRowHeight + (ViewModel.MobileCommandLogs.Count * estimatedCardHeight);
                }
            }
        }

        private bool _hasFetchedOdometerLogs = false;
        /// <summary>
        /// Same sizing rule, applied to OdometerLogs and the odometer list.
        /// </summary>
        public bool HasFetchedOdometerLogs
        {
            get
            {
                return _hasFetchedOdometerLogs;
            }
            set
            {
                _hasFetchedOdometerLogs = value;


                if (_hasFetchedOdometerLogs && ViewModel.OdometerLogs != null && ViewModel.OdometerLogs.Count > 0)
                {
                    MvxListViewOdometer.LayoutParameters.Height = estimatedRowHeight + (ViewModel.OdometerLogs.Count * estimatedCardHeight);
                }
            }
        }

        private bool _hasFetchedEngineHoursLogs = false;
        /// <summary>
        /// Same sizing rule, applied to EngineHoursLogs and the engine-hours list.
        /// </summary>
        public bool HasFetchedEngineHoursLogs
        {
            get
            {
                return _hasFetchedEngineHoursLogs;
            }
            set
            {
                _hasFetchedEngineHoursLogs = value;


                if (_hasFetchedEngineHoursLogs && ViewModel.EngineHoursLogs != null && ViewModel.EngineHoursLogs.Count > 0)
                {
                    MvxListViewEngineHours.LayoutParameters.Height = estimatedRowHeight + (ViewModel.EngineHoursLogs.Count * estimatedCardHeight);
                }
            }
        }

        private bool _scrollViewAdjusted = false;
        /// <summary>
        /// The incoming value is not used. Each write re-sizes the list of every section whose
        /// toggle is on, from its log count, and then relayouts the container. Each switched-on
        /// section's log collection must be non-null, since Count is read here without a check.
        /// </summary>
        public bool ScrollViewAdjusted
        {
            get
            {
                return _scrollViewAdjusted;
            }
            set
            {
                
                if (ViewModel.ToggleFirmware)
                {
                    MvxListViewFirmware.LayoutParameters.Height = estimatedRowHeight + (ViewModel.FirmwareLogs.Count * estimatedCardHeight);
                    int height;
                    var vto = MvxListViewFirmware.ViewTreeObserver;

                    vto.GlobalLayout += (sender, args) => {
                        height = MvxListViewFirmware.Height;
                    };
                }


                if (ViewModel.ToggleConfiguration)
                {
                    MvxListViewConfig.LayoutParameters.Height = estimatedRowHeight + (ViewModel.ConfigLogs.Count * estimatedCardHeight);
                    int height;
                    var vto = MvxListViewConfig.ViewTreeObserver;
                    
                    vto.GlobalLayout += (sender, args) => {
                        height = MvxListViewConfig.Height;
                    };
                }



                if (ViewModel.ToggleSettings)
                {
                    MvxListViewSetting.LayoutParameters.Height = estimatedRowHeight + (ViewModel.MobileCommandLogs.Count * estimatedCardHeight);
                    int height;
                    var vto = MvxListViewSetting.ViewTreeObserver;
                    
                    vto.GlobalLayout += (sender, args) => {
                        height = MvxListViewSetting.Height;
                    };
                }


                if (ViewModel.ToggleOdometer)
                {
                    MvxListViewOdometer.LayoutParameters.Height = estimatedRowHeight + (ViewModel.OdometerLogs.Count * estimatedCardHeight);
                    int height;
                    var vto = MvxListViewOdometer.ViewTreeObserver;

                    vto.GlobalLayout += (sender, args) => {
                        height = MvxListViewOdometer.Height;
                    };
                }


                if (ViewModel.ToggleEngineHours)
                {
                    MvxListViewEngineHours.LayoutParameters.Height = estimatedRowHeight + (ViewModel.EngineHoursLogs.Count * estimatedCardHeight);
                    int height;
                    var vto = MvxListViewEngineHours.ViewTreeObserver;

                    vto.GlobalLayout += (sender, args) => {
                        height = MvxListViewEngineHours.Height;
                    };
                }
                
                // -2 is ViewGroup.LayoutParams.WrapContent, so the container is measured again to
                // fit the resized lists.
                var constraintLayout = _view.FindViewById<ConstraintLayout>(Resource.Id.lvCommsLogs);

                constraintLayout.LayoutParameters.Height = -2;
                


            }
        }

        private void InitBindings()
        {
            //We set up all our bindings to our controls here.
            var set = this.CreateBindingSet<CommsLogsView, CommsLogsViewModel>();
            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading);
            set.Bind(this).For("IsLoadingFirmware").To(vm => vm.IsLoadingFirmware);
            set.Bind(this).For("IsLoadingConfig").To(vm => vm.IsLoadingConfig);
            set.Bind(this).For("IsLoadingSettings").To(vm => vm.IsLoadingSettings);
            set.Bind(this).For("IsLoadingOdometer").To(vm => vm.IsLoadingOdometer);
            set.Bind(this).For("IsLoadingEngineHours").To(vm => vm.IsLoadingEngineHours);
            // The same view property is bound to all five toggles, so a change to any one of them
            // reruns the whole ScrollViewAdjusted setter.
            set.Bind(this).For("ScrollViewAdjusted").To(vm => vm.ToggleConfiguration);
            set.Bind(this).For("ScrollViewAdjusted").To(vm => vm.ToggleFirmware);
            set.Bind(this).For("ScrollViewAdjusted").To(vm => vm.ToggleSettings);
            set.Bind(this).For("ScrollViewAdjusted").To(vm => vm.ToggleOdometer);
            set.Bind(this).For("ScrollViewAdjusted").To(vm => vm.ToggleEngineHours);
            set.Apply();
        }

        /// <summary>
        /// The click handler awaits the view model's DoBack. Because it is an async lambda on an
        /// event, nothing waits for it to finish.
        /// </summary>
        private void InitBackButton()
        {

            var imgButtonBack = _view.FindViewById<ImageButton>(Resource.Id.imgButtonBack);
            imgButtonBack.Click += async (o, e) =>
            {
                await ViewModel.DoBack();
            };
        }
    }
}
