/*
 * Returns the fixed binding name "BindTextColor" for a text view and ignores the view.
 */
using Android.Widget;

namespace TechnicianTool.Droid.Classes.Extensions
{
    public static class LabelExtensions
    {
        public static string BindTextColor(this TextView field)
        {
            return "BindTextColor";
        }
    }
}
