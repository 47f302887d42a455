/*
 * Builds an IntentFilter from a list of action names and skips null or empty entries; a null list
 * throws in the foreach.
 */
using Android.Content;
using System.Collections.Generic;

namespace TechnicianTool.Droid.Classes.Helpers
{
    public static class IntentHelper
    {
        public static IntentFilter GetIntentFilter(List<string> actions)
        {
            IntentFilter intentFilter = new IntentFilter();
            foreach (var action in actions)
            {
                if (!string.IsNullOrEmpty(action))
                    intentFilter.AddAction(action);
            }

            return intentFilter;
        }
    }
}
