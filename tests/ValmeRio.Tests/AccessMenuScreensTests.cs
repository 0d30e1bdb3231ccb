/*
 * Drives the app as a user would, through Host taps, typing, list picks, menu items and Back, and
 * feeds it Device inputs: beacon reports, radio states and a location. Each test then checks both
 * the text drawn on screen and the shared BackendServer.State. SignIn gives most tests a fresh
 * account with the home car park, card and gate state they need. Tests that change seeded data,
 * such as the demo account or station 3's hours, put it back in finally blocks, because every test
 * talks to the same server state.
 */
using System;
using System.Linq;
using Android.Host;
using Android.Widget;
using ValmeRio.Server;
using Xunit;
using static ValmeRio.Tests.AppHost;

namespace ValmeRio.Tests
{
    /// <summary>
    /// Gate access by beacons from the home screen, the menu sections with their web pages and
    /// e-mails, and the hours of a car park.
    /// </summary>
    public class AccessMenuScreensTests
    {
        /// <summary>
        /// Every beacon report here carries this value; in each tuple only the car park, the lane
        /// and the last, signal-like number vary.
        /// </summary>
        const string Uuid = "6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F";

        /// <summary>
        /// Looked up afresh in the live server state on each use, so a test sees what the server
        /// changed on the seeded demo account; any test that changes this account has to undo the
        /// change.
        /// </summary>
        static Account Demo => BackendServer.State.Accounts.First(a => a.Email == "demo@valmerio.test");

        /// <summary>A new signed-in user; monthly = home car park Harbour Lane (1) approved.</summary>
        static Account SignIn(string domain = "valmerio.test", bool monthly = true, bool card = true, int? inCarPark = null)
        {
            AppHost.Launch();
            var a = AppHost.NewAccount(x =>
            {
                // Only an address ending in the default domain is rewritten; with the default
                // domain passed in, the replace leaves the address unchanged.
                x.Email = x.Email.Replace("@valmerio.test", "@" + domain);
                if (monthly)
                {
                    x.HomeCarParkId = 1;
                    x.AccessStatus = "Approved";
                }
                // Without a card, opening a casual car park's lane is refused, as
                // GateAccessRefusedShowsTheServerMessage shows.
                if (card)
                    x.Card = AppHost.NewCard(x);
                x.InCarParkId = inCarPark;
                // An entry 90 minutes ago is what makes the access view show a duration of 01:30;
                // with no car park, the entry time stays null as well.
                x.EntryTime = inCarPark == null ? null : DateTime.Now.AddMinutes(-90);
            });
            AppHost.SignIn(a.Email, a.Password);
            return a;
        }

        /// <summary>Beacons heard twice, 3 s apart: long enough for a lane to be offered.</summary>
        static void Approach(int carPark, params int[] lanes)
        {
            // Each lane becomes one beacon tuple whose last value drops by 10 per position, so
            // lanes 12 and 13 are reported at -60 and -70.
            var beacons = lanes.Select((l, i) => (Uuid, carPark, l, -60 - 10 * i)).ToArray();
            Device.Beacons(beacons);
            Host.Wait(3);
            Device.Beacons(beacons);
        }

        /// <summary>Taps the button with that text inside the view with that id (code-built buttons have no id).</summary>
        static void Press(string inside, string text) => Host.Run(() => Button(Host.Find(inside), text).PerformClick());

        /// <summary>
        /// Searches depth-first: a matching Button is returned itself, otherwise each child of a
        /// ViewGroup is searched in order and the first hit wins. A view that is not a ViewGroup
        /// counts as having no children, so a missing button yields null and Press then fails on
        /// PerformClick with a NullReferenceException.
        /// </summary>
        static Android.Views.View Button(Android.Views.View v, string text) => v is Button b && b.Text == text ? b
            : Enumerable.Range(0, (v as Android.Views.ViewGroup)?.ChildCount ?? 0).Select(i => Button(((Android.Views.ViewGroup)v).GetChildAt(i), text)).FirstOrDefault(f => f != null);

        [Fact]
        public void GateAccessEntersFromTheSignInPrompt()
        {
            AppHost.Launch();
            // When signed out, the access button leads to a sign-in prompt, whose learn-more link
            // opens a web page.
            Host.Tap("btnAccess");
            Host.Tap("tvLearnMore");
            Assert.Contains("WebView url https://", Host.Screen());
            Host.Back();
            Host.Tap("btnSignIn");
            try
            {
                // Uses the seeded demo account rather than a fresh one, which is why its gate
                // state is reset in finally.
                AppHost.Login("demo@valmerio.test", "Demo1234");
                Assert.Equal("Searching for car park", Text("tvTitle"));

                // One report names the car park but offers no lane yet; the lane list only comes
                // with the second report, 3 seconds later.
                Device.Beacons((Uuid, 1, 11, -60));
                Assert.Equal("Entrance found\nHarbour Lane Car Park", Text("tvTitle"));
                Assert.Null(Host.Find("laneRootView"));
                Host.Wait(3);
                Device.Beacons((Uuid, 1, 11, -60));
                Assert.Contains(@"Open lane\nEntry 1\nHarbour Lane Entry", Host.Screen());

                Host.Select("laneRootView", 0);
                Assert.Equal("Dana\nHarbour Lane Car Park", Text("tvTitle"));
                // The ten seconds let the opening finish before the entered state is read from the
                // screen and from the server.
                Host.Wait(10);
                Assert.StartsWith("ENTERED", Text("tvTime"));
                Assert.Equal(1, Demo.InCarParkId);
                Assert.Equal("Entry", Demo.Transactions.Last().Action);
            }
            finally
            {
                // Puts the demo account outside every car park again, even when an assert above
                // fails, so later tests start from the seed.
                Demo.InCarParkId = null;
                Demo.EntryTime = null;
            }
        }

        [Fact]
        public void GateAccessExitsThroughAllLanes()
        {
            // A casual user already inside car park 1 lands straight on the running cost and time
            // when the access view opens.
            var a = SignIn(monthly: false, inCarPark: 1);
            Host.Tap("btnAccess");
            Assert.StartsWith("CURRENT COST", Text("tvCost"));
            Assert.Equal("DURATION\n01:30\nhr\tmin", Text("tvDuration"));
            Host.Tap("btnViewRates");
            Assert.StartsWith("== VallaraRatesActivity", Host.Screen());
            Host.Back();

            // Two exit lanes are heard, lane 12 the strongest; the more-lanes list shows both and
            // must survive being left and reopened.
            Approach(1, 12, 13);
            Assert.Equal("Exit found\nHarbour Lane Car Park", Text("tvTitle"));
            Host.Tap("btnMoreLanes");
            var screen = Host.Screen();
            Assert.Contains("Harbour Lane Exit", screen);
            Assert.Contains("Lift Lobby Door", screen);
            // This Back is a button built in code without an id, so it is found by its text inside
            // accessview.
            Press("accessview", "Back");
            Assert.NotNull(Host.Find("btnMoreLanes"));
            Host.Tap("btnMoreLanes");

            Host.Select("accessview", 0);
            // The wait lets the exit finish; the summary, the cleared InCarParkId and the Exit
            // transaction are all checked after it.
            Host.Wait(10);
            Assert.Equal("Your parking summary", Text("tvTitle"));
            Assert.Equal("TOTAL COST\n$11.00\nCost so far, based on the car park rates", Text("tvCost"));
            Assert.Null(a.InCarParkId);
            Assert.Equal("Exit", a.Transactions.Last().Action);

            // An hour later the summary still shows the time parked.
            var prefs = VallaraApp.Instance.PreferenceStorage;
            // Both stored times move back by the same hour, so their gap stays 90 minutes; the
            // summary, redrawn after Settings is opened and left, must still read 01:30.
            foreach (var key in new[] { GlobalConfig.KEY_LAST_ENTRANCE_TIME, GlobalConfig.KEY_LAST_EXIT_TIME })
                prefs.SetDateValueForKey(prefs.GetDateValueForKey(key).AddHours(-1), key);
            Host.MenuItem("nav_menu_Settings");
            Host.Back();
            Assert.Equal("DURATION\n01:30\nhr  min", Text("tvDuration"));

            // The support mail about the last session carries the car park name and address of the
            // session that just ended.
            Host.MenuItem("nav_menu_Support");
            Host.Tap("viewLastQuery");
            Assert.Contains("Car park: Harbour Lane Car Park, 12 Harbour Lane", Host.Screen());
        }

        [Fact]
        public void GateAccessShowsRadioStates()
        {
            SignIn();
            // Bluetooth is off before the access view opens, and data is cut only after Bluetooth
            // returns; each radio state gets its own title.
            Device.SetBluetooth(false);
            Host.Tap("btnAccess");
            Assert.StartsWith("Cannot connect to car park", Text("tvTitle"));
            Device.SetBluetooth(true);
            Device.SetDataConnection(false);
            Assert.StartsWith("Something went wrong", Text("tvTitle"));
        }

        [Fact]
        public void GateAccessRefusedShowsTheServerMessage()
        {
            // With no home car park and no card, car park 2's entry lane is still offered, but the
            // server refuses to open it and its message appears in a dialog.
            SignIn(monthly: false, card: false);
            Host.Tap("btnAccess");
            Approach(2, 21);
            Assert.Contains(@"Open lane\nEntry\nMarket Entry", Host.Screen());

            Host.Select("laneRootView", 0);
            Assert.Contains("Please add a payment card to park here.", Host.Screen());
            // Dismissing the message leaves the lane list on screen for another try.
            Host.Answer(true);
            Assert.NotNull(Host.Find("laneRootView"));
        }

        [Fact]
        public void SettingsStoreTheUnitAndUnlockDeveloperOptions()
        {
            SignIn("elbeza.example");
            // The location gives the station rows distances, drawn first in kilometres.
            Device.SetLocation(-33.8688, 151.2093);
            Assert.Contains(" km\"", Host.Screen());   // the rows as drawn before the unit changes
            Host.MenuItem("nav_menu_Settings");
            Assert.Equal("On", Text("tvLoc"));
            Assert.Null(Host.Find("tvLocDesc"));
            // Turning swchUnit off switches distances to miles, which shows once Back redraws the
            // rows.
            Host.Check("swchUnit", false);
            Host.Back();
            Assert.Contains(" mi\"", Host.Screen());

            Host.MenuItem("nav_menu_Settings");
            Assert.Null(Host.Find("layoutDevOpts"));
            // The developer options row stays hidden until the root layout has been tapped ten
            // times.
            for (int i = 0; i < 10; i++)
                Host.Tap("rootLayout");
            Host.Tap("layoutDevOpts");
            // The notification choice, entry 1, must still show as *#1: after Settings has been
            // left and opened again.
            Host.Select("spnNotification", 1);
            Host.Back();
            Host.Back();
            Host.MenuItem("nav_menu_Settings");
            Host.Tap("layoutDevOpts");
            Assert.Contains("*#1:", Host.Screen());

            // Switching developer options off returns to the menu and hides the row again.
            Host.Check("swtDevOpts", false);
            Assert.StartsWith("== VallaraMenuActivity", Host.Screen());
            Assert.Null(Host.Find("layoutDevOpts"));
        }

        [Fact]
        public void MyAccountRowsOpenTheirScreensAndLogOut()
        {
            var a = SignIn();
            Host.MenuItem("nav_menu_Account");
            // Each My Account row must open its own activity, and Back must return to the menu
            // before the next row is tapped.
            foreach (var (row, screen) in new[] { ("viewUserDetail", "VallaraUserDetailActivity"), ("viewPayment", "BillingActivity"), ("viewVehicle", "ManageVehicleActivity"),
                ("viewTransactions", "VallaraTransactionActivity"), ("viewFavourites", "FavouriteActivity") })
            {
                Host.Tap(row);
                Assert.StartsWith("== " + screen, Host.Screen());
                Host.Back();
            }
            Assert.Equal("Harbour Lane Car Park", Text("tvHomeSpotName"));
            // The home car park starts as car park 1 from SignIn; picking list entry 1 changes it
            // to car park 2 on the server as well.
            Host.Tap("viewMonthlySpot");
            Host.Select("listView", 1);
            Assert.Equal("Market Square Parking", Text("tvHomeSpotName"));
            Assert.Equal(2, a.HomeCarParkId);

            // After logout, My Account leads to the login screen instead.
            Host.Tap("btnLogout");
            Host.MenuItem("nav_menu_Account");
            Assert.StartsWith("== LoginActivity", Host.Screen());
        }

        [Fact]
        public void SupportAndAboutOpenPagesAndMails()
        {
            SignIn();
            Host.MenuItem("nav_menu_Support");
            // The last-query and report-issue rows each open a mail; the asserts read the intent
            // extras shown on screen.
            Host.Tap("viewLastQuery");
            Assert.Contains(@"Last Session Query, android.intent.extra.TEXT=Hi ElbeZa,\nI have a query about my last parking session:\nPayment id: n/a", Host.Screen());
            Host.Tap("viewReportIssue");
            Assert.Contains("SUBJECT=ElbeZa - App Issue", Host.Screen());
            Host.Back();

            Host.MenuItem("nav_menu_About");
            // Assert.Matches takes a regular expression, so .* lets each About row's https address
            // hold anything before its page name.
            foreach (var (row, url) in new[] { ("viewAbout", "about-us"), ("viewTC", "Terms"), ("viewPrivacyPolicy", "Privacy") })
            {
                Host.Tap(row);
                Assert.Matches("webView WebView url https://.*" + url, Host.Screen());
                Host.Back();
            }
            // Contact opens a feedback mail, and What's New opens the guide again.
            Host.Tap("viewContact");
            Assert.Contains("SUBJECT=ElbeZa - Feedback", Host.Screen());
            Host.Tap("viewWhatsNew");
            Assert.StartsWith("== GuideActivity", Host.Screen());
        }

        [Fact]
        public void TermsPageComesFromTheLocalHtml()
        {
            // When signed out, the terms link on the register screen loads HTML into the WebView
            // rather than a URL.
            AppHost.Launch();
            Host.Tap("btnAccess");
            Host.Tap("btnReg");
            Host.Tap("tvTC");
            Assert.Contains("webView WebView html \"Terms & Conditions", Host.Screen());
        }

        [Fact]
        public void HoursOfACarParkAndWithoutAny()
        {
            AppHost.Launch();
            // Station 3's hours are emptied for this test, and the saved list is put back in
            // finally, because the server state outlives the test.
            var darling = BackendServer.State.Stations.First(s => s.StationId == 3);
            var hours = darling.Hours;
            darling.Hours = new();
            try
            {
                Device.SetLocation(-33.8688, 151.2093);
                Host.Tap("stationList", AppHost.Row("Harbour Lane Car Park"));
                Host.Tap("btnHours");
                Assert.Contains("tvDetail1 TextView \"Mon - Fri\"", Host.Screen());
                // Opening the hours also sends the server an audit event that names station 1.
                Assert.Contains("\"stationId\":1", BackendServer.State.AuditEvents.Last());

                Host.Back();
                Host.Back();
                // Two Backs return to the station list; station 3, now without hours, shows the
                // no-data text.
                Host.Tap("stationList", AppHost.Row("Darling Point Open Car Park"));
                Host.Tap("btnHours");
                Assert.Equal("No trading hours available", Text("tvNoData"));
            }
            finally
            {
                darling.Hours = hours;
            }
        }
    }
}
