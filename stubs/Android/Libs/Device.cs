// Part of the Android stand-in: the device events that the example program and the tests send
// (location fixes, beacons in range, geofence transitions, calendar events, push messages, radio
// states, boot), and the device state that the peripheral libraries in Libs/ read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Locations;
using Com.Bluecats.Sdk;

namespace Android.Host
{
    /// <summary>The profile the Facebook stand-in signs in with; Token defaults to "fbtoken-" + Id.</summary>
    public sealed class FacebookProfile
    {
        public FacebookProfile(string id, string firstName, string lastName, string email, string token = null)
        {
            Id = id;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Token = token;
        }

        public string Id { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string Email { get; }
        public string Token { get; }
    }

    /// <summary>
    /// Device events. Each call runs on the app's UI thread and returns when the app is idle
    /// (through <see cref="Host.Run"/>).
    /// </summary>
    public static class Device
    {
        static Location sLocation;
        static int sNextEventId = 1;

        internal static readonly List<LocationCallback> LocationCallbacks = new List<LocationCallback>();
        internal static readonly List<(IGeofence fence, PendingIntent intent)> Geofences = new List<(IGeofence, PendingIntent)>();
        internal static readonly List<BCBeaconManagerCallback> BeaconCallbacks = new List<BCBeaconManagerCallback>();
        internal static readonly List<(BCTrigger trigger, IBCEventManagerCallback callback)> BeaconTriggers = new List<(BCTrigger, IBCEventManagerCallback)>();
        internal static readonly List<Dictionary<string, object>> CalendarEvents = new List<Dictionary<string, object>>();
        internal static readonly Dictionary<string, (double lat, double lng)> Places = new Dictionary<string, (double, double)>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Bluetooth on (the default) or off; BlueCats ranges only while it is on.</summary>
        public static bool Bluetooth { get; private set; } = true;

        /// <summary>Mobile data connected (the default) or not, as ConnectivityManager reports it.</summary>
        public static bool DataConnection { get; private set; } = true;

        /// <summary>The profile a Facebook log-in answers with; null makes the log-in cancel.</summary>
        public static FacebookProfile FacebookProfile { get; set; }

#pragma warning disable CA2255 // the library registers its system services when it loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void RegisterServices()
        {
            Host.SystemServices[Context.LocationService] = c => new LocationManager();
            Host.SystemServices[Context.ConnectivityService] = c => new Android.Net.ConnectivityManager();
        }

        internal static void Post(Action action) => Host.Post(action);

        internal static Location LastLocation() => sLocation == null ? null : new Location(sLocation);

        /// <summary>A location fix: the fused location client answers with it and registered LocationCallbacks get it.</summary>
        public static void SetLocation(double lat, double lng)
        {
            Host.Run(() =>
            {
                sLocation = new Location(LocationManager.GpsProvider) { Latitude = lat, Longitude = lng };
                List<LocationCallback> callbacks;
                lock (LocationCallbacks)
                    callbacks = LocationCallbacks.ToList();
                foreach (var callback in callbacks)
                    callback.OnLocationResult(new LocationResult(LastLocation()));
            });
        }

        /// <summary>
        /// One ranging pass of the BlueCats SDK with these beacons in range (none: nothing in range).
        /// While the SDK purrs and Bluetooth is on, beacon manager callbacks get the list and each
        /// monitored trigger fires, after its filters (closest beacon, minimum interval on the
        /// host clock) and its repeat count.
        /// </summary>
        public static void Beacons(params (string uuid, int major, int minor, int rssi)[] beacons)
        {
            Host.Run(() =>
            {
                if (!Bluetooth || BlueCatsSDK.Status != BlueCatsSDK.BCStatus.BcStatusPurring)
                    return;
                var ranged = beacons.Select(b => (IBCBeacon)new Beacon(b.uuid, b.major, b.minor, b.rssi)).ToList();
                List<BCBeaconManagerCallback> callbacks;
                lock (BeaconCallbacks)
                    callbacks = BeaconCallbacks.ToList();
                foreach (var callback in callbacks)
                    callback.DidRangeBeacons(ranged.ToList());
                if (ranged.Count == 0)
                    return;
                List<(BCTrigger trigger, IBCEventManagerCallback callback)> triggers;
                lock (BeaconTriggers)
                    triggers = BeaconTriggers.ToList();
                foreach (var (trigger, callback) in triggers)
                {
                    var filters = trigger.Filters.OfType<BCEventFilter>().ToList();
                    long interval = filters.Select(f => f.MinInterval).DefaultIfEmpty(0).Max();
                    if (trigger.Fired > trigger.RepeatCount || (trigger.Fired > 0 && Host.NowMillis - trigger.LastFired < interval))
                        continue;
                    trigger.Fired++;
                    trigger.LastFired = Host.NowMillis;
                    var heard = filters.Any(f => f.ClosestBeacon) ? ranged.OrderByDescending(b => b.RSSI.IntValue()).Take(1).ToList() : ranged.ToList();
                    callback.OnTriggeredEvent(new BCTriggeredEvent(trigger.Identifier, heard));
                }
            });
        }

        /// <summary>
        /// The device enters (or leaves) the geofence with this request id: sends the PendingIntent
        /// it was added with, filled in so that GeofencingEvent.FromIntent reads the transition.
        /// False when no such fence is registered.
        /// </summary>
        public static bool GeofenceTransition(string requestId, bool enter)
        {
            List<PendingIntent> intents;
            lock (Geofences)
                intents = Geofences.Where(f => f.fence.RequestId == requestId).Select(f => f.intent).Distinct().ToList();
            Host.Run(() =>
            {
                foreach (var intent in intents)
                {
                    var fillIn = new Intent()
                        .PutExtra(GeofencingEvent.ExtraTransition, enter ? Geofence.GeofenceTransitionEnter : Geofence.GeofenceTransitionExit)
                        .PutExtra(GeofencingEvent.ExtraFences, new[] { requestId });
                    intent.Send(Host.Application, Result.Ok, fillIn);
                }
            });
            return intents.Count > 0;
        }

        /// <summary>An event in the device calendar; its location geocodes to (lat, lng).</summary>
        public static void AddCalendarEvent(string title, string location, double lat, double lng, DateTime start, DateTime end)
        {
            lock (CalendarEvents)
            {
                CalendarEvents.Add(new Dictionary<string, object>
                {
                    ["_id"] = sNextEventId++,
                    ["calendar_displayName"] = "Calendar",
                    ["title"] = title,
                    ["eventLocation"] = location,
                    ["dtstart"] = new DateTimeOffset(start).ToUnixTimeMilliseconds(),
                    ["dtend"] = new DateTimeOffset(end).ToUnixTimeMilliseconds(),
                });
            }
            if (location != null)
                AddPlace(location, lat, lng);
        }

        /// <summary>A place the Geocoder and the Places library find by its name ("Primary, secondary").</summary>
        public static void AddPlace(string name, double lat, double lng)
        {
            lock (Places)
                Places[name.Trim()] = (lat, lng);
        }

        /// <summary>A push message: the app's FirebaseMessagingService gets it in OnMessageReceived.</summary>
        public static void Push(string from, IDictionary<string, string> data)
        {
            var type = Host.AppAssembly.GetTypes().First(t => !t.IsAbstract && typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t));
            Host.Run(() =>
            {
                var intent = new Intent(Host.Application, type).SetAction(Firebase.Messaging.FirebaseMessagingService.ActionMessagingEvent);
                intent.PutExtra(Firebase.Messaging.FirebaseMessagingService.ExtraFrom, from);
                foreach (var pair in data ?? new Dictionary<string, string>())
                    intent.PutExtra(pair.Key, pair.Value);
                Host.Application.StartService(intent);
            });
        }

        public static void SetBluetooth(bool on) => ThroughSettings(() => Bluetooth = on);

        public static void SetDataConnection(bool on) => ThroughSettings(() => DataConnection = on);

        // The user switches the radio in the system settings: the screen on top is stopped meanwhile
        // and comes back afterwards, as on a phone.
        static void ThroughSettings(Action change)
        {
            Host.Run(() =>
            {
                var top = Host.CurrentActivity;
                if (top?.State != Activity.Life.Resumed)
                {
                    change();
                    return;
                }
                top.PerformPause();
                top.PerformStop();
                change();
                top.PerformStart();
                top.PerformResume();
            });
        }

        /// <summary>The device has booted: BOOT_COMPLETED goes to the receivers that filter for it.</summary>
        public static void Boot()
        {
            Host.Run(() => Host.Application.SendBroadcast(new Intent(Intent.ActionBootCompleted)));
        }

        /// <summary>Clears the device state (fixes, fences, beacon callbacks, calendar, radios, profile) for a new launch.</summary>
        internal static void Reset()
        {
            sLocation = null;
            lock (LocationCallbacks)
                LocationCallbacks.Clear();
            lock (Geofences)
                Geofences.Clear();
            lock (BeaconCallbacks)
                BeaconCallbacks.Clear();
            lock (BeaconTriggers)
                BeaconTriggers.Clear();
            lock (CalendarEvents)
                CalendarEvents.Clear();
            lock (Places)
                Places.Clear();
            Bluetooth = true;
            DataConnection = true;
            FacebookProfile = null;
            BlueCatsSDK.Reset();
        }
    }
}
