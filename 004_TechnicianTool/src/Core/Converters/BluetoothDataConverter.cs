using System;
using System.IO;
using System.Net;
using System.Globalization;
using TechnicianTool.Common.Constants;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Extensions;
using TechBluetooth = TechnicianTool.Common.Constants.Bluetooth;

namespace TechnicianTool.Core.Converters
{
    /// <summary>
    /// Encodes and decodes Bluetooth parameter packets using the shared size constants.
    /// </summary>
    public static class BluetoothDataConverter
    {
        // Request a parameter. Will construct a byte array of format below:
        // [b0]|[b1]|[b2]|[b3]|[b4]|[b5]|[b6]|[b7]|[b8]|[b9]|....|[bn]
        // b0 - Least significant byte of 2-byte Parameter ID
        // b1 - Most significant byte of 2-byte Parameter ID
        // b2 - Least significant byte of 2-byte Total Data Length - MUST BE LITTLE ENDIAN
        // b3 - Most significant byte of 2-byte Total Data Length - MUST BE LITTLE ENDIAN
        // b4 - Least significant byte of 2-byte Packet Data Length - MUST BE LITTLE ENDIAN
        // b5 - Most significant byte of 2-byte Packet Data Length - MUST BE LITTLE ENDIAN
        // b6..bn - Packet Data - MAX of 122 Bytes
        public static byte[] ProcessDeviceResponse(string parameterKey, string parameterValue)
        {
            // Set per packet only. Because it is local, every call starts again at offset 0.
            int messageLengthCount = 0;
            if (string.IsNullOrEmpty(parameterValue))
            {
                return new byte[0];
            }
            var memoryStream = new MemoryStream(TechBluetooth.TOTAL_DATA_LENGTH_TYPE_SIZE);
            var memoryStream2 = new MemoryStream(TechBluetooth.PACKET_LENGTH_TYPE_SIZE);

            // each character is a byte
            int byteCount = parameterValue.Length / 2;

            // buffer that include actual value and 6 bytes header
            var hexBytes = new byte[byteCount + 6];

            try
            {
                // Key is 0x1451 : 14 = ConfigFileParam (1xxx)| 51 = Coding
                hexBytes[0] = Convert.ToByte(parameterKey.MySubString(0, 2), 16);
                hexBytes[1] = Convert.ToByte(parameterKey.MySubString(2, 4), 16);

                using (var binaryWriter = new BinaryWriter(memoryStream))
                {
                    // Stream encoded length
                    binaryWriter.Write(byteCount);
                }
                // The little-endian low byte goes first, which matches the LSB-first layout
                // described above.
                hexBytes[2] = memoryStream.ToArray()[0];
                hexBytes[3] = memoryStream.ToArray()[1];

                // Value Length
                char[] hexArray = parameterValue.ToCharArray(); // Convert to an array
                byte[] byteArrayValue = new byte[hexArray.Length / 2]; // Actual hex values
                int index = 0; // Index to iterate over raw byte array

                for (int i = 0; i < hexArray.Length; i += 2)
                {
                    var subString = parameterValue.MySubString(i, i + 2); // Get two characters
                    byteArrayValue[index++] = Convert.ToByte(subString, 16); // Convert characters to byte value
                }


                // A value of 1 to 121 bytes goes in a single packet with the packet length equal
                // to the total.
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
            catch (Exception)
            {
                // Unlike DataHelper, errors are passed on to the caller.
                throw;
            }

            // Return the bytes
            return hexBytes;
        }

        // The output buffer is fixed at 512 bytes. A longer payload throws, and the catch
        // below logs it.
        private static byte[] byteArray = new byte[512];

        // These counters persist between calls, so a payload spread over several packets is assembled.
        private static int charPosition = 0;

        // Subtract 6 byte header
        private static int charPositionHere = 0;

        // takes payload
        public static string ConvertBytesToString(byte[] charvalue)
        {
            string recData = string.Empty;

            try
            {
                byte[] valueOf3 = charvalue;

                byte[] newLength = new byte[2];
                // Bytes 2 and 3 hold the total length, least significant byte first. After
                // swapping and reversing, the result is read as little-endian, so 0x2C 0x01 gives
                // 300.
                newLength[0] = valueOf3[3];
                newLength[1] = valueOf3[2];

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(newLength);
                }

                ushort totalArrayByteLength = BitConverter.ToUInt16(newLength, 0);

                byte[] newLength2 = new byte[2];
                // Bytes 4 and 5 hold the packet data length, decoded the same way.
                newLength2[0] = valueOf3[5];
                newLength2[1] = valueOf3[4];

                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(newLength2);
                }
                ushort totalPackLength = BitConverter.ToUInt16(newLength2, 0);

                // determine if we are reading last line
                if (totalPackLength < TechBluetooth.MAX_BLE_DATA_SIZE)
                {
                    // Loop through all the data that is going to comprise our full payload
                    for (int i = 0; i < totalPackLength; i++)
                    {
                        byteArray[charPositionHere++] = valueOf3[TechBluetooth.HEADER_SIZE + i];
                    }

                    // Reset the array lengths
                    charPosition = totalArrayByteLength;
                    charPositionHere = 0;
                }
                else // Else normal length
                {
                    // Test to see if we are currently 122 bytes from payload size
                    if (totalArrayByteLength - charPosition >= TechBluetooth.MAX_BLE_DATA_SIZE)
                    {
                        // Loop through all the data that comprises our payload
                        for (int i = 0; i < TechBluetooth.MAX_BLE_DATA_SIZE; i++)
                        {
                            byteArray[charPositionHere++] = valueOf3[TechBluetooth.HEADER_SIZE + i];
                        }
                        charPosition += TechBluetooth.MAX_BLE_DATA_SIZE;
                    }
                    else
                    {
                        // Obtain last part of array by subtracting from high water mark of payload
                        for (int i = 0; i < totalArrayByteLength - charPosition; i++)
                        {
                            byteArray[charPositionHere++] = valueOf3[TechBluetooth.HEADER_SIZE + i];
                        }
                        charPosition += totalArrayByteLength - charPosition;
                        charPositionHere = 0;
                    }
                }

                // Determine if the total array length is the same as the chars read so far
                if (totalArrayByteLength == charPosition)
                {
                    // Reset the array lengths
                    charPosition = 0;

                    // Convert byte array to string
                    recData = ByteArrayToString(byteArray, totalArrayByteLength);
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError("BluetoothLeService CharacteristicToHexString error", ex, "BluetoothDataConverter", "ConvertBytesToString");
            }

            // Return the data
            return recData;
        }

        // byte[] to byte[]
        public static string ByteArrayToString(byte[] byteArray, int length = 0)
        {
            string strHexValue = string.Empty;
            if (byteArray != null)
            {
                System.Text.StringBuilder hex = new System.Text.StringBuilder(byteArray.Length * 2);
                try
                {
                    if (length == 0)
                    {
                        length = byteArray.Length;
                    }
                    for (int i = 0; i < length; i++)
                    {
                        hex.AppendFormat("{0:x2}", byteArray[i]);
                    }
                    strHexValue = hex.ToString();
                }
                catch (Exception ex)
                {
                    ErrorHandler.HandleError("BluetoothLeService CharacteristicToHexString error", ex, "BluetoothDataConverter", "ByteArrayToString");
                    return strHexValue;
                }
            }
            return strHexValue;
        }

        /// <summary>
        /// Pulls the advertised service data out of one of two text formats, "&lt;..&gt;" or
        /// "{length = ..0x..}". Unknown formats return sixteen zeros.
        /// </summary>
        public static string ServiceDataToIMEI(string serviceData)
        {
            string payload = "";
            if (serviceData.Contains("<"))
            {
                payload = serviceData.Split('<')[1].Split('>')[0];
                payload = payload.Replace(" ", "");
            }
            else if (serviceData.Contains("{length ="))
            {
                payload = serviceData.Split('}')[0].Split('x')[1];
            }
            else
            {
                return "0000000000000000";
            }

            // A 14-character payload is padded to 16 so the 8-byte byte swap lines up.
            if (payload.Length == 14)
            {
                payload = payload + "00";
            }

            // The hex is read as a long, its byte order is reversed, and the value is printed as
            // unsigned decimal. An invalid payload throws.
            ulong imei = ulong.Parse(IPAddress.HostToNetworkOrder(long.Parse(payload, NumberStyles.HexNumber)).ToString("X"), NumberStyles.HexNumber);

            return imei.ToString();
        }
    }
}
