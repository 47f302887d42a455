/*
 * Holds shared constants for the app's Bluetooth LE work. GattAttributes carries a version string,
 * a header row height, and the service and characteristic UUID strings. Bluetooth carries the
 * intent action and extra names for GATT events, the size fields used when writing data, and the
 * reconnect timeout. Most UUID fields are static but not readonly, so any code can reassign them
 * at runtime.
 */
using System;

namespace TechnicianTool.Common
{
    public static class GattAttributes
    {        
        /// <summary>
        /// As a const, this value is copied into each assembly that compiles against it, so
        /// changing it requires those assemblies to be rebuilt.
        /// </summary>
        public const string XplatformVersion                = "17.14";        
        /// <summary>
        /// Static and mutable, so a change made anywhere affects every later reader.
        /// </summary>
        public static float HeaderRowHeight                 = 40f;

        /// <summary>
        /// These three UUIDs differ only in their leading group.
        /// </summary>
        public  static String DEVICE_NAME_SERVICE_4000      = "00004000-0000-1000-8000-00805f9b34fb";
        public  static String DEVICE_NAME_SERVICE_6000      = "00006000-0000-1000-8000-00805f9b34fb";
        public  static String DEVICE_NAME_SERVICE_6001      = "00006001-0000-1000-8000-00805f9b34fb";
  
        #region [ TalsaTix Gatt Attributes ]
        /// <summary>
        /// The service UUID and the two characteristic UUIDs below differ only in their second
        /// group.
        /// </summary>
        public static String TALSATIX_DEVICE_SERVICE             = "f4d708b6-0100-0000-0000-3e1d05defe78";
        // TalsaTix Device ID
        public static String TALSATIX_DEVICE_ID                  = "f4d708b6-0200-0000-0000-3e1d05defe78";
        // TalsaTix Device Value
        public  static String TALSATIX_DEVICE_VALUE              = "f4d708b6-0300-0000-0000-3e1d05defe78";
        #endregion //TalsaTix Gatt Attributes
    }

  

    /// <summary>
    /// The ACTION_ strings follow the Android intent-action naming style, and EXTRA_DATA keys the
    /// payload.
    /// </summary>
    public class Bluetooth
    {
        public const string ACTION_GATT_CONNECTED                   = "com.xamarin.bluetooth.le.ACTION_GATT_CONNECTED";
        public const string ACTION_GATT_DISCONNECTED                = "com.xamarin.bluetooth.le.ACTION_GATT_DISCONNECTED";
        public const string ACTION_GATT_SERVICES_DISCOVERED         = "com.xamarin.bluetooth.le.ACTION_GATT_SERVICES_DISCOVERED";
        public const string ACTION_DATA_AVAILABLE                   = "com.xamarin.bluetooth.le.ACTION_DATA_AVAILABLE";
        public const string ACTION_DATA_UI                          = "com.xamarin.bluetooth.le.ACTION_DATA_UI";
        public const string ACTION_MSG_UI                           = "com.xamarin.bluetooth.le.ACTION_MSG_UI";       
        public const string EXTRA_DATA                              = "com.xamarin.bluetooth.le.EXTRA_DATA";

        // Bluetooth Write
        public const short  MAX_BLE_TRANSFER_SIZE                   = 128;
        /// <summary>
        /// These header field sizes and the 128 transfer limit above are consts, so they are fixed
        /// at compile time in every consumer.
        /// </summary>
        public const short  TOTAL_DATA_LENGTH_TYPE_SIZE             =   2;
        public const short  PACKET_LENGTH_TYPE_SIZE                 =   2;
        public const short  PARAM_ID_TYPE_SIZE                      =   2;

        // TalsaTix Reconnect Timeout Period 
        public const int    RECONNECT_MILLISECONDS_TIMEOUT          = 30000; // 30 Seconds

    }

}
