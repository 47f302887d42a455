/*
 * Shared base for calibration screens: it holds the frequency input configuration read from a
 * device and a calibration result, and derives status flags from them. Setting
 * FrequencyInputConfiguration recomputes IsInitCalibrationDone. IsCalibrationSuccessful is
 * evaluated on each read by comparing the configuration with CalibrationResult. SetParamToSave
 * packs the result and trigger levels into the shared Bluetooth LE service's DeviceParameters for
 * writing. CalibrationResult and FrequencyInputConfiguration must both be set before
 * SetParamToSave is called.
 */
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core
{
    public class CalibrationBaseViewModel : MessengerBaseViewModel
    {
        /// <summary>
        /// Both services are kept in protected fields so derived screens can use them directly.
        /// </summary>
        public CalibrationBaseViewModel(IMvxMessenger messenger, ICalibrationService calibrationService, ISharedBluetoothLeService sharedBluetoothLeService) : base(messenger)
        {
            _calibrationService = calibrationService;
            _sharedBluetoothLeService = sharedBluetoothLeService;
        }

        /// <summary>
        /// Any frequency parameter other than Frequency1 maps to FREQUENCY2_INPUT.
        /// </summary>
        public SystemSource DeviceSystemSpeedSource { get => (_calibrationService.FrequencyParameter == DeviceParameter.Frequency1) ? SystemSource.FREQUENCY1_INPUT : SystemSource.FREQUENCY2_INPUT; }

        public bool CanCalibrate
        {
            get => _canCalibrate;
            set
            {
                _canCalibrate = value;
                RaisePropertyChanged(() => CanCalibrate);
            }
        }
        /// <summary>
        /// True only when both objects exist, the configured multiplier and divisor are non-zero,
        /// and both match the result. For example, config 1000/4 with result 1000/4 gives true,
        /// result 1000/5 gives false, and config 0/0 gives false even against a 0/0 result. No
        /// setter raises a change notification for this property.
        /// </summary>
        public bool IsCalibrationSuccessful
        {
            get => (FrequencyInputConfiguration != null && FrequencyInputConfiguration.ConversionMultiplier != 0 && FrequencyInputConfiguration.ConversionDivisor != 0 && CalibrationResult != null && FrequencyInputConfiguration.ConversionDivisor == CalibrationResult.Divider && FrequencyInputConfiguration.ConversionMultiplier == CalibrationResult.Multiplier);
        }
        public CalibrationResult CalibrationResult
        {
            get => _calibrationResult;
            set
            {
                _calibrationResult = value;
                RaisePropertyChanged(() => CalibrationResult);
            }
        }
        public string DisplayInstructionsHeaderText
        {
            get => _displayInstructionsHeaderText;
            set
            {
                _displayInstructionsHeaderText = value;
                RaisePropertyChanged(() => DisplayInstructionsHeaderText);
            }
        }
        public string DisplayDoneText => LanguageResolver.Done.ToUpper();
        public string BackText => LanguageResolver.Back.ToUpper();
        public string BackButtonLabel => LanguageResolver.Back.ToUpper();
        /// <summary>
        /// Init calibration counts as done only when both trigger levels are above zero. For
        /// example, low 0 and high 5 gives false, and a null configuration gives false.
        /// </summary>
        public FrequencyInputConfiguration FrequencyInputConfiguration
        {
            get => _frequencyInputConfiguration;
            set
            {
                _frequencyInputConfiguration = value;
                IsInitCalibrationDone = (_frequencyInputConfiguration != null && _frequencyInputConfiguration.InputHighTriggerLevel > 0 && _frequencyInputConfiguration.InputLowTriggerLevel > 0);
                RaisePropertyChanged(() => FrequencyInputConfiguration);
            }
        }
        public bool IsInitCalibrationDone
        {
            get => _isInitCalibrationDone;
            set
            {
                _isInitCalibrationDone = value;
                RaisePropertyChanged(() => IsInitCalibrationDone);
            }
        }
        public string StartCalibInstructionsText
        {
            get => _startCalibInstructionsText;
            set
            {
                _startCalibInstructionsText = value;
                RaisePropertyChanged(() => StartCalibInstructionsText);
            }
        }
        public string DisplayInstructionsText
        {
            get => _displayInstructionsText;
            set
            {
                _displayInstructionsText = value;
                RaisePropertyChanged(() => DisplayInstructionsText);
            }
        }

        /// <summary>
        /// Replaces DeviceParameters with a single entry for the service's
        /// FrequencyInputConfigParameter. Its items are, in order: the multiplier as uint, then
        /// divider, low trigger and high trigger as ushort, each converted to a string. Null
        /// CalibrationResult or FrequencyInputConfiguration throws NullReferenceException here.
        /// </summary>
        public void SetParamToSave()
        {
            _sharedBluetoothLeService.DeviceParameters = new List<BluetoothParameterModel>()
            {
                 new BluetoothParameterModel()
                 {
                    ParameterEntity = _calibrationService.FrequencyInputConfigParameter,
                    ParameterItems=new List<ParameterItem>
                    {
                    new ParameterItem(typeof(uint), Convert.ToString(this.CalibrationResult.Multiplier), 8),
                    new ParameterItem(typeof(ushort), Convert.ToString(this.CalibrationResult.Divider), 4),
                    new ParameterItem(typeof(ushort), Convert.ToString(this.FrequencyInputConfiguration.InputLowTriggerLevel), 4),
                    new ParameterItem(typeof(ushort), Convert.ToString(this.FrequencyInputConfiguration.InputHighTriggerLevel), 4)
                    }
                 }
            };
        }


        public DeviceParameter ParameterToSave
        {
            get => _parameterToSave;
            set
            {
                _parameterToSave = value;
                RaisePropertyChanged(() => ParameterToSave);
            }
        }
        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, so bindings do
        /// not see the list being replaced.
        /// </summary>
        public List<DeviceParameter> ParametersToFetch
        {
            get => _parametersToFetch;
            set
            {
                _parametersToFetch = value;
            }
        }
        protected ICalibrationService _calibrationService;
        protected ISharedBluetoothLeService _sharedBluetoothLeService;
        private bool _canCalibrate;
        private CalibrationResult _calibrationResult;
        private string _displayInstructionsHeaderText;
        private FrequencyInputConfiguration _frequencyInputConfiguration;
        private bool _isInitCalibrationDone;
        private string _startCalibInstructionsText;
        private string _displayInstructionsText;
        private DeviceParameter _parameterToSave;
        private List<DeviceParameter> _parametersToFetch;
    }
}
