/*
 * Returns the fixed binding name "BindTextColor" for a button and ignores the button.
 */
using Android.Widget;

namespace TechnicianTool.Droid.Classes.Extensions
{
    public static class ButtonExtensions
    {
        public static string BindTitleColor(this Button field)
        {
            return "BindTextColor";
        }
    }
}
