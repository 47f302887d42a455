/*
 * Recursively attaches one touch listener to every nested ViewGroup below the given one. Plain
 * child views, and the given group itself, get no listener.
 */
using Android.Views;

namespace TechnicianTool.Droid.Classes.Helpers
{
    public static class ViewGroupsHelper
    {
        public static void SetChildrenOnTouchListener(ViewGroup viewGroup, View.IOnTouchListener onTouchListener)
        {
            if (viewGroup != null)
            {
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    var child = viewGroup.GetChildAt(i);
                    // Only containers are visited, so the recursion stops at leaf views.
                    if (child is ViewGroup && child != null)
                    {
                        child.SetOnTouchListener(onTouchListener);

                        SetChildrenOnTouchListener(child as ViewGroup, onTouchListener);
                    }
                }
            }
        }
    }
}
