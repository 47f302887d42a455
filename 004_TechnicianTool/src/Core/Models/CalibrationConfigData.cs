#region "CalibrationConfigData"

#endregion


namespace TechnicianTool.Core.Models
{
    using System.Linq;
    using TechnicianTool.Core.BluetoothEnums;

    /// <summary>
    /// This model class is used to Initialize the Models for adding proper pulse count in calibration Views
    /// </summary>
    public class CalibrationConfigData
    {
        /// <summary>
        /// System Source for the received Frequency Configuration input value
        /// </summary>
        public SystemSource SystemSource { get; set; }

        /// <summary>
        /// Frequency Configuration value(s) received from configuration via Bluetooth
        /// </summary>
        public FrequencyInputConfiguration FrequencyInputConfiguration { get; set; }

    }
}
