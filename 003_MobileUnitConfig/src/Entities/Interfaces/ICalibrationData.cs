namespace MobileUnitConfig.Entities.Interfaces
{
    /// <summary>
    /// Defines the calibration data that is used when calculating 
    /// ignition calibration values.
    /// </summary>
    public interface ICalibrationData
    {
        /// <summary>
        /// The actual frequency the calibration process used (millimeters).
        /// </summary>
        int Dividend { get; set; }

        /// <summary>
        /// The frequency measured by a calibrator.
        /// </summary>
        int Divisor { get; set; }
    }
}
