/*
 * Launches the app twice on the same data folder to check that int and double preferences written
 * through PreferenceStorage survive a restart, and that an unset key reads as 0.
 */
using Xunit;

namespace ValmeRio.Tests
{
    public class DroidHelpersTests
    {
        [Fact]
        public void PreferencesKeepTheirValuesAcrossRestarts()
        {
            var dataDir = AppHost.NewDataDir();
            AppHost.Launch(dataDir);
            var storage = VallaraApp.Instance.PreferenceStorage;
            // A missing int reads as 0, which start-up replaces by the default silence interval.
            Assert.Equal(GlobalConfig.DEFAULT_NOTIFICATION_SILENCE_INTERVAL, storage.GetIntValueForKey(GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL));
            Assert.Equal(0, storage.GetIntValueForKey("never-set"));
            // Written before the relaunch, 600 replaces the default that start-up would otherwise
            // put back.
            storage.SetIntValueForKey(600, GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL);
            storage.SetDoubleValueForKey(0.1, "distance");

            AppHost.Launch(dataDir);
            storage = VallaraApp.Instance.PreferenceStorage;
            Assert.Equal(600, storage.GetIntValueForKey(GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL));
            Assert.Equal(0.1, storage.GetDoubleValueForKey("distance"));
        }
    }
}
