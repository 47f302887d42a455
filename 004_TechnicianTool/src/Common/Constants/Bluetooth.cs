/*
 * Shared Bluetooth constants: action and extra key names for GATT events and UI updates, and the
 * sizes that make up the parameter packet header and payload.
 */
namespace TechnicianTool.Common.Constants
{
    public static class Bluetooth
    {
        /// <summary>
        /// Bluetooth Constants
        /// </summary>
        public const string ACTION_GATT_CONNECTED = "com.xamarin.bluetooth.le.ACTION_GATT_CONNECTED";
        public const string ACTION_GATT_DISCONNECTED = "com.xamarin.bluetooth.le.ACTION_GATT_DISCONNECTED";
        public const string ACTION_GATT_SERVICES_DISCOVERED = "com.xamarin.bluetooth.le.ACTION_GATT_SERVICES_DISCOVERED";
        public const string ACTION_DATA_AVAILABLE = "com.xamarin.bluetooth.le.ACTION_DATA_AVAILABLE";
        public const string ACTION_DATA_UI = "com.xamarin.bluetooth.le.ACTION_DATA_UI";
        public const string ACTION_MSG_UI = "com.xamarin.bluetooth.le.ACTION_MSG_UI";
        public const string EXTRA_DATA = "com.xamarin.bluetooth.le.EXTRA_DATA";
        public const short MAX_BLE_TRANSFER_SIZE = 128;
        public const short TOTAL_DATA_LENGTH_TYPE_SIZE = 2;
        public const short PACKET_LENGTH_TYPE_SIZE = 2;
        public const short PARAM_ID_TYPE_SIZE = 2;
        public const int REQUEST_MTU_SIZE = 517;
        /// <summary>
        /// 6 is the sum of the three 2-byte header fields: parameter ID, total data length and
        /// packet length.
        /// </summary>
        public const int HEADER_SIZE = 6;
        /// <summary>
        /// 122 is MAX_BLE_TRANSFER_SIZE (128) minus the 6-byte header, so header plus payload fit
        /// one 128-byte transfer.
        /// </summary>
        public const int MAX_BLE_DATA_SIZE = 122;
    }
}
