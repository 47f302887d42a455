namespace MobileUnitConfig.Entities.Interfaces
{
    /// <summary>
    /// Defines the calibration method result
    /// </summary>
    public interface ICalibrationResult
    {
        /// <summary>
        /// The multiplier.
        /// </summary>
        uint Multiplier { get; set; }

        /// <summary>
        /// The divider.
        /// </summary>
        ushort Divider { get; set; }

        /// <summary>
        /// Indicates is the calibration passed.
        /// </summary>
        bool Passed { get; set; }
    }
}
