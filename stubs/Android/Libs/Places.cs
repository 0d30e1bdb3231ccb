// Stand-in for Google Play Services' Places library (Android.Gms.Location.Places) and the map
// model types it uses: predictions and places come from the places the host has given
// (Android.Host.Device.AddPlace), matched against the typed text; a place's id is its name.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Common.Apis;
using Android.Gms.Maps.Model;
using Android.Host;
using Android.Text.Style;

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Both values are stored as given, unlike the Maps LatLng, which clamps latitude to
        /// -90..90 and wraps longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Location.Places
{
    public static class PlacesClass
    {
        public static readonly Api GEO_DATA_API = new Api();

        public static IGeoDataApi GeoDataApi { get; } = new GeoData();
    }

    public sealed class AutocompleteFilter : Java.Lang.Object
    {
    }

    public interface IGeoDataApi : Java.Lang.IJavaObject
    {
        Task<AutocompletePredictionBuffer> GetAutocompletePredictionsAsync(GoogleApiClient client, string query, LatLngBounds bounds, AutocompleteFilter filter);

        Task<PlaceBuffer> GetPlaceByIdAsync(GoogleApiClient client, params string[] placeIds);
    }

    public interface IAutocompletePrediction : Java.Lang.IJavaObject
    {
        string PlaceId { get; }

        string GetPrimaryText(CharacterStyle matchStyle);

        string GetSecondaryText(CharacterStyle matchStyle);
    }

    public interface IPlace : Java.Lang.IJavaObject
    {
        string Id { get; }

        LatLng LatLng { get; }
    }

    public class DataBuffer<T> : Java.Lang.Object, IEnumerable<T>
    {
        readonly List<T> mItems;

        internal DataBuffer(IEnumerable<T> items)
        {
            mItems = items.ToList();
        }

        public int Count => mItems.Count;

        public T Get(int index) => mItems[index];

        /// <summary>
        /// Release does nothing here, so the items stay readable afterwards.
        /// </summary>
        public void Release()
        {
        }

        public IEnumerator<T> GetEnumerator() => mItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class AutocompletePredictionBuffer : DataBuffer<IAutocompletePrediction>
    {
        internal AutocompletePredictionBuffer(IEnumerable<IAutocompletePrediction> items) : base(items)
        {
        }
    }

    public sealed class PlaceBuffer : DataBuffer<IPlace>
    {
        internal PlaceBuffer(IEnumerable<IPlace> items) : base(items)
        {
        }
    }

    sealed class Place : Java.Lang.Object, IAutocompletePrediction, IPlace
    {
        public Place(string name, (double lat, double lng) position)
        {
            Id = name;
            LatLng = new LatLng(position.lat, position.lng);
        }

        public string Id { get; }

        public string PlaceId => Id;

        public LatLng LatLng { get; }

        /// <summary>
        /// The match style is ignored, so no matched text is marked. The primary text is the id up
        /// to its first comma, trimmed, and the secondary text is the trimmed rest after that
        /// comma, or empty if there is no comma.
        /// </summary>
        public string GetPrimaryText(CharacterStyle matchStyle) => Id.Split(',')[0].Trim();

        public string GetSecondaryText(CharacterStyle matchStyle) => Id.Contains(',') ? Id.Substring(Id.IndexOf(',') + 1).Trim() : "";
    }

    sealed class GeoData : Java.Lang.Object, IGeoDataApi
    {
        static List<Place> Find(System.Func<string, bool> match)
        {
            lock (Device.Places)
                return Device.Places.Where(p => match(p.Key)).Select(p => new Place(p.Key, p.Value)).ToList();
        }

        /// <summary>
        /// The client, bounds and filter are ignored. A prediction is any given place whose name
        /// contains the trimmed query, ignoring case.
        /// </summary>
        public Task<AutocompletePredictionBuffer> GetAutocompletePredictionsAsync(GoogleApiClient client, string query, LatLngBounds bounds, AutocompleteFilter filter) =>
            Task.FromResult(new AutocompletePredictionBuffer(Find(name => name.Contains(query.Trim(), System.StringComparison.OrdinalIgnoreCase))));

        public Task<PlaceBuffer> GetPlaceByIdAsync(GoogleApiClient client, params string[] placeIds) =>
            Task.FromResult(new PlaceBuffer(Find(name => placeIds.Contains(name, System.StringComparer.OrdinalIgnoreCase))));
    }
}
