// Stand-in for Microsoft.AppCenter.Analytics: tracked events go to the trace log.
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Trace.WriteLine("AppCenter event: " + name + AppCenterLog.Describe(properties));
        }
    }
}
