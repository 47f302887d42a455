/*
 * String helpers: substrings by start and end index, hex text to bytes, an "N/A" fallback for
 * empty text, and a device check by address prefix.
 */
using System;

namespace TechnicianTool.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Takes an end index, not a length, so MySubString(2, 4) on "1451" returns "51".
        /// </summary>
        public static string MySubString(this string s, int start, int end)
        {
            return s.Substring(start, end - start);
        }

        /// <summary>
        /// Reads pairs of hex digits, so "0aff" gives {0x0A, 0xFF}. With odd length, the last
        /// Substring call throws.
        /// </summary>
        public static byte[] StringToByteArray(this string hex)
        {
            var length = hex.Length;
            var bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Null and empty strings both give "N/A".
        /// </summary>
        public static string ReturnDefaultIfEmpty(this string s)
        {
            return string.IsNullOrEmpty(s) ? "N/A" : s;
        }

        /// <summary>
        /// The check ignores case because the address is lowercased before testing it for any of
        /// three fixed colon-separated prefixes.
        /// </summary>
        public static bool IsTalsatix4000(this string address)
        {
            return address.ToLower().Contains("6c:ec:eb:4b") ||
                    address.ToLower().Contains("50:65:83:90") ||
                    address.ToLower().Contains("90:70:65:10");
        }
    }
}
