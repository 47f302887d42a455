/*
 * Drives manual entry of a calibration value. The constructor starts with an all-zero
 * CalibrationResult and calls InitProperties, which reads the calibration service's current type
 * to set the instruction header, the input label and the constant. ValidateInput parses the
 * entered text as an unsigned 16-bit number, checks it against the range for that type and writes
 * the reason for any rejection into ValidationText. BackCommand is created on first read and calls
 * the base DoBack with false.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Common;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.Services.Contracts;

namespace TechnicianTool.Core.ViewModels
{
    public class ManualCalibrationViewModel : CalibrationBaseViewModel
    {
        private IDataService _dataService;
        private IMvxAsyncCommand _backCommand;
        private int _calibrationConstant;
        private string _inputLabelText;
        private string _inputValue;
        private string _validationText;

        public ManualCalibrationViewModel(
            IMvxMessenger messenger,
            ICalibrationService calibrationService,
            ISharedBluetoothLeService sharedBluetoothLeService,
            IDataService dataService)
            : base(messenger, calibrationService, sharedBluetoothLeService)
        {
            // All numeric fields are zero and the flag is false until a calibration run replaces
            // this result.
            CalibrationResult = new CalibrationResult((uint)0, (UInt16)0, false, 0);

            _dataService = dataService;

            InitProperties();
        }

        public IMvxAsyncCommand BackCommand => _backCommand ?? (_backCommand = new MvxAsyncCommand(()=> DoBack(false)));

        public int CalibrationConstant
        {
            get
            {
                return _calibrationConstant;
            }
            set
            {
                _calibrationConstant = value;
                RaisePropertyChanged(() => CalibrationConstant);
            }
        }

        public string InputLabelText
        {
            get
            {
                return _inputLabelText;
            }
            set
            {
                _inputLabelText = value;
                RaisePropertyChanged(() => InputLabelText);
            }
        }

        public string InputValue
        {
            get
            {
                return _inputValue;
            }
            set
            {
                _inputValue = value;
                RaisePropertyChanged(() => InputValue);
            }
        }

        /// <summary>
        /// Example: "9" gives the not-less-than message with 10; "35001" gives the not-more-than
        /// message with 35000; "70000" and "abc" both fail the ushort parse and also get the
        /// not-more-than message; "" gives ProvideValueText.
        /// </summary>
        public bool ValidateInput(string input)
        {
            bool isValid = false;

            var validationText = "";

            if (!string.IsNullOrEmpty(input))
            {
                var result = UInt16.TryParse(input, out ushort number);

                int minValue = 0;
                int maxValue = 0;

                // For any other calibration type both bounds stay 0, so only an input of "0"
                // passes.
                if (_calibrationService.CalibrationType == CalibrationType.USER_DISTANCE)
                {
                    minValue = 10;
                    maxValue = 35000;
                }
                else if (_calibrationService.CalibrationType == CalibrationType.USER_RPM)
                {
                    minValue = 10;
                    maxValue = 35000;
                }

                if (result)
                {
                    if (number < minValue)
                    {
                        validationText = string.Format(LanguageResolver.ValueCannotNotLessThanText, minValue);
                    }
                    else if (number > maxValue)
                    {
                        validationText = string.Format(LanguageResolver.ValueCannotNotMoreThanText, maxValue);
                    }
                    else
                    {
                        isValid = true;
                    }
                }
                else
                {
                    validationText = string.Format(LanguageResolver.ValueCannotNotMoreThanText, maxValue);
                }
            }
            else
            {
                validationText = LanguageResolver.ProvideValueText;
            }

            // Assigned on every call, so a valid input clears any earlier message to an empty
            // string.
            ValidationText = validationText;

            return isValid;
        }

        public string ValidationText
        {
            get
            {
                return _validationText;
            }
            set
            {
                _validationText = value;
                RaisePropertyChanged(() => ValidationText);
            }
        }

        public void InitProperties()
        {
            // Entry and message are reset each time, so re-initialising discards the previous
            // input.
            InputValue = "";
            ValidationText = "";

            IsLoading = false;

            // Both handled types use the constant 1000 and fill the device type into the
            // instruction text; any other type leaves the header, constant and label unchanged.
            switch (_calibrationService.CalibrationType)
            {
                case CalibrationType.USER_DISTANCE:
                    DisplayInstructionsHeaderText = string.Format(LanguageResolver.ManualSpeedCalibInstructionsText, _dataService.MobileDeviceType);
                    CalibrationConstant = 1000;
                    InputLabelText = LanguageResolver.ManualSpeedCalibInputLabelText;
                    break;

                case CalibrationType.USER_RPM:
                    DisplayInstructionsHeaderText = string.Format(LanguageResolver.ManualRPMCalibInstructionsText, _dataService.MobileDeviceType);
                    CalibrationConstant = 1000;
                    InputLabelText = LanguageResolver.ManualRPMCalibInputLabelText;
                    break;
            }
        }
    }
}
