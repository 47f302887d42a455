/*
 * Runs an automatic calibration cycle over Bluetooth LE on top of CalibrationBaseView, keeping all
 * of its state in the view model. StartCalibration queues the frequency parameter on the shared
 * Bluetooth service, clears the sample list, requests data on a worker thread and starts the view
 * model's timer. Each hex message passed to FetchCalibrationDataSet is stored and followed by a
 * new request until the sample run time has passed. The final message triggers the calculation,
 * and VerifyCalibrationResult then saves, retries while recalibrations remain, or gives up.
 * SetupViewAuto sets CanCalibrate to false, so StartCalibration does nothing until something sets
 * it to true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using TechnicianTool.Common.Enums;
using TechnicianTool.Core;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.ViewModels;
using static TechnicianTool.Droid.Classes.Bluetooth.BluetoothLE;

namespace TechnicianTool.Droid.Views
{
    public class AutomaticCalibrationBaseView : CalibrationBaseView
    {
        public Button saveButton;
        public Button calibrateButton;
        public Spinner frequencyLinesSpinner;

        public AutomaticCalibrationBaseView()
        {
            // RetainInstance keeps this fragment instance alive across activity recreation, such
            // as a rotation, so the running calibration state is not rebuilt.
            RetainInstance = true;
            // Gives the shared Bluetooth service an empty parameter list, so each new calibration
            // view starts with nothing queued.
            _sharedBluetoothLeService.DeviceParameters = new List<BluetoothParameterModel>();
        }

        private AutomaticCalibrationBaseViewModel viewModel;
        /// <summary>
        /// Casts the base view model once and caches it. If the base view model is another type,
        /// the result is null and the cast is tried again on every access.
        /// </summary>
        public AutomaticCalibrationBaseViewModel ViewModel => viewModel ?? (viewModel = base.ViewModel as AutomaticCalibrationBaseViewModel);

        public void SetupViewAuto()
        {
            // The base setup runs before the button lookup below, which reads _view.
            SetupView();
            calibrateButton = _view.FindViewById<Button>(Resource.Id.calibrateButton);
            ViewModel.CanCalibrate = false;
        }

        public async Task StartCalibration(int? dividend = null)
        {
            // If calibration is disabled, the call returns silently with no message.
            if (ViewModel.CanCalibrate)
            {
                if (ViewModel.IsInitCalibrationDone)
                {
                    ViewModel.DisplayInstructionsText = ViewModel.CalibInProgressInstructionsText;

                    ViewModel.InitCalibrationStart();
                    // A null dividend means no fixed value. SetCalibDataFixedDividend applies it
                    // to the collected data when the run ends.
                    ViewModel.FixedDividend = dividend;
                    ViewModel.IsLoading = true;

                    // Appends to the existing list without checking for duplicates.
                    // ChangeSpeedSource replaces the whole list.
                    ViewModel.ParametersToFetch.Add(_calibrationService.FrequencyParameter);

                    _sharedBluetoothLeService.SetDeviceParamerters(ViewModel.ParametersToFetch);

                    // A fresh list keeps samples from an earlier run out of this one.
                    ViewModel.CalibrationDataList = new List<CalibrationData>();

                    // The timer starts only after the first request returns, so the sample run
                    // time is counted from that point.
                    await Task.Run(() =>
                    {
                        ExtractDataFromDevice();
                    });
                    ViewModel.CalibrationTimer.Start();
                }
                else
                {
                    _userInteraction.ToastErrorAlert(LanguageResolver.InvalidFreqInputConfigDataText);
                }

            }
        }

        public async Task VerifyCalibrationResult(CalibrationType calibrationType)
        {
            if (ViewModel.CalibrationResult.Passed)
            {
                await SaveCalibration(calibrationType);

            }
            else if (ViewModel.AvailableRecalibrateCount > 0)
            {
                // If AvailableRecalibrateCount starts at 2, two failing results each start a new
                // run, and a third failure reaches the give-up branch.
                ViewModel.AvailableRecalibrateCount--;

                ViewModel.CalibrationDataList = new List<CalibrationData>();

                // Resetting the timer gives the repeated run the full SampleCalibrationRunTime.
                ViewModel.ResetCalibrationTimer();

                await Task.Run(() =>
                {
                    ExtractDataFromDevice();
                });
                ViewModel.CalibrationTimer.Start();


            }
            else
            {
                ViewModel.DisplayInstructionsText = ViewModel.StartCalibInstructionsText;

                if (calibrationType == CalibrationType.APP_SPEED)
                {
                    // ChangeSpeedSource turns calibration back on and stops loading only if the
                    // write fails.
                    await ChangeSpeedSource(ViewModel.DeviceSystemSpeedSource);
                }
                else
                {
                    _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);

                    ViewModel.CanCalibrate = true;
                    ViewModel.IsLoading = false;
                }
            }
        }

        public async Task FetchCalibrationDataSet(string hexMessage, CalibrationType calibrationType)
        {
            ViewModel.ConsoleOutputText = "";
            // For example, with SampleCalibrationRunTime 10000, a message at 4000 ms requests more
            // data and is stored. A message at 10050 ms goes to the final branch.
            if (ViewModel.CalibrationTimer.ElapsedMilliseconds < ViewModel.SampleCalibrationRunTime)
            {
                await Task.Run(() =>
                {
                    ExtractDataFromDevice();
                });
                // The next request is sent before the current message is deserialized.
                ViewModel.DeserializeAndAddCalibrationData(hexMessage);
            }
            else
            {
                try
                {
                    ViewModel.ResetCalibrationTimer();
                    // The last message is still added to the data before the result is calculated.
                    ViewModel.DeserializeAndAddCalibrationData(hexMessage);
                    ViewModel.SetCalibDataFixedDividend();
                    ViewModel.CalibrationResult = _calibrationService.CalculateCalibration(ViewModel.CalibrationDataList,
                                                                                  ViewModel.AllowedSpikeDeviationPercentage,
                                                                                  ViewModel.AllowedSpikesPercentage);
                }
                catch (Exception ex)
                {
                    // An exception from deserializing or calculating becomes a failing result, so
                    // verification retries or gives up instead of saving.
                    ViewModel.CalibrationResult = new CalibrationResult(0, 0, false, 0);
                    _userInteraction.ToastErrorAlert(LanguageResolver.CalibrationErrorText);
                    ErrorHandler.HandleError(LanguageResolver.CalibrationErrorText, ex, GetType().Name, nameof(FetchCalibrationDataSet));
                }
                finally
                {
                    // The finally block runs after both success and failure, so the console output
                    // is refreshed and the result is always checked.
                    ViewModel.ConsoleOutputText = ViewModel.GenerateConsoleOutput();
                    await VerifyCalibrationResult(calibrationType);
                }
            }
        }

        /// <summary>
        /// Writes the given speed source to the unit together with the frequency input config
        /// parameter. On success it leaves calibration disabled and loading and does not
        /// re-enable them here; on failure it re-enables calibration and stops loading.
        /// </summary>
        public async Task ChangeSpeedSource(SystemSource systemSource)
        {

            ViewModel.CanCalibrate = false;
            ViewModel.IsLoading = true;

            _sharedBluetoothLeService.DeviceParameters = new List<BluetoothParameterModel>
            {
                new BluetoothParameterModel
                {
                    // Replaces any earlier list. The enum's integer value is sent as a ushort
                    // string.
                    ParameterEntity = DeviceParameter.SystemSelectedSpeedSource,
                    ParameterItems = new List<ParameterItem>
                    {
                        new ParameterItem(typeof(ushort), Convert.ToString((int)systemSource), 4)
                    }
                }
            };

            // A new list drops the frequency parameter that StartCalibration added.
            ViewModel.ParametersToFetch = new List<DeviceParameter>();
            ViewModel.ParametersToFetch.Add(_calibrationService.FrequencyInputConfigParameter);

            foreach (var deviceParameter in ViewModel.ParametersToFetch)
            {
                _sharedBluetoothLeService.DeviceParameters.Add(new BluetoothParameterModel
                {
                    ParameterEntity = deviceParameter,
                    IsProcessed = true
                });
            }

            // Only the exact string "Success" counts as success. Any other value, including null,
            // shows the error alert.
            string result = ServiceConnection.SaveParameterValues();

            if (result != "Success")
            {
                _userInteraction.Alert(LanguageResolver.CalibrationErrorText, null, LanguageResolver.CalibrationHeaderErrorText, LanguageResolver.Ok);

                ViewModel.CanCalibrate = true;
                ViewModel.IsLoading = false;
            }
        }
    }
}
