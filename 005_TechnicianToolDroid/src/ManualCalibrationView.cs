/*
 * Runs a manual calibration screen as an Android fragment. The typed value is checked through the
 * view model on every text change, and Done turns it into a calibration result with the
 * calibration service. Creating the view binds the widgets to the view model and starts reading
 * the calibration configuration. While the fragment is resumed, Bluetooth data and connection
 * messages come in through the shared service. Frequency-input configuration in that data either
 * fills in the view model or, after the calibration is initialised, decides whether the save is
 * reported as a success or an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using TechnicianTool.Core.Converters;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Messages.Bluetooth;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.ViewModels;
using TechnicianTool.Droid.Views;
using TechnicianTool.Common;
using TechnicianTool.Common.Enums.Bluetooth;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.ManualCalibrationView")]
    public class ManualCalibrationView : CalibrationBaseView
    {
        /// <summary>
        /// These widget fields stay null until OnCreateView looks them up, so anything that touches
        /// them, such as validation, must run after inflation.
        /// </summary>
        public TextView _instructionsLabel;
        public TextView _inputLabel;
        public TextView _validationLabel;
        public EditText _inputValueTextField;
        public Button _doneButton;
        public Button _backButton;
        public ProgressBar _progressBar;

        /// <summary>
        /// Backing field for the ViewModel property below, so the cast is done once.
        /// </summary>
        private ManualCalibrationViewModel _viewModel;

        public ManualCalibrationView() : base()
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            // The base is called before inflating, and its return value is ignored; this
            // fragment's own inflated layout is what gets returned.
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.view_manual_calibration, null);

            _instructionsLabel = _view.FindViewById<TextView>(Resource.Id.InstructionsLabel);
            _inputLabel = _view.FindViewById<TextView>(Resource.Id.InputLabel);
            _validationLabel = _view.FindViewById<TextView>(Resource.Id.ValidationLabel);
            _inputValueTextField = _view.FindViewById<EditText>(Resource.Id.InputValueTextField);
            _backButton = _view.FindViewById<Button>(Resource.Id.BackButton);
            _doneButton = _view.FindViewById<Button>(Resource.Id.DoneButton);
            _progressBar = _view.FindViewById<ProgressBar>(Resource.Id.ProgressBar);

            _progressBar.IndeterminateDrawable.SetColorFilter(Colors.LightGray, global::Android.Graphics.PorterDuff.Mode.Multiply);
            _doneButton.Click += DoDone;
            _inputValueTextField.TextChanged += DoTextChanged;
            // The widgets must be found before CreateBindingSet, because each binding targets one
            // of the fields assigned above.
            SetupView();
            CreateBindingSet();
            // The parameter list is reset to empty before reading the configuration, so no earlier
            // requests carry over.
            ViewModel.ParametersToFetch = new List<DeviceParameter>();
            ReadCalibrationConfigurationData();
            return _view;
        }

        public override void OnResume()
        {
            // Subscribing here rather than in OnCreateView means messages are handled each time
            // the fragment resumes; the lambda awaits OnDataReceived so its asynchronous work runs
            // in order for each message.
            _sharedBluetoothLeService.SubscribeToMessages(async msg => { await OnDataReceived(msg); },
                                                          OnConnectionStateChanged);
            base.OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// On invalid input nothing happens beyond showing the validation label. If the calibration
        /// has not been initialised, only an error alert is shown and no calculation is done.
        /// </summary>
        private async void DoDone(object sender, EventArgs e)
        {
            if (ValidateInput())
            {
                if (ViewModel.IsInitCalibrationDone)
                {
                    ViewModel.IsLoading = true;
                    // A zeroed, failed result is set first, so the view model never holds the
                    // previous attempt while the new one is calculated.
                    ViewModel.CalibrationResult = new CalibrationResult(0, 0, false, 0);
                    // If the text is not a UInt16 in 0 to 65535, TryParse leaves
                    // actualFractionalContent at 0 and that value goes into the calculation; the
                    // returned flag is not checked.
                    var result = UInt16.TryParse(_inputValueTextField.Text, out UInt16 actualFractionalContent);
                    // Convert.ToUInt16 throws if the calibration constant cannot be represented in
                    // 0 to 65535.
                    ViewModel.CalibrationResult = _calibrationService.CalculateManualCalibration(Convert.ToUInt16(ViewModel.CalibrationConstant), actualFractionalContent);
                    if (ViewModel.CalibrationResult.Passed)
                    {
                        // On a pass IsLoading is left true here; in this view it is cleared again
                        // at the end of OnDataReceived when device data comes back.
                        await SaveCalibration(_calibrationService.CalibrationType);
                    }
                    else
                    {
                        ViewModel.IsLoading = false;
                        _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);
                    }
                }
                else
                {
                    _userInteraction.Alert(LanguageResolver.CalibrationInitErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);
                }
            }
        }

        /// <summary>
        /// Validating on every keystroke keeps the validation label in step with the field as the
        /// user types.
        /// </summary>
        private async void DoTextChanged(object sender, EventArgs e)
        {
             ValidateInput();
        }

        void CreateBindingSet()
        {
            var set = this.CreateBindingSet<ManualCalibrationView, ManualCalibrationViewModel>();
            // This binds to a property looked up by name on the view, so the name must match a
            // property of this class or its base.
            set.Bind(this)
                .For("IsLoading")
                .To(vm => vm.IsLoading);

            set.Bind(_instructionsLabel)
                .For(label => label.Text)
                .To(vm => vm.DisplayInstructionsHeaderText);

            set.Bind(_inputLabel)
                .For(label => label.Text)
                .To(vm => vm.InputLabelText);

            set.Bind(_validationLabel)
                .For(label => label.Text)
                .To(vm => vm.ValidationText);

            set.Bind(_backButton)
                .To(vm => vm.BackCommand);

            set.Bind(_doneButton)
                .For(title => title.Text)
                .To(vm => vm.DisplayDoneText);

            set.Bind(_backButton)
                .For(title => title.Text)
                .To(vm => vm.BackButtonLabel);

            // MvxVisibilityValueConverter maps true to Visible and false to Gone, so the spinner
            // shows only while loading.
            set.Bind(_progressBar)
                .For(progressBar => progressBar.Visibility)
                .To(vm => vm.IsLoading)
                .WithConversion(new MvvmCross.Plugins.Visibility.MvxVisibilityValueConverter());

            set.Apply();
        }

        private void SetInputValidationState(bool isValid)
        {
            if (isValid)
            {
                // Invisible keeps the label's layout space, so the form does not shift as validity
                // changes.
                _validationLabel.Visibility = ViewStates.Invisible;
                return;
            }

            _validationLabel.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// The cast result is cached only when it is not null, so a null result is retried on each
        /// access.
        /// </summary>
        public new ManualCalibrationViewModel ViewModel => _viewModel ?? (_viewModel = base.ViewModel as ManualCalibrationViewModel);

        public bool ValidateInput()
        {
            var isValid = ViewModel.ValidateInput(_inputValueTextField.Text);
            SetInputValidationState(isValid);
            return isValid;
        }

        private void OnConnectionStateChanged(ConnectionStateMessage message)
        {
            // A null message is ignored. On each new connection the state is reset and the
            // configuration is read again, so values from a previous device are not reused.
            if (message?.State == ConnectionState.Connected)
            {
                ViewModel.CanCalibrate = false;
                ViewModel.ParametersToFetch = new List<DeviceParameter>();
                ViewModel.FrequencyInputConfiguration = null;
                ReadCalibrationConfigurationData();
            }
        }

        /// <summary>
        /// Does nothing for a null message or blank payload. Otherwise it decodes a map from device
        /// parameter to hex string and handles it differently depending on whether the calibration
        /// has been initialised.
        /// </summary>
        public async Task OnDataReceived(BluetoothDataMessage bdm)
        {
            var converter = new ParameterDataConverter();
            if (bdm != null && !String.IsNullOrWhiteSpace(bdm.HexStringsSerialized))
            {
                var parameterDict = JsonConverterBase<Dictionary<DeviceParameter, string>>.Deserialize(bdm.HexStringsSerialized);

                if (parameterDict != null && parameterDict.Count > 0)
                {
                    if (ViewModel.IsInitCalibrationDone)
                    {
                        // Once initialised, frequency-input configuration is treated as the answer
                        // to a save. IsCalibrationSuccessful then picks between the saved
                        // confirmation, which navigates back, and the error alert.
                        if (parameterDict.ContainsKey(DeviceParameter.FrequencyInput1Configuration) || parameterDict.ContainsKey(DeviceParameter.FrequencyInput2Configuration))
                        {
                            ViewModel.FrequencyInputConfiguration = converter.ConvertFrequencyInputConfig(parameterDict);
                            if (ViewModel.IsCalibrationSuccessful)
                            {
                                _userInteraction.Confirm(LanguageResolver.CalibrationValuesSavedText, async () => { await ViewModel.DoBack(true); }, LanguageResolver.CalibrationSavedText, LanguageResolver.Ok, null, null);
                            }
                            else
                            {
                                _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);
                            }
                        }
                    }
                    else
                    {
                        if (parameterDict.ContainsKey(DeviceParameter.FrequencyInput1Configuration) || parameterDict.ContainsKey(DeviceParameter.FrequencyInput2Configuration))
                        {
                            ViewModel.FrequencyInputConfiguration = converter.ConvertFrequencyInputConfig(parameterDict);
                        }
                        else
                        {
                            // Before initialisation, a response without either frequency-input key
                            // means the configuration was not obtained, so an error toast is
                            // shown.
                            _userInteraction.ToastErrorAlert(LanguageResolver.FreqInputConfigNotFetchedText, ToastGravity.Center, 2000);
                        }
                    }
                }

                // Loading is cleared for any non-blank payload, including one that decodes to null
                // or to an empty dictionary.
                ViewModel.IsLoading = false;
            }
        }
    }
}
