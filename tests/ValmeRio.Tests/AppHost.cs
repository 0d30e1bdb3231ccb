using System;
using System.IO;
using Android.Host;
using ValmeRio.Server;

namespace ValmeRio.Tests
{
    /// <summary>
    /// Starts the app as the example does: the backend replacement in-process, a fresh data folder,
    /// the app launched in the Android stand-in.
    /// </summary>
    public static class AppHost
    {
        public static void Launch(string dataDir = null)
        {
            Environment.SetEnvironmentVariable("VALMERIO_API_URL", BackendServer.StartAsync().GetAwaiter().GetResult());
            Environment.SetEnvironmentVariable("VALMERIO_DATA_DIR", dataDir ?? NewDataDir());
            Host.Launch(typeof(ValmeRio.Droid.ElbeZaDroidApp).Assembly, AppContext.BaseDirectory);
        }

        public static string NewDataDir() => Path.Combine(Path.GetTempPath(), "valmerio-" + Guid.NewGuid().ToString("N"));
    }
}
