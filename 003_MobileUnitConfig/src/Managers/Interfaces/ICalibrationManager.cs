using System.Collections.Generic;
using MobileUnitConfig.Entities;

namespace MobileUnitConfig.Managers.Interfaces
{
    /// <summary>
    /// Handles calibration for the mobile unit configuration utility
    /// </summary>
    public interface ICalibrationManager
    {
        /// <summary>
        /// Gets the calibration multiplier for a given calibration data.
        /// </summary>
        /// <param name="calibrationData">The calibration data.</param>
        /// <returns>The calibration result for the give calibration data.</returns>
        CalibrationResult CalculateCalibration(CalibrationData calibrationData);

        /// <summary>
        /// Gets the less assimetric calibration multiplier for the given calibration data.
        /// </summary>
        /// <param name="calibrationData">The calibration data.</param>
        /// <param name="allowedSpikeDeviationPercentage">The allowed spike deviation percentage.</param>
        /// <param name="allowedSpikesPercentage">The allowed spikes percentage.</param>
        /// <returns>The calibration result that is calculated.</returns>
        CalibrationResult CalculateCalibration(List<CalibrationData> calibrationData, 
            decimal allowedSpikeDeviationPercentage, decimal allowedSpikesPercentage);
    }
}
