// Stand-in for Microsoft.AppCenter.Crashes: reported errors go to the trace log.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Only traces the error; App Center itself sends it to its service.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Trace.WriteLine(string.Format("AppCenter error: {0}{1}", exception, AppCenterLog.Describe(properties)));
        }
    }
}

namespace Microsoft.AppCenter
{
    internal static class AppCenterLog
    {
        public static string Describe(IDictionary<string, string> properties)
        {
            return properties == null ? string.Empty : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
