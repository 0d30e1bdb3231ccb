/*
 * Shows a station's trading hours in a list. OnCreate takes the selected station from the
 * application's shared data and wraps it in a HoursViewModel as the binding context. A nested
 * adapter then reads that view model's Hours by position. Either the list or a no-data message is
 * shown, depending on whether the station has trading hours, and a "Viewed Hours" audit event is
 * logged in the background.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ValmeRio.Models;
using ValmeRio.ViewModels;
using Android.Support.V4.Content;
using ValmeRio.Droid.Utilities;
using Android.Support.V4.App;
using ValmeRio.Droid.Extensions;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Hours")]
    public class VallaraHourActivity : VallaraBaseActivity<HoursViewModel>
    {
        private ListView mHourView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraHour_layout);


            // The "CurSelectedPricedStation" entry must hold a VallaraStationModel before this
            // activity starts; otherwise station is null and the TradingHours checks below throw.
            var station = (Application as ElbeZaDroidApp).SharedData["CurSelectedPricedStation"] as VallaraStationModel;
            // Set before the adapter is created, because the adapter's Count and GetView read
            // Hours through BindingContext.
            BindingContext = new HoursViewModel(station);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);


            mHourView = FindViewById<ListView>(Resource.Id.lstHours);
            mHourView.Adapter = new HourListAdapter(this);
            // Exactly one of the two views is visible: with zero trading hours the message shows
            // and the list is hidden.
            FindViewById<TextView>(Resource.Id.tvNoData).Visibility = station.TradingHours.Count > 0 ?
 ViewStates.Gone : ViewStates.Visible;
            mHourView.Visibility = station.TradingHours.Count > 0 ?
 ViewStates.Visible : ViewStates.Gone;

            // Not awaited, so OnCreate returns and the screen appears without waiting for the
            // audit call to finish.
            System.Threading.Tasks.Task.Run(async () =>
            {
                var viewModel = BindingContext;
                AuditEventModel param = new AuditEventModel()
                {
                    EventType = "Viewed Hours",

                    StationId = viewModel.StationId,

                };
                await viewModel.LogAuditEvent(param);
            });
            
        }
        /// <summary>
        /// Keeps a row's two text views on the row's Tag so recycled rows skip FindViewById.
        /// </summary>
        private class HourCellViewHolder : Java.Lang.Object
        {
            public TextView DetailView1 { get; set; }
            public TextView DetailView2 { get; set; }
        }

        class HourListAdapter : BaseAdapter
        {
            private VallaraHourActivity mOwner;
            private LayoutInflater mInflater;

            public HourListAdapter(VallaraHourActivity owner)
            {
                mOwner = owner;
                mInflater = owner.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            }

            public override int Count
            {
                get
                {
                    // A null Hours collection counts as zero rows, so the list stays empty.
                    if (mOwner.BindingContext.Hours == null)
                        return 0;

                    return mOwner.BindingContext.Hours.Count();
                }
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
                // A null convertView means no recycled row is available, so one is inflated and
                // given a holder; otherwise the existing holder is reused and only its two texts
                // are overwritten.
                if (convertView == null)
                {
                    convertView = mInflater.Inflate(Resource.Layout.Rate_row_cell, parent, false);
                    var holder = new HourCellViewHolder()
                    {
                        DetailView1 = convertView.FindViewById<TextView>(Resource.Id.tvDetail1),
                        DetailView2 = convertView.FindViewById<TextView>(Resource.Id.tvDetail2)
                    };

                    convertView.Tag = holder;
                }

                (convertView.Tag as HourCellViewHolder).DetailView1.Text = mOwner.BindingContext.Hours[position].Label;
                (convertView.Tag as HourCellViewHolder).DetailView2.Text = mOwner.BindingContext.Hours[position].TimeLabel;

                return convertView;
            }
        }
    }
}
