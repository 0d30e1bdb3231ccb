// Stand-in for android.location (Android.Locations): fixes come from the host (Device.SetLocation);
// the geocoder knows the places the host named in calendar events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
        }

        public Location(Location l)
        {
            Latitude = l.Latitude;
            Longitude = l.Longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        // Great-circle distance in meters.
        public float DistanceTo(Location dest)
        {
            double rad = Math.PI / 180;
            double dLat = (dest.Latitude - Latitude) * rad, dLng = (dest.Longitude - Longitude) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Latitude * rad) * Math.Cos(dest.Latitude * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return (float)(2 * 6371008.8 * Math.Asin(Math.Min(1, Math.Sqrt(a))));
        }
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public sealed class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context)
        {
        }

        // Looks the name up among the known places; the box only ranks places on a phone, so it
        // is not used here.
        public IList<Address> GetFromLocationName(string locationName, int maxResults, double lowerLeftLatitude, double lowerLeftLongitude, double upperRightLatitude, double upperRightLongitude)
        {
            var result = new List<Address>();
            lock (Device.Places)
            {
                if (locationName != null && Device.Places.TryGetValue(locationName.Trim(), out var place) && maxResults > 0)
                    result.Add(new Address { Latitude = place.lat, Longitude = place.lng });
            }
            return result;
        }
    }

    // Location is always switched on in the stand-in.
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        public bool IsLocationEnabled => true;

        public bool IsProviderEnabled(string provider) => true;
    }
}
