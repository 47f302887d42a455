/*
 * Sends App Center Analytics events. The first two overloads pack server, username and, in the
 * second, asset id into a new property dictionary under fixed keys. The third passes a dictionary
 * built by the caller through unchanged.
 */
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace TechnicianTool.Core.Helpers
{
    public static class AnalyticsEventTracker
    {
        public static void TrackEvent(string eventName, string server, string username)
        {
            Analytics.TrackEvent(eventName, new Dictionary<string, string> { { "Server", server }, { "Username", username } });
        }

        public static void TrackEvent(string eventName, string server, string username, string assetId)
        {
            Analytics.TrackEvent(eventName, new Dictionary<string, string> { { "Server", server }, { "Username", username }, { "AssetId", assetId } });
        }

        public static void TrackEvent(string eventName, Dictionary<string,string> properties)
        {
            Analytics.TrackEvent(eventName, properties);
        }
    }
}
