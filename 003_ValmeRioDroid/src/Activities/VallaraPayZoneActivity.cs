/*
 * Lets the user find parking zones by typed name or number, or near the device's location, and
 * lists them; a tapped row's zone goes to PayInZone. Both searches take a new request number from
 * mRequest and draw only if no later search has started since. ShowZones swaps in the new list,
 * refreshes the adapter, and sets which of the list title, the message and the tip is visible. The
 * adapter holds no copy of its own: it reads mZones through its owner, so the row count and a
 * click's position always refer to the same list.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.Payment;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Pay-by-app starts here: the zones whose name or number the user types, or the zones near
    /// the device; a tapped zone goes on to its vehicle and card selector.
    /// </summary>
    [Activity(Label = "@string/parking_zone")]
    public class VallaraPayZoneActivity : VallaraBaseActivity<VallaraViewModel>
    {
        private EditText mEditZone;
        private TextView mTvTip;
        private TextView mTvSearchingTip;
        private TextView mTvListTitle;
        private View mListTitleContainer;
        /// <summary>
        /// Replaced, never edited in place, by ShowZones; it is never null, so Count and the click
        /// handler need no null check.
        /// </summary>
        private List<ZoneModel> mZones = new List<ZoneModel>();
        private BaseAdapter mAdapter;
        // Only the answer to the latest request is shown.
        private int mRequest;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraPayZoneActivity);

            InitActivity();

            mEditZone = FindViewById<EditText>(Resource.Id.editZoneName);
            mTvTip = FindViewById<TextView>(Resource.Id.tvTip);
            mTvSearchingTip = FindViewById<TextView>(Resource.Id.tvSearchingTip);
            mListTitleContainer = FindViewById(Resource.Id.zoneListTitleContainer);
            mTvListTitle = FindViewById<TextView>(Resource.Id.tvZoneListTitle);
            var zoneList = FindViewById<ListView>(Resource.Id.zoneList);
            // The adapter keeps a reference to this activity and reads mZones through it.
            zoneList.Adapter = mAdapter = new ZoneListAdapter(this);
            // e.Position indexes the same mZones the adapter counted, so the tapped row and the
            // zone match.
            zoneList.ItemClick += (sender, e) => PayInZone(mZones[e.Position]);

            // Every text change starts a search; text that is only spaces trims to empty and
            // clears the list.
            mEditZone.TextChanged += (sender, e) => SearchZone(mEditZone.Text.Trim());
            FindViewById<Button>(Resource.Id.btnNearby).Click += (sender, e) => ListNearbyZones();
        }

        /// <summary>
        /// Called on every keystroke, so answers can come back out of order; the number taken here
        /// decides which one is drawn.
        /// </summary>
        private async void SearchZone(string zoneName)
        {
            // Taken even when the text is empty, so clearing the box also drops any answer still
            // in flight. Typing "a" takes 1, "ab" takes 2, clearing takes 3; when answer 2
            // arrives, 2 ≠ 3 and it is ignored.
            var request = ++mRequest;
            if (zoneName.Length == 0)
            {
                // titleId 0 is never looked up, because GetString runs only when there are zones.
                ShowZones(null, 0, null);
                return;
            }

            ShowZones(null, 0, "Searching...");
            var response = await new PaymentAPIService().ZoneSearchAsync(zoneName);
            // On failure the zones are null, so ErrMsg shows; a successful but empty answer with
            // no ErrMsg brings the tip back.
            if (request == mRequest)
                ShowZones(response.Result == Status.Success ? response.Zones : null, Resource.String.select_parking_zone, response.ErrMsg);
        }

        private async void ListNearbyZones()
        {
            var request = ++mRequest;
            ShowZones(null, 0, "Searching...");
            // Uses the location stored in VallaraApp.Instance at the moment of the tap.
            var response = await new PaymentAPIService().ZoneInitAsync(VallaraApp.Instance.CurLocation);
            if (request == mRequest)
                ShowZones(response.Result == Status.Success ? response.Zones : null, Resource.String.nearby_parking_zone, response.ErrMsg);
        }

        /// <summary>
        /// The zones under their title, or else the message; the tip shows while there is neither.
        /// </summary>
        private void ShowZones(List<ZoneModel> zones, int titleId, string message)
        {
            // A null list becomes an empty one.
            mZones = zones ?? new List<ZoneModel>();
            mAdapter.NotifyDataSetChanged();
            bool hasZones = mZones.Count > 0;
            mListTitleContainer.Visibility = hasZones ? ViewStates.Visible : ViewStates.Gone;
            if (hasZones)
                mTvListTitle.Text = GetString(titleId);

            bool hasMessage = !hasZones && !string.IsNullOrEmpty(message);
            mTvSearchingTip.Text = hasMessage ? message : string.Empty;
            mTvSearchingTip.Visibility = hasMessage ? ViewStates.Visible : ViewStates.Gone;
            // The tip shows only when there are no zones and no message.
            mTvTip.Visibility = hasZones || hasMessage ? ViewStates.Gone : ViewStates.Visible;
        }

        class ZoneListAdapter : BaseAdapter
        {
            private VallaraPayZoneActivity mOwner;

            public ZoneListAdapter(VallaraPayZoneActivity owner)
            {
                mOwner = owner;
            }

            public override int Count
            {
                get { return mOwner.mZones.Count; }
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
                // Reuses the recycled row when the list passes one and inflates ZoneCell only when
                // it does not.
                convertView = convertView ?? LayoutInflater.From(mOwner).Inflate(Resource.Layout.ZoneCell, parent, false);

                var zone = mOwner.mZones[position];
                convertView.FindViewById<TextView>(Resource.Id.tvZoneLabel).Text = zone.ZoneName;
                convertView.FindViewById<TextView>(Resource.Id.tvZoneDetail).Text = zone.Desc;

                return convertView;
            }
        }
    }
}
