// Stand-in for Google Play Services (Android.Gms.Common, .Apis, .Tasks, .Location): always
// available; location fixes and geofence transitions come from the host (Android.Host.Device).
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.Gms.Common
{
    /// <summary>
    /// Only success paths are reachable here: answers come from the UI thread's queue through
    /// Device.Post. The exception and status-code types can be named but are never produced, so app
    /// code that handles ApiException, ResolvableApiException or these codes does not run.
    /// </summary>
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
    }
}

namespace Android.Gms.Common.Apis
{
    public sealed class Api : Java.Lang.Object
    {
    }

    public class CommonStatusCodes : Java.Lang.Object
    {
        public const int ResolutionRequired = 6;
    }

    public class ApiException : Java.Lang.Exception
    {
        public ApiException(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }

    public class ResolvableApiException : ApiException
    {
        public ResolvableApiException(int statusCode) : base(statusCode)
        {
        }
    }

    // Connecting always succeeds; OnConnected comes from the UI thread's queue, as on a phone.
    public abstract class GoogleApiClient : Java.Lang.Object
    {
        public interface IConnectionCallbacks : Java.Lang.IJavaObject
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener : Java.Lang.IJavaObject
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public abstract void Connect();

        public abstract void Disconnect();

        public sealed class Builder : Java.Lang.Object
        {
            readonly List<IConnectionCallbacks> mCallbacks = new List<IConnectionCallbacks>();

            public Builder(Context context)
            {
            }

            public Builder AddApi(Api api) => this;

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                mCallbacks.Add(listener);
                return this;
            }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) => this;

            public GoogleApiClient Build() => new Client(mCallbacks);
        }

        sealed class Client : GoogleApiClient
        {
            readonly List<IConnectionCallbacks> mCallbacks;

            public Client(List<IConnectionCallbacks> callbacks)
            {
                mCallbacks = callbacks;
            }

            public override void Connect()
            {
                Device.Post(() => mCallbacks.ForEach(c => c.OnConnected(null)));
            }

            public override void Disconnect()
            {
            }
        }
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener : Java.Lang.IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener : Java.Lang.IJavaObject
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public abstract class Task : Java.Lang.Object
    {
        public abstract Task AddOnSuccessListener(IOnSuccessListener listener);

        public abstract Task AddOnFailureListener(IOnFailureListener listener);
    }

    // A task that has already succeeded; listeners are called from the UI thread's queue.
    sealed class SucceededTask : Task
    {
        public override Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            Device.Post(() => listener.OnSuccess(null));
            return this;
        }

        public override Task AddOnFailureListener(IOnFailureListener listener) => this;
    }
}

namespace Android.Gms.Location
{
    using Location = Android.Locations.Location;

    public static class LocationServices
    {
        public static Android.Gms.Common.Apis.Api API { get; } = new Android.Gms.Common.Apis.Api();

        public static IFusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationApiImpl();

        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();

        public static GeofencingClient GetGeofencingClient(Context context) => new GeofencingClient();

        public static SettingsClient GetSettingsClient(Context context) => new SettingsClient();

        sealed class FusedLocationApiImpl : Java.Lang.Object, IFusedLocationProviderApi
        {
            public Location GetLastLocation(Android.Gms.Common.Apis.GoogleApiClient client) => Device.LastLocation();
        }
    }

    public interface IFusedLocationProviderApi : Java.Lang.IJavaObject
    {
        Location GetLastLocation(Android.Gms.Common.Apis.GoogleApiClient client);
    }

    public sealed class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;

        /// <summary>
        /// Interval, fastest interval and priority are ignored, so fixes reach callbacks only when
        /// the host sets one, not on the requested schedule.
        /// </summary>
        public LocationRequest SetInterval(long millis) => this;

        public LocationRequest SetFastestInterval(long millis) => this;

        public LocationRequest SetPriority(int priority) => this;
    }

    public sealed class LocationResult : Java.Lang.Object
    {
        internal LocationResult(Location location)
        {
            LastLocation = location;
        }

        public Location LastLocation { get; }
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result)
        {
        }
    }

    // Registered callbacks get the host's current fix (if any) at once and every fix after it.
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        public System.Threading.Tasks.Task<Location> GetLastLocationAsync() => System.Threading.Tasks.Task.FromResult(Device.LastLocation());

        /// <summary>
        /// The looper is ignored and every fix is posted to the UI thread's queue. A callback that
        /// is already registered is not added again, so each fix reaches it once.
        /// </summary>
        public System.Threading.Tasks.Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            lock (Device.LocationCallbacks)
            {
                if (!Device.LocationCallbacks.Contains(callback))
                    Device.LocationCallbacks.Add(callback);
            }
            var current = Device.LastLocation();
            if (current != null)
                Device.Post(() => callback.OnLocationResult(new LocationResult(current)));
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            lock (Device.LocationCallbacks)
                Device.LocationCallbacks.Remove(callback);
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }

    public sealed class LocationSettingsRequest : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;

            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public sealed class LocationSettingsResponse : Java.Lang.Object
    {
    }

    public sealed class LocationSettingsStatusCodes : Android.Gms.Common.Apis.CommonStatusCodes
    {
        public const int SettingsChangeUnavailable = 8502;
    }

    // Location is always on, so the settings check passes.
    public class SettingsClient : Java.Lang.Object
    {
        public System.Threading.Tasks.Task<LocationSettingsResponse> CheckLocationSettingsAsync(LocationSettingsRequest locationSettingsRequest)
        {
            return System.Threading.Tasks.Task.FromResult(new LocationSettingsResponse());
        }
    }

    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1;
        public const int GeofenceTransitionExit = 2;
        public const long NeverExpire = -1;
    }

    public interface IGeofence : Java.Lang.IJavaObject
    {
        string RequestId { get; }
    }

    public sealed class GeofenceBuilder : Java.Lang.Object
    {
        string mRequestId;

        public GeofenceBuilder SetRequestId(string requestId)
        {
            mRequestId = requestId;
            return this;
        }

        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius) => this;

        public GeofenceBuilder SetTransitionTypes(int transitionTypes) => this;

        public GeofenceBuilder SetExpirationDuration(long durationMillis) => this;

        /// <summary>
        /// This builds with any settings, even a null request id, where Play Services throws
        /// IllegalArgumentException when the request id, region or expiration is not set. Region,
        /// radius and transition types are kept nowhere, so the host alone decides which
        /// transitions fire.
        /// </summary>
        public IGeofence Build() => new Fence(mRequestId);

        internal sealed class Fence : Java.Lang.Object, IGeofence
        {
            public Fence(string requestId)
            {
                RequestId = requestId;
            }

            public string RequestId { get; }
        }
    }

    public sealed class GeofenceStatusCodes : Android.Gms.Common.Apis.CommonStatusCodes
    {
        public const int GeofenceNotAvailable = 1000;
        public const int GeofenceTooManyGeofences = 1001;
        public const int GeofenceTooManyPendingIntents = 1002;
    }

    public class GeofencingRequest : Java.Lang.Object
    {
        public const int InitialTriggerEnter = 1;

        readonly List<IGeofence> mGeofences;

        GeofencingRequest(List<IGeofence> geofences)
        {
            mGeofences = geofences;
        }

        internal IList<IGeofence> Geofences => mGeofences;

        public sealed class Builder : Java.Lang.Object
        {
            readonly List<IGeofence> mGeofences = new List<IGeofence>();

            public Builder SetInitialTrigger(int initialTrigger) => this;

            public Builder AddGeofences(IList<IGeofence> geofences)
            {
                mGeofences.AddRange(geofences);
                return this;
            }

            /// <summary>Like Play Services, a request must hold at least one fence.</summary>
            public GeofencingRequest Build() => mGeofences.Count > 0
                ? new GeofencingRequest(new List<IGeofence>(mGeofences))
                : throw new Java.Lang.IllegalArgumentException("No geofence has been added to this request.");
        }
    }

    // Fences are kept by the host's device; Device.GeofenceTransition sends their PendingIntent.
    public class GeofencingClient : Java.Lang.Object
    {
        /// <summary>
        /// This always succeeds: failure listeners are never called, none of the
        /// GeofenceStatusCodes errors occur, and the events read from its intents never report an
        /// error.
        /// </summary>
        public Android.Gms.Tasks.Task AddGeofences(GeofencingRequest geofencingRequest, PendingIntent pendingIntent)
        {
            lock (Device.Geofences)
            {
                foreach (var fence in geofencingRequest.Geofences)
                {
                    Device.Geofences.RemoveAll(f => f.fence.RequestId == fence.RequestId);
                    Device.Geofences.Add((fence, pendingIntent));
                }
            }
            return new Android.Gms.Tasks.SucceededTask();
        }

        public Android.Gms.Tasks.Task RemoveGeofences(PendingIntent pendingIntent)
        {
            lock (Device.Geofences)
                Device.Geofences.RemoveAll(f => f.intent.Equals(pendingIntent));
            return new Android.Gms.Tasks.SucceededTask();
        }
    }

    // Reads the extras that Device.GeofenceTransition puts into the fill-in intent.
    public class GeofencingEvent : Java.Lang.Object
    {
        internal const string ExtraTransition = "com.google.android.location.intent.extra.transition";
        internal const string ExtraFences = "com.google.android.location.intent.extra.geofence_list";

        public static GeofencingEvent FromIntent(Intent intent)
        {
            var ids = intent.GetStringArrayExtra(ExtraFences) ?? new string[0];
            var fences = new List<IGeofence>();
            foreach (var id in ids)
                fences.Add(new GeofenceBuilder.Fence(id));
            return new GeofencingEvent { GeofenceTransition = intent.GetIntExtra(ExtraTransition, -1), TriggeringGeofences = fences };
        }

        public bool HasError => false;

        public int ErrorCode => -1;

        public int GeofenceTransition { get; private set; }

        public IList<IGeofence> TriggeringGeofences { get; private set; }
    }
}
