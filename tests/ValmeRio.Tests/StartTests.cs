/*
 * Launches the app, sets the device location, then checks that the screen lists a nearby car park
 * with its distance.
 */
using Android.Host;
using Xunit;

namespace ValmeRio.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchListsTheCarParksNearTheLocation()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);

            var screen = Host.Screen();
            // The screen text must begin with this heading, not merely contain it.
            Assert.StartsWith("== VallaraFindActivity", screen);
            Assert.Contains("Harbour Lane Car Park", screen);
            Assert.Contains("0.5 km", screen);
        }
    }
}
