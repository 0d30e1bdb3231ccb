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
            Device.SetLocation(-33.8688, 151.2093);
            AppHost.SignIn(a.Email, a.Password);
            return a;
        }

        static string Text(string id) => Regex.Match(Host.Screen(), @"\b" + id + @" \w+ ""([^""]*)""").Groups[1].Value;

        /// <summary>Pay near the location, zone 101 ($4.40/hr, 2 hrs), up to the vehicle and card picker.</summary>
        static void OpenPaySelector()
        {
            Host.Tap("btnPay");
            Host.Select("options", 0);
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
            Host.Tap("stationList", 0);
            var name = Text("tvName");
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
            Assert.Contains("You don't have any favourites yet", Host.Screen());
        }

        [Fact]
        public void FavouriteOfAMissingCarParkAlerts()
        {
            var a = SignIn();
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
            Host.Select("numStart", 2);
            Host.Tap("btnDone");
            Assert.Equal("2", Text("tvClearance"));
            Host.MenuItem("home");
            var screen = Host.Screen();
            Assert.Contains("Harbour Lane Car Park", screen);   // clearance 2.1 m
            Assert.DoesNotContain("Market Square Parking", screen);   // 1.9 m

            Host.Tap("btnFilter");
            Host.MenuItem("resetMenu");
            Assert.Equal("N/A", Text("tvClearance"));
            Host.MenuItem("home");
            Assert.Contains("Market Square Parking", Host.Screen());
        }

        [Fact]
        public void TimeRangeRepricesTheSearch()
        {
            AppHost.Launch();
            Device.SetLocation(-33.8688, 151.2093);
            Host.Tap("tvSetTime");
            Host.Type("timePicker", "09:00");
            Host.Tap("tvTimeOut");
            Host.Type("timePicker", "13:30");
            Host.Tap("btnApply");
            Assert.EndsWith("09:00 for 4.00 hours", Text("tvSetTime"));
            Assert.Contains("$32.00", Host.Screen());   // Harbour Lane, up to 5 hours

            Host.Tap("tvSetTime");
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
            Assert.Contains("Leaving time must be after arrival time", Host.Screen());
        }

        [Fact]
        public void MapKeyShowsTheLegend()
        {
            AppHost.Launch();
            Host.Tap("tvMapKey");
            Assert.Contains("Pay by app available", Host.Screen());
            Host.Tap("btnGotit");
            Assert.DoesNotContain("== dialog", Host.Screen());
        }

        [Fact]
        public void PayByAppRunsAZoneSessionToItsEnd()
        {
            var a = SignIn();
            OpenPaySelector();
            PickFirst("btnVehicleDrop", "vehicleSection");
            PickFirst("btnPaymentDrop", "paymentSection");
            Host.Tap("btnNext");
            Assert.Contains("$4.40", Text("tvRate"));
            Host.Tap("btnStart");
            Host.Answer(true);

            Assert.StartsWith("== VallaraPaySessionActivity \"Parking Session\"", Host.Screen());
            Assert.Equal("0\\n\\nHour", Text("tvHour"));
            Assert.EndsWith("$0.07", Text("tvCost"));   // the first started minute
            var session = BackendServer.State.PaySessions.Single(p => p.UserId == a.UserId && p.Stop == null);
            session.Start = DateTime.Now.AddSeconds(20 - 30 * 60);
            Host.Tap("btnStop");
            Host.Answer(true);

            Assert.StartsWith("== VallaraPaySessionEndActivity", Host.Screen());
            Assert.Equal("Total Cost: $2.20", Text("tvCost"));   // 30 minutes at $4.40/hr
            Assert.Equal(2.2, a.Transactions.Single(t => t.Action == "PAYMENT").Amount);
            Host.Back();
            Assert.StartsWith("== VallaraFindActivity", Host.Screen());
        }

        [Fact]
        public void PayWithoutVehicleAsksForOne()
        {
            SignIn(vehicle: false);
            OpenPaySelector();
            Assert.Equal("No registered vehicle", Text("tvVehicleDesc"));
            Host.Tap("btnNext");
            Assert.Contains("Please select a vehicle.", Host.Screen());
            Host.Answer(true);
            Host.Tap("btnMgrVehicle");
            Assert.StartsWith("== ManageVehicleActivity", Host.Screen());
        }

        [Fact]
        public void PayWithoutCardAsksForOne()
        {
            SignIn(card: false);
            OpenPaySelector();
            Assert.Equal("Please select a credit card", Text("tvPaymentDesc"));
            Host.Tap("btnNext");
            Assert.Contains("Please select a credit card.", Host.Screen());
            Host.Answer(true);
            Host.Tap("btnMgrPayment");
            Assert.StartsWith("== BillingActivity", Host.Screen());
        }
    }
}
