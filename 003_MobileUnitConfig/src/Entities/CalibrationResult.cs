using MobileUnitConfig.Entities.Interfaces;

namespace MobileUnitConfig.Entities
{
    /// <summary>
    /// Defines the calibration method result
    /// </summary>
    public class CalibrationResult : ICalibrationResult
    {
        /// <summary>
        /// The multiplier.
        /// </summary>
        public uint Multiplier { get; set; }

        /// <summary>
        /// The divider.
        /// </summary>
        public ushort Divider { get; set; }

        /// <summary>
        /// Indicates is the calibration passed.
        /// </summary>
        public bool Passed { get; set; }

        /// <summary>
        /// The average calibration ratio (Multiplier / Divider)
        /// </summary>
        public decimal AverageRatio { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationResult"/> class.
        /// </summary>
        public CalibrationResult() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationResult"/> class.
        /// </summary>
        /// <param name="multiplier">The multiplier.</param>
        /// <param name="divider">The divider.</param>
        /// <param name="passed">if set to <c>true</c> [passed].</param>
        /// <param name="averageRatio">The average ratio.</param>
        public CalibrationResult(uint multiplier, ushort divider, bool passed, decimal averageRatio)
        {
            // AverageRatio holds the exact average as computed. Multiplier / Divider can differ
            // from it slightly because both are truncated, e.g. 4,294,967,295 / 42949 against
            // 100000.
            Multiplier = multiplier;
            Divider = divider;
            // Passed is taken as given, so callers building a result directly decide it
            // themselves.
            Passed = passed;
            AverageRatio = averageRatio;
        }
    }
}
