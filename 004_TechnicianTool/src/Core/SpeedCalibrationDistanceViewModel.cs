/*
 * View model for calibrating speed by measuring a driven distance, built on the automatic
 * calibration base. The user enters the distance as text, which is parsed into a nullable number
 * and checked with SpeedByDistanceValidator. The class keeps start and end pulse counts and
 * frequencies, and three builders format them into console text for the initial, start and final
 * stages. InitialViewContent zeroes these values and loads defaults. InitResetToStart and ResetUI
 * return the screen to its start state. The output builders only format whatever the fields,
 * CalibrationResult and FrequencyInputConfiguration hold when they are called.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using FluentValidation;
using FluentValidation.Results;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.Validators.Calibration.Automatic;
using TechnicianTool.Core.ViewModels;
using System.Windows.Input;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Core
{
    public class SpeedCalibrationDistanceViewModel : AutomaticCalibrationBaseViewModel
    {
        #region Properties

        IUserSettings _userSettings;

        #region Circumference

        private SpeedByDistanceValidator _validator;
        private string _validationMessage;
        private uint? _calibrationDistance;
        private string _calibrationDistanceText;
        private string _displayDistanceStartStopText;
        private bool _canNavigate;

        public string OutputConsoleExceptionString { get; set; }

        public string OutputConsole_Initial = string.Empty;
        public string OutputConsole_Start = string.Empty;
        public string OutputConsole_Complete = string.Empty;

        #endregion Circumference

        #endregion Properties

        #region Data Members

        #region Command Declarations

        #region DoneCommand

        private IMvxAsyncCommand _cancelCommand;
        /// <summary>
        /// The command is created on first read and reused afterwards; executing it runs DoDone,
        /// which closes this view model through the navigation service.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new MvxAsyncCommand(DoDone));

        public async Task DoDone()
        {
            await NavigationService.Close(this);
        }
        #endregion DoneCommand

        #endregion Command Declarations

        #endregion Data Members

        #region Constructor

        public SpeedCalibrationDistanceViewModel(IMvxMessenger messenger, 
            IUserSettings userSettings,
            ICalibrationService calibrationService,
            ISharedBluetoothLeService sharedBluetoothLeService) : base(messenger, calibrationService, sharedBluetoothLeService)
        {
            _userSettings = userSettings;

            // Input bounds default to 1 through 10000; both are public setters, so callers can
            // change them after construction.
            MinInputValue = 1;
            MaxInputValue = 10000;
        }

        #endregion Constructor

        #region Validators

        /// <summary>
        /// The validator is built on first access and the same instance serves every later Validate
        /// call.
        /// </summary>
        public SpeedByDistanceValidator Validator => _validator ?? (_validator = new SpeedByDistanceValidator());

        #endregion Validators

        #region Members

        #region Frequency Calculations

        public uint MinInputValue { get; set; }

        public uint MaxInputValue { get; set; }

        /// <summary>
        /// Unlike the 64-bit start and end counts, this is a public 16-bit field; this class only
        /// zeroes it and prints it in the final output.
        /// </summary>
        public UInt16 CalibrationPulseCount;
        public UInt64 StartPulseCount { get; set; }
        public UInt64 EndPulseCount { get; set; }
        public uint StartFrequency { get; set; }
        public uint EndFrequency { get; set; }

        #endregion Frequency Calculations

        #region Distance Properties

        public string ValidationMessage
        {
            get { return _validationMessage; }
            set
            {
                _validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        public uint? CalibrationDistance
        {
            get { return _calibrationDistance; }
            set
            {
                _calibrationDistance = value;
                RaisePropertyChanged(() => CalibrationDistance);
            }
        }

        /// <summary>
        /// Setting the text also sets CalibrationDistance, so the two never disagree after a set.
        /// uint.TryParse accepts surrounding whitespace: "100" or " 100 " gives 100, while "",
        /// "-5", "1.5", "abc" or "4294967296" (one past uint.MaxValue) give null.
        /// CalibrationDistance raises its change notice before this property does.
        /// </summary>
        public string CalibrationDistanceText
        {
            get { return _calibrationDistanceText; }
            set
            {
                _calibrationDistanceText = value;

                uint result = 0;

                var parseResult = uint.TryParse(_calibrationDistanceText, out result);

                if (parseResult)
                {
                    CalibrationDistance = result;
                }
                else
                {
                    CalibrationDistance = null;
                }

                RaisePropertyChanged(() => CalibrationDistanceText);
            }
        }

        public string DisplayDistanceStartStopText
        {
            get { return _displayDistanceStartStopText; }
            set { _displayDistanceStartStopText = value; RaisePropertyChanged(() => DisplayDistanceStartStopText); }
        }

        public bool CanNavigate
        {
            get { return _canNavigate;  }
            set { _canNavigate = value; RaisePropertyChanged(() => CanNavigate); }
        }

        #endregion Distance Properties

        #endregion Members  

        #region Methods

        /// <summary>
        /// Unlike ResetUI, this leaves IsLoading as it is.
        /// </summary>
        public void InitResetToStart()
        {
            DisplayDistanceStartStopText = LanguageResolver.StartText;
            DisplayInstructionsText = LanguageResolver.DistanceInstructionText_Initial;
            CanNavigate = true;
        }

        /// <summary>
        /// Besides restoring the start button text, instructions and navigation, this also clears
        /// IsLoading.
        /// </summary>
        public void ResetUI()
        {
            IsLoading = false;
            CanNavigate = true;
            DisplayDistanceStartStopText = LanguageResolver.StartText;
            DisplayInstructionsText = LanguageResolver.DistanceInstructionText_Initial;
        }

        /// <summary>
        /// Zeroes every pulse and frequency value so figures from a previous run are not reused. It
        /// sets units to metres, and the instruction text shown equals the start instructions.
        /// IsLoading is left true at the end.
        /// </summary>
        public void InitialViewContent()
        {
            StartPulseCount = 0;
            EndPulseCount = 0;
            CalibrationPulseCount = 0;
            StartFrequency = 0;
            EndFrequency = 0;
            DisplayUnits = "m";
            DisplayInstructionsHeaderText = LanguageResolver.DistanceHeaderInstructionText;
            DisplayRequiredText = LanguageResolver.DistanceRequiredInstructionText;
            DisplayDistanceStartStopText = LanguageResolver.StartText;
            StartCalibInstructionsText = LanguageResolver.DistanceInstructionText_Initial;
            DisplayInstructionsText = StartCalibInstructionsText;
            // Going through the text setter means CalibrationDistance also becomes 100, not only
            // the displayed text.
            CalibrationDistanceText = "100";
            CalibrationTypeName = LanguageResolver.DistanceText;
            CanNavigate = true;
            IsLoading = true;
        }

        public string InitialcalibrationOutput()
        {
            // "HH:mm:ss tt" prints a 24-hour clock followed by the culture's AM/PM marker, for
            // example 14:05:09 PM, using local time. The output shows whether initial calibration
            // is done and then the frequency input configuration (multiplier, divisor, low and
            // high trigger levels), closed by the resolver's closing heading.
            var returnedOutput = $@"{LanguageResolver.CalibrationOutputHeading_Initial}{LanguageResolver.CRLF}{DateTime.Now.ToString("HH:mm:ss tt")}" +
                                 $"{LanguageResolver.InitCalibration}{(IsInitCalibrationDone ? LanguageResolver.TrueText : LanguageResolver.FalseText)}" +
                                 $"{LanguageResolver.CRLF}{LanguageResolver.FrequencyInputConfiguration}" +
                                 $"{LanguageResolver.ConversionMultiplier}{FrequencyInputConfiguration.ConversionMultiplier.ToString()}" +
                                 $"{LanguageResolver.ConversionDivisor}{FrequencyInputConfiguration.ConversionDivisor.ToString()}" +
                                 $"{LanguageResolver.InputLowTriggerLevel}{FrequencyInputConfiguration.InputLowTriggerLevel.ToString()}" +
                                 $"{LanguageResolver.InputHighTriggerLevel}{FrequencyInputConfiguration.InputHighTriggerLevel}" +
                                 $"{LanguageResolver.CalibrationCloseHeading}";
            return returnedOutput;
        }

        public bool Validate()
        {            
            // The whole view model is passed to the validator. ValidationMessage shows only the
            // first error, or an empty string when there are none, and the method returns the
            // overall validity.
            var results = Validator.Validate(this);
            ValidationMessage = results.Errors != null && results.Errors.Count > 0 ? results.Errors[0].ErrorMessage : "";
            return results?.IsValid ?? false;            
        }

        public string StartcalibrationOutput()
        {
            // Records the start position with its time, pulse count and frequency in Hz. The
            // labels here are literal English strings, not resolver text.
            var returnedOutput = "\nAt Start Position " + LanguageResolver.CRLF + DateTime.Now.ToString("HH:mm:ss tt") + "\nStart Pulse count = " +
                               StartPulseCount.ToString() + " [" + StartFrequency.ToString() + " Hz]\n" +
                               LanguageResolver.CalibrationCloseHeading;

            return returnedOutput;
        }

        public string FinalcalibrationOutput()
        {
            // Builds two sections. The first holds the end position's pulse count, frequency and
            // distance pulse count. After a blank line, the completion summary gives success, pass
            // state, multiplier, divider and the trigger levels, taken from CalibrationResult and
            // FrequencyInputConfiguration.
            var returnedOutput = "\nAt End Position " + LanguageResolver.CRLF +
                               DateTime.Now.ToString("HH:mm:ss tt") + "\nEnd Pulse count = " + EndPulseCount.ToString() + " [" + EndFrequency.ToString() + " Hz]" +
                               "\nDistance Pulse Count = " + CalibrationPulseCount.ToString() +
                               LanguageResolver.CalibrationCloseHeading +
                               LanguageResolver.CRLF_CRLF +

                               LanguageResolver.CalibrationOutputHeading_Complete + LanguageResolver.CRLF +
                               DateTime.Now.ToString("HH:mm:ss tt") + LanguageResolver.CRLF +
                               LanguageResolver.CalibrationHeaderSuccessfulText + ": " + (IsCalibrationSuccessful ? LanguageResolver.TrueText : LanguageResolver.FalseText) + LanguageResolver.CRLF +
                               LanguageResolver.CalibrationPassedText + ": " + (CalibrationResult.Passed ? LanguageResolver.TrueText : LanguageResolver.FalseText) + LanguageResolver.CRLF +
                               LanguageResolver.MultiplierText + ": " + CalibrationResult.Multiplier + LanguageResolver.CRLF +
                               LanguageResolver.DivisorText + ": " + CalibrationResult.Divider + LanguageResolver.CRLF +
                               LanguageResolver.InputLowTriggerLevelText + ": " + FrequencyInputConfiguration.InputLowTriggerLevel + LanguageResolver.CRLF +
                               LanguageResolver.InputHighTriggerLevelText + ": " + FrequencyInputConfiguration.InputHighTriggerLevel + LanguageResolver.CalibrationCloseHeading;

            return returnedOutput;
        }

        #endregion Methods
    }
}
