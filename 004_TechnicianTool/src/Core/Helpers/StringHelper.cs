/*
 * Shortens a string to maxLength characters and appends three dots; null or empty input is
 * returned unchanged.
 */
using System.Diagnostics.CodeAnalysis;

namespace TechnicianTool.Core.Helpers
{
    public static class StringHelper
    {
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // Example: "abcdef" with maxLength 3 gives "abc...", which is six characters in all.
            return value.Length <= maxLength ? value : value.Substring(0, maxLength) + "...";
        }
    }
}
