/*
 * Holds a frequency in hertz with a pulse count; the parameterless constructor leaves both at
 * zero.
 */
namespace TechnicianTool.Core.Models
{
    public class Frequency
    {
        public uint Hertz { get; set; }
        public ulong Pulses { get; set; }

        public Frequency()
        {
        }

        public Frequency(uint hertz, ulong pulses)
        {
            Hertz = hertz;
            Pulses = pulses;
        }
    }
}
