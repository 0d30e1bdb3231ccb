/*
 * Broadcast receiver fired by the repeating alarm that CalendarPlugin schedules, and also at boot.
 * Each run queries the calendar provider for events overlapping a window that runs from the last
 * stored end (or now) to one hour ahead, keeping events whose location is set and does not match
 * the blacklist regex. If any remain, it connects a Google API client; once connected it reads the
 * last known location, geocodes each event location inside a box around it, and notifies for those
 * more than 500 m away. mContext, mEvents and mGoogleApiClient are set in OnReceive and carry
 * state into the connection callbacks.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Provider;
using Java.Util;
using Android.OS;
using Android.Locations;
using Android.Gms.Location;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.Database;

using EventModel = ValmeRio.Droid.Calendar.EventModel;
using Android.Net;
using Android.App;
using System.Text.RegularExpressions;
using Android.Support.V4.App;

namespace ValmeRio.Droid.Calendar
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class CalendarChecker : BroadcastReceiver, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        // Compared with Location.DistanceTo, which returns meters; only events farther away than
        // this are notified.
        private static float THRESHOLD_METERS = 500.0f;
        // In kilometers, so the distance given to LatLngDestPoint is in kilometers too.
        private static double EARTH_RADIUS = 6371.0f;
        // Fixed id: with several qualifying events, each notification replaces the last, and only
        // the final one stays visible.
        private static int NOTIFICATION_ID = 9998;

        private Context mContext;

        // Filled in OnReceive and read in OnConnected after the client connects.
        private List<EventModel> mEvents;

        private GoogleApiClient mGoogleApiClient;

        public override void OnReceive(Context context, Intent intent)
        {
            mContext = context;

            string blackList = CalendarPlugin.GetBlackList(context);

            // GetEndDate overwrites the stored start time, so GetStartDate must run first or it
            // would read the new value.
            Java.Util.Calendar startDate = GetStartDate(context);
            Java.Util.Calendar endDate = GetEndDate(context);

            Android.Net.Uri eventUri = CalendarContract.Events.ContentUri;
            string[] queryColumns = new string[] { "_id", "calendar_displayName", "title", "eventLocation", "dtstart", "dtend" };
            // Selects events that overlap the window. With a window of 10:00–11:00, an event from
            // 9:30 to 10:15 and one from 11:00 to 12:00 are included; one from 9:00 to 10:00 is
            // not, because its end is not after 10:00.
            string condition = "((dtend > ?) AND (dtstart <= ?))";
            string[] conditionValues = new string[] { startDate.TimeInMillis.ToString(), endDate.TimeInMillis.ToString() };

            ICursor eventCursor = context.ContentResolver.Query(eventUri, queryColumns, condition, conditionValues, null);
            mEvents = new List<EventModel>();

            if (eventCursor != null)
            {
                try
                {
                    while (eventCursor.MoveToNext())
                    {
                        int eventId = eventCursor.GetInt(0);
                        string eventCalendar = eventCursor.GetString(1);
                        string eventTitle = eventCursor.GetString(2);
                        string eventLocation = eventCursor.GetString(3);
                        long eventStartTime = eventCursor.GetLong(4);
                        long eventEndTime = eventCursor.GetLong(5);

                        // Events with no location text cannot be geocoded and are skipped.
                        if (!string.IsNullOrEmpty(eventLocation))
                        {
                            // IsMatch finds the pattern anywhere in the location, so "Home" also
                            // excludes "Home office". An invalid pattern throws, and the catch
                            // below ends the loop, keeping only the events collected so far.
                            if (blackList == null || !Regex.IsMatch(eventLocation, blackList))
                            {
                                mEvents.Add(new EventModel(eventId, eventCalendar, eventTitle, eventLocation, eventStartTime, eventEndTime));
                            }
                        }
                    }
                }
                catch(Exception)
                {
                }
                finally
                {
                    // The cursor is closed whether the loop finishes or throws.
                    eventCursor.Close();
                }

                // The location client is started only when at least one event qualifies.
                if(mEvents.Count > 0)
                {
                    CheckEvents(context);
                }
            }
        }

        public void OnConnected(Bundle connectionHint)
        {
            // GetLastLocation returns null when no fix is known; the client is then disconnected
            // and nothing is checked.
            Location currentLocation = LocationServices.FusedLocationApi.GetLastLocation(mGoogleApiClient);
            if(currentLocation == null)
            {
                mGoogleApiClient.Disconnect();
                return;
            }


            // The location is already read, so the client is released before the slower geocoding
            // starts.
            mGoogleApiClient.Disconnect();

            Geocoder coder = new Geocoder(mContext);
            // The corners lie 50 km away at bearings 225° and 45°, that is southwest and
            // northeast, about 35 km on each axis: 50·cos 45° ≈ 35.4 km, or roughly 0.32° of
            // latitude.
            Location bottomLeft = LatLngDestPoint(currentLocation, 225.0f, 50);
            Location topRight = LatLngDestPoint(currentLocation, 45.0f, 50);

            mEvents.ForEach(model =>
                {
                    CheckEvent(coder, currentLocation, model, bottomLeft, topRight);
                }
            );
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        // Starts from the end of the previous window if one is stored, else from now; -1 marks
        // "never stored".
        private Java.Util.Calendar GetStartDate(Context context)
        {
            Java.Util.Calendar start = Java.Util.Calendar.Instance;

            var pref = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);
            long time = pref.GetLong("startTime", -1);
            if (-1 != time)
            {
                start.TimeInMillis = time;
            }

            return start;
        }

        // Stores the new end as the next start. A run at 10:00 covers 10:00–11:00 and stores
        // 11:00; a run at 10:15 then covers 11:00–11:15.
        private Java.Util.Calendar GetEndDate(Context context)
        {
            Java.Util.Calendar end = Java.Util.Calendar.Instance;
            end.Add(CalendarField.Hour,1);

            var pref = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);
            pref.Edit().PutLong("startTime", end.TimeInMillis).Apply();

            return end;
        }

        private void CheckEvents(Context context)
        {
            // The receiver itself is the connection listener; Connect returns at once, and the
            // result arrives in OnConnected or OnConnectionFailed.
            mGoogleApiClient = new GoogleApiClient.Builder(context)
                                               .AddConnectionCallbacks(this)
                                               .AddOnConnectionFailedListener(this)
                                               .AddApi(LocationServices.API)
                                               .Build();
            mGoogleApiClient.Connect();
        }

        // Destination point on a sphere, given a start, a bearing in degrees and a distance in
        // kilometers along a great circle.
        private Location LatLngDestPoint(Location origin, double bearing, int distance)
        {
            double brng = Radians(bearing);
            double lat1 = Radians(origin.Latitude);
            double lon1 = Radians(origin.Longitude);

            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(distance / EARTH_RADIUS) +
                                    Math.Cos(lat1) * Math.Sin(distance / EARTH_RADIUS) * Math.Cos(brng));
            double a = Math.Atan2(Math.Sin(brng) * Math.Sin(distance / EARTH_RADIUS) * Math.Cos(lat1),
                                  Math.Cos(distance / EARTH_RADIUS) - Math.Sin(lat1) * Math.Sin(lat2));
            double lon2 = lon1 + a;

            // Wraps the longitude into [-π, π): 3.2 rad becomes (3.2 + 3π) mod 2π − π ≈ −3.083
            // rad.
            lon2 = (lon2 + 3 * Math.PI) % (2 * Math.PI) - Math.PI;

            return new Location(origin) { Latitude = Degrees(lat2), Longitude = Degrees(lon2) };
        }

        private double Radians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        private double Degrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        private void CheckEvent(Geocoder coder, Location currentLocation, EventModel model, Location bottomLeft, Location topRight)
        {
            try
            {
                // Asks for one match limited to the box; the geocoder's exceptions are caught per
                // event, so the remaining events are still checked.
                var addrs = coder.GetFromLocationName(model.Location, 1, bottomLeft.Latitude, bottomLeft.Longitude, topRight.Latitude, topRight.Longitude);
                if (addrs != null && addrs.Count > 0)
                {
                    var addr = addrs[0];

                    Location target = new Location("")
                    {
                        Latitude = addr.Latitude,
                        Longitude = addr.Longitude
                    };

                    var distance = target.DistanceTo(currentLocation);
                    // A geocoded point 450 m away is not notified; one 600 m away is.
                    if (distance > THRESHOLD_METERS)
                    {
                        NotifyEvent(model, addr);
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        private void NotifyEvent(EventModel model, Address address)
        {
            // These bundle keys match the ones CalendarCheckNotificationClickActivity reads.
            Bundle bundle = new Bundle();
            bundle.PutString("eventTitle", model.Title);
            bundle.PutString("eventLocation", model.Location);
            bundle.PutDouble("latitude", address.Latitude);
            bundle.PutDouble("longitude", address.Longitude);
            bundle.PutLong("eventStartTime", model.StartTime);
            bundle.PutLong("eventEndTime", model.EndTime);

            Intent intent = new Intent(mContext, typeof(CalendarCheckNotificationClickActivity))
                .PutExtras(bundle)                
                .SetFlags(ActivityFlags.NoHistory);

            NotificationCompat.Builder builder = new NotificationCompat.Builder(mContext)
                                  .SetSmallIcon(Resource.Drawable.Icon)
                                  .SetAutoCancel(true)
                                  .SetContentTitle("ElbeZa")
                                  .SetContentText("Upcoming event at " + model.Location)
                                  .SetContentIntent(PendingIntent.GetActivity(mContext, 0, intent, PendingIntentFlags.UpdateCurrent));
            NotificationManager nfm = mContext.GetSystemService(Context.NotificationService) as NotificationManager;
            nfm?.Notify(NOTIFICATION_ID, builder.Build());

        }

    }
}
