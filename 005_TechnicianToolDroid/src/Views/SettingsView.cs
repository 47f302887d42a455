/*
 * Shows five settings (measurement, consumption, date separator, date format, time format) as
 * spinners and keeps each spinner in step with a list and a current item on the view model. On
 * resume, one background fetch starts per list. Five bound flags carry each result back: when a
 * flag turns true, its setter builds an adapter over that list and selects the current item. When
 * the user picks an entry, that spinner's handler writes the item at the chosen position back to
 * the matching current property on the view model.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Security;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Linq;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Droid.Classes.Helpers;
using static Android.Widget.AdapterView;

namespace TechnicianTool.Droid.Views
{
    /// <summary>
    /// Shown as a fragment inside the NavigationViewModel host, in the bottom sheet container, and
    /// added to the back stack; Register fixes the Java class name Android uses for it.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.bottomsheet_container, true)]
    [Register("techniciantool.droid.views.SettingsView")]
    public class SettingsView : MvvmCross.Droid.Support.V4.MvxFragment
    {
        /// <summary>
        /// Root view inflated in OnCreateView; all five spinners below are found inside it.
        /// </summary>
        private View _view;
        private Spinner _spinnerMeasure;
        private Spinner _spinnerConsumption;
        private Spinner _spinnerDateSeparator;
        private Spinner _spinnerDateFormat;
        private Spinner _spinnerTimeFormat;

        /// <summary>
        /// Inflates the layout with binding support, binds the five fetched flags from the view
        /// model to this fragment, finds the spinners, applies the bindings and hooks one
        /// ItemSelected handler per spinner. HasOptionsMenu lets the fragment take part in the
        /// host's options menu.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = this.BindingInflate(Resource.Layout.view_settingsview, null);

            var set = this.CreateBindingSet<SettingsView, SettingsViewModel>();
            // Each flag is bound to a property of this fragment rather than to a widget, so the
            // property setter does the work of filling a spinner when the view model reports its
            // list is ready.
            set.Bind(this).For(v => v.IsMeasurementDataFetched).To(vm => vm.IsMeasurementDataFetched);
            set.Bind(this).For(v => v.IsConsumptionDataFetched).To(vm => vm.IsConsumptionDataFetched);
            set.Bind(this).For(v => v.IsDateSeparatorDataFetched).To(vm => vm.IsDateSeparatorDataFetched);
            set.Bind(this).For(v => v.IsDateFormatDataFetched).To(vm => vm.IsDateFormatDataFetched);
            set.Bind(this).For(v => v.IsTimeFormatDataFetched).To(vm => vm.IsTimeFormatDataFetched);

            // The spinners are looked up before the binding set is applied, so a flag that is
            // already true when bindings apply reaches a setter with its spinner in place.
            _spinnerMeasure = _view.FindViewById<Spinner>(Resource.Id.SpinnerMeasure);
            _spinnerConsumption = _view.FindViewById<Spinner>(Resource.Id.SpinnerConsumption);
            _spinnerDateSeparator = _view.FindViewById<Spinner>(Resource.Id.SpinnerDateSeparator);
            _spinnerDateFormat = _view.FindViewById<Spinner>(Resource.Id.SpinnerDateFormat);
            _spinnerTimeFormat = _view.FindViewById<Spinner>(Resource.Id.SpinnerTimeFormat);
            set.Apply();
            

            // Maps the chosen position back to an item. ElementAtOrDefault gives null for any
            // position outside the list, such as -1 when nothing is selected, and in that case the
            // current value is left unchanged.
            _spinnerMeasure.ItemSelected += (sender, e) => {
                var spinner = (Spinner)sender;
                var _struct = ViewModel.MeasurementTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

                if(_struct != null)
                {
                    ViewModel.CurrentMeasurementType = _struct;
                }
            };

            // Same position-to-item mapping as the measurement spinner, writing the consumption
            // type.
            _spinnerConsumption.ItemSelected += (sender, e) => {
                var spinner = (Spinner)sender;
                var _struct = ViewModel.ConsumptionTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

                if (_struct != null)
                {
                    ViewModel.CurrentConsumptionType = _struct;
                }
            };

            // Same mapping again, writing the date separator type.
            _spinnerDateSeparator.ItemSelected += (sender, e) => {
                var spinner = (Spinner)sender;
                var _struct = ViewModel.DateSeparatorTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

                if (_struct != null)
                {
                    ViewModel.CurrentDateSeparatorType = _struct;
                }
            };

            // Same mapping, writing the date format type.
            _spinnerDateFormat.ItemSelected += (sender, e) => {
                var spinner = (Spinner)sender;
                var _struct = ViewModel.DateFormatTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

                if (_struct != null)
                {
                    ViewModel.CurrentDateFormatType = _struct;
                }
            };

            // Same mapping, writing the time format type.
            _spinnerTimeFormat.ItemSelected += (sender, e) => {
                var spinner = (Spinner)sender;
                var _struct = ViewModel.TimeFormatTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

                if (_struct != null)
                {
                    ViewModel.CurrentTimeFormatType = _struct;
                }
            };

            return _view;
        }

        /// <summary>
        /// Casts the base view model once and caches it. If the cast gives null, nothing is cached
        /// and the next access casts again.
        /// </summary>
        public SettingsViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as SettingsViewModel);

        private SettingsViewModel viewModel;

        /// <summary>
        /// Backing value of the bound flag; the setter stores every value but only acts on true.
        /// </summary>
        private bool _isMeasurementDataFetched;
        public bool IsMeasurementDataFetched {
            get { return _isMeasurementDataFetched; }
            set {
                _isMeasurementDataFetched = value;
                // On true, a fresh ArrayAdapter is built over the view model's list using the
                // item_spinner layout, and the spinner is moved to the current item. For example,
                // with three types where the second is current, IndexOf gives 1 and
                // SetSelection(1) shows it. A later true rebuilds the adapter over the list as it
                // stands then; false leaves the screen unchanged.
                if (value)
                {
                    ArrayAdapter<SettingViewModel> measurementAdapter = new ArrayAdapter<SettingViewModel>(Context, Resource.Layout.item_spinner, ViewModel.MeasurementTypeData);

                    _spinnerMeasure.Adapter = measurementAdapter;
                    _spinnerMeasure.SetSelection(ViewModel.MeasurementTypeData.IndexOf(ViewModel.CurrentMeasurementType));
                }
            }
        }

        private bool _isConsumptionDataFetched;
        public bool IsConsumptionDataFetched
        {
            get { return _isConsumptionDataFetched; }
            set
            {
                _isConsumptionDataFetched = value;
                // Same steps as the measurement flag, using the consumption list and its current
                // item.
                if (value)
                {
                    ArrayAdapter<SettingViewModel> consumptionAdapter = new ArrayAdapter<SettingViewModel>(Context, Resource.Layout.item_spinner, ViewModel.ConsumptionTypeData);

                    _spinnerConsumption.Adapter = consumptionAdapter;
                    _spinnerConsumption.SetSelection(ViewModel.ConsumptionTypeData.IndexOf(ViewModel.CurrentConsumptionType));
                }
            }
        }

        private bool _isDateSeparatorDataFetched;
        public bool IsDateSeparatorDataFetched
        {
            get { return _isDateSeparatorDataFetched; }
            set
            {
                _isDateSeparatorDataFetched = value;
                // Same steps, using the date separator list and its current item.
                if (value)
                {
                    ArrayAdapter<SettingViewModel> dateSeparatorAdapter = new ArrayAdapter<SettingViewModel>(Context, Resource.Layout.item_spinner, ViewModel.DateSeparatorTypeData);

                    _spinnerDateSeparator.Adapter = dateSeparatorAdapter;
                    _spinnerDateSeparator.SetSelection(ViewModel.DateSeparatorTypeData.IndexOf(ViewModel.CurrentDateSeparatorType));
                }
            }
        }

        private bool _isDateFormatDataFetched;
        public bool IsDateFormatDataFetched
        {
            get { return _isDateFormatDataFetched; }
            set
            {
                _isDateFormatDataFetched = value;
                // Same steps, using the date format list and its current item.
                if (value)
                {
                    ArrayAdapter<SettingViewModel> dateFormatAdapter = new ArrayAdapter<SettingViewModel>(Context, Resource.Layout.item_spinner, ViewModel.DateFormatTypeData);

                    _spinnerDateFormat.Adapter = dateFormatAdapter;
                    _spinnerDateFormat.SetSelection(ViewModel.DateFormatTypeData.IndexOf(ViewModel.CurrentDateFormatType));
                }
            }
        }

        private bool _isTimeFormatDataFetched;
        public bool IsTimeFormatDataFetched
        {
            get { return _isTimeFormatDataFetched; }
            set
            {
                _isTimeFormatDataFetched = value;
                // Same steps, using the time format list and its current item.
                if (value)
                {
                    ArrayAdapter<SettingViewModel> timeFormatAdapter = new ArrayAdapter<SettingViewModel>(Context, Resource.Layout.item_spinner, ViewModel.TimeFormatTypeData);

                    _spinnerTimeFormat.Adapter = timeFormatAdapter;
                    _spinnerTimeFormat.SetSelection(ViewModel.TimeFormatTypeData.IndexOf(ViewModel.CurrentTimeFormatType));
                }
            }
        }

        /// <summary>
        /// Runs the navigation bar helper before the base attach.
        /// </summary>
        public override void OnAttach(Context context)
        {
            TranslucentHelper.NormalNavigationBar(this);

            base.OnAttach(context);
        }

        /// <summary>
        /// Each time the fragment resumes, the shared Bluetooth LE service, if it resolves to
        /// non-null, stops its connection state messages, and all five lists are fetched again.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            Mvx.IoCProvider.Resolve<ISharedBluetoothLEService>()?.ConnectionStateMessageUnsubscribe();

            // The fetches run on the thread pool and are not awaited. OnResume returns at once,
            // the fetches may finish in any order, and an exception in one stays in its own task
            // without stopping the others.
            Task.Run(async () =>
            {
                await ViewModel.FetchMeasurementData();
            });

            Task.Run(async () =>
            {
                await ViewModel.FetchConsumptionData();
            });

            Task.Run(async () =>
            {
                await ViewModel.FetchDateSeparatorData();
            });

            Task.Run(async () =>
            {
                await ViewModel.FetchDateFormatData();
            });

            Task.Run(async () =>
            {
                await ViewModel.FetchTimeFormatData();
            });
        }
    }
}
