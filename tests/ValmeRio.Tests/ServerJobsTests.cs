/*
 * Exercises the view models and API services end to end against the backend server running
 * in-process, whose URL is published through an environment variable once for the class. Each test
 * builds a TestApp through NewApp, which points the data directory at a fresh temporary folder,
 * makes itself the static app instance and keeps preferences in memory. Most tests then register a
 * user with a unique email, which leaves that user signed in. Assertions compare the Status each
 * job returns and inspect BackendServer.State directly, sometimes editing it (entry time, session
 * start) so that time-based amounts come out fixed. Callback-driven jobs are awaited through
 * TaskCompletionSource objects with a ten second timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ValmeRio.DI;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Server;
using ValmeRio.Services.CarPark;
using ValmeRio.Services.Geo;
using ValmeRio.Services.User;
using ValmeRio.ViewModels;
using Xunit;

namespace ValmeRio.Tests
{
    /// <summary>
    /// The view models' jobs against stubs/Server running in-process.
    /// </summary>
    public class ServerJobsTests
    {
        /// <summary>
        /// The static constructor runs once, before any test in the class. Task.Run with .Result
        /// blocks until the server reports its URL, which the API clients then read from the
        /// variable.
        /// </summary>
        static ServerJobsTests()
        {
            Environment.SetEnvironmentVariable("VALMERIO_API_URL", Task.Run(() => BackendServer.StartAsync()).Result);
        }

        // VallaraApp with in-memory preferences, as VallaraAppDroid sets Instance.
        class TestApp : VallaraApp, IPersistentStorage
        {
            /// <summary>
            /// Values are stored boxed by key. Get casts back to the requested type and returns the
            /// type's default when the key is absent, so a missing key reads as null, 0 or false.
            /// Reading a key as a different type than it was written with throws an invalid cast.
            /// </summary>
            readonly Dictionary<string, object> mPrefs = new Dictionary<string, object>();

            public TestApp(VallaraGeoLocationService location) : base(Platform.Android)
            {
                // Assigning _instance makes this object VallaraApp.Instance, which the view models
                // read. The location service is null when a test passes none.
                _instance = this;
                PreferenceStorage = this;
                LocationService = location;
                // The app starts online so jobs reach the server. FailuresReachTheApp switches
                // this off to test the offline path.
                HasDataConnection = true;
            }

            T Get<T>(string key) => mPrefs.TryGetValue(key, out var v) ? (T)v : default;
            public void SetDateValueForKey(DateTime value, string key) => mPrefs[key] = value;
            public DateTime GetDateValueForKey(string key) => Get<DateTime>(key);
            public void SetDoubleValueForKey(double value, string key) => mPrefs[key] = value;
            public double GetDoubleValueForKey(string key) => Get<double>(key);
            public void SetStringValueForKey(string value, string key) => mPrefs[key] = value;
            public string GetStringValueForKey(string key) => Get<string>(key);
            public void SetIntValueForKey(int value, string key) => mPrefs[key] = value;
            public int GetIntValueForKey(string key) => Get<int>(key);
            public void SetBooleanValueForKey(bool value, string key) => mPrefs[key] = value;
            public bool GetBooleanValueForKey(string key) => Get<bool>(key);
            public void SetLongValueForKey(long value, string key) => mPrefs[key] = value;
            public long GetLongValueForKey(string key) => Get<long>(key);
        }

        // A device whose location services fail, so the app falls back to its IP location.
        class NoGps : VallaraGeoLocationService
        {
            /// <summary>
            /// LocateMe reports failure through the listener straight away. That failure is what
            /// drives the find view model to the IP-based location asserted in
            /// FindStartsAtIpLocationWithGeofences.
            /// </summary>
            public override void LocateMe() => Listener?.OnFailed();
            public override void StartUpdatingLocation() { }
            public override void StopUpdatingLocation() { }
        }

        class Fences : IGeoFenceMonitor
        {
            /// <summary>
            /// Completes with the first list of fences placed. TrySetResult ignores later calls, so
            /// a second placement cannot throw.
            /// </summary>
            public TaskCompletionSource<List<GeoFenceModel>> Placed = new TaskCompletionSource<List<GeoFenceModel>>();
            public void PlaceGeoFence(GeoFenceModel model) { }
            public void PlaceGeoFence(List<GeoFenceModel> models) => Placed.TrySetResult(models);
            public void EntryFence(string fenceId) { }
            public void LeftFence(string fenceId) { }
            public NotificationModel GetFenceNotification(string fenceId) => null;
            public void RequestGeoFenceState() { }
        }

        /// <summary>
        /// A two-hour window today from 10:00 to 12:00, used as arrival and departure for searches,
        /// station detail and segment loads.
        /// </summary>
        static readonly DateTime In = DateTime.Today.AddHours(10), Out = DateTime.Today.AddHours(12);

        static async Task<TestApp> NewApp(VallaraGeoLocationService location = null)
        {
            // A fresh temporary directory per app keeps files stored by one test from being seen
            // by another.
            Environment.SetEnvironmentVariable("VALMERIO_DATA_DIR", Path.Combine(Path.GetTempPath(), "valmerio-" + Guid.NewGuid().ToString("N")));
            var app = new TestApp(location);
            // Initialization is awaited here, so every caller receives an app that is ready for
            // view models.
            await app.Initialize();
            return app;
        }

        static async Task<UserViewModel> NewUser(bool card = false)
        {
            // A GUID-based email is unique on every run, so registration never collides with
            // accounts already on the shared server.
            var user = new UserViewModel { FirstName = "Kim", LastName = "Lee", Email = Guid.NewGuid().ToString("N") + "@valmerio.test", Password = "Secret12", PhoneNum = "0411111111" };
            // A successful registration leaves the user signed in, which is why later jobs and
            // Account() can use CurrentUser without a login.
            Assert.Equal(Status.Success, (await user.Register()).Result);
            if (card)
            {
                // The number ending in 1 is the one the server accepts; AddAndRemoveCard shows the
                // one ending in 2 being refused.
                Assert.Equal(Status.Success, (await new BillViewModel().AddCard(Card("4111 1111 1111 1111"))).Result);
            }
            return user;
        }

        static CreditCardModel Card(string number) => new CreditCardModel { CardNumber = number, ExpiryMonth = "12", ExpiryYear = "2031", FullName = "Kim Lee", CVV = "123" };

        /// <summary>
        /// Looks up the server-side record of the signed-in user by id, so a test can edit its
        /// state, such as the entry time.
        /// </summary>
        static Account Account() => BackendServer.State.Accounts.First(a => a.UserId == VallaraApp.Instance.CurrentUser.UserId);

        [Fact]
        public async Task RegisterVerifyAndEditDetails()
        {
            await NewApp();
            var user = new UserViewModel();
            // IsEmailTaken returns Error for an address already registered and Success for a free
            // one.
            Assert.Equal(Status.Error, (await user.IsEmailTaken("demo@valmerio.test")).Result);
            user = await NewUser();
            Assert.Equal(Status.Success, (await user.IsEmailTaken(Guid.NewGuid().ToString("N") + "@valmerio.test")).Result);
            Assert.Equal(VallaraApp.Instance.CurrentUser.UserId, UserViewModel.GetCurrentActivatedUser().UserId);
            Assert.False((await user.GetCurUserStatus()).EmailConfirmed);

            Assert.Equal(Status.Success, (await user.ResendLink()).Result);
            // The verification link is the last word of the newest mail to this user. Fetching it
            // over HTTP confirms the email, after which a further resend returns Failure.
            var link = BackendServer.State.Outbox.Last(m => m.To == user.Email).Body.Split(' ').Last();
            await new HttpClient().GetStringAsync(link);
            Assert.True((await user.GetCurUserStatus()).EmailConfirmed);
            Assert.Equal(Status.Failure, (await user.ResendLink()).Result);

            Assert.Equal(Status.Success, (await user.UpdateDetail(VallaraApp.Instance.CurrentUser.UserId, "Kimberly", "Leigh", "0422222222")).Result);
            // Clearing the first name locally shows that GetUserDetail reloads the updated details
            // from the server.
            VallaraApp.Instance.CurrentUser.FirstName = null;
            Assert.Equal(Status.Success, (await user.GetUserDetail(VallaraApp.Instance.CurrentUser.UserId)).Result);
            Assert.Equal("Kimberly", VallaraApp.Instance.CurrentUser.FirstName);
            Assert.Equal("0422222222", VallaraApp.Instance.CurrentUser.PhoneNum);
        }

        [Fact]
        public async Task CreateLogInOutAndPasswords()
        {
            await NewApp();
            var user = new UserViewModel { Email = Guid.NewGuid().ToString("N") + "@valmerio.test", Password = "First123" };
            Assert.Equal(Status.Success, (await user.CreateNewUser()).Result);
            // Creating the same email twice returns Error, while a wrong current password returns
            // Failure; the two statuses are distinct outcomes.
            Assert.Equal(Status.Error, (await user.CreateNewUser()).Result);
            Assert.Equal(Status.Failure, (await user.UpdatePwd("wrong1", "Second12")).Result);
            Assert.Equal(Status.Success, (await user.UpdatePwd("First123", "Second12")).Result);

            UserViewModel.Logout();
            Assert.Null(VallaraApp.Instance.CurrentUser);
            Assert.Null(UserViewModel.GetCurrentActivatedUser());
            // After the change, only the new password signs in.
            Assert.Equal(Status.Failure, (await user.Login(user.Email, "First123", null)).Result);
            Assert.Equal(Status.Success, (await user.Login(user.Email, "Second12", null)).Result);
            Assert.NotNull(VallaraApp.Instance.CurUserStatus);

            Assert.Equal(Status.Failure, (await user.ForgotPwd("nobody@valmerio.test")).Result);
            Assert.Equal(Status.Success, (await user.ForgotPwd(user.Email)).Result);
            var temporary = BackendServer.State.Outbox.Last(m => m.To == user.Email).Body.Split(' ').Last();
            Assert.Equal(Status.Success, (await user.Login(user.Email, temporary, null)).Result);

            // A null email and password with a social token signs in the seeded account linked to
            // that token, replacing the current user.
            Assert.Equal(Status.Success, (await user.Login(null, null, "fb-sam-0001")).Result);
            Assert.Equal("Sam", VallaraApp.Instance.CurrentUser.FirstName);
        }

        [Fact]
        public async Task ManageVehicles()
        {
            await NewApp();
            await NewUser();
            var vm = new VehicleViewModel();
            Assert.Equal(Status.Success, (await vm.Init()).Result);
            Assert.Contains(vm.States, s => s.Code == "NSW");
            // Uses the first state and vehicle type loaded by Init. The state name asserted below
            // belongs to that first state.
            var car = new VehicleModel { StateId = vm.States[0].StateId, LicensePlate = "KIM01", VehicleTypeId = vm.VehicleTypes[0].TypeId, Desc = "Red ute" };
            Assert.Equal(Status.Success, (await vm.Add(car)).Result);
            // Adding the same plate a second time fails, and the list still holds the single
            // vehicle.
            Assert.Equal(Status.Failure, (await vm.Add(car)).Result);
            var added = Assert.Single(vm.Vehicles);
            Assert.True(added.IsActive);
            Assert.Equal("New South Wales", added.StateName);

            added.Desc = "Blue ute";
            Assert.Equal(Status.Success, (await vm.Update(added)).Result);
            // An active vehicle that this view model has not loaded.
            Assert.Equal(Status.Success, (await new VehicleViewModel().Update(added)).Result);
            // Reloading shows the description change persisted on the server.
            await vm.GetVehicles();
            Assert.Equal("Blue ute", vm.Vehicles[0].Desc);
            Assert.Equal(Status.Success, (await vm.Delete(vm.Vehicles[0])).Result);
            await vm.GetVehicles();
            Assert.Empty(vm.Vehicles);
        }

        [Fact]
        public async Task AddAndRemoveCard()
        {
            await NewApp();
            var user = await NewUser();
            var bill = new BillViewModel();
            Assert.Null(await bill.GetCard());
            // The number ending in 2 is refused and the one ending in 1 accepted. GetCard then
            // returns a number ending in the same four digits, and the user status reports HasCard
            // until the card is deleted.
            Assert.Equal(Status.Failure, (await bill.AddCard(Card("4111 1111 1111 1112"))).Result);
            Assert.Equal(Status.Success, (await bill.AddCard(Card("4111 1111 1111 1111"))).Result);
            Assert.EndsWith("1111", (await bill.GetCard()).CardNumber);
            Assert.True((await user.GetCurUserStatus()).HasCard);
            Assert.Equal(Status.Success, (await bill.DeleteCard()).Result);
            Assert.Null(await bill.GetCard());
        }

        [Fact]
        public async Task FindStartsAtIpLocationWithGeofences()
        {
            var app = await NewApp(new NoGps());
            var fences = new Fences();
            // Assigned before Init so that the fences placed during Init reach this stub.
            app.GeoFenceMonitor = fences;
            var vm = new FindViewModel();
            await vm.Init();
            // Fences are placed asynchronously after Init returns, so the test waits up to ten
            // seconds for the stub to receive them.
            var placed = await fences.Placed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // With location services failing, the current latitude comes from the IP location.
            Assert.Equal(-33.8688, vm.CurrentLocation.Latitude);
            Assert.Equal(new[] { 1, 2 }, placed.Select(f => f.CarParkId).OrderBy(id => id));
            Assert.NotNull(await new ElbeZaApi().Search(-33.86, 151.21, -33.88, 151.19));
        }

        [Fact]
        public async Task SearchAndFilterCarParks()
        {
            await NewApp();
            var vm = new FindViewModel { TargetLocation = new LatLngModel(-33.8688, 151.2093), ArrivalTime = In, DepartureTime = Out };
            vm.LoadFilter();
            // Turns the callback-driven search into an awaitable call. Each call creates its own
            // source, because SetResult throws if a source is completed twice.
            async Task<Services.ApiCommon.SearchResponse> Search()
            {
                var done = new TaskCompletionSource<Services.ApiCommon.SearchResponse>();
                vm.UpdateParkInfoAction = done.SetResult;
                vm.SearchCarParks();
                return await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
            }

            var all = await Search();
            // The default order puts station 2 first. Setting SortBy to price reorders the same
            // result object in place, since the next assertion reads it again without searching.
            Assert.Equal(new[] { 2, 1, 3 }, all.Stations.Select(s => s.StationId));
            Assert.Equal(11, all.Stations.Single(s => s.StationId == 1).Cost);
            Assert.Equal(8.8m, all.Segments.Single(s => s.Id == 1).Cost);
            Assert.Equal(2, all.Segments[0].Polyline.Count);
            vm.SortBy = SortOrder.Price;
            Assert.Equal(new[] { 1, 2, 3 }, all.Stations.Select(s => s.StationId));

            vm.Filter = new FilterModel { EnableOffStreeParking = true, MaxClearance = 2 };
            // With a clearance limit of 2 only station 1 remains and no on-street segments are
            // returned. Asking for valet leaves only station 2.
            var high = await Search();
            Assert.Equal(1, Assert.Single(high.Stations).StationId);
            Assert.Empty(high.Segments);
            vm.Filter = new FilterModel { EnableOffStreeParking = true, ValetAvailable = true };
            Assert.Equal(2, Assert.Single((await Search()).Stations).StationId);
            // GetStation fetches a station by id even though it was never in the search results.
            Assert.Equal("Westgate Station Car Park", (await vm.GetStation(4)).Name);
        }

        [Fact]
        public async Task StationDetailFavouritesHoursAndRates()
        {
            await NewApp();
            var station = await OffStreetStationDetailModel.LoadStationDetail(1, In, Out);
            Assert.Equal(new[] { "EV Charging", "Disabled parking", "Clearance 2.1 m" }, station.Features);
            var hours = new HoursViewModel(station);
            Assert.Equal("6:00 AM - 11:00 PM", hours.Hours[0].TimeLabel);
            Assert.Equal(Status.Success, (await hours.LogAuditEvent(new AuditEventModel { EventType = "Viewed Hours", StationId = hours.StationId })).Result);
            Assert.Equal(Status.Failure, (await hours.LogAuditEvent(new AuditEventModel { EventType = "Viewed Hours", StationId = 99 })).Result);
            var rates = new RateViewModel(station.Name, station.Rates);
            // The first rate table holds four prices, each rendered with a dollar sign and two
            // decimals.
            Assert.Equal(new[] { "$6.00", "$11.00", "$18.00", "$32.00" }, rates.Rates[0].Prices.Select(p => p.Rate));

            var detail = new OffStreetStationDetailModel(station);
            // The favourite audit event is sent in the background. The count is therefore taken
            // before the toggle and polled afterwards for up to five seconds (50 × 100 ms).
            int events = BackendServer.State.AuditEvents.Count;
            // ToggleStationFavourite returns the new state: true when added and false when
            // removed.
            Assert.True(detail.ToggleStationFavourite());
            Assert.True(detail.IsInFavourite());
            var favourites = new FavouritesStationViewModel();
            favourites.LoadFavourites(-1);
            Assert.Equal("Harbour Lane Car Park", Assert.Single(favourites.Favourites).Name);
            for (int i = 0; i < 50 && BackendServer.State.AuditEvents.Count == events; i++)
            {
                await Task.Delay(100);
            }
            Assert.Contains("Added To Favorites", BackendServer.State.AuditEvents.Last());
            Assert.False(detail.ToggleStationFavourite());
            Assert.False(detail.IsInFavourite());

            // An on-street segment is loaded by id over the same window. Init fills its cost, and
            // its zone id is then read.
            var street = new OnStreetStationDetailModel(new VallaraSegmentModel { Id = 2 }) { TimeIn = In, TimeOut = Out };
            Assert.Equal(Status.Success, (await street.Init()).Result);
            Assert.Equal(6.6m, street.Segment.Cost);
            Assert.Equal(102, street.GetZoneModel().ZoneId);
        }

        [Fact]
        public async Task HomeCarParkRequest()
        {
            await NewApp();
            var user = await NewUser();
            var home = new HomeCarParkViewModel();
            Assert.Equal(Status.Success, (await home.Init()).Result);
            Assert.Equal(new[] { "Harbour Lane Car Park", "Market Square Parking" }, home.CarParks.Select(c => c.Name));
            // Requesting the second car park sets access to pending approval. Repeating the
            // request reports that it was already sent, and switching back to the first car park
            // succeeds with its five lanes in the status.
            Assert.Equal(Status.Success, (await user.ChangeCarPark(home.CarParks[1])).Result);
            Assert.Equal("Pending Approval", (await user.GetCurUserStatus()).AccessType);
            Assert.Contains("has been sent", (await user.ChangeCarPark(home.CarParks[1])).Message);
            Assert.Equal(Status.Success, (await user.ChangeCarPark(home.CarParks[0])).Result);
            Assert.Equal(5, (await user.GetCurUserStatus()).Lanes.Count);
        }

        [Fact]
        public async Task PayForZoneSession()
        {
            await NewApp();
            await NewUser(card: true);
            var vehicles = new VehicleViewModel();
            await vehicles.Init();
            await vehicles.Add(new VehicleModel { StateId = 1, LicensePlate = "PAY01", VehicleTypeId = 1, Desc = "Van" });
            // The zone of station 3 is the one whose hourly rate and session are tested.
            var zone = new OffStreetStationDetailModel(await OffStreetStationDetailModel.LoadStationDetail(3, In, Out)).GetZoneModel();
            var pay = new ParkingZoneViewModel(zone);
            Assert.Equal(Status.Success, (await pay.Init()).Result);
            Assert.Equal("$3.00", pay.CurrentSelZone.RatePerHour);
            pay.SelVehicle = Assert.Single(pay.Vehicles);
            pay.SelCreditCard = Assert.Single(pay.CreditCards);

            Assert.Equal(Status.Success, (await pay.StartSession()).Result);
            // A second start while a session is running fails.
            Assert.Equal(Status.Failure, (await pay.StartSession()).Result);
            // Moves the server's session start back by 1780 seconds (20 − 30 × 60), just under
            // half an hour. At $3.00 an hour, the refresh, the stop and the transaction history
            // then all report 1.50.
            BackendServer.State.PaySessions.Single(p => p.UserPayId == pay.PayStatus.UserPayId).Start = DateTime.Now.AddSeconds(20 - 30 * 60);
            await pay.RefreshPayStatus();
            Assert.Equal(1.5, pay.Amount, 2);
            Assert.Equal(Status.Success, (await pay.StopSession()).Result);
            Assert.Equal("$1.50", pay.PayStatus.AmountString);
            // Stopping an already stopped session returns a message saying so instead of charging
            // again.
            Assert.Contains("already been stopped", (await pay.StopSession()).Message);
            var history = await new UserAPIService().GetTransactionAsync();
            Assert.Equal(1.5, Assert.Single(history.Transactions, t => t.Action == "PAYMENT").Amount);
        }

        [Fact]
        public async Task GateAccessByBeacons()
        {
            await NewApp();
            var user = await NewUser();
            var access = new AccessViewModel();
            // The beacon id resolves to the car park named below, and an unknown id returns
            // Failure.
            var market = await access.GetCarParkDetail("6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F:2:21");
            Assert.Equal("Market Square Parking", market.CarParkName);
            Assert.Equal(Status.Failure, (await access.GetCarParkDetail("NO-SUCH")).Result);
            // Entry without a card is refused with a payment card message. After a card is added,
            // entry succeeds once and a repeated entry fails.
            Assert.Contains("payment card", (await access.Enter(21)).Message);

            await new BillViewModel().AddCard(Card("4111111111111111"));
            Assert.Equal(Status.Success, (await access.Enter(21)).Result);
            Assert.Equal(Status.Failure, (await access.Enter(21)).Result);
            Assert.True((await user.GetCurUserStatus()).InCarpark);
            // Setting the server's entry time 90 minutes back makes the stay 5400 seconds, with
            // five seconds allowed for the round trip, and the exit amount 12.
            Account().EntryTime = DateTime.Now.AddMinutes(-90);
            var exit = await access.Exit(22);
            Assert.Equal(12, exit.Amount);
            Assert.InRange(exit.SecondsInCarPark, 5400, 5405);
            var query = await new UserAPIService().GetParkingQueryAsync();
            Assert.Equal("Market Square Parking", query.CarParkName);
            Assert.Equal(12, query.Amount);

            // A monthly parker in the home car park: its lanes come with the status, exit is free.
            await user.ChangeCarPark(new CarParkModel { CarParkId = 1, Name = "Harbour Lane Car Park" });
            await user.GetCurUserStatus();
            // Ranging a beacon of the home car park exposes its lanes, including lane 11, which
            // the payload below must carry.
            access.UpdateRangedBeacons(new List<BeaconModel> { new BeaconModel { BeaconID = "6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F:1:11", RSSI = -60 } });
            Assert.Contains(access.Lanes, l => l.LaneID == 11);
            // Counting payloads before sending isolates the single payload this call adds.
            int payloads = BackendServer.State.BeaconPayloads.Count;
            await access.SendBeaconPayload(BeaconPayloadModel.eReasonType.Background, null);
            Assert.Contains("\"laneID\":11", BackendServer.State.BeaconPayloads.Skip(payloads).Single());
            Assert.Equal(Status.Success, (await access.Enter(11)).Result);
            // Exit from the home car park costs nothing for the monthly parker.
            Assert.Equal(0, (await access.Exit(12)).Amount);
            var notice = await new CarParkAPIService().GetNotificationAsync(new NoticeRequestModel { Beacons = new List<NoticeBeaconInfoModel> { new NoticeBeaconInfoModel { BeaconID = "6E1A0001-7C4B-4D2A-9F3E-5A1B2C3D4E5F:1:12" } } });
            // A notice request with a beacon of car park 1 must ask for a popup whose single
            // detail names that car park.
            Assert.True(notice.ShouldPopup);
            Assert.Equal(1, notice.Detail.Single().CarParkId);

            // The lift lobby door opens from outside as an entry; the status says not in the car park.
            await access.Access(new LaneModel { LaneID = 13, Type = LaneModel.LaneType.pedesLane });
            // After a pedestrian lane access, the view model ends at the summary-out step.
            Assert.Equal(AccessViewModel.AccessSteps.AccessSummaryOut, access.CurStep);
        }

        [Fact]
        public async Task FailuresReachTheApp()
        {
            var app = await NewApp();
            var user = await NewUser();
            // A stale token makes the next authenticated request return Failure; the user is then
            // logged out.
            app.CurrentUser.Token = "stale";
            Assert.Equal(Status.Failure, (await user.GetUserDetail(app.CurrentUser.UserId)).Result);
            UserViewModel.Logout();
            var other = new UserViewModel { FirstName = "Eve", LastName = "Ng", Email = user.Email, Password = "Other123" };
            // Registering again with an email that already has an account returns Error.
            Assert.Equal(Status.Error, (await other.Register()).Result);

            // With the data connection off, login returns the no-connection message and vehicle
            // Init fails. The flag is restored before the next step.
            app.HasDataConnection = false;
            Assert.Equal("No internet connection", (await user.Login(user.Email, "Secret12", null)).Message);
            Assert.Equal(Status.Failure, (await new VehicleViewModel().Init()).Result);
            app.HasDataConnection = true;

            var url = Environment.GetEnvironmentVariable("VALMERIO_API_URL");
            // Points the API at an address where the server is not, so requests fail with Failure.
            // The finally block restores the URL so later tests still reach the server, and the
            // final login shows the app recovers.
            Environment.SetEnvironmentVariable("VALMERIO_API_URL", "http://127.0.0.1:9");
            try
            {
                Assert.Equal(Status.Failure, (await user.Login(user.Email, "Secret12", null)).Result);
                Assert.Equal(Status.Failure, (await user.IsEmailTaken("new@valmerio.test")).Result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("VALMERIO_API_URL", url);
            }
            Assert.Equal(Status.Success, (await user.Login(user.Email, "Secret12", null)).Result);
        }
    }
}
