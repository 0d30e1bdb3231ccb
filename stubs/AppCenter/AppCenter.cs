// Stand-in for the App Center SDK (Microsoft.AppCenter.Crashes and Microsoft.AppCenter.Analytics):
// nothing is sent anywhere; each report is written to the debug log.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Debug.WriteLine("AppCenter error: " + exception);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Debug.WriteLine("AppCenter event: " + name);
        }
    }
}
