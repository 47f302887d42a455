/*
 * An MvvmCross fragment where the user enters a distance and starts or stops speed calibration,
 * with its widgets bound to SpeedCalibrationDistanceViewModel. OnCreateView calls InitView, which
 * finds the controls, applies the bindings, hooks the events and then asks the view model for its
 * initial content. The steps run in that order because each one uses fields set by the step
 * before. The view model's Validate decides whether the input is valid, and the result sets the
 * error message, the input border colour and the calibrate button's state. Touches on the main
 * layout's children clear the input focus and hide the keyboard.
 */
using Android.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Visibility;
using TechnicianTool.Core;
using TechnicianTool.Droid.Classes.Helpers;
using Android.OS;
using Android.Support.V4.Widget;
using MvvmCross.Droid.Support.V4;
using TechnicianTool.Core.ViewModels;

namespace TechnicianTool.Droid.Views.Bluetooth.Calibration
{
    /// <summary>
    /// The fragment is presented in Resource.Id.content_frame under NavigationViewModel, and the
    /// Register attribute fixes the Java class name Android sees.
    /// </summary>
    [MvxFragmentPresentationAttribute(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register("techniciantool.droid.views.bluetooth.calibration.SpeedCalibrationDistanceView")]
    public class SpeedCalibrationDistanceView : MvxFragment, View.IOnTouchListener
    {
        private NestedScrollView _consoleOutputScrollView;
        private TextView _instructionsHeaderTextView;
        private TextView _instructionsTextView;
        private TextView _requiredTextView;
        private TextView _displayUnitsTextView;
        private TextView _consoleOutputTextView;
        private TextView _validationMessageTextView;
        private EditText _inputValueEditText;
        private LinearLayout _bottomNavigationBar;
        private Button _backButton;
        private Button _toggleConsoleOutputButton;
        private Button _doneButton;
        private Button _calibrateButton;
        private View _inputValueBottomBorder;
        private InputMethodManager _inputMethodManager;
        private ProgressBar _progressBar;
        private RelativeLayout _mainView;
        private View _view;
        /// <summary>
        /// Typed view model cache, filled on first read of the ViewModel property.
        /// </summary>
        private SpeedCalibrationDistanceViewModel viewModel;

        public SpeedCalibrationDistanceView()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the fragment returns the view it inflates itself in
            // InitView.
            base.OnCreateView(inflater, container, savedInstanceState);
            this.InitView();
            return this._view;
        }

        private void InitViewEvents()
        {
            this._calibrateButton.Click += CalibrateClick;
            this._inputValueEditText.FocusChange += InputValueEditText_FocusChange;
            this._inputValueEditText.AfterTextChanged += InputValueEditText_AfterTextChanged;
            // Every child of _mainView gets this fragment as its touch listener, which routes
            // touches to OnTouch. _mainView must already be set by InitViewControls.
            ViewGroupsHelper.SetChildrenOnTouchListener(this._mainView, this);
        }

        private void CalibrateClick(object sender, System.EventArgs e)
        {
            // && binds tighter than ||. While the button reads Start, Calibrate runs only if
            // ValidateInput passes. While it reads Stop, Calibrate runs without validation. For
            // example, on Start with invalid input nothing is called, but ValidateInput still
            // shows the message.
            if (this.ViewModel.CalibrationButtonText == LanguageResolver.StartText && ValidateInput() || this.ViewModel.CalibrationButtonText == LanguageResolver.StopText)
            {
                this.ViewModel.Calibrate();
            }
        }

        private void InputValueEditText_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            // Each text edit validates again, so the message, border and button stay in step with
            // the typed value.
            ValidateInput();
        }

        private void InputValueEditText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Focus changes validate again because the valid border colour depends on HasFocus.
            ValidateInput();
        }

        private void InitViewControls()
        {
            var instructionsHeaderImageView = this._view.FindViewById<ImageView>(Resource.Id.instructions_header_image);

            // The header image is set here in code and is not bound to the view model.
            instructionsHeaderImageView.SetImageResource(Resource.Drawable.calibration_speed_gear_reduction_sensor);
            _instructionsHeaderTextView = this._view.FindViewById<TextView>(Resource.Id.instructions_header_tv);
            _instructionsTextView = this._view.FindViewById<TextView>(Resource.Id.instructions_tv);
            instructionsHeaderImageView = this._view.FindViewById<ImageView>(Resource.Id.instructions_header_image);
            _requiredTextView = this._view.FindViewById<TextView>(Resource.Id.required_tv);
            _inputValueEditText = this._view.FindViewById<EditText>(Resource.Id.input_value_edit_text);
            _displayUnitsTextView = this._view.FindViewById<TextView>(Resource.Id.display_units);
            _calibrateButton = this._view.FindViewById<Button>(Resource.Id.calibrate_button);
            _toggleConsoleOutputButton = this._view.FindViewById<Button>(Resource.Id.toggle_console_output_button);
            _consoleOutputScrollView = this._view.FindViewById<NestedScrollView>(Resource.Id.console_output_scroll_view);
            _consoleOutputTextView = this._view.FindViewById<TextView>(Resource.Id.console_output_text);
            _bottomNavigationBar = this._view.FindViewById<LinearLayout>(Resource.Id.bottom_navigation_bar);
            _validationMessageTextView = this._view.FindViewById<TextView>(Resource.Id.validation_message);
            // The validation message stays hidden until a validation fails.
            _validationMessageTextView.Visibility = ViewStates.Gone;
            _doneButton = this._view.FindViewById<Button>(Resource.Id.done_button);
            _backButton = this._view.FindViewById<Button>(Resource.Id.back_button);
            _inputValueBottomBorder = this._view.FindViewById<View>(Resource.Id.input_value_bottom_border);
            _progressBar = this._view.FindViewById<ProgressBar>(Resource.Id.loading_spinner);
            _mainView = this._view.FindViewById<RelativeLayout>(Resource.Id.main_view);
        }

        private void InitView()
        {
            HasOptionsMenu = true;
            // The inflated layout is kept in _view, and InitViewControls searches that layout for
            // every control.
            this._view = this.BindingInflate(Resource.Layout.speed_calibration_distance_view, null);
            this.InitViewControls();
            this.InitBindings();
            this.InitViewEvents();
            // InitialViewContent runs after the bindings are applied, so the values it sets reach
            // the widgets through the bindings.
            this.ViewModel.InitialViewContent();
            this.ViewModel.CanCalibrate = true;
        }

        private void InitBindings()
        {
            var bindingSet = this.CreateBindingSet<SpeedCalibrationDistanceView, SpeedCalibrationDistanceViewModel>();
            bindingSet.Bind(this._instructionsHeaderTextView).For(view => view.Text).To(vm => vm.DisplayInstructionsHeaderText);
            bindingSet.Bind(this._instructionsTextView).For(textView => textView.Text).To(vm => vm.DisplayInstructionsText);
            bindingSet.Bind(this._requiredTextView).For(textView => textView.Text).To(vm => vm.DisplayRequiredText);
            bindingSet.Bind(this._inputValueEditText).For(editTextView => editTextView.Text).To(vm => vm.CalibrationDistanceText);
            // CanNavigate also drives the bottom navigation bar and the input border. When it is
            // false, the input is disabled and the bar and border are hidden.
            bindingSet.Bind(this._inputValueEditText).For(editTextView => editTextView.Enabled).To(vm => vm.CanNavigate);
            bindingSet.Bind(this._displayUnitsTextView).For(textView => textView.Text).To(vm => vm.DisplayUnits);
            bindingSet.Bind(this._calibrateButton).For(button => button.Text).To(vm => vm.CalibrationButtonText);
            // IsLoading is inverted here and used directly for the progress bar below, so the
            // calibrate button and the spinner are never shown together.
            bindingSet.Bind(this._calibrateButton).For(button => button.Visibility).To(vm => vm.IsLoading).WithConversion<MvxInvertedVisibilityValueConverter>();
            bindingSet.Bind(this._toggleConsoleOutputButton).For(button => button.Text).To(vm => vm.ToggleConsoleOutputText);
            // The toggle button appears only when there is console output. ShowConsoleOutput
            // separately decides whether the scroll view holding it is visible.
            bindingSet.Bind(this._toggleConsoleOutputButton).For(button => button.Visibility).To(vm => vm.HasConsoleOutputText).WithConversion<MvxVisibilityValueConverter>();
            bindingSet.Bind(this._toggleConsoleOutputButton).To(vm => vm.ToggleConsoleOutputCommand);
            bindingSet.Bind(this._consoleOutputScrollView).For(nestedScrollView => nestedScrollView.Visibility).To(vm => vm.ShowConsoleOutput).WithConversion<MvxVisibilityValueConverter>();
            bindingSet.Bind(this._consoleOutputTextView).For(textView => textView.Text).To(vm => vm.ConsoleOutputText);
            bindingSet.Bind(this._bottomNavigationBar).For(linearLayout => linearLayout.Visibility).To(vm => vm.CanNavigate).WithConversion<MvxVisibilityValueConverter>();
            bindingSet.Bind(this._doneButton).For(button => button.Text).To(vm => vm.DisplayDoneText);
            bindingSet.Bind(this._doneButton).To(vm => vm.DoneCommand);
            bindingSet.Bind(this._backButton).For(button => button.Text).To(vm => vm.BackText);
            bindingSet.Bind(this._backButton).To(vm => vm.BackCommand);
            bindingSet.Bind(this._validationMessageTextView).For(textView => textView.Text).To(vm => vm.ValidationMessage);
            bindingSet.Bind(this._inputValueBottomBorder).For(view => view.Visibility).To(vm => vm.CanNavigate).WithConversion<MvxVisibilityValueConverter>();
            bindingSet.Bind(this._progressBar).For(progressBar => progressBar.Visibility).To(vm => vm.IsLoading).WithConversion<MvxVisibilityValueConverter>();
            // None of the bindings above take effect until Apply is called.
            bindingSet.Apply();
        }

        private bool ValidateInput()
        {
            // The view model does the check. Its ValidationMessage is bound to the message view,
            // so this method only switches visibility and colours.
            var isValid = this.ViewModel.Validate();
            this.SetInputValidationState(isValid);
            return isValid;
        }

        private void SetInputValidationState(bool isValid)
        {
            this._validationMessageTextView.Visibility = isValid ? ViewStates.Gone : ViewStates.Visible;
            // The border colour is nested. An invalid input always gets InvalidInput; a valid
            // input is TalsaTixGreen while the field has focus and MediumGray otherwise. That is why
            // FocusChange also triggers validation.
            this._inputValueBottomBorder.SetBackgroundColor(isValid ? this._inputValueEditText.HasFocus ? Colors.TalsaTixGreen : Colors.MediumGray : Colors.InvalidInput);
            // When the input is invalid, the calibrate button is disabled and greyed.
            // CalibrateClick still validates again for the Start case.
            this._calibrateButton.Enabled = isValid;
            this._calibrateButton.SetTextColor(isValid ? Colors.TalsaTixGreen : Colors.MediumGray);
        }

        /// <summary>
        /// If base.ViewModel is not a SpeedCalibrationDistanceViewModel, the cast gives null.
        /// Nothing is cached then, so the cast is tried again on the next read.
        /// </summary>
        public new SpeedCalibrationDistanceViewModel ViewModel { get => viewModel ?? (viewModel = base.ViewModel as SpeedCalibrationDistanceViewModel); }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Clearing focus fires FocusChange, which validates again and resets the border to
            // MediumGray when the input is valid.
            this._inputValueEditText.ClearFocus();
            // The input method service is looked up again on every touch and then stored in the
            // field.
            this._inputMethodManager = (InputMethodManager)this._view.Context.GetSystemService(Android.Content.Context.InputMethodService);
            this._inputMethodManager.HideSoftInputFromWindow(this._inputValueEditText.WindowToken, HideSoftInputFlags.None);
            // Returning false leaves the touch unconsumed, so the touched child still handles it
            // as usual, for example a button click.
            return false;
        }
    }
}
