/*
 * A calibration screen for RPM, shown as an MvvmCross fragment in the navigation content frame. On
 * creation it inflates its layout, looks up its controls, binds them to the
 * RPMCalibrationViewModel and hooks up events, and only then asks the view model to load its
 * content and enable calibration. Typing or focus changes in the RPM field re-run the view model's
 * validation, which shows or hides the message, recolours the underline and enables or disables
 * the calibrate button. Pressing calibrate validates again and then passes the RPM value and the
 * frequency parameter to the view model. Touching the screen outside the field clears its focus
 * and hides the keyboard.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Visibility;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Core.MvxValueConverters;
using TechnicianTool.Core.Services;

namespace TechnicianTool.Droid.Views.Bluetooth.Calibration
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.views.bluetooth.calibration.RPMCalibrationView")]
    public class RPMCalibrationView : MvxFragment, View.IOnTouchListener
    {
        /// <summary>
        /// Control references stay null until InitViewControls runs, so every later setup step
        /// depends on it having run first.
        /// </summary>
        private NestedScrollView _consoleOutputScrollView;
        private TextView _instructionsHeaderTextView;
        private TextView _instructionsTextView;
        private TextView _requiredTextView;
        private TextView _displayUnitsTextView;
        private TextView _consoleOutputTextView;
        private TextView _validationMessageTextView;
        private ImageView _wireImage;
        private EditText _inputValueEditText;
        private LinearLayout _bottomNavigationBar;
        private Button _backButton;
        private Button _toggleConsoleOutputButton;
        private Button _doneButton;
        private Button _calibrateButton;
        private View _inputValueBottomBorder;
        /// <summary>
        /// Assigned again on every touch in OnTouch rather than once during setup.
        /// </summary>
        private InputMethodManager _inputMethodManager;
        private ProgressBar _progressBar;
        private RelativeLayout _mainView;
        private View _view;
        /// <summary>
        /// Backing field for the cached, typed ViewModel property.
        /// </summary>
        private RPMCalibrationViewModel viewModel;

        public RPMCalibrationView() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the layout inflated by InitView is returned instead.
            base.OnCreateView(inflater, container, savedInstanceState);

            InitView();

            return _view;
        }

        private void InitView()
        {
            HasOptionsMenu = true;

            // Inflating with BindingInflate lets the layout's own bindings attach to this
            // fragment's binding context.
            _view = this.BindingInflate(Resource.Layout.fragment_rpm_calibration, null);

            // Order matters: bindings and events use the control fields that this call fills, so
            // swapping these calls would dereference null fields.
            InitViewControls();
            InitBindings();
            InitViewEvents();

            // Runs after Apply so that the texts the view model sets here reach the bound
            // controls.
            ViewModel.InitViewContent();
            // CanCalibrate drives the visibility of both the calibrate button and the bottom
            // navigation bar.
            ViewModel.CanCalibrate = true;
            
        }

        private void InitViewEvents()
        {
            _calibrateButton.Click += new EventHandler(Calibrate);

            _inputValueEditText.FocusChange += InputValueEditText_FocusChange;
            _inputValueEditText.AfterTextChanged += InputValueEditText_AfterTextChanged;

            // Passes the main layout and this fragment as the listener, so touches that reach
            // OnTouch dismiss the keyboard.
            Classes.Helpers.ViewGroupsHelper.SetChildrenOnTouchListener(_mainView, this);
        }

        /// <summary>
        /// The instructions are rebuilt on each edit so the RPM value shown in the revving text
        /// follows what was typed, for example an entry of 3000 is substituted into the
        /// RevingInstructionText format.
        /// </summary>
        private void InputValueEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ((CalibrationBaseViewModel)ViewModel).StartCalibInstructionsText = string.Format(LanguageResolver.RevingInstructionText, ViewModel.CalibrationRPMText);
            ((CalibrationBaseViewModel)ViewModel).DisplayInstructionsText = ((CalibrationBaseViewModel)ViewModel).StartCalibInstructionsText;

            ValidateInput();
        }

        private void InputValueEditText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Validates on both gaining and losing focus, which also switches the valid underline
            // between green and gray.
            ValidateInput();
        }

        private void InitViewControls()
        {
            _calibrateButton = _view.FindViewById<Button>(Resource.Id.RpmCalibrationButton);
            _instructionsHeaderTextView = _view.FindViewById<TextView>(Resource.Id.InstructionsHeader);
            _instructionsTextView = _view.FindViewById<TextView>(Resource.Id.Instructions);
            _wireImage = _view.FindViewById<ImageView>(Resource.Id.WireImage);
            _requiredTextView = _view.FindViewById<TextView>(Resource.Id.Required);
            _inputValueEditText = _view.FindViewById<EditText>(Resource.Id.InputValue);
            _displayUnitsTextView = _view.FindViewById<TextView>(Resource.Id.DisplayUnits);
            _calibrateButton = _view.FindViewById<Button>(Resource.Id.RpmCalibrationButton);
            _toggleConsoleOutputButton = _view.FindViewById<Button>(Resource.Id.ToggleConsoleOutputButton);
            _consoleOutputScrollView = _view.FindViewById<NestedScrollView>(Resource.Id.ConsoleOutputScrollView);
            _consoleOutputTextView = _view.FindViewById<TextView>(Resource.Id.ConsoleOutputTextView);
            _bottomNavigationBar = _view.FindViewById<LinearLayout>(Resource.Id.BottomNavigationBar);
            _validationMessageTextView = _view.FindViewById<TextView>(Resource.Id.ValidationMessage);
            // Starts hidden; SetInputValidationState shows it only after a failed validation.
            _validationMessageTextView.Visibility = ViewStates.Gone;
            _doneButton = _view.FindViewById<Button>(Resource.Id.DoneButton);
            _backButton = _view.FindViewById<Button>(Resource.Id.BackButton);
            _inputValueBottomBorder = _view.FindViewById<View>(Resource.Id.InputValueBottomBorder);
            _progressBar = _view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _mainView = _view.FindViewById<RelativeLayout>(Resource.Id.mainView);
        }

        private void InitBindings()
        {
            var set = this.CreateBindingSet<RPMCalibrationView, RPMCalibrationViewModel>();

            set.Bind(_instructionsHeaderTextView).For(view => view.Text).To(vm => vm.DisplayInstructionsHeaderText);
            set.Bind(_instructionsTextView).For(textView => textView.Text).To(vm => vm.DisplayInstructionsText);
            _wireImage.SetImageResource(Resource.Drawable.frequency_rpm_wire);

            set.Bind(_requiredTextView).For(textView => textView.Text).To(vm => vm.DisplayRequiredText);
            set.Bind(_inputValueEditText).For(view => view.Text).To(vm => vm.CalibrationRPMText);
            set.Bind(_inputValueEditText)
                .For(editTextView => editTextView.Enabled)
                .To(vm => vm.IsLoading).WithConversion("NotBool");

            set.Bind(_displayUnitsTextView).For(textView => textView.Text).To(vm => vm.DisplayUnits);

            set.Bind(_calibrateButton).For(button => button.Text).To(vm => vm.DisplayStartText);
            set.Bind(_calibrateButton).For(button => button.Visibility).To(vm => vm.CanCalibrate)
                .WithConversion(new MvxVisibilityValueConverter());

            set.Bind(_toggleConsoleOutputButton).For(button => button.Text).To(vm => vm.ToggleConsoleOutputText);
            set.Bind(_toggleConsoleOutputButton).For(button => button.Visibility).To(vm => vm.HasConsoleOutputText)
                .WithConversion(new MvxVisibilityValueConverter());
            set.Bind(_toggleConsoleOutputButton).To(vm => vm.ToggleConsoleOutputCommand);

            set.Bind(_consoleOutputScrollView).For(nestedScrollView => nestedScrollView.Visibility).To(vm => vm.ShowConsoleOutput)
                .WithConversion(new MvxVisibilityValueConverter());
            set.Bind(_consoleOutputTextView).For(textView => textView.Text).To(vm => vm.ConsoleOutputText);

            set.Bind(_bottomNavigationBar).For(linearLayout => linearLayout.Visibility).To(vm => vm.CanCalibrate).WithConversion(new MvxVisibilityValueConverter());
            set.Bind(_doneButton).For(button => button.Text).To(vm => vm.DisplayDoneText);
            set.Bind(_doneButton).To(vm => vm.DoneCommand);

            set.Bind(_backButton).For(button => button.Text).To(vm => vm.BackText);
            set.Bind(_backButton).To(vm => vm.BackCommand);

            set.Bind(_validationMessageTextView).For(textView => textView.Text).To(vm => vm.ValidationMessage);
            // While loading, the underline is hidden and the progress bar in the next binding is
            // shown in its place.
            set.Bind(_inputValueBottomBorder).For(view => view.Visibility).To(vm => vm.IsLoading).
                WithConversion(new NotBoolVisibilityValueConverter());
            set.Bind(_progressBar).For(progressBar => progressBar.Visibility).To(vm => vm.IsLoading)
                .WithConversion(new MvxVisibilityValueConverter());


            set.Apply();
        }

        /// <summary>
        /// Casts and caches on first access; if the base view model is not an
        /// RPMCalibrationViewModel the cast yields null, nothing is cached, and the cast is retried
        /// on the next access.
        /// </summary>
        public RPMCalibrationViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as RPMCalibrationViewModel);

        private async void Calibrate(object sender, EventArgs e)
        {
            // Validation runs again here, so an invalid value never reaches the view model even if
            // the button was enabled earlier.
            if (ValidateInput())
            {
                // A null CalibrationRPM is sent as 0, and only the frequency parameter is passed
                // for an RPM calibration.
                await ViewModel.Calibrate(CalibrationType.RPM, new List<DeviceParameter> { ((CalibrationBaseViewModel)ViewModel).CalibrationService.FrequencyParameter}, ViewModel.CalibrationRPM ?? 0);
            }
        }

        /// <summary>
        /// Returns the view model's verdict after updating the visuals, so callers can both refresh
        /// the UI and branch on the result.
        /// </summary>
        private bool ValidateInput()
        {
            var isValid = ViewModel.Validate();
            SetInputValidationState(isValid);

            return isValid;
        }

        private void SetInputValidationState(bool isValid)
        {
            _validationMessageTextView.Visibility = isValid ? ViewStates.Gone : ViewStates.Visible;
            // Valid and focused gives green, valid but unfocused gives medium gray, and invalid
            // gives the invalid colour whether focused or not.
            _inputValueBottomBorder.SetBackgroundColor(isValid
                ? _inputValueEditText.HasFocus ? Colors.TalsaTixGreen : Colors.MediumGray
                : Colors.InvalidInput);
            // The button is disabled whenever the input is invalid, and its text colour follows
            // the same rule.
            _calibrateButton.Enabled = isValid;
            ((TextView)_calibrateButton).SetTextColor(isValid ? Colors.TalsaTixGreen : Colors.MediumGray);
        }

        public bool OnTouch(View view, MotionEvent e)
        {
            _inputValueEditText.ClearFocus();
            _inputMethodManager =
                (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
            // The field's window token is used because the keyboard belongs to the window that
            // holds that field.
            _inputMethodManager.HideSoftInputFromWindow(_inputValueEditText.WindowToken, 0);

            // Returning false leaves the touch unconsumed, so the touched view still handles it
            // normally.
            return false;
        }
    }
}
