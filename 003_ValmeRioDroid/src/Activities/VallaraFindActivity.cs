/*
 * Home screen controller. Once the application's initialisation has finished, it creates a
 * FindViewModel; that model's location and property changes drive the searches, and its results
 * come back through UpdateParkInfoAction into ShowParks. The results become ParkRow entries for
 * stations and street segments, sorted by distance or price and drawn by StationListAdapter.
 * Tapping a row fetches its detail and hands it to a detail screen through the app's SharedData.
 * The activity also switches between the list and a lazily created access view, runs the
 * search-place, filter and time-picker round trips, and reacts to calendar and beacon
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Org.Json;
using ValmeRio.Droid.Calendar;
using ValmeRio.Droid.Fragments;
using ValmeRio.Droid.Fragments.Access;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using ValmeRio.ViewModels;
using Realms;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Home screen: lists the car parks and streets found around the current location, or around
    /// a place the user searched, for the chosen time range and filter, and leads to the menu
    /// sections, the gate access view and pay-by-app. A tapped calendar notification searches
    /// around the event instead. It is the app's one home: starting it again brings it back.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, LaunchMode = LaunchMode.SingleTask)]
    public class VallaraFindActivity : VallaraBaseActivity<FindViewModel>, ICalendarPluginListener
    {
        /// <summary>
        /// Differs from the inherited FILTER_REQ_CODE, so OnActivityResult can tell the two round
        /// trips apart.
        /// </summary>
        private const int SEARCH_PLACE_REQ_CODE = 2004;

        private ListView mStationList;
        private TextView mTvNoData;
        private TextView mTvSearch;
        private View mListPanel;
        private RelativeLayout mAccessLayout;
        private AccessRootView mAccessView;
        /// <summary>
        /// Rows of the latest search. ShowParks replaces the list, SortParks reorders it, and both
        /// the adapter and ItemClick index into it.
        /// </summary>
        private List<ParkRow> mParks = new List<ParkRow>();
        /// <summary>
        /// Set only after initialisation completes, hence the null check in
        /// OnRequestPermissionsResult.
        /// </summary>
        private ApplicationPermissions mPermissions;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Xamarin.Essentials must be given the activity before its APIs are used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.FindPark);
            // The home screen has no close button, so the toolbar gets no navigation icon.
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar));

            mListPanel = FindViewById(Resource.Id.listPanel);
            mAccessLayout = FindViewById<RelativeLayout>(Resource.Id.accessRootLayout);
            mTvNoData = FindViewById<TextView>(Resource.Id.tvNoData);
            mStationList = FindViewById<ListView>(Resource.Id.stationList);
            mStationList.Adapter = new StationListAdapter(this);
            // The position indexes mParks as currently sorted, which is the order the adapter
            // drew.
            mStationList.ItemClick += (sender, e) => ShowPark(mParks[e.Position]);
            mTvSearch = FindViewById<TextView>(Resource.Id.tvSearch);
            // The chosen place comes back in OnActivityResult under SEARCH_PLACE_REQ_CODE.
            mTvSearch.Click += (sender, e) => StartActivityForResult(new Intent(this, typeof(SearchParkActivity)), SEARCH_PLACE_REQ_CODE);

            FindViewById<Button>(Resource.Id.btnFindPark).Click += (sender, e) => ShowFind();
            var accessButton = FindViewById<Button>(Resource.Id.btnAccess);
            accessButton.Visibility = GlobalConfig.ShowAccessTab ? ViewStates.Visible : ViewStates.Gone;
            accessButton.Click += (sender, e) => ShowAccess();
            var payButton = FindViewById<Button>(Resource.Id.btnPay);
            payButton.Visibility = GlobalConfig.ShowPayTab ? ViewStates.Visible : ViewStates.Gone;
            payButton.Click += (sender, e) => Pay();

            FindViewById<Button>(Resource.Id.btnFilter).Click += (sender, e) =>
            {
                StartActivityForResult(new Intent(this, typeof(VallaraFilterActivity)), FILTER_REQ_CODE);
            };
            FindViewById<Button>(Resource.Id.btnLocateMe).Click += (sender, e) =>
            {
                // Back to searching around the device.
                BindingContext.IsSearchedByUser = false;
                mTvSearch.Text = string.Empty;
                BindingContext.LocateMe();
            };
            FindViewById<Button>(Resource.Id.btnDistance).Click += (sender, e) => BindingContext.SortBy = SortOrder.Distance;
            FindViewById<Button>(Resource.Id.btnCheaper).Click += (sender, e) => BindingContext.SortBy = SortOrder.Price;
            FindViewById<TextView>(Resource.Id.tvSetTime).Click += (sender, e) => PickTimeRange();
            FindViewById<TextView>(Resource.Id.tvMapKey).Click += (sender, e) =>
            {
                new MapKeyDialog().Show(SupportFragmentManager, "MapKey");
            };

            // The services the view model uses exist once the application has initialised.
            await (Application as ElbeZaDroidApp).Initialization;
            // The code from here on runs after OnCreate has returned, once the awaited
            // initialisation completes; until then BindingContext and mPermissions are unset.
            mPermissions = new ApplicationPermissions(this);
            mPermissions.VerifyPermissions();
            BindingContext = new FindViewModel();
            // ShowParks changes views, so the results are moved onto the UI thread, whichever
            // thread the view model reports them from.
            BindingContext.UpdateParkInfoAction = (response) => RunOnUiThread(() => ShowParks(response));
            // Init loads the filter and locates; each new location starts a search.
            await BindingContext.Init();
            // Later changes to the range text arrive through the TimeRangeDesc property change.
            FindViewById<TextView>(Resource.Id.tvSetTime).Text = BindingContext.TimeRangeDesc;

            // OnDestroy clears the listener and deactivates the plugin; OnSuccess below handles
            // what it reports.
            CalendarPlugin.SetListener(this);
            CalendarPlugin.Active = true;

            // A launch from a beacon notification opens the access view. With SingleTask, later
            // launches arrive in OnNewIntent instead.
            if (Intent.GetBooleanExtra("BeaconNotification", false))
                ShowAccess();

            ShowGuide();
        }

        /// <summary>
        /// The first start opens the guide as a welcome, the first start of another app version as
        /// What's New.
        /// </summary>
        private void ShowGuide()
        {
            var storage = VallaraApp.Instance.PreferenceStorage;
            // VersionName is compared as text with the version stored when the guide was last
            // shown.
            var version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            bool launchedBefore = storage.GetBooleanValueForKey(GlobalConfig.KEY_LAUNCHED_BEFORE);
            // Example: a first install has no launched flag, so the guide opens with WelcomeMode
            // true. After an update the flag is set but the stored version differs, so it opens
            // with WelcomeMode false. A later start with the same version returns here.
            if (launchedBefore && storage.GetStringValueForKey(GlobalConfig.KEY_APP_VERSION) == version)
                return;

            var intent = new Intent(this, typeof(GuideActivity));
            intent.PutExtra("WelcomeMode", !launchedBefore);
            StartActivity(intent);
            // Both keys are written after the guide starts, so the next start with this version
            // returns early.
            storage.SetBooleanValueForKey(true, GlobalConfig.KEY_LAUNCHED_BEFORE);
            storage.SetStringValueForKey(version, GlobalConfig.KEY_APP_VERSION);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent.GetBooleanExtra("BeaconNotification", false))
                ShowAccess();
        }

        /// <summary>
        /// The access view asks for a fresh user status, e.g. after signing in or out on another
        /// screen, and the rows are drawn again, e.g. in the distance unit chosen in the settings.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            (mStationList.Adapter as BaseAdapter).NotifyDataSetChanged();
            if (mAccessLayout.Visibility == ViewStates.Visible)
                mAccessView.OnBring2Front();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Results that arrive before mPermissions exists are dropped.
            mPermissions?.OnRequestPermissionResult(requestCode, permissions, grantResults);
        }

        protected override void OnDestroy()
        {
            // Teardown runs in the reverse order of OnCreate: the plugin is deactivated first,
            // then its listener is cleared.
            CalendarPlugin.Active = false;
            CalendarPlugin.SetListener(null);
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.nav_menu, menu);
            // The account item shows only when GlobalAppBooleans.ShowMyAccountInMenu is set.
            menu.FindItem(Resource.Id.nav_menu_Account).SetVisible(GlobalAppBooleans.ShowMyAccountInMenu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each menu section opens VallaraMenuActivity with its layout and title; Account goes
            // to sign-in instead when no one is logged in. An unknown item returns false, so it is
            // not treated as handled.
            if (item.ItemId == Resource.Id.nav_menu_Settings)
                ShowMenu(Resource.Layout.AppSetting_layout, Resource.String.activity_title_appSettings);
            else if (item.ItemId == Resource.Id.nav_menu_Account)
            {
                if (VallaraApp.Instance.IsLoggedIn())
                    ShowMenu(Resource.Layout.MyAccount_layout, Resource.String.activity_title_myaccount);
                else
                    StartActivity(new Intent(this, typeof(LoginActivity)));
            }
            else if (item.ItemId == Resource.Id.nav_menu_Support)
                ShowMenu(Resource.Layout.Support_layout, Resource.String.activity_title_support);
            else if (item.ItemId == Resource.Id.nav_menu_About)
                ShowMenu(Resource.Layout.About_layout, Resource.String.activity_title_about);
            else
                return false;

            return true;
        }

        /// <summary>
        /// The filter screen's own FindViewModel takes over the location listener. Init gives it
        /// back (it attaches one only when none is set), reloads the filter and locates again,
        /// which searches anew. A place chosen on the search screen becomes the search's centre.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == FILTER_REQ_CODE)
            {
                // This runs whatever the filter screen's result, so even a cancelled filter screen
                // leads to re-initialising and a new search.
                VallaraApp.Instance.LocationService.Listener = null;
                await BindingContext.Init();
            }
            else if (requestCode == SEARCH_PLACE_REQ_CODE && resultCode == Result.Ok)
            {
                var placeId = data.GetStringExtra(INTENT_SEARCH_PLACE);
                // SearchParkActivity has just written the place under this id, so it is read back
                // through the same Realm configuration.
                var place = Realm.GetInstance(VallaraApp.Instance.RealmConfig).All<SearchedPlace>().First(p => p.PlaceId == placeId);
                mTvSearch.Text = place.PrimaryText;
                BindingContext.IsSearchedByUser = true;
                BindingContext.TargetLocation = new LatLngModel(place.Latitude, place.Longitude);
                // The search runs at once instead of waiting for the next location update.
                BindingContext.SearchCarParks();
            }
        }

        protected override void PropertyChanged(VallaraViewModel viewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CurrentLocation":
                    // A place or event the user searched stays the search's centre until Locate me.
                    if (!BindingContext.IsSearchedByUser)
                        BindingContext.TargetLocation = BindingContext.CurrentLocation;
                    // Every location update starts a new search, even when the centre is a
                    // user-chosen place and so has not moved.
                    BindingContext.SearchCarParks();
                    break;
                case "SortBy":
                    // A sort change reorders the rows already held; no new search is made.
                    SortParks();
                    (mStationList.Adapter as BaseAdapter).NotifyDataSetChanged();
                    break;
                case "TimeRangeDesc":
                    FindViewById<TextView>(Resource.Id.tvSetTime).Text = BindingContext.TimeRangeDesc;
                    break;
            }
        }

        /// <summary>
        /// Searches around the event of a tapped calendar notification for the event's time.
        /// </summary>
        public void OnSuccess(JSONObject data)
        {
            RunOnUiThread(() =>
            {
                // The event times are Unix milliseconds, turned into local DateTime values for the
                // view model.
                BindingContext.ArrivalTime = DateTimeOffset.FromUnixTimeMilliseconds(data.GetLong("eventStartTime")).LocalDateTime;
                BindingContext.DepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(data.GetLong("eventEndTime")).LocalDateTime;
                // The times and their description are set before the search, so the search uses
                // the event's range.
                BindingContext.TimeRangeDesc = BindingContext.GetTimeRangeDesc();
                BindingContext.IsSearchedByUser = true;
                BindingContext.TargetLocation = new LatLngModel { Latitude = data.GetDouble("latitude"), Longitude = data.GetDouble("longitude") };
                BindingContext.SearchCarParks();
                // Switches to the list in case the access view was showing.
                ShowFind();
            });
        }

        private void ShowMenu(int layoutId, int titleId)
        {
            var intent = new Intent(this, typeof(VallaraMenuActivity));
            // The layout and the title are passed as resource ids under LayoutId and Title.
            intent.PutExtra("LayoutId", layoutId);
            intent.PutExtra("Title", titleId);
            StartActivity(intent);
        }

        /// <summary>
        /// The car parks and streets of a new search, with their distance from the search's centre,
        /// in the chosen order.
        /// </summary>
        private void ShowParks(SearchResponse response)
        {
            // Distances are measured from the search centre, which may be a searched place or
            // event rather than the device.
            var from = new Location("search") { Latitude = BindingContext.TargetLocation.Latitude, Longitude = BindingContext.TargetLocation.Longitude };
            // Location.DistanceTo gives the straight-line distance in metres as a float.
            float Metres(double latitude, double longitude) => from.DistanceTo(new Location("park") { Latitude = latitude, Longitude = longitude });
            // A null response or list yields no rows, which shows the no-data text. Stations come
            // first and segments after, with the fixed address "On-street parking", and SortParks
            // then sets the final order.
            mParks = (response?.Stations ?? new List<VallaraStationModel>())
                .Select(s => new ParkRow { Station = s, Name = s.Name, Address = s.Address, Cost = s.Cost, Metres = Metres(s.Latitude, s.Longitude) })
                .Concat((response?.Segments ?? new List<VallaraSegmentModel>())
                .Select(s => new ParkRow { Segment = s, Name = s.Desc, Address = "On-street parking", Cost = (double?)s.Cost, Metres = Metres(s.Latitude, s.Longitude) }))
                .ToList();
            SortParks();
            mTvNoData.Visibility = mParks.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            (mStationList.Adapter as BaseAdapter).NotifyDataSetChanged();
        }

        /// <summary>
        /// The nearest first (then the cheapest), or the cheapest first (then the nearest); a park
        /// without a price goes last.
        /// </summary>
        private void SortParks()
        {
            // A missing price counts as double.MaxValue, so it sorts after every priced park.
            Func<ParkRow, double> cost = p => p.Cost ?? double.MaxValue;
            // Example: A costs 5 at 800 m, B costs 5 at 200 m, and C has no price at 50 m. By
            // price the order is B, A, C; by distance it is C, B, A. The ordering is stable, so
            // full ties keep their previous order.
            mParks = (BindingContext.SortBy == SortOrder.Price ? mParks.OrderBy(cost).ThenBy(p => p.Metres) : mParks.OrderBy(p => p.Metres).ThenBy(cost)).ToList();
        }

        private void ShowPark(ParkRow park)
        {
            // Each row carries exactly one of Station or Segment, as ShowParks builds them.
            if (park.Station != null)
                ShowStation(park.Station.StationId);
            else
                ShowSegment(park.Segment.Id);
        }

        private async void ShowSegment(int segmentId)
        {
            var segment = await BindingContext.GetSegment(segmentId);
            if (segment == null)
            {
                UserDialogs.Instance.Alert("Fetch street parking detail was unsuccessful");
                return;
            }

            (Application as ElbeZaDroidApp).SharedData["CurSelectedSegment"] = segment;
            // The segment reaches the detail screen through SharedData under CurSelectedSegment,
            // and the time range goes as tick extras.
            var intent = new Intent(this, typeof(VallaraOnStreetParkDetailActivity));
            intent.PutExtra("TimeIn", BindingContext.ArrivalTime.Ticks);
            intent.PutExtra("TimeOut", BindingContext.DepartureTime.Ticks);
            StartActivity(intent);
        }

        private async void ShowStation(int stationId)
        {
            var station = await BindingContext.GetStation(stationId);
            if (station == null)
            {
                UserDialogs.Instance.Alert("Fetch station detail was unsuccessfull");
                return;
            }

            (Application as ElbeZaDroidApp).SharedData["CurSelectedPricedStation"] = station;
            // The station is handed over under CurSelectedPricedStation; unlike for a segment, no
            // time range is passed.
            StartActivity(new Intent(this, typeof(VallaraOffStreetParkDetailActivity)));
        }

        private void PickTimeRange()
        {
            var bundle = new Bundle();
            // The current range goes to the picker as ticks under TimeIn and TimeOut.
            bundle.PutLong("TimeIn", BindingContext.ArrivalTime.Ticks);
            bundle.PutLong("TimeOut", BindingContext.DepartureTime.Ticks);
            var picker = new VallaraTimeRangePicker { Arguments = bundle };
            // An unchanged range, or one reset in the picker, goes back to now for two hours.
            picker.OnSetTimeRange = (updated, timeIn, timeOut) =>
            {
                if (updated)
                {
                    BindingContext.ArrivalTime = timeIn;
                    BindingContext.DepartureTime = timeOut;
                    BindingContext.TimeRangeDesc = BindingContext.GetTimeRangeDesc();
                }
                else
                {
                    BindingContext.ResetTime();
                }
                // A new search runs either way, with the picked range or the reset one.
                BindingContext.SearchCarParks();
            };
            picker.Show(SupportFragmentManager, "TimeRange");
        }

        private void ShowFind()
        {
            mAccessLayout.Visibility = ViewStates.Gone;
            mListPanel.Visibility = ViewStates.Visible;
            // The access view, if it was ever created, is told it has gone to the back.
            mAccessView?.OnSend2Back();
        }

        private void ShowAccess()
        {
            // Created on first use and then kept, so later calls only change visibility.
            if (mAccessView == null)
            {
                mAccessView = new AccessRootView(this);
                mAccessLayout.AddView(mAccessView, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            }
            mListPanel.Visibility = ViewStates.Gone;
            mAccessLayout.Visibility = ViewStates.Visible;
            // OnBring2Front runs every time the view is shown, not only the first time.
            mAccessView.OnBring2Front();
        }

        /// <summary>
        /// Pay-by-app: a session still running reopens (the view model takes the first running
        /// one); otherwise the zone screen picks the zone.
        /// </summary>
        private async void Pay()
        {
            // Pay-by-app needs a signed-in user; otherwise the sign-in screen opens and nothing
            // else happens.
            if (!VallaraApp.Instance.IsLoggedIn())
            {
                StartActivity(new Intent(this, typeof(LoginActivity)));
                return;
            }

            // A fresh view model just for the status check; it is kept only when a session is
            // running.
            var viewModel = new ParkingZoneViewModel(null);
            CmdResult result;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                result = await viewModel.RefreshPayStatus();
            }
            // The loading dialog has already closed when this runs, because the using block ends
            // first.
            if (result.Result != Status.Success)
            {
                UserDialogs.Instance.Alert(result.Message);
                return;
            }
            // With no running session, the zone screen opens.
            if (viewModel.PayStatus == null)
            {
                StartActivity(new Intent(this, typeof(VallaraPayZoneActivity)));
                return;
            }

            (Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] = viewModel;
            // The loaded view model, with its PayStatus, reaches the session screen through
            // SharedData.
            StartActivity(new Intent(this, typeof(VallaraPaySessionActivity)));
        }

        /// <summary>
        /// A car park or a street of the last search.
        /// </summary>
        class ParkRow
        {
            /// <summary>
            /// Exactly one of Station and Segment is set; the other fields are filled from it for
            /// sorting and drawing.
            /// </summary>
            public VallaraStationModel Station;
            public VallaraSegmentModel Segment;
            public string Name;
            public string Address;
            /// <summary>
            /// Null when the park has no price; the row then shows "No price available" and sorts
            /// last.
            /// </summary>
            public double? Cost;
            /// <summary>
            /// Straight-line metres from the search centre as it was when the search came back.
            /// </summary>
            public float Metres;
        }

        /// <summary>
        /// Rows of the owner's last search. The distance is from the search location, in the unit
        /// chosen in the app settings.
        /// </summary>
        class StationListAdapter : BaseAdapter
        {
            private VallaraFindActivity mOwner;

            public StationListAdapter(VallaraFindActivity owner)
            {
                mOwner = owner;
            }

            public override int Count
            {
                // Reads the owner's current rows, so replacing or reordering mParks only needs a
                // notify.
                get { return mOwner.mParks.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // No item objects are exposed; clicks index mParks directly.
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                convertView = convertView ?? LayoutInflater.From(mOwner).Inflate(Resource.Layout.StationListCell, parent, false);

                var park = mOwner.mParks[position];
                convertView.FindViewById<TextView>(Resource.Id.tvName).Text = park.Name;
                convertView.FindViewById<TextView>(Resource.Id.tvAddress).Text = park.Address;
                // C2 formats the cost as currency in the device's current culture, with two
                // decimals.
                convertView.FindViewById<TextView>(Resource.Id.tvPrice).Text = park.Cost.HasValue ? park.Cost.Value.ToString("C2") : "No price available";

                var km = mOwner.GetString(Resource.String.unit_km);
                // The unit is read from preferences on every draw; anything other than the km text
                // is treated as miles.
                var unit = mOwner.GetSharedPreferences("ElbeZa", FileCreationMode.Private).GetString("DistanceUnits", km);
                // Example: 2414 m shows as "2.4" with the km text, or as 2414 / 1609.344 = 1.5
                // with the other unit, to one decimal either way.
                convertView.FindViewById<TextView>(Resource.Id.tvDistance).Text = $"{park.Metres / (unit == km ? 1000 : 1609.344):0.0} {unit}";

                return convertView;
            }
        }
    }
}
