using Android.App;
using Android.Content;
using Android.Net;

namespace ValmeRio.Droid.Utilities
{
    public static class Connectivity
    {
        /// <summary>
        /// True when the device has a connected network.
        /// </summary>
        public static bool HasConnection()
        {
            var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
            return manager.ActiveNetworkInfo?.IsConnected == true;
        }
    }
}
