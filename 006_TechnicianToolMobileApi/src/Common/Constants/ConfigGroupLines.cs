namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Values are exact text, and their casing differs: "rpm" and "RPM Signal" are distinct strings
    /// under ordinal comparison.
    /// </summary>
    public static class ConfigGroupLines
    {
        /// <summary>
        /// The frequency line f1
        /// </summary>
        public const string FrequencyLineF1 = "f1";

        /// <summary>
        /// The frequency line f2
        /// </summary>
        public const string FrequencyLineF2 = "f2";

        /// <summary>
        /// The frequency line RPM
        /// </summary>
        public const string FrequencyLineRpm = "rpm";

        /// <summary>
        /// The frequency line speed
        /// </summary>
        public const string FrequencyLineSpeed = "speed";

        /// <summary>
        /// The connection rpm from RPM signal
        /// </summary>
        public const string ConnectionRpmFromRPMSignal = "rpm from rpm signal";

        /// <summary>
        /// The connection speed from speed sender
        /// </summary>
        public const string ConnectionSpeedFromSpeedSender = "speed from speed sender";

        /// <summary>
        /// The connection RMP signal
        /// </summary>
        public const string ConnectionRmpSignal = "RPM Signal";

        /// <summary>
        /// The connection speed sender
        /// </summary>
        public const string ConnectionSpeedSender = "Speed Sender";
    }

}
