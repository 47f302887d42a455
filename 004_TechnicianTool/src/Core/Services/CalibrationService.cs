/*
 * Drives calibration: it records the chosen calibration type, opens the matching screen, and turns
 * pulse counts and entered values into results through a calibration manager built from the IoC
 * container. AutoMapper translates the local list and result models to and from the manager's
 * entity types. Every calculation returns a default result when its input is missing or the
 * manager returns null. The CalibrationType stored by NavigateTo later decides the screen title
 * and whether a manual value is scaled. SetFrequencyParameter turns the selected line into a
 * frequency parameter, which in turn picks the matching input configuration parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TechnicianTool.Core.Services.Contracts;
using MvvmCross.Platform;
using MvvmCross.Core.Navigation;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;
using TechnicianTool.Core.ViewModels;
using AutoMapper;
using System.Linq;

namespace TechnicianTool.Core.Services
{
    public class CalibrationService : ICalibrationService
    {
        private MobileUnitConfig.Managers.Interfaces.ICalibrationManager calibrationManager;
        private readonly IMapper _mapper;

        public Dictionary<string, string> ConnectedFrequencyLines { get; set; }
        public DeviceParameter FrequencyParameter { get; set; }

        /// <summary>
        /// Frequency1 maps to the first input configuration; any other value, including Frequency2
        /// or an unset default, maps to the second.
        /// </summary>
        public DeviceParameter FrequencyInputConfigParameter { 
            get 
            {
                return (FrequencyParameter == DeviceParameter.Frequency1) ? DeviceParameter.FrequencyInput1Configuration : DeviceParameter.FrequencyInput2Configuration;
            } 
        }
        public string SelectedFrequencyLine { get; set; }
        public CalibrationType CalibrationType { get; set; }

        /// <summary>
        /// Both distance types and APP_SPEED share the upper-cased speed title, both RPM types
        /// share the RPM title, and any other type yields an empty string.
        /// </summary>
        public string CalibrationTypeName
        {
            get
            {
                string calibrationTypeName = string.Empty; ;

                switch (CalibrationType)
                {
                    case CalibrationType.APP_DISTANCE:
                    case CalibrationType.APP_SPEED:
                    case CalibrationType.USER_DISTANCE:
                        calibrationTypeName = LanguageResolver.SpeedCalibration.ToUpper();
                        break;
                    case CalibrationType.APP_RPM:
                    case CalibrationType.USER_RPM:
                        calibrationTypeName = LanguageResolver.RPMCalibration.ToUpper();
                        break;
                    default:
                        break;

                }

                return calibrationTypeName;
            }
        }


        public CalibrationService(IMapper mapper)
        {
            // The manager is constructed through IoC rather than injected, so its own dependencies
            // must already be registered in the Mvx container.
            this.calibrationManager = MvvmCross.Platform.Mvx.IocConstruct<MobileUnitConfig.Managers.CalibrationManager>();
            this._mapper = mapper;
        }

        public async Task NavigateTo(CalibrationType calibrationType)
        {
            // Clears the shared Bluetooth service's DisconnectOnNavigate flag before any
            // navigation, even for a type that opens no screen.
            Mvx.Resolve<ISharedBluetoothLeService>().DisconnectOnNavigate = false;

            // Stored before navigating, so the opened view model and later calls to
            // CalibrationTypeName and CalculateManualCalibration see the new type.
            this.CalibrationType = calibrationType;
            switch (calibrationType)
            {
                case CalibrationType.APP_DISTANCE:
                    await Mvx.Resolve<IMvxNavigationService>().Navigate<SpeedCalibrationDistanceViewModel>();
                    break;
                case CalibrationType.APP_RPM:
                    await Mvx.Resolve<IMvxNavigationService>().Navigate<RPMCalibrationViewModel>();
                    break;
                case CalibrationType.APP_SPEED:
                    await Mvx.Resolve<IMvxNavigationService>().Navigate<SpeedCalibrationViewModel>();
                    break;
                case CalibrationType.USER_DISTANCE:
                    // Both user types open the same manual screen; only the stored CalibrationType
                    // tells them apart.
                    await Mvx.Resolve<IMvxNavigationService>().Navigate<ManualCalibrationViewModel>();
                    break;
                case CalibrationType.USER_RPM:
                    await Mvx.Resolve<IMvxNavigationService>().Navigate<ManualCalibrationViewModel>();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Method for multiple total pulse on calibration when we have averages
        /// </summary>
        public CalibrationResult CalculateCalibration(List<CalibrationData> calibrationData, decimal allowedSpikeDeviationPercentage, decimal allowedSpikesPercentage)
        {
            // Null or empty input, an empty mapped list and a null manager result all return this
            // default, with Passed false and zero values.
            CalibrationResult calibrationResult = new CalibrationResult();

            if (calibrationData != null && calibrationData.Count > 0)
            {
                var mobileUnitCalibrationData = _mapper.Map<List<CalibrationData>, List<MobileUnitConfig.Entities.CalibrationData>>(calibrationData);

                if (mobileUnitCalibrationData != null && mobileUnitCalibrationData.Count > 0)
                {
                    MobileUnitConfig.Entities.CalibrationResult result = this.calibrationManager.CalculateCalibration(mobileUnitCalibrationData, allowedSpikeDeviationPercentage, allowedSpikesPercentage);
                    if (result != null)
                    {
                        calibrationResult = _mapper.Map<MobileUnitConfig.Entities.CalibrationResult, CalibrationResult>(result);
                    }

                }

            }

            return calibrationResult;
        }


        /// <summary>
        /// Method ised for one total pulse on calibration,when we have ony instant result
        /// </summary>
        public CalibrationResult CalculateCalibrationByDistance(uint Distance, ulong startPulse, ulong endPulse)
        {
            CalibrationResult calibrationResult = new CalibrationResult();
            // Equal or decreasing pulse counts mean no pulses were counted, so a default result
            // with Passed false is returned.
            if (endPulse > startPulse)
            {
                // The difference is cast to int to match the divisor's type.
                int pulses = (int)(endPulse - startPulse);

                // Example: Distance 100, startPulse 1000 and endPulse 1500 give 500 pulses, so the
                // manager receives a dividend of 360000 and a divisor of 500.
                var CalibrationDataObj = new MobileUnitConfig.Entities.CalibrationData();
                CalibrationDataObj.Dividend = (int)Distance * 3600; //Distance is received in M/h so we need to multiply it with 3600 (s)
                CalibrationDataObj.Divisor = pulses;

                var tempCalibrationResult = calibrationManager.CalculateCalibration(CalibrationDataObj);

                if (tempCalibrationResult != null)
                {
                    calibrationResult = _mapper.Map<MobileUnitConfig.Entities.CalibrationResult, CalibrationResult>(tempCalibrationResult);
                }
            }
            else
            {
                calibrationResult.Passed = false;
            }


            return calibrationResult;
        }

        public CalibrationResult CalculateManualCalibration(uint Dividend, ulong Divisor)
        {
            CalibrationResult calibrationResult = new CalibrationResult();

            // Either value being zero skips the calculation and returns the default, unpassed
            // result.
            if (Dividend > 0 && Divisor > 0)
            {
                // Example: Dividend 50 and Divisor 200 under USER_DISTANCE give 180000 over 200;
                // under USER_RPM, or any other stored type, the pair stays 50 over 200.
                var CalibrationDataObj = new MobileUnitConfig.Entities.CalibrationData();
                //ManualCalibration is received in M/h so we need to multiply it with 3600 (s)
                if (CalibrationType == CalibrationType.USER_DISTANCE)
                {
                    CalibrationDataObj.Dividend = (int)Dividend * 3600;
                }
                else
                {
                    CalibrationDataObj.Dividend = (int)Dividend;
                }
                
                CalibrationDataObj.Divisor = (int)Divisor;

                var tempCalibrationResult = calibrationManager.CalculateCalibration(CalibrationDataObj);

                if (tempCalibrationResult != null)
                {
                    calibrationResult = _mapper.Map<MobileUnitConfig.Entities.CalibrationResult, CalibrationResult>(tempCalibrationResult);
                }
            }

            return calibrationResult;
        }

        public void SetFrequencyParameter()
        {
            // Finds the entry whose key is the selected line on the container-resolved calibration
            // service; if none matches, the default pair has a null Value and nothing changes.
            string value = Mvx.Resolve<ICalibrationService>().ConnectedFrequencyLines.Where(s => s.Key == this.SelectedFrequencyLine).FirstOrDefault().Value;
            if (!string.IsNullOrEmpty(value))
            {
                // Matching is case-insensitive on the start of the value; a value starting with
                // neither f1 nor f2 leaves FrequencyParameter as it was.
                if (value.ToLower().StartsWith("f1"))
                {
                    this.FrequencyParameter = DeviceParameter.Frequency1;
                }
                else if(value.ToLower().StartsWith("f2"))
                {
                    this.FrequencyParameter = DeviceParameter.Frequency2;
                }
            }
            
        }
    }
}
