/*
 * Android fragment that runs a distance-based speed calibration against a Bluetooth device. It
 * does this by taking a pulse-count reading at the start and at the end of a measured distance.
 * OnCreateView builds and binds the screen, then calls ReadCalibrationConfigurationData; the reply
 * arrives in OnDataReceived, which is subscribed in OnResume. Each Calibrate press requests the
 * pulse count. The first reply is stored as the start value and the caption switches to Stop; the
 * next reply is stored as the end value, and CalculateCalibration then computes and saves the
 * result. The calibrate button caption is the only start-or-stop state that Calibrate and
 * OnDataReceived share.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using MvvmCross.Plugins.Visibility;

using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using static TechnicianTool.Core.Constants;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Services;
using TechnicianTool.Droid.Classes.Helpers;
using TechnicianTool.Droid.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// The fragment is shown inside content_frame of the NavigationViewModel host, and the Register
    /// name is the Java class name Android uses for it.
    /// </summary>
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.calibrationdistanceview")]
    public class SpeedCalibrationDistanceView : AutomaticCalibrationBaseView, View.IOnTouchListener
    {
#region Fields

        /// <summary>
        /// View references filled by InitViews; they stay null until OnCreateView has inflated the
        /// layout, so the bindings and event handlers must not run before that.
        /// </summary>
        private NestedScrollView consoleOutputScrollView;
        private TextView instructionsHeaderTextView;
        private TextView instructionsTextView;
        private TextView requiredTextView;
        private TextView displayUnitsTextView;
        private TextView consoleOutputTextView;
        private TextView validationMessageTextView;
        private ImageView wireImage;
        private EditText inputValueEditText;
        private LinearLayout bottomNavigationBar;
        private Button backButton;
        private Button toggleConsoleOutputButton;
        private Button doneButton;
        private Button calibrateButton;
        private View inputValueBottomBorder;
        /// <summary>
        /// Fetched again on every touch in OnTouch rather than once at creation.
        /// </summary>
        private InputMethodManager inputMethodManager;
        private ProgressBar progressBar;
        private RelativeLayout mainView;
        /// <summary>
        /// Backing cache for the ViewModel property below.
        /// </summary>
        private SpeedCalibrationDistanceViewModel viewModel;

#endregion Fields

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor.
        /// </summary>
        public SpeedCalibrationDistanceView() { }

        /// <summary>
        /// The order matters: the layout must be inflated into _view before InitViews looks up
        /// controls, and InitViews must fill the fields before InitBindings and InitViewEvents use
        /// them.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.SpeedCalibrationDistanceView, null);

            _view.FindViewById<ImageView>(Resource.Id.wireImage).SetImageResource(Resource.Drawable.SpeedCalibrationDistance);
            SetupViewAuto();
            // Starts with an empty request list so no pulse count is asked for before the user
            // presses Start.
            ViewModel.ParametersToFetch = new List<DeviceParameter>();
            
            InitViews();
            InitBindings();
            InitViewEvents();

            ViewModel.InitialViewContent();
            
            ReadCalibrationConfigurationData();
             
            return _view;
        }

        private void InitViewEvents()
        {
            calibrateButton.Click += Calibrate;
            inputValueEditText.FocusChange += InputValueEditText_FocusChange;
            inputValueEditText.AfterTextChanged += InputValueEditText_AfterTextChanged;
            // Every child of the main layout reports touches to OnTouch, so tapping anywhere
            // outside the input drops its focus and hides the keyboard.
            ViewGroupsHelper.SetChildrenOnTouchListener(mainView, this);
        }

        /// <summary>
        /// Both text edits and focus changes re-run validation, so the border colour follows focus
        /// as well as validity.
        /// </summary>
        private void InputValueEditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e) => ValidateInput();

        private void InputValueEditText_FocusChange(object sender, View.FocusChangeEventArgs e) => ValidateInput();

        private void InitViews()
        {
            instructionsHeaderTextView = _view.FindViewById<TextView>(Resource.Id.instructionsHeader);
            instructionsTextView = _view.FindViewById<TextView>(Resource.Id.instructions);
            wireImage = _view.FindViewById<ImageView>(Resource.Id.wireImage);
            requiredTextView = _view.FindViewById<TextView>(Resource.Id.required);
            inputValueEditText = _view.FindViewById<EditText>(Resource.Id.inputValue);
            displayUnitsTextView = _view.FindViewById<TextView>(Resource.Id.displayUnits);
            calibrateButton = _view.FindViewById<Button>(Resource.Id.calibrateButton);
            toggleConsoleOutputButton = _view.FindViewById<Button>(Resource.Id.toggleConsoleOutputButton);
            consoleOutputScrollView = _view.FindViewById<NestedScrollView>(Resource.Id.consoleOutputScrollView);
            consoleOutputTextView = _view.FindViewById<TextView>(Resource.Id.consoleOutput);
            bottomNavigationBar = _view.FindViewById<LinearLayout>(Resource.Id.bottomButtonLayout);
            validationMessageTextView = _view.FindViewById<TextView>(Resource.Id.validationMessageTextView);
            // Hidden until a validation fails; SetInputValidationState shows it from then on.
            validationMessageTextView.Visibility = ViewStates.Gone;

            doneButton = _view.FindViewById<Button>(Resource.Id.doneButton);
            backButton = _view.FindViewById<Button>(Resource.Id.backButton);
            inputValueBottomBorder = _view.FindViewById(Resource.Id.inputBottomBorder);

            progressBar = _view.FindViewById<ProgressBar>(Resource.Id.spinWheelProgressBar);

            mainView = _view.FindViewById<RelativeLayout>(Resource.Id.MainView);
        }

        /// <summary>
        /// CanNavigate drives several bindings at once: input enabled, calibrate button, bottom bar
        /// and input border. Setting it to false during a measurement locks and hides all of them.
        /// MvxVisibilityValueConverter turns true into Visible and false into Gone.
        /// </summary>
        private void InitBindings()
        {
            var set = this.CreateBindingSet<SpeedCalibrationDistanceView, SpeedCalibrationDistanceViewModel>();

            set.Bind(instructionsHeaderTextView).For(view => view.Text).To(vm => vm.DisplayInstructionsHeaderText);
            set.Bind(instructionsTextView).For(textView => textView.Text).To(vm => vm.DisplayInstructionsText);
            set.Bind(requiredTextView).For(textView => textView.Text).To(vm => vm.DisplayRequiredText);
            set.Bind(inputValueEditText).For(editTextView => editTextView.Text).To(vm => vm.CalibrationDistanceText);
            set.Bind(inputValueEditText).For(editTextView => editTextView.Enabled).To(vm => vm.CanNavigate);
            set.Bind(displayUnitsTextView).For(textView => textView.Text).To(vm => vm.DisplayUnits);
            set.Bind(calibrateButton).For(button => button.Text).To(vm => vm.DisplayDistanceStartStopText);
            set.Bind(calibrateButton).For(button => button.Visibility).To(vm => vm.CanNavigate).WithConversion(new MvxVisibilityValueConverter());
            set.Bind(toggleConsoleOutputButton).For(button => button.Text).To(vm => vm.ToggleConsoleOutputText);
            set.Bind(toggleConsoleOutputButton).For(button => button.Visibility).To(vm => vm.HasConsoleOutputText).WithConversion(new MvxVisibilityValueConverter());
            set.Bind(toggleConsoleOutputButton).To(vm => vm.ToggleConsoleOutputCommand);
            set.Bind(consoleOutputScrollView).For(nestedScrollView => nestedScrollView.Visibility).To(vm => vm.ShowConsoleOutput).WithConversion(new MvxVisibilityValueConverter());
            set.Bind(consoleOutputTextView).For(textView => textView.Text).To(vm => vm.ConsoleOutputText);
            set.Bind(bottomNavigationBar).For(linearLayout => linearLayout.Visibility).To(vm => vm.CanNavigate).WithConversion(new MvxVisibilityValueConverter());
            set.Bind(doneButton).For(button => button.Text).To(vm => vm.DisplayDoneText);
            set.Bind(doneButton).To(vm => vm.DoneCommand);
            set.Bind(backButton).For(button => button.Text).To(vm => vm.BackText);
            set.Bind(backButton).To(vm => vm.BackCommand);
            set.Bind(validationMessageTextView).For(textView => textView.Text).To(vm => vm.ValidationMessage);
            set.Bind(inputValueBottomBorder).For(view => view.Visibility).To(vm => vm.CanNavigate).WithConversion(new MvxVisibilityValueConverter());
            set.Bind(progressBar).For(progressBar => progressBar.Visibility).To(vm => vm.IsLoading).WithConversion(new MvxVisibilityValueConverter());

            // No binding takes effect until Apply runs.
            set.Apply();
        }

        /// <summary>
        /// Shared setup for both presses: it hides the calibrate button and shows the spinner until
        /// the device replies. On the start press it also locks input and navigation. The
        /// instruction text shows the next step: after Start it gives the end instruction, and
        /// after Stop it returns to the initial one.
        /// </summary>
        private void PrepareCalibration(bool isStart, string instructionsText)
        {
            // Each press replaces the parameter list rather than adding to it, so only the
            // unit's pulse count is requested.
            ViewModel.ParametersToFetch = new List<DeviceParameter>() { DeviceParameter.MyNumberOfPulses };

            calibrateButton.Visibility = ViewStates.Invisible;
            ViewModel.IsLoading = true;

            if (isStart)
            {
                ViewModel.CanNavigate = false;
            }

            ViewModel.DisplayInstructionsText = instructionsText;
        }

        /// <summary>
        /// async void because it is a Click handler. The caption, compared without regard to case,
        /// decides whether this press is Start or Stop.
        /// </summary>
        private async void Calibrate(object sender, EventArgs e)
        {
            if (ViewModel.DisplayDistanceStartStopText.ToLower() == LanguageResolver.Start.ToLower())
            {
                // Only the start press validates the distance; if it is invalid, nothing is
                // requested and the screen stays unchanged.
                if (ValidateInput())
                {
                    PrepareCalibration(true, LanguageResolver.DistanceInstructionText_End);
                }
                else
                {
                    return;
                }
            }
            else
            {
                PrepareCalibration(false, LanguageResolver.DistanceInstructionText_Initial);
            }

            // The request holds only the pulse count set in PrepareCalibration. The
            // pulse-count reply is handled in OnDataReceived, where the caption decides whether it
            // counts as the start or the end value.
            _sharedBluetoothLeService.SetDeviceParamerters(ViewModel.ParametersToFetch);

            // The request runs on a worker thread so the UI is not blocked; the result comes back
            // through the message subscription, not through this await.
            await Task.Run(() => ExtractDataFromDevice());
        }

        /// <summary>
        /// The view model decides validity; this method only reflects the result on screen and
        /// passes it back to Calibrate.
        /// </summary>
        private bool ValidateInput()
        {
            bool isValid = ViewModel.Validate();
            SetInputValidationState(isValid);
            return isValid;
        }

        private void SetInputValidationState(bool isValid)
        {
            validationMessageTextView.Visibility = isValid ? ViewStates.Gone : ViewStates.Visible;
            // Invalid input gives the invalid colour. Valid input is green while the field has
            // focus and gray otherwise.
            inputValueBottomBorder.SetBackgroundColor(isValid ? inputValueEditText.HasFocus ? Colors.TalsaTixGreen : Colors.MediumGray : Colors.InvalidInput);
            // Disabling the button keeps Start from being pressed while the distance is invalid.
            calibrateButton.Enabled = isValid;
            calibrateButton.SetTextColor(isValid ? Colors.TalsaTixGreen : Colors.MediumGray);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Subscribes on every resume, routing device data to OnDataReceived and link state
            // changes to OnConnectionStateChanged.
            _sharedBluetoothLeService.SubscribeToMessages(async msg => await OnDataReceived(msg), OnConnectionStateChanged);
        }
        
        /// <summary>
        /// Runs after the end reading arrives. For example, start 1200 and end 1500 give a pulse
        /// count of 300, which is then cast to ushort.
        /// </summary>
        private void CalculateCalibration()
        {
            // Resets the result to a failed default first, so the Passed check below sees false
            // unless the service returns a passing result.
            ViewModel.CalibrationResult = new CalibrationResult(0, 0, false, decimal.Zero);
            ViewModel.CalibrationPulseCount = (ushort)(ViewModel.EndPulseCount - ViewModel.StartPulseCount);
            ViewModel.OutputConsoleExceptionString = string.Empty;

            Task.Run(async () =>
            {
                try
                {
                    // A missing distance is sent as 0; a present one is truncated to int and then
                    // cast to uint.
                    ViewModel.CalibrationResult = _calibrationService.CalculateCalibrationByDistance((uint)(ViewModel.CalibrationDistance.HasValue ? (int)ViewModel.CalibrationDistance.Value : 0),
                                                                                                      ViewModel.StartPulseCount,
                                                                                                      ViewModel.EndPulseCount);
                }
                catch (Exception exception)
                {
                    // After the catch, execution continues. Because the result was reset to not
                    // passed, the else branch below also runs and shows the error alert.
                    ViewModel.CalibrationResult = new CalibrationResult(0, 0, false, decimal.Zero);
                    _userInteraction.ToastErrorAlert(LanguageResolver.CalibrationErrorText);
                    
                    ViewModel.OutputConsoleExceptionString = LanguageResolver.CalibrationErrorText;
                    ViewModel.OutputConsole_Complete = ViewModel.OutputConsoleExceptionString;
                    
                    ViewModel.DisplayDistanceStartStopText = LanguageResolver.StartText;
                    
                    ViewModel.IsLoading = false;
                    ViewModel.CanNavigate = true;
                    ErrorHandler.HandleError(LanguageResolver.CalibrationErrorText, exception, GetType().Name, nameof(CalculateCalibration));
                }

                if (ViewModel.CalibrationResult.Passed)
                {
                    // Only a passing result is saved, tagged as an app distance calibration.
                    await SaveCalibration(CalibrationType.APP_DISTANCE);
                }
                else
                {
                    _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);
                    
                    ViewModel.DisplayDistanceStartStopText = LanguageResolver.StartText;
                    ViewModel.IsLoading = false;
                    ViewModel.CanNavigate = true;
                }

                // The final console text is rebuilt on both paths, replacing whatever the catch
                // block wrote.
                ViewModel.OutputConsole_Complete = ViewModel.FinalcalibrationOutput();
                ViewModel.ConsoleOutputText = ViewModel.OutputConsole_Complete;
            });
        }
        
        /// <summary>
        /// Casts the base view model once and caches it; while the cast yields null, it is retried
        /// on each access.
        /// </summary>
        public SpeedCalibrationDistanceViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as SpeedCalibrationDistanceViewModel);

#region Device connection, data request and process logic
        
        private void OnConnectionStateChanged(ConnectionStateMessage message)
        {
            // Only a disconnect is handled; other connection states are ignored.
            if (message != null && message.State == TechnicianTool.Common.Enums.Bluetooth.ConnectionState.Disconnected)
            {
                // Clears the requested parameters and the stored frequency configuration, then
                // reads the configuration again. The calibration restarts from its initial phase
                // on this page.
                ViewModel.ResetUI();
                calibrateButton.Visibility = ViewStates.Visible;
                ViewModel.ParametersToFetch = new List<DeviceParameter>();
                ViewModel.FrequencyInputConfiguration = null;
                ReadCalibrationConfigurationData();
            }
        }

        /// <summary>
        /// The payload is a JSON dictionary from device parameter to hex string.
        /// IsInitCalibrationDone chooses between the measurement phase and the initial
        /// configuration phase.
        /// </summary>
        public async Task OnDataReceived(BluetoothDataMessage bdm)
        {
            ParameterDataConverter _dataConverter = new ParameterDataConverter();

            // A null message, a blank payload or an empty dictionary is ignored with no change to
            // the UI.
            if (bdm != null && !string.IsNullOrWhiteSpace(bdm.HexStringsSerialized))
            {
                var receivedData = JsonConverterBase<Dictionary<DeviceParameter, string>>.Deserialize(bdm.HexStringsSerialized);

                if (receivedData != null && receivedData.Count > 0)
                {
                    if (ViewModel.IsInitCalibrationDone)
                    {
                        // If the pulse count is present, the reply counts as a pulse reading. The caption then decides whether it is the start or the
                        // end value.
                        if (receivedData.ContainsKey(DeviceParameter.MyNumberOfPulses))
                        {
                            // The converter returns the pulse count as text; ulong.Parse throws if
                            // that text is not a whole non-negative number.
                            string pulseCount = _dataConverter.ConvertCalibrationPulse(receivedData);

                            if (ViewModel.DisplayDistanceStartStopText.ToLower() == LanguageResolver.Start.ToLower())
                            {
                                //Start
                                ViewModel.StartPulseCount = ulong.Parse(pulseCount);

                                // Switching the caption to Stop makes the next press and its reply
                                // count as the end reading.
                                ViewModel.DisplayDistanceStartStopText = LanguageResolver.StopText;
                                calibrateButton.Visibility = ViewStates.Visible;
                                
                                ViewModel.OutputConsole_Start = ViewModel.StartcalibrationOutput();
                                ViewModel.ConsoleOutputText = ViewModel.OutputConsole_Start;
                                
                                ViewModel.IsLoading = false;
                            }
                            else
                            {
                                //Stop
                                ViewModel.EndPulseCount = ulong.Parse(pulseCount);

                                // The end reading completes the pair, so the calculation can run
                                // now.
                                CalculateCalibration();
                            }
                        }
                        else if (receivedData.Count == 1 && receivedData.ContainsKey(DeviceParameter.FrequencyInput1Configuration) ||
                                 receivedData.ContainsKey(DeviceParameter.FrequencyInput2Configuration))
                        {
                            ViewModel.FrequencyInputConfiguration = _dataConverter.ConvertFrequencyInputConfig(receivedData);

                            // The alert reports success or failure from IsCalibrationSuccessful,
                            // then the button is shown again and the UI is reset.
                            if (ViewModel.IsCalibrationSuccessful)
                            {
                                _userInteraction.Alert(string.Format(LanguageResolver.CalibrationSuccessfulText, ViewModel.CalibrationTypeName), null, LanguageResolver.CalibrationHeaderSuccessfulText, LanguageResolver.Ok);
                            }
                            else
                            {
                                _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);
                            }

                            calibrateButton.Visibility = ViewStates.Visible;
                            ViewModel.ResetUI();
                        }
                    }
                    else
                    {
                        // Initial phase: a configuration reply is stored and turned into the first
                        // console text; any other reply only raises a toast.
                        if (receivedData.ContainsKey(DeviceParameter.FrequencyInput1Configuration) || receivedData.ContainsKey(DeviceParameter.FrequencyInput2Configuration))
                        {
                            ViewModel.FrequencyInputConfiguration = _dataConverter.ConvertFrequencyInputConfig(receivedData);

                            ViewModel.OutputConsole_Initial = ViewModel.InitialcalibrationOutput();
                            ViewModel.ConsoleOutputText = ViewModel.OutputConsole_Initial;
                        }
                        else
                        {
                            _userInteraction.ToastErrorAlert(LanguageResolver.FreqInputConfigNotFetchedText);
                        }
                        // Whatever the reply, the screen is unlocked so the user can start or
                        // retry.
                        calibrateButton.Visibility = ViewStates.Visible;
                        ViewModel.IsLoading = false;
                        ViewModel.CanNavigate = true;
                    }
                }
            }
        }

#endregion Device connection, data request and process logic
        
        /// <summary>
        /// Clearing focus fires FocusChange, which validates the input again. Returning false
        /// leaves the touch unconsumed, so the touched child still handles it.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            inputValueEditText.ClearFocus();
            inputMethodManager = (InputMethodManager)_view.Context.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(inputValueEditText.WindowToken, 0);
            return false;
        }
    }
}
