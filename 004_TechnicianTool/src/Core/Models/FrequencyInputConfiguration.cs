using System.Linq;
using MobileUnitConfig.Entities.Interfaces;
using MobileUnitConfig.Entities;

namespace TechnicianTool.Core.Models
{
    /// <summary>
    /// Unit frequency input settings; the field widths match the unit's u32 and u16 values.
    /// </summary>
    public class FrequencyInputConfiguration :  IFrequencyInputConfiguration
    {
        #region IFrequencyInputConfiguration Implementation

        /// <summary>
        /// The conversion multiplier for counted pulses from configuration
        /// </summary>
        public uint ConversionMultiplier { get; set; }

        /// <summary>
        /// The conversion divider for counted pulses from configuration
        /// </summary>
        public ushort ConversionDivisor { get; set; }

        /// <summary>
        /// The lowe edge voltage level input from configuration
        /// </summary>
        public ushort InputLowTriggerLevel { get; set; }

        /// <summary>
        /// The high edge voltage level input from configuration
        /// </summary>
        public ushort InputHighTriggerLevel { get; set; }
        
        #endregion

        #region Constructors
        public FrequencyInputConfiguration() { }
        /// <summary>
        /// Parameter order is multiplier, divisor, low trigger level, high trigger level; the two
        /// ushort levels are easy to swap.
        /// </summary>
        public FrequencyInputConfiguration(uint conversionMultiplier, ushort conversionDivisor, ushort inputLowTriggerLevel, ushort inputHighTriggerLevel)
        {
            ConversionMultiplier = conversionMultiplier;
            ConversionDivisor = conversionDivisor;
            InputLowTriggerLevel = inputLowTriggerLevel;
            InputHighTriggerLevel = inputHighTriggerLevel;
        }
        #endregion
    }
}
