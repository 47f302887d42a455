using MobileUnitConfig.Entities.Interfaces;

namespace MobileUnitConfig.Entities
{
    /// <summary>
    /// Defines the pulse input configuration for frequency input
    /// to teach the mobile unit that a low and high pulse has been
    /// met due to an inexact or no hardware that performs the check.
    /// </summary>
    public class FrequencyInputConfiguration : IFrequencyInputConfiguration
    {
        /// <summary>
        /// The hardware configuration level for a triggered low pulse.
        /// </summary>
        public ushort InputLowTriggerLevel { get; set; }

        /// <summary>
        /// The hardware configuration level for a triggered high pulse.
        /// </summary>
        public ushort InputHighTriggerLevel { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyInputConfiguration"/> class.
        /// </summary>
        public FrequencyInputConfiguration() {}

        /// <summary>
        /// Initializes a new instance of the <see cref="FrequencyInputConfiguration"/> class.
        /// </summary>
        public FrequencyInputConfiguration(ushort inputLowTriggerLevel, ushort inputHighTriggerLevel)
        {
            // The levels are stored as given. Nothing here checks that the low level is below the
            // high level or limits them beyond the ushort range of 0 to 65535.
            InputLowTriggerLevel = inputLowTriggerLevel;
            InputHighTriggerLevel = inputHighTriggerLevel;
        }
    }
}
