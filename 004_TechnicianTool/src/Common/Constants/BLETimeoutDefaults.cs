namespace TechnicianTool.Common.Constants
{
    /// <summary>
    /// Bluetooth LE operation timeouts, all in milliseconds.
    /// </summary>
    public static class BLETimeoutDefaults
    {
        /* These values largely dictates how long it takes ios to reconnect
         * as it tries to connect with the periphal */
        public const int RECONNECT_MILLISECONDS_TIMEOUT = 30000; // 30 seconds
        public const int CONNECT_TO_PERIPHERAL_TIMEOUT = 30000; //30 seconds
        public const int CONNECT_TO_GATT_TIMEOUT = 30000; // 30 seconds
        public const int GET_GATT_SERVICES_TIMEOUT = 15000; // 15 seconds
        public const int GET_GATT_CHARACTERISTICS_TIMEOUT = 15000; // 15 seconds
        public const int DISCONNECT_FROM_PERIPHERAL_TIMEOUT = 10000; // 10 seconds
        /// <summary>
        /// Reads and writes get the shortest limit, 4 seconds each, because they happen per
        /// characteristic.
        /// </summary>
        public const int READ_CHARACTERISTIC_TIMEOUT = 4000; // 4 seconds
        public const int WRITE_CHARACTERISTIC_TIMEOUT = 4000; // 4 seconds
        public const int CONNECT_TO_PERIPHERAL_SCAN_TIMEOUT = 10000; // 10 seconds
    }
}
