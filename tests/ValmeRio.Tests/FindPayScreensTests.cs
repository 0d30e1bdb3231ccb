/*
 * Walks the find and pay screens through the in-process host: favourites, the filter, place
 * search, the time range, the map key and paying by app. Helpers sign in a new backend account at
 * a fixed city fix, optionally with a vehicle and card. Other helpers open the pay selector for
 * the nearest zone, pick time ranges and places, and scrape view text from the screen dump by view
 * id. Some tests reach past the screens into BackendServer.State, the shared zone view model or
 * the stored filter to set up cases quickly.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Host;
using ValmeRio.Models;
using ValmeRio.Server;
using ValmeRio.ViewModels;
using Xunit;

namespace ValmeRio.Tests
{
    /// <summary>
    /// Favourites, filter, time range, map key and pay-by-app, driven from the home screen.
    /// </summary>
    public class FindPayScreensTests
    {
        /// <summary>
        /// Builds a new account, by default with one active vehicle and a card; the flags leave
        /// either out for the tests that ask for them.
        /// </summary>
        static Account SignIn(bool vehicle = true, bool card = true)
        {
            AppHost.Launch();
            var a = AppHost.NewAccount(x =>
            {
                if (vehicle)
                    x.Vehicles.Add(new VehicleModel { VehicleId = BackendServer.State.NextId++, CountryId = 1, StateId = 1, LicensePlate = "KIM01", IsActive = true, Desc = "Red ute", VehicleTypeId = 1 });
                if (card)
                    x.Card = AppHost.NewCard(x);
            });
            // The fix is set before sign-in so the home list is searched around it.
            Device.SetLocation(-33.8688, 151.2093);
            AppHost.SignIn(a.Email, a.Password);
            return a;
        }

        /// <summary>
        /// Finds the view id as a whole word, then one more word, then a quoted string, and returns
        /// that string; a dump line such as tvName TextView "Harbour Lane Car Park" yields the car
        /// park name. With no match, Groups[1].Value is empty.
        /// </summary>
        static string Text(string id) => Regex.Match(Host.Screen(), @"\b" + id + @" \w+ ""([^""]*)""").Groups[1].Value;

        /// <summary>
        /// Same pattern, returning every match in screen order.
        /// </summary>
        static string[] Texts(string id) => Regex.Matches(Host.Screen(), @"\b" + id + @" \w+ ""([^""]*)""").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>The zone the pay screens were opened for.</summary>
        static long PayZone() => ((ParkingZoneViewModel)((ValmeRio.Droid.ElbeZaDroidApp)Host.Application).SharedData["ParkingZoneViewModel"]).CurrentSelZone.ZoneId;

        static void PickTimeRange(string timeIn, string timeOut)
        {
            // Sets the arrival time on the picker, switches it to the leaving time, then applies
            // both.
            Host.Tap("tvSetTime");
            Host.Type("timePicker", timeIn);
            Host.Tap("tvTimeOut");
            Host.Type("timePicker", timeOut);
            Host.Tap("btnApply");
        }

        static void SearchPlace(string text)
        {
            Host.Tap("tvSearch");
            Host.Type("editSearch", text);
            // Takes the first suggestion for the typed text.
            Host.Tap("suggestionList", 0);
        }

        /// <summary>Pay near the location, zone 101 ($4.40/hr, 2 hrs), up to the vehicle and card picker.</summary>
        static void OpenPaySelector()
        {
            Host.Tap("btnPay");
            Host.Tap("btnNearby");
            // The first nearby row is zone 101, which the pay tests rely on for the $4.40 rate.
            Host.Tap("zoneList", 0);
            Assert.StartsWith("== VallaraPaySelectorActivity", Host.Screen());
        }

        /// <summary>Opens a drop-down and picks its first row (the list has no id of its own).</summary>
        static void PickFirst(string dropButton, string section)
        {
            Host.Tap(dropButton);
            Host.Select(section, 0);
        }

        [Fact]
        public void FavouriteLeadsToTheStationDetail()
        {
            SignIn();
            // Row gives the list index of the named station, so the tap opens its detail.
            Host.Tap("stationList", AppHost.Row("Harbour Lane Car Park"));
            var name = Text("tvName");
            // The favourite menu item adds the station here, and removes it again further down.
            Host.MenuItem("menuFav");
            Host.Back();
            Host.MenuItem("nav_menu_Account");
            Host.Tap("viewFavourites");
            Assert.Contains(name, Host.Screen());

            Host.Tap("listView", 0);
            Assert.StartsWith("== VallaraOffStreetParkDetailActivity", Host.Screen());
            Assert.Equal(name, Text("tvName"));
            Host.MenuItem("menuFav");
            Host.Back();
            // Removing the only favourite leaves the empty-list text.
            Assert.Contains("You don't have any favourites yet", Host.Screen());
        }

        [Fact]
        public void FavouriteOfAMissingCarParkAlerts()
        {
            var a = SignIn();
            // Host.Run stores a favourite for station 999, which the backend does not have, so
            // opening it shows the fetch-failure alert.
            Host.Run(() => FavouritesStationViewModel.AddToFavourite(new FavouriteStationModel { UserId = a.UserId, StationId = 999, Name = "Gone Car Park" }));
            Host.MenuItem("nav_menu_Account");
            Host.Tap("viewFavourites");
            Host.Tap("listView", 0);
            Assert.Contains("Fetch station detail was unsuccessfull", Host.Screen());
        }

        [Fact]
        public void FilterNarrowsTheSearchAndResetWidensIt()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            Host.Tap("btnFilter");
            Host.Check("switchMaxClearance", true);
            Host.Tap("tvClearance");
            // Index 2 of the whole-metre picker gives a clearance of 2.
            Host.Select("numStart", 2);
            Host.Tap("btnDone");
            Assert.Equal("2", Text("tvClearance"));
            Host.MenuItem("home");
            var screen = Host.Screen();
            Assert.Contains("Harbour Lane Car Park", screen);   // clearance 2.1 m
            Assert.DoesNotContain("Market Square Parking", screen);   // 1.9 m

            Host.Tap("btnFilter");
            // Reset clears the clearance, which then reads N/A.
            Host.MenuItem("resetMenu");
            Assert.Equal("N/A", Text("tvClearance"));
            Host.MenuItem("home");
            Assert.Contains("Market Square Parking", Host.Screen());

            // Switched off, the clearance no longer limits the search.
            Host.Tap("btnFilter");
            Host.Check("switchMaxClearance", true);
            Host.Tap("tvClearance");
            Host.Select("numStart", 2);
            Host.Tap("btnDone");
            Host.Check("switchMaxClearance", false);
            Host.MenuItem("home");
            Assert.Contains("Market Square Parking", Host.Screen());

            // A saved 2.35 opens at 35 hundredths, so a new whole part keeps them.
            Host.Tap("btnFilter");
            Host.Check("switchMaxClearance", true);
            Host.Tap("tvClearance");
            Host.Select("numStart", 2);
            // Index 7 of the hundredths picker gives 2.35 with the whole part 2; picking 3 later
            // gives 3.35.
            Host.Select("numEnd", 7);
            Host.Tap("btnDone");
            Host.MenuItem("home");
            Host.Tap("btnFilter");
            Host.Tap("tvClearance");
            Host.Select("numStart", 3);
            Host.Tap("btnDone");
            Assert.Equal("3.35", Text("tvClearance"));
        }

        [Fact]
        public void StreetsListWithTheCarParksAndOpenTheirDetail()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            // 09:00 to 10:00 is one hour, the price the detail screen shows below.
            PickTimeRange("09:00", "10:00");
            Host.Tap("stationList", AppHost.Row("George Street between Market Street and King Street"));

            Assert.StartsWith("== VallaraOnStreetParkDetailActivity", Host.Screen());
            Assert.Equal(("Available: 3 of 12 bays vacant, 9 occupied", "$4.40", "$4.40 per hour"), (Text("tvVacancy"), Text("tvPrice"), Text("tvRate")));   // zone 101 for 1 hour
            // The street shows exactly two restriction symbols, in this order.
            Assert.Equal(new[] { "2P", "NS" }, Texts("tvSymble"));
            Host.Tap("btnReportIssue");
            // Report issue starts an external intent whose subject names a site issue.
            Assert.Equal("ElbeZa - Site Issue", Host.ExternalIntents.Last().GetStringExtra(Android.Content.Intent.ExtraSubject));
            Host.Back();

            // The on-street switch of the stored filter takes the streets out of the search.
            Host.Run(() =>
            {
                var realm = Realms.Realm.GetInstance(VallaraApp.Instance.RealmConfig);
                realm.Write(() => realm.All<FilterModel>().First().EnableOnStreetParking = false);
            });
            Host.Tap("btnLocateMe");
            // Locate me searches again, so only the three car parks remain, in this order.
            Assert.Equal(new[] { "Market Square Parking", "Harbour Lane Car Park", "Darling Point Open Car Park" }, Texts("tvName"));
        }

        [Fact]
        public void PayFromADetailOpensItsZoneOrTheSignIn()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            Host.Tap("stationList", AppHost.Row("Harbour Lane Car Park"));
            Assert.Null(Host.Find("btnPay"));   // no pay zone
            Host.Back();
            Host.Tap("stationList", AppHost.Row("Market Square Parking"));
            Host.Tap("btnPay");
            // Paying while signed out opens the sign-in screen first.
            Assert.StartsWith("== LoginActivity", Host.Screen());

            // The account has a card but no vehicle; paying from the detail still opens the
            // selector.
            var a = AppHost.NewAccount(x => x.Card = AppHost.NewCard(x));
            AppHost.Login(a.Email, a.Password);
            Host.Tap("btnPay");
            Assert.StartsWith("== VallaraPaySelectorActivity", Host.Screen());
            // Market Square's pay zone is 301.
            Assert.Equal(301, PayZone());
            Host.Back();
            // Two backs return from the selector and the detail to the list.
            Host.Back();
            Host.Tap("stationList", AppHost.Row("Kent Street between Erskine Street and King Street"));
            Host.Tap("btnPay");
            // The street detail pays in zone 102.
            Assert.Equal(102, PayZone());
        }

        [Fact]
        public void PayZoneIsTypedOrFoundNearby()
        {
            SignIn();
            Host.Tap("btnPay");
            Host.Type("editZoneName", "999");
            // An unknown zone number shows this tip instead of a list.
            Assert.Equal("There is no pay zone 999.", Text("tvSearchingTip"));
            Host.Tap("btnNearby");
            // Nearby lists the three zones in this order; typing 102 then leaves a single row to
            // tap.
            Assert.Equal(new[] { "101", "301", "102" }, Texts("tvZoneLabel"));
            Host.Type("editZoneName", "102");
            Host.Tap("zoneList", 0);
            Assert.StartsWith("== VallaraPaySelectorActivity", Host.Screen());
            Assert.Equal(102, PayZone());
        }

        [Fact]
        public void PlaceSearchMovesTheListAndIsRememberedNewestFirst()
        {
            // The same folder is launched again at the end, so the search history must come from
            // disk.
            var dir = AppHost.NewDataDir();
            AppHost.Launch(dir);
            Device.SetLocation(-33.8688, 151.2093);
            Device.AddPlace("Parramatta Station, Parramatta", -33.8173, 151.0035);
            Device.AddPlace("Town Hall, George Street, Sydney", -33.8732, 151.2061);
            // Only the Parramatta place matches parra, and the search box shows the part before
            // the comma.
            SearchPlace("parra");
            Assert.Equal("Parramatta Station", Text("tvSearch"));
            Assert.Equal(0, AppHost.Row("Westgate Station Car Park"));
            Device.SetLocation(-33.95, 151.25);   // fixes don't move the searched place
            Device.SetLocation(-33.8688, 151.2093);
            Assert.Equal(0, AppHost.Row("Westgate Station Car Park"));

            Host.Tap("tvSearch");
            Host.Type("editSearch", "zzz");
            // A text with no matching place gives no suggestions.
            Assert.Empty(Texts("tvPlacePrimary"));
            Host.Type("editSearch", "town");
            Host.Tap("suggestionList", 0);
            Assert.Equal(0, AppHost.Row("Market Square Parking"));   // 0.2 km from Town Hall
            // Locate me drops the searched place and lists around the device again.
            Host.Tap("btnLocateMe");
            Assert.Equal("", Text("tvSearch"));
            Assert.Equal(0, AppHost.Row("George Street between Market Street and King Street"));   // 0.2 km from the device

            AppHost.Launch(dir);
            Host.Tap("tvSearch");
            // Both places were searched, and the history lists them newest first.
            Assert.Equal(new[] { "Town Hall", "Parramatta Station" }, Texts("tvPlacePrimary"));
        }

        [Fact]
        public void TimeRangeRepricesTheSearch()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            // 09:00 to 13:30 is 4 hours 30 minutes, which the label shows as 4 hours.
            PickTimeRange("09:00", "13:30");
            Assert.EndsWith("09:00 for 4 hours", Text("tvSetTime"));
            Assert.Contains("$32.00", Host.Screen());   // Harbour Lane, up to 5 hours

            Host.Tap("tvSetTime");
            // Reset returns the range to the default of now for 2 hours.
            Host.Tap("btnReset");
            Host.Tap("btnApply");
            Assert.Equal("Now for 2 Hrs", Text("tvSetTime"));
        }

        [Fact]
        public void TimeRangeShowsAnErrorWhenLeavingBeforeArriving()
        {
            AppHost.Launch();
            Host.Tap("tvSetTime");
            Host.Type("timePicker", "10:00");
            Host.Tap("tvTimeOut");
            Host.Type("timePicker", "09:00");
            // The error appears while the leaving time is picked, before Apply.
            Assert.Contains("Leaving time must be after arrival time", Host.Screen());
        }

        [Fact]
        public void TimeRangeKeepsTheDateOfTheTimeBeingEdited()
        {
            AppHost.Launch();
            // A day a year ahead keeps both times in the future.
            var day = DateTime.Today.AddYears(1);
            Host.Tap("tvSetTime");
            Host.Type("datePicker", day.ToString("yyyy-MM-dd"));
            Host.Type("timePicker", "09:00");
            Host.Tap("tvTimeOut");
            Host.Type("datePicker", day.AddDays(2).ToString("yyyy-MM-dd"));
            Host.Type("timePicker", "10:00");
            Host.Tap("btnApply");
            // Leaving two days and one hour after arrival shows as more than 2 days.
            Assert.Equal(day.ToString("dd/MM/yy") + " 09:00 for more than 2 days", Text("tvSetTime"));

            // Only the leaving time changes; it stays on its own day.
            Host.Tap("tvSetTime");
            Host.Tap("tvTimeOut");
            Host.Type("timePicker", "11:00");
            Host.Tap("btnApply");
            Assert.Equal(day.ToString("dd/MM/yy") + " 09:00 for more than 2 days", Text("tvSetTime"));
        }

        [Fact]
        public void MapKeyShowsTheLegend()
        {
            AppHost.Launch();
            Host.Tap("tvMapKey");
            Assert.Contains("Pay by app available", Host.Screen());
            // Got it closes the legend dialog.
            Host.Tap("btnGotit");
            Assert.DoesNotContain("== dialog", Host.Screen());
        }

        [Fact]
        public void PayByAppRunsAZoneSessionReopenedFromPayToItsEnd()
        {
            var a = SignIn();
            OpenPaySelector();
            // The first vehicle and the first card are picked through their drop-downs.
            PickFirst("btnVehicleDrop", "vehicleSection");
            PickFirst("btnPaymentDrop", "paymentSection");
            Host.Tap("btnNext");
            Assert.Contains("$4.40", Text("tvRate"));
            Host.Tap("btnStart");
            // Confirms the start prompt.
            Host.Answer(true);

            Assert.StartsWith("== VallaraPaySessionActivity \"Parking Session\"", Host.Screen());
            // The dump writes the label's line breaks as backslash-n.
            Assert.Equal("0\\n\\nHour", Text("tvHour"));
            Assert.EndsWith("$0.07", Text("tvCost"));   // the first started minute
            var session = BackendServer.State.PaySessions.Single(p => p.UserId == a.UserId && p.Stop == null);
            // Moves the start back 29 minutes 40 seconds; counted in started minutes, that is 30
            // minutes, and 30 × $4.40 / 60 = $2.20.
            session.Start = DateTime.Now.AddSeconds(20 - 30 * 60);
            Host.MenuItem("home");
            // Pay with a running session goes straight back to that session.
            Host.Tap("btnPay");
            Assert.StartsWith("== VallaraPaySessionActivity", Host.Screen());
            Assert.EndsWith("$2.20", Text("tvCost"));
            Host.Tap("btnStop");
            Host.Answer(true);

            Assert.StartsWith("== VallaraPaySessionEndActivity", Host.Screen());
            Assert.Equal("Total Cost: $2.20", Text("tvCost"));   // 30 minutes at $4.40/hr
            // The backend records one payment of 2.2.
            Assert.Equal(2.2, a.Transactions.Single(t => t.Action == "PAYMENT").Amount);
            Host.Back();
            // Back from the end screen goes to the find screen.
            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
        }

        [Fact]
        public void PayGoesOnWithTheShownVehicleAndDefaultCard()
        {
            SignIn();
            OpenPaySelector();
            // The shown vehicle and the default card are already chosen, so Next goes straight to
            // the summary.
            Host.Tap("btnNext");
            Assert.StartsWith("== VallaraPaySessionSummaryActivity", Host.Screen());
        }

        [Fact]
        public void PayWithoutVehicleAsksForOne()
        {
            SignIn(vehicle: false);
            OpenPaySelector();
            // With no vehicle, the description says so.
            Assert.Equal("No registered vehicle", Text("tvVehicleDesc"));
            Host.Tap("btnNext");
            Assert.Contains("Please select a vehicle.", Host.Screen());
            // Dismisses the prompt; the manage button then opens the vehicle screen.
            Host.Answer(true);
            Host.Tap("btnMgrVehicle");
            Assert.StartsWith("== ManageVehicleActivity", Host.Screen());
        }

        [Fact]
        public void PayWithoutCardAsksForOne()
        {
            SignIn(card: false);
            OpenPaySelector();
            // With no card, the payment description asks for one.
            Assert.Equal("Please select a credit card", Text("tvPaymentDesc"));
            Host.Tap("btnNext");
            Assert.Contains("Please select a credit card.", Host.Screen());
            Host.Answer(true);
            Host.Tap("btnMgrPayment");
            Assert.StartsWith("== BillingActivity", Host.Screen());

            // The card added there is shown and selected.
            foreach (var (id, text) in new[] { ("teHolderName", "Kim Lee"), ("teCardNum", "5555555555554444"), ("teExpiry", "1230"), ("teCVV", "123") })
                Host.Type(id, text);
            Host.Tap("btnNext");
            // After saving, back returns to the selector with the new card chosen, so Next reaches
            // the summary.
            Host.Back();
            Host.Tap("btnNext");
            Assert.StartsWith("== VallaraPaySessionSummaryActivity", Host.Screen());
        }
    }
}
