/*
 * Reports the device position to Listener through the fused location provider, throttled so that
 * the first position after a reset is always passed on and later ones only when at least 2 km from
 * the last position passed on. StartUpdatingLocation first publishes the last known location, or a
 * default region location when none exists. It then checks the location settings and subscribes to
 * periodic updates once. The callback class feeds those updates into the same OnLocationChanged
 * path. StopUpdatingLocation unsubscribes and clears the flag, so a later start subscribes again.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using ValmeRio.Models;
using ValmeRio.Services.Geo;
using Location = Android.Locations.Location;

namespace ValmeRio.Droid.DI
{
    public class GeoLocationService : VallaraGeoLocationService
    {
        class LocationUpdateCallbackImpl: LocationCallback
        {
            GeoLocationService mOwner;
            public LocationUpdateCallbackImpl(GeoLocationService owner)
            {
                mOwner = owner;
            }

            public override void OnLocationResult(LocationResult result)
            {
                if (result == null)
                    return;

                // Only the most recent fix of a batch is forwarded.
                mOwner.OnLocationChanged(result.LastLocation);
            }
        }

        Context mContext;
        FusedLocationProviderClient mFusedLocPrvClient;
        LocationRequest mLocRequest;
        LocationSettingsRequest mLocSettingsReq;
        SettingsClient mSettingsClient;
        /// <summary>
        /// Set only after both the settings check and the update request succeed; it keeps the
        /// callback from being registered twice.
        /// </summary>
        bool mIsReqeustTrackingLoc;
        LocationUpdateCallbackImpl mLocationCallbackImpl;

        /// <summary>
        /// Values are in milliseconds: updates come about every 10 s, and never more often than
        /// every 5 s.
        /// </summary>
        private const int INTERVAL_UPDATE = 10000;
        private const int INTERVAL_FASTEST_UPDATE = 5000;
        private const int REQEUST_CHECK_SETTINGS = 1;
        private const string REQUESTING_LOCATION_UPDATES_KEY = "ReqeustLocationUpdatesKey";

        public GeoLocationService(Context context)
        {
            mContext = context;
            mFusedLocPrvClient = LocationServices.GetFusedLocationProviderClient(mContext);
            mLocRequest = new LocationRequest()
                .SetInterval(INTERVAL_UPDATE)
                .SetFastestInterval(INTERVAL_FASTEST_UPDATE)
                .SetPriority(LocationRequest.PriorityHighAccuracy);
            mLocSettingsReq = new LocationSettingsRequest.Builder()
                .AddLocationRequest(mLocRequest)
                .Build();
            mSettingsClient = LocationServices.GetSettingsClient(mContext);
            mLocationCallbackImpl = new LocationUpdateCallbackImpl(this);
        }

        private Android.Locations.Location mLastLoc;

        public override void LocateMe()
        {
            // Clearing the last reported location makes the next position be published whatever
            // its distance.
            mLastLoc = null;
            StartUpdatingLocation();
        }

        /// <summary>
        /// Being async void, the method cannot be awaited by callers, and its failures are handled
        /// inside.
        /// </summary>
        public override async void StartUpdatingLocation()
        {
            Android.Locations.Location currentLoc = null;

            currentLoc = await mFusedLocPrvClient.GetLastLocationAsync();

            if (currentLoc == null)
            {
                // When there is no last known fix, a default region location is published so that
                // Listener still gets a position.
                var loc = GlobalConfig.GetDefaultRegionLocation("AU");
                currentLoc = new Android.Locations.Location("default");
                currentLoc.Latitude = loc.LatLng.Latitude;
                currentLoc.Longitude = loc.LatLng.Longitude;
            }

            OnLocationChanged(currentLoc);

            if (mIsReqeustTrackingLoc)
                return;

            try
            {
                // Throws ApiException when the settings do not meet the request. In that case no
                // subscription happens and the flag stays false, so the next call tries again.
                await mSettingsClient.CheckLocationSettingsAsync(mLocSettingsReq);
                await mFusedLocPrvClient.RequestLocationUpdatesAsync(mLocRequest, mLocationCallbackImpl, null);
                mIsReqeustTrackingLoc = true;
            }
            catch(ApiException apiEx)
            {
                switch (apiEx.StatusCode) {
                    case CommonStatusCodes.ResolutionRequired:
                        try {
                            var resolvable = (ResolvableApiException)apiEx;
                        } catch (IntentSender.SendIntentException) {
                        }
                        break;
                    case LocationSettingsStatusCodes.SettingsChangeUnavailable:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        public override void StopUpdatingLocation()
        {
            if (!mIsReqeustTrackingLoc)
                return;
            // The flag is cleared before removal completes, so a start issued right after this
            // call will subscribe again.
            mIsReqeustTrackingLoc = false;
            mFusedLocPrvClient.RemoveLocationUpdatesAsync(mLocationCallbackImpl).ContinueWith(task =>
            {
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }

        /// <summary>
        /// Example: after reporting A, a fix 1500 m from A is dropped and A stays the reference; a
        /// later fix 2100 m from A is reported and becomes the new reference.
        /// </summary>
        private void OnLocationChanged(Android.Locations.Location location)
        {
            if (mLastLoc == null)
            {
                if (location == null)
                    return;

                mLastLoc = location;
                Listener?.OnUpdatedLocation(location.Latitude, location.Longitude);
            }
            else
            {
                // 2km for notification.
                if (mLastLoc.DistanceTo(location) >= 2000f)
                {
                    mLastLoc = location;
                    Listener?.OnUpdatedLocation(location.Latitude, location.Longitude);
                }
            }
        }
    }
}
