/*
 * Shows the user's favourite car parks in a list, or a hint text with a bold first line when there
 * are none, and opens a station detail screen when an item is tapped. OnCreate sets up the
 * toolbar, the click handler and the view model. OnResume reloads the favourites every time the
 * screen becomes visible, and a "Favourites" property change refreshes the list. A tap fetches the
 * station for a two-hour window and hands it to the detail activity through the application's
 * SharedData dictionary instead of intent extras.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Adapters;
using ValmeRio.Droid.Utilities;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Favourite")]
    public class FavouriteActivity : VallaraBaseActivity<FavouritesStationViewModel>
    {
        ListView mFavView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.FavouriteActivity);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

            mFavView = FindViewById<ListView>(Resource.Id.listView);
            // The tap position indexes BindingContext.Favourites directly, which matches the rows
            // because ShowFavourites gives the adapter that same list.
            mFavView.ItemClick += (sender, e) =>
            {
                var favourite = BindingContext.Favourites[e.Position];
                LoadStationDetail(favourite.StationId);
            };
            // The click handler above reads BindingContext only when a click happens, so it can be
            // attached before this assignment.
            BindingContext = new FavouritesStationViewModel();
            BindingContext.Init();
        }
        protected override void OnResume()
        {
            base.OnResume();
            var vm = BindingContext;
            // User id 0 is passed when no user is signed in.
            vm.LoadFavourites(VallaraApp.Instance.CurrentUser != null ? VallaraApp.Instance.CurrentUser.UserId : 0);

            if (vm.Favourites.Count <= 0)
            {
                ShowNoFavouritesInfo();
            }
            else ShowFavourites();
        }
        protected override void PropertyChanged(VallaraViewModel viewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Favourites":
                    ShowFavourites();
                    break;
            }

        }

        async void LoadStationDetail(int stationId)
        {

            // The window starts at the current time after the Round helper's 15-minute step and
            // lasts two hours, so a start of 10:15 gives an end of 12:15.
            var fromTime = DateTime.Now.Round(15, "minutes");
            var toTime = fromTime.AddHours(2);
            // The loading dialog is disposed when the using block ends, including on the early
            // return after the alert.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                var station = await ViewModels.OffStreetStationDetailModel.LoadStationDetail(stationId, fromTime, toTime);
                if (station == null)
                {
                    Acr.UserDialogs.UserDialogs.Instance.Alert("Fetch station detail was unsuccessfull");
                    return;
                }

                (Application as ElbeZaDroidApp).SharedData["CurSelectedPricedStation"] = station;
                (Application as ElbeZaDroidApp).SharedData["CurMapMarker"] = MapRenderer.GetStationImage(station, this, 1); // CurMapMarker
                // The intent carries no extras: the station and its marker image travel through
                // the SharedData entries set just above.
                var intent = new Intent(this, typeof(VallaraOffStreetParkDetailActivity));
                StartActivity(intent);
            }
        }
        void ShowNoFavouritesInfo()
        {
            var txt1 = "You don't have any favourites yet";
            var txt2 = "Favourites can be added by searching for a car park, going to the details screen and tapping on the star in the top right.";
            SpannableString spanString = new SpannableString(string.Format("{0}\n{1}", txt1, txt2));

            int start = 0;
            int end = txt1.Length;

            // The span runs from 0 to txt1.Length, so only the first line is bold and the newline
            // and second sentence stay plain.
            spanString.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            var txtNoFavourite = FindViewById<TextView>(Resource.Id.tvNoFavourate);
            txtNoFavourite.TextFormatted = spanString;
            txtNoFavourite.Visibility = ViewStates.Visible;
            mFavView.Visibility = ViewStates.Gone;
        }

        void ShowFavourites()
        {
            // The first call creates the adapter, and later calls reuse it by swapping its
            // DataSource and notifying it.
            if (mFavView.Adapter == null)
                mFavView.Adapter = new FavouriteCarParkAdapter(this, BindingContext.Favourites);
            else
            {
                var adapter = mFavView.Adapter as FavouriteCarParkAdapter;
                adapter.DataSource = BindingContext.Favourites;
                adapter.NotifyDataSetChanged();
            }
            FindViewById<TextView>(Resource.Id.tvNoFavourate).Visibility = ViewStates.Gone;
            mFavView.Visibility = ViewStates.Visible;
        }
    }
}
