/*
 * View model for speed calibration by driving. It fills the instruction texts and picks a target
 * speed and unit from the user's stored measurement type. From here the user can switch to the
 * distance-based calibration view model.
 */
using MvvmCross.Plugins.Messenger;
using TechnicianTool.Core.Services.Contracts;
using TechnicianTool.Core.ViewModels;
using System;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;
using System.ComponentModel.DataAnnotations;

namespace TechnicianTool.Core
{
    public class SpeedCalibrationViewModel : AutomaticCalibrationBaseViewModel
    {
        #region Properties

        IUserSettings _userSettings;

        private int _calibrationSpeed;

        #endregion Properties

        #region Constructor

        public SpeedCalibrationViewModel(IMvxMessenger messenger, 
            IUserSettings userSettings,
            ICalibrationService calibrationService,
            ISharedBluetoothLeService sharedBluetoothLeService) : base(messenger, calibrationService, sharedBluetoothLeService)
        {
            _userSettings = userSettings;
        }

        #endregion Constructor

        /// <summary>
        /// SetSpeedAndUnitOfSpeed runs here, so the target speed and units are set together with
        /// the instruction texts.
        /// </summary>
        public void InitViewContent()
        {
            DisplayInstructionsHeaderText = LanguageResolver.DrivingHeaderInstructionText;
            DisplayRequiredText = LanguageResolver.DrivingRequiredInstructionText;
            SetSpeedAndUnitOfSpeed();
            StartCalibInstructionsText = LanguageResolver.DrivingInstructionText;
            CalibInProgressInstructionsText = LanguageResolver.InCalibratingInstructionText;
            DisplayInstructionsText = StartCalibInstructionsText;
            CalibrationTypeName = LanguageResolver.Speed;
        }

        public void SetSpeedAndUnitOfSpeed()
        {
            // The stored setting is a string. Enum.Parse is case-sensitive, throws for null or for
            // a name that does not match, and also accepts numeric strings such as "2".
            MeasurementType enumMeasurementType = (MeasurementType)System.Enum.Parse(typeof(MeasurementType), _userSettings.MeasurementType);
            switch (enumMeasurementType)
            {
                // Unknown is treated as imperial, so an unset type gives 20 mi/h.
                case MeasurementType.Unknown:
                case MeasurementType.Imperial:
                case MeasurementType.USImperial:
                    CalibrationSpeed = 20;
                    DisplayUnits = "mi/h";
                    break;
                case MeasurementType.Metric:
                // Metric and MetricHiRes share the same 40 km/h target.
                case MeasurementType.MetricHiRes:
                    CalibrationSpeed = 40;
                    DisplayUnits = "km/h";
                    break;
                // Reached for a numeric string outside the named values, which Enum.Parse still
                // accepts; such values fall back to 40 km/h.
                default:
                    CalibrationSpeed = 40;
                    DisplayUnits = "km/h";
                    break;
            }

        }

        #region Members

        public int CalibrationSpeed
        {
            get { return _calibrationSpeed; }
            set { _calibrationSpeed = value; RaisePropertyChanged(() => CalibrationSpeed); }
        }

        #endregion Members

        #region Methods

        public void DoDistanceMode()
        {
            // The distance-mode flag on the base is set before navigating, so it is already true
            // when the distance view model opens.
            IsDistanceMode = true;
            NavigationService.Navigate<SpeedCalibrationDistanceViewModel>();
        }

        #endregion Methods
    }
}
