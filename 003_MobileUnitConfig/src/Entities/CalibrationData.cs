using MobileUnitConfig.Entities.Interfaces;

namespace MobileUnitConfig.Entities
{
    /// <summary>
    /// The calibration data that is used when calculating 
    /// ignition calibration values.
    /// </summary>
    public class CalibrationData : ICalibrationData {

        /// <summary>
        /// The actual frequency the calibration process used (millimeters).
        /// </summary>
        public int Dividend { get; set; }

        /// <summary>
        /// The frequency measured by a calibrator.
        /// </summary>
        public int Divisor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationData"/> class.
        /// </summary>
        public CalibrationData() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationData"/> class.
        /// </summary>
        /// <param name="dividend">The dividend.</param>
        /// <param name="divisor">The divisor.</param>
        public CalibrationData(int dividend, int divisor) {
            // The values are stored without validation; the calculation methods handle a zero
            // Divisor on their own terms.
            Dividend = dividend;
            Divisor = divisor;
        }
    }
}
