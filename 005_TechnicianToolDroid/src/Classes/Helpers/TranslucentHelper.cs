/*
 * Makes the navigation bar of a fragment's host activity translucent so the window draws beneath
 * it, or clears those same flags to restore it.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Droid.Support.V4;

namespace TechnicianTool.Droid.Classes.Helpers
{
    public static class TranslucentHelper
    {
        public static void TranslucentNavigationBar(MvxFragment fragment)
        {
            // Both flags need API 19 (KitKat), so older devices are left unchanged.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                fragment.Activity.Window.AddFlags(WindowManagerFlags.LayoutNoLimits | WindowManagerFlags.TranslucentNavigation);
            }
        }

        public static void NormalNavigationBar(MvxFragment fragment)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                fragment.Activity.Window.ClearFlags(WindowManagerFlags.LayoutNoLimits | WindowManagerFlags.TranslucentNavigation);
            }
        }
    }
}
