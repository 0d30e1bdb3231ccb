using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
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
using ValmeRio.Services.Payment;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Home screen: lists the car parks found around the current location for the chosen time
    /// range and filter, and leads to the menu sections, the gate access view and pay-by-app. A
    /// tapped calendar notification searches around the event instead.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class VallaraFindActivity : VallaraBaseActivity<FindViewModel>, ICalendarPluginListener
    {
        private ListView mStationList;
        private TextView mTvNoData;
        private View mListPanel;
        private RelativeLayout mAccessLayout;
        private AccessRootView mAccessView;
        private List<VallaraStationModel> mStations = new List<VallaraStationModel>();
        private ApplicationPermissions mPermissions;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.FindPark);
            // The home screen has no close button, so the toolbar gets no navigation icon.
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar));

            mListPanel = FindViewById(Resource.Id.listPanel);
            mAccessLayout = FindViewById<RelativeLayout>(Resource.Id.accessRootLayout);
            mTvNoData = FindViewById<TextView>(Resource.Id.tvNoData);
            mStationList = FindViewById<ListView>(Resource.Id.stationList);
            mStationList.Adapter = new StationListAdapter(this);
            mStationList.ItemClick += (sender, e) => ShowStation(mStations[e.Position].StationId);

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
            FindViewById<Button>(Resource.Id.btnLocateMe).Click += (sender, e) => BindingContext.LocateMe();
            FindViewById<Button>(Resource.Id.btnDistance).Click += (sender, e) => BindingContext.SortBy = SortOrder.Distance;
            FindViewById<Button>(Resource.Id.btnCheaper).Click += (sender, e) => BindingContext.SortBy = SortOrder.Price;
            FindViewById<TextView>(Resource.Id.tvSetTime).Click += (sender, e) => PickTimeRange();
            FindViewById<TextView>(Resource.Id.tvMapKey).Click += (sender, e) =>
            {
                new MapKeyDialog().Show(SupportFragmentManager, "MapKey");
            };

            // The services the view model uses exist once the application has initialised.
            await (Application as ElbeZaDroidApp).Initialization;
            mPermissions = new ApplicationPermissions(this);
            mPermissions.VerifyPermissions();
            BindingContext = new FindViewModel();
            BindingContext.UpdateParkInfoAction = (response) => RunOnUiThread(() => ShowStations(response));
            // Init loads the filter and locates; each new location starts a search.
            await BindingContext.Init();
            FindViewById<TextView>(Resource.Id.tvSetTime).Text = BindingContext.TimeRangeDesc;

            CalendarPlugin.SetListener(this);
            CalendarPlugin.Active = true;

            if (Intent.GetBooleanExtra("BeaconNotification", false))
                ShowAccess();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent.GetBooleanExtra("BeaconNotification", false))
                ShowAccess();
        }

        /// <summary>
        /// The access view asks for a fresh user status, e.g. after signing in or out on another
        /// screen.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (mAccessLayout.Visibility == ViewStates.Visible)
                mAccessView.OnBring2Front();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            mPermissions?.OnRequestPermissionResult(requestCode, permissions, grantResults);
        }

        protected override void OnDestroy()
        {
            CalendarPlugin.Active = false;
            CalendarPlugin.SetListener(null);
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.nav_menu, menu);
            menu.FindItem(Resource.Id.nav_menu_Account).SetVisible(GlobalAppBooleans.ShowMyAccountInMenu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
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
        /// which searches anew.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == FILTER_REQ_CODE)
            {
                VallaraApp.Instance.LocationService.Listener = null;
                await BindingContext.Init();
            }
        }

        protected override void PropertyChanged(VallaraViewModel viewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "CurrentLocation":
                    BindingContext.TargetLocation = BindingContext.CurrentLocation;
                    BindingContext.SearchCarParks();
                    break;
                case "SortBy":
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
                BindingContext.ArrivalTime = DateTimeOffset.FromUnixTimeMilliseconds(data.GetLong("eventStartTime")).LocalDateTime;
                BindingContext.DepartureTime = DateTimeOffset.FromUnixTimeMilliseconds(data.GetLong("eventEndTime")).LocalDateTime;
                BindingContext.TimeRangeDesc = BindingContext.GetTimeRangeDesc();
                BindingContext.TargetLocation = new LatLngModel { Latitude = data.GetDouble("latitude"), Longitude = data.GetDouble("longitude") };
                BindingContext.SearchCarParks();
                ShowFind();
            });
        }

        private void ShowMenu(int layoutId, int titleId)
        {
            var intent = new Intent(this, typeof(VallaraMenuActivity));
            intent.PutExtra("LayoutId", layoutId);
            intent.PutExtra("Title", titleId);
            StartActivity(intent);
        }

        /// <summary>
        /// A new search keeps the chosen order, so its stations are sorted again.
        /// </summary>
        private void ShowStations(SearchResponse response)
        {
            mStations = response?.Stations ?? new List<VallaraStationModel>();
            BindingContext.SortBy = BindingContext.SortBy;
            mTvNoData.Visibility = mStations.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            (mStationList.Adapter as BaseAdapter).NotifyDataSetChanged();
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
            StartActivity(new Intent(this, typeof(VallaraOffStreetParkDetailActivity)));
        }

        private void PickTimeRange()
        {
            var bundle = new Bundle();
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
                BindingContext.SearchCarParks();
            };
            picker.Show(SupportFragmentManager, "TimeRange");
        }

        private void ShowFind()
        {
            mAccessLayout.Visibility = ViewStates.Gone;
            mListPanel.Visibility = ViewStates.Visible;
            mAccessView?.OnSend2Back();
        }

        private void ShowAccess()
        {
            if (mAccessView == null)
            {
                mAccessView = new AccessRootView(this);
                mAccessLayout.AddView(mAccessView, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            }
            mListPanel.Visibility = ViewStates.Gone;
            mAccessLayout.Visibility = ViewStates.Visible;
            mAccessView.OnBring2Front();
        }

        /// <summary>
        /// Pay-by-app starts with the zones near the current location; with more than one the user
        /// picks a zone.
        /// </summary>
        private async void Pay()
        {
            if (!VallaraApp.Instance.IsLoggedIn())
            {
                StartActivity(new Intent(this, typeof(LoginActivity)));
                return;
            }

            PayInitResponse response;
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                response = await new PaymentAPIService().ZoneInitAsync(BindingContext.CurrentLocation);
            }
            if (response.Result != Status.Success)
            {
                UserDialogs.Instance.Alert(response.ErrMsg);
                return;
            }

            if (response.Zones.Count == 1)
            {
                StartZone(response.Zones[0]);
                return;
            }
            var dialog = new OptionDialog(this, response.Zones.Select(z => $"{z.ZoneName} {z.Desc}").ToList());
            dialog.OnItemSelected = (position) => StartZone(response.Zones[position]);
            dialog.Show();
        }

        /// <summary>
        /// The pay screens share the zone's view model through SharedData.
        /// </summary>
        private async void StartZone(ZoneModel zone)
        {
            var viewModel = new ParkingZoneViewModel(zone);
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                var result = await viewModel.Init();
                if (result.Result != Status.Success)
                {
                    UserDialogs.Instance.Alert(result.Message);
                    return;
                }
            }

            (Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] = viewModel;
            var intent = new Intent(this, typeof(VallaraPaySelectorActivity));
            intent.PutExtra("ZoneId", zone.ZoneId);
            StartActivity(intent);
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
                get { return mOwner.mStations.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                convertView = convertView ?? LayoutInflater.From(mOwner).Inflate(Resource.Layout.StationListCell, parent, false);

                var station = mOwner.mStations[position];
                convertView.FindViewById<TextView>(Resource.Id.tvName).Text = station.Name;
                convertView.FindViewById<TextView>(Resource.Id.tvAddress).Text = station.Address;
                convertView.FindViewById<TextView>(Resource.Id.tvPrice).Text = station.Cost.HasValue ? station.Cost.Value.ToString("C2") : "No price available";

                var km = mOwner.GetString(Resource.String.unit_km);
                var unit = mOwner.GetSharedPreferences("ElbeZa", FileCreationMode.Private).GetString("DistanceUnits", km);
                var from = new Location("search") { Latitude = mOwner.BindingContext.TargetLocation.Latitude, Longitude = mOwner.BindingContext.TargetLocation.Longitude };
                var metres = from.DistanceTo(new Location("station") { Latitude = station.Latitude, Longitude = station.Longitude });
                convertView.FindViewById<TextView>(Resource.Id.tvDistance).Text = $"{metres / (unit == km ? 1000 : 1609.344):0.0} {unit}";

                return convertView;
            }
        }
    }
}
