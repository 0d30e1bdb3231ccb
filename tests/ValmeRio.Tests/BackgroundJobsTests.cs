/*
 * Drives the app's background jobs through a simulated device. Each test launches the host and
 * feeds one device event: a location fix, geofence transition, beacon reading, calendar event,
 * boot, push or radio switch. It then reads the screen dump, the access view model's step or the
 * notification manager to see what the job did. The calendar helper does the shared set-up for the
 * calendar tests and returns the event start, which those tests format to match the search header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using ValmeRio.ViewModels;
using Xunit;

namespace ValmeRio.Tests
{
    /// <summary>
    /// The background jobs (location, geofences, beacons, calendar, push, radios), each driven by
    /// its device event.
    /// </summary>
    public class BackgroundJobsTests
    {
        /// <summary>
        /// Beacon UUID sent in every simulated reading; the ranging test only moves the access step
        /// if the app scans for this id.
        /// </summary>
        const string Uuid = "6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F";
        /// <summary>
        /// Geofence id ending in the car park name; the entry notice repeats that name.
        /// </summary>
        const string Fence = "GeoFence:1:1:Harbour Lane Car Park";

        [Fact]
        public void LocationFixesMovedTwoKmOrMoreSearchAgain()
        {
            AppHost.Launch();
            // The first fix lists Harbour Lane near the device.
            Device.SetLocation(-33.8688, 151.2093);
            Assert.Contains("Harbour Lane Car Park", Host.Screen());
            // This second fix is well under 2 km from the first, so the list stays as it was and
            // the screen shows a 0.5 km distance.
            Device.SetLocation(-33.8651, 151.207);
            Assert.Contains("\"0.5 km\"", Host.Screen());

            Device.SetLocation(-33.818, 151.004);   // no car park with lanes nearby: no fences to place
            // This fix is roughly 19 km west, past the 2 km threshold, so the list is rebuilt
            // around Westgate and Harbour Lane drops out.
            var screen = Host.Screen();
            Assert.Contains("Westgate Station Car Park", screen);
            Assert.DoesNotContain("Harbour Lane Car Park", screen);
        }

        [Fact]
        public void GeofenceEntryInTheBackgroundPostsANoticeThatOpensAccess()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            Host.Tap("btnAccess");
            // Keeps the last child of the closed access view so that, after the notice reopens
            // access, the test can check this old view was left alone.
            var closed = (Android.Views.ViewGroup)((Android.Views.ViewGroup)Host.Find("accessRootLayout")).GetChildAt(0);
            var shown = closed.GetChildAt(closed.ChildCount - 1);
            // Back leaves the app in the background, which the entry notice needs; the foreground
            // test below gets no notice.
            Host.Back();

            Assert.True(Device.GeofenceTransition(Fence, true));
            Assert.Contains("ElbeZa: Close to the carpark Harbour Lane Car Park", Host.Screen());
            // Tapping the first notification opens the access screen again.
            Host.TapNotification(1);
            Assert.NotNull(Host.Find("accessRootLayout"));
            // The access view of the home screen that back closed follows the steps no more.
            Device.SetBluetooth(false);
            // The new access view reacts to Bluetooth going off, while the closed view's last
            // child is still the same object.
            Assert.StartsWith("Cannot connect to car park", AppHost.Text("tvTitle"));
            Assert.Same(shown, closed.GetChildAt(closed.ChildCount - 1));
        }

        [Fact]
        public void GeofenceEntryOfACarParkNamedWithAColonPostsNothing()
        {
            AppHost.Launch();
            // Stations live in the shared backend state, so the finally block must restore the
            // name or later tests would see the colon name.
            var harbour = ValmeRio.Server.BackendServer.State.Stations.First(s => s.StationId == 1);
            var name = harbour.Name;
            harbour.Name = "Harbour Lane: Level 2";
            try
            {
                Device.SetLocation(-33.8688, 151.2093);
                // Backgrounded like the notice test, so only the colon in the name keeps the
                // notice from posting.
                Host.Back();
                Assert.True(Device.GeofenceTransition("GeoFence:1:1:Harbour Lane: Level 2", true));
                Assert.DoesNotContain("Close to the carpark", Host.Screen());
            }
            finally
            {
                harbour.Name = name;
            }
        }

        [Fact]
        public void GeofenceEntryInTheForegroundPostsNothing()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);

            // Same entry as the background test, but the app is still in front, so no notice text
            // appears.
            Assert.True(Device.GeofenceTransition(Fence, true));
            Assert.DoesNotContain("carpark Harbour Lane", Host.Screen());
        }

        [Fact]
        public void BeaconsRangeIntoAccessAndInTheBackgroundPostNotices()
        {
            AppHost.Launch();
            AppHost.SignIn("demo@valmerio.test", "Demo1234");
            Host.Tap("btnAccess");
            // One reading on the access screen moves the step to NeedMoreCloser.
            Device.Beacons((Uuid, 1, 11, -50));
            Assert.Equal(AccessViewModel.AccessSteps.NeedMoreCloser, VallaraApp.Instance.AccessViewModel.CurStep);
            Assert.Contains("Entrance found", Host.Screen());

            Host.Back();
            var manager = (NotificationManager)Host.Application.GetSystemService(Context.NotificationService);
            // The first reading in the background does not yet create the entry channel.
            Device.Beacons((Uuid, 1, 11, -50));
            Assert.Null(manager.GetNotificationChannel("entry"));
            // After this wait, a repeated reading creates the channel, and a further wait lets the
            // notice with the gate hint post.
            Host.Wait(5);
            Device.Beacons((Uuid, 1, 11, -50));
            Assert.NotNull(manager.GetNotificationChannel("entry"));
            Host.Wait(6);
            Assert.Contains("Harbour Lane Car Park: Open the app at the gate to enter.", Host.Screen());
        }

        /// <summary>
        /// The user in Parramatta has lunch at Harbour Lane in 30 minutes (and the gym); the calendar
        /// check has run. Returns the lunch's start.
        /// </summary>
        static DateTime CheckCalendarAwayFromLunch()
        {
            AppHost.Launch();
            // The device sits in Parramatta, about 19 km from the lunch's coordinates, so that
            // event counts as away from the user.
            Device.SetLocation(-33.818, 151.004);
            var start = DateTime.Now.AddMinutes(30);
            Device.AddCalendarEvent("Lunch", "Harbour Lane", -33.8651, 151.207, start, start.AddHours(1));
            Device.AddCalendarEvent("Gym", "near home", -33.9, 151.1, start, start.AddHours(1));
            // Opening Settings and backing out leaves the app in the background; the wait then
            // lets the calendar check run.
            Host.MenuItem("nav_menu_Settings");
            Host.Back();
            Host.Wait(5);
            return start;
        }

        [Fact]
        public void CalendarEventAwayFromTheUserIsNotifiedAndSearchedOnTap()
        {
            var start = CheckCalendarAwayFromLunch();

            Assert.Contains("ElbeZa: Upcoming event at Harbour Lane", Host.Screen());
            Host.TapNotification(1);
            var screen = Host.Screen();
            // The search header shows the event start as dd/MM/yy HH:mm and its length, so a lunch
            // at 14:05 shows its date, then 14:05 for 1 hour.
            Assert.Contains(start.ToString("dd/MM/yy HH:mm") + " for 1 hour", screen);
            Assert.Contains("Harbour Lane Car Park", screen);
        }

        [Fact]
        public void CalendarNotificationTappedWithTheAppClosedShowsTheEventsSearch()
        {
            var start = CheckCalendarAwayFromLunch();
            // Closes the app, so the notice tap must start it fresh.
            Host.Back();

            Host.TapNotification(1);
            var screen = Host.Screen();
            Assert.Contains(start.ToString("dd/MM/yy HH:mm") + " for 1 hour", screen);
            Assert.Contains("Harbour Lane Car Park", screen);
            // Westgate is near the device, so its absence shows the list is searched around the
            // event, not the fix.
            Assert.DoesNotContain("Westgate Station Car Park", screen);
            Device.SetLocation(-33.95, 151.25);   // later fixes don't move the event's search
            Assert.Contains("Harbour Lane Car Park", Host.Screen());
        }

        [Fact]
        public void BootRunsTheCalendarCheck()
        {
            AppHost.Launch();
            Device.SetLocation(-33.818, 151.004);
            // The event is 10 minutes ahead, and no Settings visit happens; only the boot event
            // runs the check.
            Device.AddCalendarEvent("Lunch", "Harbour Lane", -33.8651, 151.207, DateTime.Now.AddMinutes(10), DateTime.Now.AddMinutes(70));

            Device.Boot();
            Assert.Contains("Upcoming event at Harbour Lane", Host.Screen());
        }

        [Fact]
        public void PushMessageReachesTheNotificationService()
        {
            AppHost.Launch();
            var manager = (NotificationManager)Host.Application.GetSystemService(Context.NotificationService);

            Device.Push("sender", new Dictionary<string, string> { ["message"] = "Hello" });
            // The push message creates the remote notification channel.
            Assert.NotNull(manager.GetNotificationChannel("com.elbeza.app.notification.remote"));
        }

        [Fact]
        public void RadiosSwitchedOffShowOnTheAccessScreen()
        {
            AppHost.Launch();
            AppHost.SignIn("demo@valmerio.test", "Demo1234");
            Host.Tap("btnAccess");

            // Bluetooth off gives the BluetoothDisabled step, and turning it back on returns the
            // access screen to Scanning.
            Device.SetBluetooth(false);
            Assert.False(VallaraApp.Instance.HasBluetoothEnabled);
            Assert.Equal(AccessViewModel.AccessSteps.BluetoothDisabled, VallaraApp.Instance.AccessViewModel.CurStep);
            Device.SetBluetooth(true);
            Assert.Equal(AccessViewModel.AccessSteps.Scanning, VallaraApp.Instance.AccessViewModel.CurStep);

            // Losing data moves the step to NoDataConnection.
            Device.SetDataConnection(false);
            Assert.False(VallaraApp.Instance.HasDataConnection);
            Assert.Equal(AccessViewModel.AccessSteps.NoDataConnection, VallaraApp.Instance.AccessViewModel.CurStep);
        }
    }
}
