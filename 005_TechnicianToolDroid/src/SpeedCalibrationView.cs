/*
 * Runs a speed calibration against a Bluetooth LE device as a chain of request and reply steps. A
 * button click asks the device for its GPS fix status. Each reply arrives in `OnBLEDataReceived`,
 * which is subscribed in `OnResume`, and the keys present in the reply choose the next step. A
 * good fix leads to `Calibrate`, which switches the device's speed source to GPS when needed. The
 * configuration reply that follows then starts the calibration, polling system speed. Frequency
 * replies load the speed calibration data. After a successful result, the device's own speed
 * source is restored and checked. The view model's `IsLoading`, `CanCalibrate` and instruction
 * text, together with `triggeredOnButtonClick`, carry the state between replies.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Models;

using ConnectionState = TechnicianTool.Common.Enums.Bluetooth.ConnectionState;
using ConnectionStateMessage = TechnicianTool.Core.Messages.Bluetooth.ConnectionStateMessage;

namespace TechnicianTool.Droid
{
    [MvxFragmentPresentation(typeof(NavigationViewModel), Resource.Id.content_frame, true)]
    [Register("techniciantool.droid.calibration_speed_view")]
    public class SpeedCalibrationView : Views.AutomaticCalibrationBaseView
    {
        /// <summary>
        /// Set when `Calibrate` has to switch the source to GPS first. The next configuration reply
        /// that reports GPS uses it up: it starts the calibration rather than restoring the
        /// device's own source.
        /// </summary>
        private bool triggeredOnButtonClick = false;                
        private SpeedCalibrationViewModel viewModel;        

        public SpeedCalibrationView()
        {            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflates with MvvmCross binding so the layout's bindings attach to the view model,
            // and stores the result in the inherited `_view`.
            _view = this.BindingInflate(Resource.Layout.calibration_speed_view, null);
            _view.FindViewById<ImageView>(Resource.Id.component_image).SetImageResource(Resource.Drawable.speed);

            SetupViewAuto();

            var set = this.CreateBindingSet<SpeedCalibrationView, SpeedCalibrationViewModel>();           
            set.Apply();

            // The handler is attached once each time the view is created.
            calibrateButton.Click += OnCalibrateButtonClicked;

            // Starts idle: no spinner and the calibrate button enabled.
            ViewModel.InitViewContent();
            ViewModel.IsLoading = false;            
            ViewModel.CanCalibrate = true;
            
            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // The async lambda awaits `OnBLEDataReceived` for data messages and passes connection
            // changes to `OnConnectionStateChanged`.
            _sharedBluetoothLeService.SubscribeToMessages(async msg => await OnBLEDataReceived(msg), OnConnectionStateChanged);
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
        /// Step one of the flow: ask the device only for the GPS fix status, checked in
        /// OnBLEDataReceived.
        /// </summary>
        public async void OnCalibrateButtonClicked(object sender, EventArgs e)
        {                        
            // Shows the spinner and disables the button until a reply ends or continues the flow.
            ViewModel.IsLoading = true;
            ViewModel.CanCalibrate = false;

            // Only the GPS fix status is polled, so the first reply falls through to the
            // `GPSFixStatus` branch of `OnBLEDataReceived`.
            _sharedBluetoothLeService.SetDeviceParamerters(new List<DeviceParameter> { DeviceParameter.GPSFixStatus });

            // The extraction runs on the thread pool; its reply is handled through the
            // subscription made in `OnResume`.
            await Task.Run(() => ExtractDataFromDevice());
        }

        private async void Calibrate()
        {
            ViewModel.DisplayInstructionsText = ViewModel.CalibInProgressInstructionsText;
            
            // Example: the first run with the source on Wheel sets both flags and requests GPS.
            // The configuration reply then reports GPS while `triggeredOnButtonClick` is true, so
            // the calibration starts from there. A later run with GPS already set and
            // `IsInitCalibrationDone` true takes the else branch and starts directly.
            if (ViewModel.SpeedSystemSource != Core.BluetoothEnums.SystemSource.GPS
                || !ViewModel.IsInitCalibrationDone)
            {
                ViewModel.IsInitCalibrationDone = true;
                triggeredOnButtonClick = true;

                await ChangeSpeedSource(Core.BluetoothEnums.SystemSource.GPS);
            }
            else
            {
                // Sets the system speed as the parameter to poll, beside the frequency the
                // calibration adds.
                ViewModel.ParametersToFetch = new List<DeviceParameter> { DeviceParameter.System_Speed };
                await StartCalibration();
            }
        }

        public SpeedCalibrationViewModel ViewModel
        {
            get
            {
                // Caches the cast view model; the field stays null and is retried while
                // `base.ViewModel` is not a `SpeedCalibrationViewModel`.
                return viewModel ?? (viewModel = base.ViewModel as SpeedCalibrationViewModel);
            }
        }        

        private void OnConnectionStateChanged(ConnectionStateMessage message)
        {
            if (message != null)
            {
                // On a new connection attempt, the calibration state is reset and the stored
                // frequency input configuration is cleared before replies from that connection
                // arrive.
                if (message.State == ConnectionState.Connecting)                
                {
                    ViewModel.ResetCalibration();
                    ViewModel.FrequencyInputConfiguration = null;
                }
            }
        }

        public async Task OnBLEDataReceived(BluetoothDataMessage bdm)
        {
            // Cleared on every message, including null or empty ones.
            ViewModel.ConsoleOutputText = "";
            var converter = new ParameterDataConverter();
            
            if (bdm != null && !string.IsNullOrWhiteSpace(bdm.HexStringsSerialized))
            {
                // The payload is JSON that maps each device parameter to a hex string.
                var parameters = Core.Converters.JsonConverterBase<Dictionary<DeviceParameter, string>>.Deserialize(bdm.HexStringsSerialized);

                if (parameters != null && parameters.Count > 0)
                {
                    // Checked first, so a reply that holds both frequency and configuration keys
                    // is handled as frequency data.
                    if (parameters.ContainsKey(DeviceParameter.Frequency1) || parameters.ContainsKey(DeviceParameter.Frequency2))
                    {
                        // A frequency reply (sampled with the system speed) loads the speed
                        // calibration data set.
                        await FetchCalibrationDataSet(bdm.HexStringsSerialized, CalibrationType.APP_SPEED);
                    }

                    // there are cases when ECU sends as a response all 3 params for calibration but only 2 relevant,
                    // so check for params not 'erroneous' params count here
                    else if (parameters.Count > 1
                        && (parameters.ContainsKey(DeviceParameter.FrequencyInput1Configuration)
                            || parameters.ContainsKey(DeviceParameter.FrequencyInput2Configuration)
                            || parameters.ContainsKey(DeviceParameter.SystemSelectedSpeedSource)))
                    {
                        // Turns the configuration replies into the frequency input configuration
                        // and the speed system source that the device reports.
                        var calibData = converter.ConvertCalibrationConfigData(parameters);

                        ViewModel.FrequencyInputConfiguration = calibData.FrequencyInputConfiguration;                            
                        ViewModel.SpeedSystemSource = calibData.SystemSource;

                        // A finished calibration is judged by whether the device's source has been
                        // restored to `DeviceSystemSpeedSource`; the success or error alert
                        // depends on that.
                        if (ViewModel.IsCalibrationSuccessful)
                        {
                            if (ViewModel.SpeedSystemSource == ViewModel.DeviceSystemSpeedSource)
                            {
                                _userInteraction.Alert(string.Format(LanguageResolver.CalibrationSuccessfulText, ViewModel.CalibrationTypeName),
                                    headerText: LanguageResolver.CalibrationHeaderSuccessfulText,
                                    okText: LanguageResolver.Ok);
                            }
                            else
                            {
                                _userInteraction.Alert(LanguageResolver.CalibrationErrorText,
                                    headerText: LanguageResolver.CalibrationHeaderErrorText,
                                    okText: LanguageResolver.Ok);
                            }

                            ViewModel.IsLoading = false;
                            ViewModel.CanCalibrate = true;

                            ViewModel.DisplayInstructionsText = ViewModel.StartCalibInstructionsText;
                            // Resets to a zeroed, unsuccessful result, so the next configuration
                            // reply goes down the else branch again.
                            ViewModel.CalibrationResult = new CalibrationResult(0, 0, false, 0);
                        }
                        else
                        {
                            // Reporting GPS either starts the pending calibration or, without a
                            // pending click, puts back the device's own speed source; any other
                            // source is shown as an error.
                            if (ViewModel.SpeedSystemSource == SystemSource.GPS)
                            {
                                // trigger second speed calibration in case the click on the button came when ECU was not in GPS (device system speed source config was not GPS)
                                if (triggeredOnButtonClick)
                                {                                        
                                    ViewModel.CanCalibrate = true;
                                    ViewModel.ParametersToFetch = new List<DeviceParameter> { DeviceParameter.System_Speed };
                                    triggeredOnButtonClick = false;
                                    await StartCalibration();
                                }
                                else
                                {
                                    triggeredOnButtonClick = false;
                                    await ChangeSpeedSource(ViewModel.DeviceSystemSpeedSource);
                                }
                            }
                            else
                            {
                                _userInteraction.Alert(LanguageResolver.CalibrationErrorText,
                                    headerText: LanguageResolver.CalibrationHeaderErrorText,
                                    okText: LanguageResolver.Ok);

                                ViewModel.DisplayInstructionsText = ViewModel.StartCalibInstructionsText;
                                ViewModel.IsLoading = false;
                                ViewModel.CanCalibrate = true;
                            }
                        }
                    }
                    else if (parameters.ContainsKey(DeviceParameter.GPSFixStatus))
                    {
                        // Any status whose enum value is at least `LOCK_2D` counts as a usable
                        // fix.
                        if (converter.ConvertGPSFixStatus(parameters) >= GPSFixStatus.LOCK_2D)
                        {
                            // `Calibrate` is async void and is not awaited, so this handler
                            // returns before its steps finish.
                            Calibrate();
                        }
                        else
                        {
                            _userInteraction.Alert(LanguageResolver.GPSSignalErrorText,
                                headerText: LanguageResolver.GPSSignalErrorHeaderText,
                                okText: LanguageResolver.Ok);

                            // A weak fix ends the attempt and enables the button again, so the
                            // user can retry.
                            ViewModel.IsLoading = false;
                            ViewModel.CanCalibrate = true;
                        }
                    }                    
                }
            }            
        }
    }
}
