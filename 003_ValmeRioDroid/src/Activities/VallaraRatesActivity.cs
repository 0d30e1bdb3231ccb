/*
 * Shows a rate table whose source the calling screen picks through the "DataSource" extra, reading
 * the model that screen left in the app's SharedData. Every source goes through the same
 * RateViewModel with a name and a list of rates. The adapter flattens those rates once, when it is
 * built, into typed rows: header, price cells, then an optional footer, and the ListView recycles
 * each row type separately. A button on the screen calls ReportIssue.
 */
using System.Collections.Generic;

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
    /// Shows a rate table. The "DataSource" extra picks it: "Zone" is the selected zone of the
    /// shared ParkingZoneViewModel, "PayStatus" its running session; without the extra it is the
    /// car park in SharedData under "CurSelectedPricedStation".
    /// </summary>
    [Activity(Label = "Rates")]
    public class VallaraRatesActivity : VallaraBaseActivity<RateViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraRates_layout);

            InitActivity();

            // The caller must store the chosen entry in SharedData before starting this activity;
            // if the entry is missing or of another type, the "as" cast gives null and the next
            // line throws.
            var sharedData = (Application as ElbeZaDroidApp).SharedData;
            var dataSource = Intent.GetStringExtra("DataSource");
            // Any other value, including a missing extra, falls through to the car park branch.
            if (dataSource == "Zone")
            {
                var zone = (sharedData["ParkingZoneViewModel"] as ParkingZoneViewModel).CurrentSelZone;
                BindingContext = new RateViewModel(zone.ZoneName, zone.Rates);
            }
            else if (dataSource == "PayStatus")
            {
                var payStatus = (sharedData["ParkingZoneViewModel"] as ParkingZoneViewModel).PayStatus;
                BindingContext = new RateViewModel(payStatus.ZoneName, payStatus.Rates);
            }
            else
            {
                var station = sharedData["CurSelectedPricedStation"] as VallaraStationModel;
                BindingContext = new RateViewModel(station.Name, station.Rates);
            }

            // The rows are built once in the adapter's constructor, so later changes to
            // BindingContext.Rates are not shown.
            FindViewById<ListView>(Resource.Id.lstRates).Adapter = new RateListAdapter(this, BindingContext.Rates);

            FindViewById<Button>(Resource.Id.btnReportIssue).Click += (sender, e) =>
            {
                ReportIssue();
            };
        }

        /// <summary>
        /// Each rate group gives a header row with its label, one row per price and, when it has
        /// notes, a footer row with them.
        /// </summary>
        class RateListAdapter : BaseAdapter
        {
            /// <summary>
            /// These values are used as view type numbers, so they must stay 0, 1 and 2, below
            /// ViewTypeCount.
            /// </summary>
            private const int HEADER = 0;
            private const int CELL = 1;
            private const int FOOTER = 2;

            private LayoutInflater mInflater;
            /// <summary>
            /// Text2 is set only for price cells and is null in header and footer rows.
            /// </summary>
            private List<(int Type, string Text1, string Text2)> mRows = new List<(int, string, string)>();

            public RateListAdapter(Context context, List<RateModel> rates)
            {
                mInflater = LayoutInflater.From(context);
                // With rates null the list is empty, and a group with null Prices gives only its
                // header. A group with two prices and notes gives four rows (header, cell, cell,
                // footer); without notes it gives three.
                rates?.ForEach((rate) =>
                {
                    mRows.Add((HEADER, rate.Label, null));
                    rate.Prices?.ForEach((price) => mRows.Add((CELL, price.Label, price.Rate)));
                    if (!string.IsNullOrEmpty(rate.Notes))
                    {
                        mRows.Add((FOOTER, rate.Notes, null));
                    }
                });
            }

            public override int Count => mRows.Count;

            /// <summary>
            /// Must equal the number of row types; the ListView then hands GetView only a recycled
            /// view of the same type.
            /// </summary>
            public override int ViewTypeCount => 3;

            public override int GetItemViewType(int position)
            {
                return mRows[position].Type;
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
                var row = mRows[position];
                switch (row.Type)
                {
                    // Reusing convertView is safe only because it was made for the same type; see
                    // ViewTypeCount.
                    case HEADER:
                        convertView = convertView ?? mInflater.Inflate(Resource.Layout.Rate_row_header, parent, false);
                        convertView.FindViewById<TextView>(Resource.Id.tvRateHeaderTitle).Text = row.Text1;
                        break;
                    case CELL:
                        convertView = convertView ?? mInflater.Inflate(Resource.Layout.Rate_row_cell, parent, false);
                        convertView.FindViewById<TextView>(Resource.Id.tvDetail1).Text = row.Text1;
                        convertView.FindViewById<TextView>(Resource.Id.tvDetail2).Text = row.Text2;
                        break;
                    // Any type other than header or cell is a footer.
                    default:
                        convertView = convertView ?? mInflater.Inflate(Resource.Layout.Rate_row_footer, parent, false);
                        convertView.FindViewById<TextView>(Resource.Id.tvRateFooterTitle).Text = row.Text1;
                        break;
                }

                return convertView;
            }
        }
    }
}
