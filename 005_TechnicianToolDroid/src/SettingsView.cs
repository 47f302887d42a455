/*
 * Settings screen with five spinners for measurement, consumption, date separator, date format and
 * time format. OnResume starts five independent fetches on the view model. When one finishes, the
 * view model's matching fetched flag reaches this fragment through a binding, and its setter fills
 * that spinner with a new adapter and selects the current value. User choices return through the
 * ItemSelected handlers into the view model's current type properties. Spinner fields must be
 * found before the bindings apply, because the setters use them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(
        typeof(NavigationViewModel),
        Resource.Id.content_frame,
        true)]
    [Register("techniciantool.droid.SettingsView")]
    public class SettingsView : MvxFragment
    {
        /// <summary>
        /// The item layout for every spinner adapter below.
        /// </summary>
        private const int SpinnerItemLayout = Resource.Layout.item_spinner;

        /// <summary>
        /// Root of the inflated settings layout, in which every spinner is looked up.
        /// </summary>
        private View _view;
        private Spinner _spinnerMeasure;
        private Spinner _spinnerConsumption;
        private Spinner _spinnerDateSeparator;
        private Spinner _spinnerDateFormat;
        private Spinner _spinnerTimeFormat;

        /// <summary>
        /// Cache for the typed view model, filled on first read of the ViewModel property.
        /// </summary>
        private SettingsViewModel viewModel;

        /// <summary>
        /// Last values pushed by the bindings; the getters return them, and only true values make
        /// the setters fill a spinner.
        /// </summary>
        private bool _isMeasurementDataFetched;
        private bool _isConsumptionDataFetched;
        private bool _isDateSeparatorDataFetched;
        private bool _isDateFormatDataFetched;
        private bool _isTimeFormatDataFetched;



        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent and returned to the host to attach.
            this._view = this.BindingInflate(Resource.Layout.settings_view, null);

            // Each fetched flag on the view model is bound to the same-named property here, so a
            // flag turning true runs the setter that fills that spinner.
            var bindings = this.CreateBindingSet<SettingsView, SettingsViewModel>();

            // data binding

            bindings.Bind(this).For(v => v.IsMeasurementDataFetched).To(vm => vm.IsMeasurementDataFetched);
            bindings.Bind(this).For(v => v.IsConsumptionDataFetched).To(vm => vm.IsConsumptionDataFetched);
            bindings.Bind(this).For(v => v.IsDateSeparatorDataFetched).To(vm => vm.IsDateSeparatorDataFetched);
            bindings.Bind(this).For(v => v.IsDateFormatDataFetched).To(vm => vm.IsDateFormatDataFetched);
            bindings.Bind(this).For(v => v.IsTimeFormatDataFetched).To(vm => vm.IsTimeFormatDataFetched);


            // Spinner fields are assigned here and used by the flag setters and item handlers
            // below, so they are set before the bindings apply.
            _spinnerMeasure = _view.FindViewById<Spinner>(Resource.Id.spinner_measure);
            _spinnerConsumption = _view.FindViewById<Spinner>(Resource.Id.spinner_consumption);
            _spinnerDateSeparator = _view.FindViewById<Spinner>(Resource.Id.spinner_date_separator);
            _spinnerDateFormat = _view.FindViewById<Spinner>(Resource.Id.spinner_date_format);
            _spinnerTimeFormat = _view.FindViewById<Spinner>(Resource.Id.spinner_time_format);

            bindings.Apply();

            // Handlers are attached after the bindings apply. A selection set by a flag setter can
            // still raise them, writing back the value just shown.
            _spinnerMeasure.ItemSelected += _spinnerMeasure_ItemSelected;
            _spinnerConsumption.ItemSelected += _spinnerConsumption_ItemSelected;
            _spinnerDateSeparator.ItemSelected += _spinnerDateSeparator_ItemSelected;
            _spinnerDateFormat.ItemSelected += _spinnerDateFormat_ItemSelected;
            _spinnerTimeFormat.ItemSelected += _spinnerTimeFormat_ItemSelected;

            return _view;
        }

        public SettingsViewModel ViewModel
        {
            // The as-cast yields null when the base view model is not a SettingsViewModel, and the
            // null-coalescing assignment retries on each read until a value is cached.
            get { return this.viewModel ?? (this.viewModel = base.ViewModel as SettingsViewModel); }
        }

        public bool IsMeasurementDataFetched
        {
            get { return _isMeasurementDataFetched; }
            // A true value builds a fresh adapter over MeasurementTypeData with the shared item
            // layout and selects the current type. False only records the flag and leaves the
            // spinner as it is.
            set
            {
                _isMeasurementDataFetched = value;
                if (value)
                {
                    var dataAdapter = new ArrayAdapter<SettingViewModel>(this.Context, SpinnerItemLayout, ViewModel.MeasurementTypeData);
                    _spinnerMeasure.Adapter = dataAdapter;

                    // The position is the current value's index in the same list: if
                    // CurrentMeasurementType is the third item, IndexOf gives 2 and the spinner
                    // shows position 2.
                    _spinnerMeasure.SetSelection(ViewModel.MeasurementTypeData.IndexOf(ViewModel.CurrentMeasurementType));
                }
            }
        }

        public bool IsConsumptionDataFetched
        {
            get { return _isConsumptionDataFetched; }
            // Same pattern as the measurement setter, over ConsumptionTypeData and
            // CurrentConsumptionType.
            set
            {
                _isConsumptionDataFetched = value;
                if (value)
                {
                    var dataAdapter = new ArrayAdapter<SettingViewModel>(this.Context, SpinnerItemLayout, ViewModel.ConsumptionTypeData);
                    _spinnerConsumption.Adapter = dataAdapter;

                    _spinnerConsumption.SetSelection(ViewModel.ConsumptionTypeData.IndexOf(ViewModel.CurrentConsumptionType));
                }
            }
        }

        public bool IsDateSeparatorDataFetched
        {
            get { return _isDateSeparatorDataFetched; }
            // Same pattern, over DateSeparatorTypeData and CurrentDateSeparatorType.
            set
            {
                _isDateSeparatorDataFetched = value;
                if (value)
                {
                    var dataAdapter = new ArrayAdapter<SettingViewModel>(this.Context, SpinnerItemLayout, ViewModel.DateSeparatorTypeData);
                    _spinnerDateSeparator.Adapter = dataAdapter;

                    _spinnerDateSeparator.SetSelection(ViewModel.DateSeparatorTypeData.IndexOf(ViewModel.CurrentDateSeparatorType));
                }
            }
        }

        public bool IsDateFormatDataFetched
        {
            get { return _isDateFormatDataFetched; }
            // Same pattern, over DateFormatTypeData and CurrentDateFormatType.
            set
            {
                _isDateFormatDataFetched = value;
                if (value)
                {
                    var dataAdapter = new ArrayAdapter<SettingViewModel>(this.Context, SpinnerItemLayout, ViewModel.DateFormatTypeData);
                    _spinnerDateFormat.Adapter = dataAdapter;

                    _spinnerDateFormat.SetSelection(ViewModel.DateFormatTypeData.IndexOf(ViewModel.CurrentDateFormatType));
                }
            }
        }

        public bool IsTimeFormatDataFetched
        {
            get { return _isTimeFormatDataFetched; }
            // Same pattern, over TimeFormatTypeData and CurrentTimeFormatType.
            set
            {
                _isTimeFormatDataFetched = value;
                if (value)
                {
                    var dataAdapter = new ArrayAdapter<SettingViewModel>(this.Context, SpinnerItemLayout, ViewModel.TimeFormatTypeData);
                    _spinnerTimeFormat.Adapter = dataAdapter;

                    _spinnerTimeFormat.SetSelection(ViewModel.TimeFormatTypeData.IndexOf(ViewModel.CurrentTimeFormatType));
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Stops the shared Bluetooth LE service's message subscription while settings are
            // shown; the null-conditional skips the call if resolution yields null.
            Mvx.Resolve<ISharedBluetoothLeService>()?.UnsubscribeFromMessages();

            // Each fetch runs on the thread pool and none is awaited, so OnResume returns at once.
            // The five finish in no fixed order, and each spinner fills when its own flag turns
            // true. Every resume starts all five again.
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

        private void _spinnerMeasure_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // Reads from the same list the adapter was built over, so a position maps to the value
            // shown. An out-of-range position, such as -1 for no selection, gives null and leaves
            // the current type unchanged.
            var selectedValue = ViewModel.MeasurementTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

            if (selectedValue != null)
            {
                ViewModel.CurrentMeasurementType = selectedValue;
            }
        }

        private void _spinnerConsumption_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // Same lookup as the measurement handler, against ConsumptionTypeData.
            var selectedValue = ViewModel.ConsumptionTypeData.ElementAtOrDefault(spinner.SelectedItemPosition);

            if (selectedValue != null)
            {
                ViewModel.CurrentConsumptionType = selectedValue;
            }
        }

        private void _spinnerDateSeparator_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // Same lookup, against DateSeparatorTypeData.
            var selectedValue = ViewModel.DateSeparatorTypeData.ElementAtOrDefault((spinner.SelectedItemPosition));

            if (selectedValue != null)
            {
                ViewModel.CurrentDateSeparatorType = selectedValue;
            }
        }

        private void _spinnerDateFormat_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // Same lookup, against DateFormatTypeData.
            var selectedValue = ViewModel.DateFormatTypeData.ElementAtOrDefault((spinner.SelectedItemPosition));

            if (selectedValue != null)
            {
                ViewModel.CurrentDateFormatType = selectedValue;
            }
        }

        private void _spinnerTimeFormat_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var spinner = (Spinner)sender;
            // Same lookup, against TimeFormatTypeData; a null result leaves CurrentTimeFormatType
            // as it was.
            var selectedValue = ViewModel.TimeFormatTypeData.ElementAtOrDefault((spinner.SelectedItemPosition));

            if (selectedValue != null)
            {
                ViewModel.CurrentTimeFormatType = selectedValue;
            }
        }
    }
}
