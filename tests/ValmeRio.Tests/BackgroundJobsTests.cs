using System;
using Android.Host;
using Xunit;
using Xunit.Abstractions;

namespace ValmeRio.Tests
{
    public class BackgroundJobsTests
    {
        readonly ITestOutputHelper o;
        public BackgroundJobsTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Probe()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            Host.MenuItem("nav_menu_Account");
            Host.Type("teEmail", "demo@valmerio.test");
            Host.Type("tePwd", "Demo1234");
            Host.Tap("btnLogin");
            o.WriteLine(Host.Screen());
            Host.Tap("btnAccess");
            o.WriteLine(Host.Screen());
            Device.Beacons(("6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F", 1, 11, -50));
            Host.Wait(1);
            o.WriteLine(Host.Screen());
            o.WriteLine("step " + VallaraApp.Instance.AccessViewModel.CurStep);
            Host.Back();
            Device.Beacons(("6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F", 1, 11, -50));
            Host.Wait(6);
            o.WriteLine(Host.Screen());
        }
    }
}
