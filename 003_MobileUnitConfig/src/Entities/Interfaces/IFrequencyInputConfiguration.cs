namespace MobileUnitConfig.Entities.Interfaces
{
    /// <summary>
    /// Defines the pulse input configuration for frequency input
    /// to teach the mobile unit that a low and high pulse has been
    /// met due to an inexact or no hardware that performs the check.
    /// </summary>
    public interface IFrequencyInputConfiguration
    {
        /// <summary>
        /// The hardware configuration level for a triggered low pulse.
        /// </summary>
        ushort InputLowTriggerLevel { get; set; }
        
        /// <summary>
        /// The hardware configuration level for a triggered high pulse.
        /// </summary>
        ushort InputHighTriggerLevel { get; set; }
    }
}
