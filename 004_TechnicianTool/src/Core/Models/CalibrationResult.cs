using MobileUnitConfig.Entities.Interfaces;
using System.Linq;
using MobileUnitConfig.Entities;

namespace TechnicianTool.Core.Models
{
    /// <summary>
    /// Calibration factors as unit-sized values: Multiplier u32, Divider u16.
    /// </summary>
    public class CalibrationResult: ICalibrationResult
    {
        #region "ICalibrationResult Implementation"

        /// <summary>
        /// Represents a multilpier for the calibration as a value from unit (u32)
        /// </summary>
        public uint Multiplier { get; set; }

        /// <summary>
        /// Represents a divider for the calibration as a value from unit (u16)
        /// </summary>
        public ushort Divider { get; set; }

        /// <summary>
        /// Represents if the calibration has passed the defined criterias
        /// </summary>
        public bool Passed { get; set; }

        /// <summary>
        /// Represents the average ratio if the calibration
        /// </summary>
        public decimal AverageRatio { get; set; }

        #endregion

        #region "Constructors"
        /// <summary>
        /// A default instance has Passed false, so it reads as a failed calibration.
        /// </summary>
        public CalibrationResult()
        {
        }

        public CalibrationResult(uint multiplier, ushort divider, bool passed, decimal averageRatio)
        {
            this.Multiplier = multiplier;
            this.Divider = divider;
            this.Passed = passed;
            this.AverageRatio = averageRatio;
        }
        #endregion
    }
}
