namespace TechnicianTool.Common.Constants
{
    public static class GattAttributes
    {
        /// <summary>
        /// Constants shared by the Bluetooth code; the UUID strings must match what the units
        /// advertise, so they are compared as exact text.
        /// </summary>
        public const string XplatformVersion = "17.14";
        
        public const string ID_CHARACTERISTIC_UUID = "f4d708b6-0200-0000-0000-3e1d05defe78";
        public const string VALUE_CHARACTERISTIC_UUID = "f4d708b6-0300-0000-0000-3e1d05defe78";
        public static float HeaderRowHeight = 40f;
        /// <summary>
        /// These two and TALSATIX_DEVICE_SERVICE are static fields rather than const, so they can be
        /// reassigned at runtime.
        /// </summary>
        public static string DEVICE_NAME_SERVICE_4000 = "00004000-0000-1000-8000-00805f9b34fb";
        public static string DEVICE_NAME_SERVICE_6000 = "00006000-0000-1000-8000-00805f9b34fb";
        public static string TALSATIX_DEVICE_SERVICE = "f4d708b6-0100-0000-0000-3e1d05defe78";
    }
}
