/*
 * Extension methods that render byte arrays as hex text, either dash-separated through
 * BitConverter or as a run of lowercase two-digit pairs.
 */
using System;
namespace TechnicianTool.Core.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// A null array gives an empty string. Otherwise, bytes {0x1A, 0x2B} give "1A-2B".
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            return BitConverter.ToString(bytes);
        }

        public static byte[] ToLittleEndian(this byte[] originalArray)
        {
            var bytes = new byte[originalArray.Length];

            return bytes;
        }

        /// <summary>
        /// A paramLength of 0 means the whole array; otherwise only the first paramLength bytes are
        /// written, so {0x0A, 0xFF} with 1 gives "0a". A null array gives an empty string.
        /// </summary>
        public static string ByteArrayToString(this byte[] ba, int paramLength = 0)
        {
            if (ba != null)
            {
                var hex = new System.Text.StringBuilder(ba.Length * 2);
                if (paramLength == 0)
                {
                    paramLength = ba.Length;
                }
                for (var i = 0; i < paramLength; i++)
                {
                    hex.AppendFormat("{0:x2}", ba[i]);
                }
                return hex.ToString();
            }
            return string.Empty;
        }
    }
}
