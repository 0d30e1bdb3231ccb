using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace ValmeRio.Helpers
{
    /// <summary>
    /// The one place the app reports events and handled errors to App Center.
    /// </summary>
    public class AppCenterProxyService
    {
        public static AppCenterProxyService Instance { get; } = new AppCenterProxyService();

        private AppCenterProxyService()
        {
        }

        public void TrackEvent(string name, IDictionary<string, string> properties)
        {
            Analytics.TrackEvent(name, properties);
        }

        public void TrackError(Exception exception, IDictionary<string, string> properties)
        {
            Crashes.TrackError(exception, properties);
        }
    }
}
