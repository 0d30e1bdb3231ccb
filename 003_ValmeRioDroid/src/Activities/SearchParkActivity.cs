/*
 * Place picker for the search. With the field empty it lists the places stored in Realm from
 * earlier choices, newest first. As the user types, it asks the Places API, through a
 * GoogleApiClient, for autocomplete predictions, and a request counter lets only the latest reply
 * reach the list. Choosing a row fetches a position if the place is not stored yet, writes or
 * updates the stored place, and returns its PlaceId for the caller to read back from Realm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location.Places;
using Android.OS;
using Android.Views;
using Android.Widget;

using Realms;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Looks up the place to search car parks around: with the field empty, the places searched
    /// before, newest first; typing lists the Places library's suggestions. The chosen place is
    /// stored as a SearchedPlace and its id returned under INTENT_SEARCH_PLACE.
    /// </summary>
    [Activity(Label = "Search")]
    public class SearchParkActivity : VallaraBaseActivity<VallaraViewModel>
    {
        private GoogleApiClient mGoogleApiClient;
        private EditText mEditSearch;
        private TextView mListTitle;
        private BaseAdapter mAdapter;
        // Stored places, or the suggestions (not stored, without a position yet).
        private List<SearchedPlace> mPlaces = new List<SearchedPlace>();
        // Only the suggestions for the latest text are shown.
        private int mRequest;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SearchPark);

            InitActivity();

            // The client stays connected for the activity's lifetime and is disconnected in
            // OnDestroy.
            mGoogleApiClient = new GoogleApiClient.Builder(this).AddApi(PlacesClass.GEO_DATA_API).Build();
            mGoogleApiClient.Connect();

            mEditSearch = FindViewById<EditText>(Resource.Id.editSearch);
            mListTitle = FindViewById<TextView>(Resource.Id.listTitle);
            var list = FindViewById<ListView>(Resource.Id.suggestionList);
            list.Adapter = mAdapter = new PlaceListAdapter(this);
            // The row is taken from mPlaces as it is at click time, the same list the adapter drew
            // from.
            list.ItemClick += (sender, e) => ChoosePlace(mPlaces[e.Position]);
            // Every text change starts a new lookup with the trimmed text.
            mEditSearch.TextChanged += (sender, e) => Suggest(mEditSearch.Text.Trim());

            // Empty text opens the screen on the recent-searches list.
            Suggest(string.Empty);
        }

        protected override void OnDestroy()
        {
            mGoogleApiClient.Disconnect();
            base.OnDestroy();
        }

        private async void Suggest(string text)
        {
            // Example: typing "ab" sends request 1 for "a" and request 2 for "ab". If the reply
            // for "a" arrives last, 1 no longer equals mRequest and it is dropped. Clearing the
            // field also bumps the counter, so late suggestions never replace the recent list.
            var request = ++mRequest;
            if (text.Length == 0)
            {
                var realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
                // Places read here are managed Realm objects that already hold positions, which
                // ChoosePlace detects through IsManaged.
                ShowPlaces("Recent searches", realm.All<SearchedPlace>().OrderByDescending(p => p.LastSearchedDate).ToList());
                return;
            }

            var predictions = await PlacesClass.GeoDataApi.GetAutocompletePredictionsAsync(mGoogleApiClient, text, null, null);
            var places = predictions.Select(p => new SearchedPlace { PlaceId = p.PlaceId, PrimaryText = p.GetPrimaryText(null), SecondaryText = p.GetSecondaryText(null) }).ToList();
            // The texts are read into new SearchedPlace objects before the prediction buffer is
            // released.
            predictions.Release();
            if (request == mRequest)
                ShowPlaces("Suggestions", places);
        }

        private void ShowPlaces(string title, List<SearchedPlace> places)
        {
            mListTitle.Text = title;
            mPlaces = places;
            mAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// A suggestion gets its position from the Places library; the place is stored (or its
        /// stored copy updated) with the time it was searched.
        /// </summary>
        private async void ChoosePlace(SearchedPlace place)
        {
            double latitude = place.Latitude, longitude = place.Longitude;
            // Suggestions are unmanaged and have no position yet, so one is fetched by PlaceId; a
            // stored place already has its position.
            if (!place.IsManaged)
            {
                var found = await PlacesClass.GeoDataApi.GetPlaceByIdAsync(mGoogleApiClient, place.PlaceId);
                var position = found.Count > 0 ? found.Get(0).LatLng : null;
                found.Release();
                // If no place or position is found, nothing is stored and the screen stays open.
                if (position == null)
                    return;
                latitude = position.Latitude;
                longitude = position.Longitude;
            }

            var realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            realm.Write(() =>
            {
                // Looking up by PlaceId before adding keeps one stored entry per place, so
                // choosing it again only refreshes its texts, position and time.
                var stored = realm.All<SearchedPlace>().FirstOrDefault(p => p.PlaceId == place.PlaceId) ?? realm.Add(new SearchedPlace { PlaceId = place.PlaceId });
                stored.PrimaryText = place.PrimaryText;
                stored.SecondaryText = place.SecondaryText;
                stored.Latitude = latitude;
                stored.Longitude = longitude;
                // Sortable text, so the newest sorts first.
                stored.LastSearchedDate = DateTime.Now.ToString("o");
            });

            // Only the id is returned; the caller reads the place back from Realm, where the write
            // above has just put it.
            SetResult(Result.Ok, new Intent().PutExtra(INTENT_SEARCH_PLACE, place.PlaceId));
            Finish();
        }

        class PlaceListAdapter : BaseAdapter
        {
            private SearchParkActivity mOwner;

            public PlaceListAdapter(SearchParkActivity owner)
            {
                mOwner = owner;
            }

            public override int Count
            {
                // Count reads the owner's current list, so ShowPlaces only has to swap the list
                // and notify.
                get { return mOwner.mPlaces.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                // No item objects are exposed; clicks use the position into mPlaces instead.
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled row is reused, and only its two texts are reset.
                convertView = convertView ?? LayoutInflater.From(mOwner).Inflate(Resource.Layout.SearchPlaceCell, parent, false);

                var place = mOwner.mPlaces[position];
                convertView.FindViewById<TextView>(Resource.Id.tvPlacePrimary).Text = place.PrimaryText;
                convertView.FindViewById<TextView>(Resource.Id.tvPlaceSecondary).Text = place.SecondaryText;

                return convertView;
            }
        }
    }
}
