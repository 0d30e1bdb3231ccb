using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Details of the car park stored in SharedData under "CurSelectedPricedStation": name,
    /// address, price and features, with hours, rates, Pay in its zone, report issue and a
    /// favourite star in the toolbar. The hours and rates screens read the same SharedData entry.
    /// </summary>
    [Activity(Label = "Car Park")]
    public class VallaraOffStreetParkDetailActivity : VallaraBaseActivity<OffStreetStationDetailModel>
    {
        private IMenuItem mFavItem;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.OffStreetParkDetail);

            InitActivity();

            var station = (Application as ElbeZaDroidApp).SharedData["CurSelectedPricedStation"] as VallaraStationModel;
            BindingContext = new OffStreetStationDetailModel(station);

            FindViewById<TextView>(Resource.Id.tvName).Text = station.Name;
            FindViewById<TextView>(Resource.Id.tvAddress).Text = station.Address;
            // Cost is the price for the time range the station was loaded for.
            FindViewById<TextView>(Resource.Id.tvPrice).Text = station.Cost.HasValue ? station.Cost.Value.ToString("C2") : "No price available";
            FindViewById<TextView>(Resource.Id.tvFeature).Text = station.Features != null ? string.Join("\n", station.Features) : string.Empty;

            FindViewById<Button>(Resource.Id.btnHours).Click += (sender, e) =>
            {
                StartActivity(new Intent(this, typeof(VallaraHourActivity)));
            };

            FindViewById<Button>(Resource.Id.btnRate).Click += (sender, e) =>
            {
                StartActivity(new Intent(this, typeof(VallaraRatesActivity)));
            };

            // A car park in a pay zone can be paid for by app.
            var payButton = FindViewById<Button>(Resource.Id.btnPay);
            payButton.Visibility = station.ZoneId.HasValue ? ViewStates.Visible : ViewStates.Gone;
            payButton.Click += (sender, e) => PayInZone(BindingContext.GetZoneModel());

            FindViewById<Button>(Resource.Id.btnReportIssue).Click += (sender, e) =>
            {
                ReportIssue();
            };
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_fav_menu, menu);
            mFavItem = menu.FindItem(Resource.Id.menuFav);
            UpdateFavouriteItem(BindingContext.IsInFavourite());
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menuFav)
            {
                UpdateFavouriteItem(BindingContext.ToggleStationFavourite());
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void UpdateFavouriteItem(bool isFavourite)
        {
            mFavItem.SetTitle(isFavourite ? "Remove Favourite" : "Add Favourite");
        }
    }
}
