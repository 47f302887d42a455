/*
 * Shared state and helpers for automatic calibration screens built on CalibrationBaseViewModel.
 * Samples arrive as JSON parameter strings, are converted by ParameterDataConverter, and are
 * appended to CalibrationDataList as divisor and dividend pairs. A Stopwatch times the run, and
 * tolerance settings sit beside the samples: spike percentages, an optional fixed dividend and a
 * retry count. InitCalibrationStart puts a fresh CalibrationResult in place, which
 * GenerateConsoleOutput and IsCalibrationSuccessful read. GenerateConsoleOutput formats the
 * samples, settings, result and frequency input configuration into a text report, and that report
 * can be prepended to the console buffer.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Input;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.ViewModels
{
    public class AutomaticCalibrationBaseViewModel : CalibrationBaseViewModel
    {
        private string _calibrationTypeName;

        private bool _showConsoleOutput;
        private bool _hasConsoleOutputText;
        private string _toggleConsoleOutputText = LanguageResolver.ShowConsoleOutputText;
        /// <summary>
        /// Buffer behind ConsoleOutputText; text is only ever inserted at its front, and nothing in
        /// this class clears it.
        /// </summary>
        private StringBuilder _consoleOutputText = new StringBuilder();

        private SystemSource _speedSystemSource;
        private int _availableRecalibrateCount;
        private decimal _allowedSpikesPercentage;
        private decimal _allowedSpikeDeviationPercentage;
        /// <summary>
        /// Plain list of samples; the two deserialize methods append to it, and
        /// SetCalibDataFixedDividend rewrites entries in place.
        /// </summary>
        private List<CalibrationData> _calibrationDataList = new List<CalibrationData>();
        private Stopwatch _calibrationTimer = new Stopwatch();
        private int? _fixedDividend;
        private int _sampleCalibrationRunTime;

        private string _displayUnits;
        private string _displayRequiredText;
        private string _calibInProgressInstructionsText;
        private bool _isDistanceMode;
        private MvxCommand _toggleConsoleOutputCommand;
        private MvxAsyncCommand _doneCommand;
        private MvxAsyncCommand _backCommand;

        public AutomaticCalibrationBaseViewModel(
            IMvxMessenger messenger,
            ICalibrationService calibrationService,
            ISharedBluetoothLeService sharedBluetoothLeService)
            : base(messenger, calibrationService,
                sharedBluetoothLeService)
        {
            SampleCalibrationRunTime = 10000;
            AllowedSpikesPercentage = 10; // 10%
            AllowedSpikeDeviationPercentage = 10; // 10%
            // Null means SetCalibDataFixedDividend leaves the samples unchanged and the report
            // prints an empty target RPM.
            FixedDividend = null;
            // Starts with 5 recalibrations available and the stopwatch stopped at zero.
            ResetAllowedRecalibrateCount();
            ResetCalibrationTimer();
        }

        public string CalibrationTypeName
        {
            get => _calibrationTypeName;
            set
            {
                _calibrationTypeName = value;
                RaisePropertyChanged(() => CalibrationTypeName);
            }
        }

        public bool ShowConsoleOutput
        {
            get { return _showConsoleOutput; }
            set
            {
                _showConsoleOutput = value;
                RaisePropertyChanged(() => ShowConsoleOutput);
            }
        }

        public bool HasConsoleOutputText
        {
            get => _hasConsoleOutputText;
            set
            {
                _hasConsoleOutputText = value;
                RaisePropertyChanged(() => HasConsoleOutputText);
            }
        }

        public string ToggleConsoleOutputText
        {
            get { return _toggleConsoleOutputText; }
            set
            {
                _toggleConsoleOutputText = value;
                RaisePropertyChanged(() => ToggleConsoleOutputText);
            }
        }

        public string ConsoleOutputText
        {
            get { return _consoleOutputText.ToString(); }
            set
            {
                // The setter prepends instead of replacing: setting "A" and then "B" leaves "BA",
                // so the newest text reads first.
                _consoleOutputText.Insert(0, value);
                // The flag is false only while the whole buffer is empty; setting an empty string
                // does not clear earlier text.
                HasConsoleOutputText = !String.IsNullOrEmpty(_consoleOutputText.ToString());
                RaisePropertyChanged(() => ConsoleOutputText);
            }
        }

        public SystemSource SpeedSystemSource
        {
            get => _speedSystemSource;
            set
            {
                _speedSystemSource = value;
                RaisePropertyChanged(() => SpeedSystemSource);
            }
        }

        /// <summary>
        /// True only when the configuration exists with a non-zero multiplier and divisor, a result
        /// exists, and the result's Divider and Multiplier equal the configuration's divisor and
        /// multiplier. For example, result 3/7 against configuration 3/7 gives true, while a
        /// configuration multiplier of 0 gives false whatever the result is. It is computed on each
        /// read and raises no notification of its own.
        /// </summary>
        public bool IsCalibrationSuccessful => FrequencyInputConfiguration != null
                                               && FrequencyInputConfiguration.ConversionMultiplier != 0u
                                               && FrequencyInputConfiguration.ConversionDivisor != 0
                                               && CalibrationResult != null
                                               && CalibrationResult.Divider ==
                                               FrequencyInputConfiguration.ConversionDivisor
                                               && CalibrationResult.Multiplier ==
                                               FrequencyInputConfiguration.ConversionMultiplier;

        public int AvailableRecalibrateCount
        {
            get => _availableRecalibrateCount;
            set
            {
                _availableRecalibrateCount = value;
                RaisePropertyChanged(() => AvailableRecalibrateCount);
            }
        }

        public decimal AllowedSpikesPercentage
        {
            get => _allowedSpikesPercentage;
            set
            {
                _allowedSpikesPercentage = value;
                RaisePropertyChanged(() => AllowedSpikesPercentage);
            }
        }

        public decimal AllowedSpikeDeviationPercentage
        {
            get => _allowedSpikeDeviationPercentage;
            set
            {
                _allowedSpikeDeviationPercentage = value;
                RaisePropertyChanged(() => AllowedSpikeDeviationPercentage);
            }
        }

        public int? FixedDividend
        {
            get => _fixedDividend;
            set
            {
                _fixedDividend = value;
                RaisePropertyChanged(() => FixedDividend);
            }
        }

        public int SampleCalibrationRunTime
        {
            get => _sampleCalibrationRunTime;
            // No change notification is raised for this value.
            set => _sampleCalibrationRunTime = value;
        }

        public string DisplayUnits
        {
            get => _displayUnits;
            set
            {
                _displayUnits = value;
                RaisePropertyChanged(() => DisplayUnits);
            }
        }

        public string DisplayRequiredText
        {
            get => _displayRequiredText;
            set
            {
                _displayRequiredText = value;
                RaisePropertyChanged(() => DisplayRequiredText);
            }
        }

        public string DisplayStartText => LanguageResolver.Start;

        public string CalibInProgressInstructionsText
        {
            get => _calibInProgressInstructionsText;
            set
            {
                _calibInProgressInstructionsText = value;
                RaisePropertyChanged(() => CalibInProgressInstructionsText);
            }
        }

        public List<CalibrationData> CalibrationDataList
        {
            get => _calibrationDataList;
            // Replacing or adding to the list raises no notification.
            set => _calibrationDataList = value;
        }

        public Stopwatch CalibrationTimer
        {
            get => _calibrationTimer;
            set
            {
                _calibrationTimer = value;
                RaisePropertyChanged(() => CalibrationTimer);
            }
        }

        public bool IsDistanceMode
        {
            get => _isDistanceMode;
            set
            {
                _isDistanceMode = value;
                RaisePropertyChanged(() => IsDistanceMode);
            }
        }

        public ICommand ToggleConsoleOutputCommand =>
            _toggleConsoleOutputCommand ?? (_toggleConsoleOutputCommand = new MvxCommand(ToggleConsoleOutput));

        public IMvxAsyncCommand DoneCommand
        {
            get
            {
                // _doneCommand is never assigned, so each read builds a new command that calls
                // DoBack(true).
                return _doneCommand ?? new MvxAsyncCommand(() => DoBack(true));
            }
        }

        public IMvxAsyncCommand BackCommand
        {
            get
            {
                // Same pattern as DoneCommand, but it calls DoBack(false).
                return _backCommand ?? new MvxAsyncCommand(() => DoBack(false));
            }
        }
        /// <summary>
        /// Returns the screen to its ready state with the start instructions and a zeroed timer;
        /// the samples, the result and the retry count are left as they are.
        /// </summary>
        public void ResetCalibration()
        {
            IsLoading = false;
            CanCalibrate = true;
            DisplayInstructionsText = StartCalibInstructionsText;
            ResetCalibrationTimer();
        }

        public void ResetAllowedRecalibrateCount()
        {
            AvailableRecalibrateCount = 5;
        }

        /// <summary>
        /// A null or empty string adds nothing. Otherwise the text is read as JSON into a
        /// dictionary keyed by CalibrationParameter, converted, and one sample with the converted
        /// Divisor and Dividend is appended.
        /// </summary>
        public void DeserializeGetPulse(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                var getPulseParameterDataConverter = new ParameterDataConverter();

                var paramsDictionary = JsonConverterBase<Dictionary<CalibrationParameter, string>>.Deserialize(parameters);

                var latestCalibData =
                    getPulseParameterDataConverter.Convert(
                        paramsDictionary);

                CalibrationDataList.Add(new CalibrationData
                {
                    Divisor = latestCalibData.Divisor,
                    Dividend = latestCalibData.Dividend
                });
            }
        }

        /// <summary>
        /// Takes the same steps as DeserializeGetPulse: despite its parameter name, the text is
        /// parsed as JSON, not as hex.
        /// </summary>
        public void DeserializeAndAddCalibrationData(string parametersHexString)
        {
            if (!string.IsNullOrEmpty(parametersHexString))
            {
                var getPulseParameterDataConverter = new ParameterDataConverter();

                var paramsDictionary = JsonConverterBase<Dictionary<CalibrationParameter, string>>.Deserialize(parametersHexString);

                var latestCalibData =
                    getPulseParameterDataConverter.Convert(
                        paramsDictionary);

                CalibrationDataList.Add(new CalibrationData
                {
                    Divisor = latestCalibData.Divisor,
                    Dividend = latestCalibData.Dividend
                });
            }
        }

        /// <summary>
        /// Needs CalibrationResult and FrequencyInputConfiguration to be non-null, or the report
        /// throws. Divisors are listed as frequency data, for example samples with divisors 100 and
        /// 102 print "100, 102". For APP_SPEED the dividends are listed as GPS velocity; for any
        /// other type FixedDividend is printed as the target RPM.
        /// </summary>
        public virtual string GenerateConsoleOutput()
        {
            return
                $"============= {LanguageResolver.StartCapsText} =============\n\n" +
                $"{LanguageResolver.StartTimeText}: {DateTime.Now.ToString("HH:mm:ss tt")}\n" +
                $"{LanguageResolver.FrequencyDataText}: {string.Join(", ", CalibrationDataList.Select(s => s.Divisor).ToArray())}" +
                $"{(_calibrationService.CalibrationType == CalibrationType.APP_SPEED ? $"\n{LanguageResolver.GPSVelocityDataText}: {string.Join(", ", CalibrationDataList.Select(s => s.Dividend).ToArray())}" : $"\n{LanguageResolver.TargetRPMText}: {FixedDividend}")}" +
                $"\n{LanguageResolver.DataCountText}: {CalibrationDataList.Count}" +
                $"\n{LanguageResolver.AllowedSpikesText}: {AllowedSpikesPercentage}%" +
                $"\n{LanguageResolver.AllowedSpikeDeviationText}: {AllowedSpikeDeviationPercentage}%" +
                $"\n{LanguageResolver.AverageRatioText}: {CalibrationResult.AverageRatio}" +
                $"\n{LanguageResolver.CalibrationPassedText}: {(CalibrationResult.Passed ? LanguageResolver.TrueText : LanguageResolver.FalseText)}" +
                $"\n{LanguageResolver.MultiplierText}: {CalibrationResult.Multiplier}" +
                $"\n{LanguageResolver.DivisorText}: {CalibrationResult.Divider}" +
                $"\n{LanguageResolver.InputLowTriggerLevelText}: {FrequencyInputConfiguration.InputLowTriggerLevel}" +
                $"\n{LanguageResolver.InputHighTriggerLevelText}: {FrequencyInputConfiguration.InputHighTriggerLevel}" +
                $"\n\n============= {LanguageResolver.EndCapsText} =============\n\n";
        }

        public void ResetCalibrationTimer()
        {
            // Leaves the stopwatch stopped at zero elapsed time, so the next Start measures a
            // fresh run.
            CalibrationTimer.Stop();
            CalibrationTimer.Reset();
        }

        /// <summary>
        /// Overwrites every sample's Dividend with FixedDividend, for example 1500 for all samples;
        /// does nothing when it is null.
        /// </summary>
        public void SetCalibDataFixedDividend()
        {
            if (FixedDividend.HasValue)
            {
                foreach (var data in CalibrationDataList)
                {
                    data.Dividend = FixedDividend.Value;
                }
            }
        }

        /// <summary>
        /// Blocks further calibrate requests, shows loading, restores 5 recalibrations and replaces
        /// the result; collected samples are kept.
        /// </summary>
        public void InitCalibrationStart()
        {
            CanCalibrate = false;
            IsLoading = true;
            ResetAllowedRecalibrateCount();
            CalibrationResult = new CalibrationResult();
        }

        public void ToggleConsoleOutput()
        {
            ShowConsoleOutput = !ShowConsoleOutput;

            // The button text always offers the opposite of the current state: hide while the
            // output is shown, show while it is hidden.
            ToggleConsoleOutputText = ShowConsoleOutput ? LanguageResolver.HideConsoleOutputText : LanguageResolver.ShowConsoleOutputText;
        }
    }
}
