using System;
using System.IO;
using System.Linq;
using TechnicianTool.Core.Extensions;
using TechBluetooth = TechnicianTool.Common.Constants.Bluetooth;

namespace TechnicianTool.Core.Helpers.Bluetooth
{
    /// <summary>
    /// Static helper that builds a single parameter write packet. The layout is a 6-byte header
    /// followed by up to 122 bytes of value data.
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// parameterKey must be at least four hex characters. parameterValue is a hex string with
        /// two characters per byte, so "0A0B" becomes the two bytes 0x0A 0x0B.
        /// </summary>
        public static byte[] ProcessDeviceResponse(string parameterKey, string parameterValue)
        {
            if (string.IsNullOrEmpty(parameterValue))
            {
                // An empty or null value returns an empty array, not a header with zero lengths.
                return new byte[0];
            }
            int messageLengthCount = 0;
            var memoryStream = new MemoryStream(TechBluetooth.TOTAL_DATA_LENGTH_TYPE_SIZE);
            var memoryStream2 = new MemoryStream(TechBluetooth.PACKET_LENGTH_TYPE_SIZE);
            // Four hex characters give 2 bytes, so the buffer is 2 + 6 = 8 bytes long. An odd
            // trailing character is not counted here.
            int byteCount = parameterValue.Length / 2;
            var hexBytes = new byte[byteCount + TechBluetooth.HEADER_SIZE];

            try
            {
                // Key is 0x1451 : 14 = ConfigFileParam (1xxx)| 51 = Coding
                hexBytes[0] = Convert.ToByte(parameterKey.MySubString(0, 2), 16);
                // The first two key characters go to byte 0 and the next two to byte 1. With key
                // "1451", byte 0 is 0x14 and byte 1 is 0x51.
                hexBytes[1] = Convert.ToByte(parameterKey.MySubString(2, 4), 16);

                using (var binaryWriter = new BinaryWriter(memoryStream))
                {
                    // Stream encoded length
                    binaryWriter.Write(byteCount);
                }
                // BinaryWriter writes the int as 4 little-endian bytes. Only the low two are kept,
                // so 300 (0x012C) gives 0x2C then 0x01.
                hexBytes[2] = memoryStream.ToArray()[0];
                hexBytes[3] = memoryStream.ToArray()[1];

                // Value Length
                char[] hexArray = parameterValue.ToCharArray(); // Convert to an array
                byte[] byteArrayValue = new byte[hexArray.Length / 2]; // Actual hex values
                int index = 0; // Index to iterate over raw byte array

                // The loop walks two hex characters per step. A non-hex character makes
                // Convert.ToByte throw, and that is handled by the catch below.
                for (int i = 0; i < hexArray.Length; i += 2)
                {
                    var subString = parameterValue.MySubString(i, i + 2); // Get two characters
                    byteArrayValue[index++] = Convert.ToByte(subString, 16); // Convert characters to byte value
                }

                // A value shorter than 122 bytes fits in one packet. The packet length written
                // here equals the total length.
                if (byteArrayValue.Length != 0 && byteArrayValue.Length < TechBluetooth.MAX_BLE_DATA_SIZE)
                {
                    using (var binaryWriter2 = new BinaryWriter(memoryStream2))
                    {
                        binaryWriter2.Write(byteArrayValue.Length);
                    }
                    hexBytes[4] = memoryStream2.ToArray()[0];
                    hexBytes[5] = memoryStream2.ToArray()[1];

                    // because our start of bluetooth payload already contains 6 bytes of Stuff
                    //we must offset our starting pointer to take that into account. 
                    Array.Copy(byteArrayValue, 0, hexBytes, TechBluetooth.HEADER_SIZE, byteArrayValue.Length);
                    messageLengthCount = 0;
                }
                else if (byteArrayValue.Length >= TechBluetooth.MAX_BLE_DATA_SIZE) // 122 bytes or more
                {
                    using (var binaryWriter2 = new BinaryWriter(memoryStream2))
                    {
                        // Max transfer value of 122
                        binaryWriter2.Write(TechBluetooth.MAX_BLE_DATA_SIZE);
                    }
                    hexBytes[4] = memoryStream2.ToArray()[0];
                    hexBytes[5] = memoryStream2.ToArray()[1];

                    // because our start of bluetooth payload already contains 6 bytes of Stuff
                    // we must offset our starting pointer to take that into account. 
                    Array.Copy(byteArrayValue, messageLengthCount, hexBytes, TechBluetooth.HEADER_SIZE, TechBluetooth.MAX_BLE_DATA_SIZE);

                    // Increment message length counter
                    messageLengthCount += TechBluetooth.MAX_BLE_DATA_SIZE;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. The caller gets an empty array, as for an
                // empty value.
                ErrorHandler.HandleError("Process device response error", ex, "DataHelper", "ProcessDeviceResponse");
                return new byte[0];
            }
            return hexBytes;
        }

        /// <summary>
        /// Turns each hex pair into its decimal text and joins the results with no separator.
        /// "0A1F" gives "1031", so the byte boundaries cannot be recovered.
        /// </summary>
        public static string DecodeResponse(string response)
        {
            var decodedResponse = string.Empty;

            try
            {
                // Convert to an array
                char[] hexArray = response.ToArray();

                // Index to iterate over raw byte array
                for (int i = 0; i < hexArray.Length; i += 2)
                {
                    // Get two characters
                    var subString = response.MySubString(i, i + 2);

                    // Convert characters to byte value
                    decodedResponse += Convert.ToUInt32(subString, 16).ToString();
                }
            }
            catch (Exception ex)
            {
                // On a conversion error, the pairs decoded so far are returned.
                ErrorHandler.HandleError("Decode device response error", ex, "DataHelper", "DecodeResponse");
            }

            return decodedResponse;
        }
    }
}
