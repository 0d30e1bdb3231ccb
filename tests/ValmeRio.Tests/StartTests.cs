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
            Assert.StartsWith("== VallaraFindActivity", screen);
            Assert.Contains("Harbour Lane Car Park", screen);
            Assert.Contains("0.5 km", screen);
        }

        [Theory]
        [InlineData("nav_menu_Settings", "\"App Settings\"", "swchUnit")]
        [InlineData("nav_menu_Support", "\"Support\"", "viewReportIssue")]
        [InlineData("nav_menu_About", "\"About\"", "viewWhatsNew")]
        public void MenuEntriesOpenTheirSections(string item, string title, string row)
        {
            AppHost.Launch();
            Host.MenuItem(item);

            var screen = Host.Screen();
            Assert.StartsWith("== VallaraMenuActivity " + title, screen);
            Assert.Contains(row, screen);
        }
    }
}
