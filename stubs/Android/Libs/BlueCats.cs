// Stand-in for the BlueCats beacon SDK binding (Com.Bluecats.Sdk), a device: the beacons in range are
// set by the host (Android.Host.Device.Beacons). The app token is not checked (the BlueCats server
// is not here): starting to purr just starts.
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Java.Lang;

namespace Com.Bluecats.Sdk
{
    /// <summary>
    /// Beacons from the host are never Eddystone: IsEddystone is false and Eddystone is null.
    /// SetOptions and both SetLogLevel overloads ignore their arguments, and DidEnterBackground and
    /// DidEnterForeground do nothing. A started SDK only goes back to stopped through the internal
    /// Reset, which the app cannot reach.
    /// </summary>
    public interface IBCEddystone : IJavaObject
    {
        string Uid { get; }
    }

    public interface IBCBeacon : IJavaObject
    {
        IBCEddystone Eddystone { get; }
        bool IsEddystone { get; }
        Integer Major { get; }
        Integer Minor { get; }
        string ProximityUUIDString { get; }
        Integer RSSI { get; }
    }

    sealed class Beacon : Object, IBCBeacon
    {
        public Beacon(string uuid, int major, int minor, int rssi)
        {
            ProximityUUIDString = uuid;
            Major = new Integer(major);
            Minor = new Integer(minor);
            RSSI = new Integer(rssi);
        }

        public IBCEddystone Eddystone => null;
        public bool IsEddystone => false;
        public Integer Major { get; }
        public Integer Minor { get; }
        public string ProximityUUIDString { get; }
        public Integer RSSI { get; }
    }

    public sealed class BlueCatsSDK : Object
    {
        public sealed class BCStatus : Object
        {
            readonly string mName;

            BCStatus(string name)
            {
                mName = name;
            }

            public static BCStatus BcStatusPurring { get; } = new BCStatus("BC_STATUS_PURRING");
            internal static BCStatus Stopped { get; } = new BCStatus("BC_STATUS_STOPPED");

            public override string ToString() => mName;
        }

        public sealed class BCAppTokenVerificationStatus : Object
        {
            readonly string mName;

            BCAppTokenVerificationStatus(string name)
            {
                mName = name;
            }

            public static BCAppTokenVerificationStatus BcAppTokenVerificationStatusVerified { get; } = new BCAppTokenVerificationStatus("BC_APP_TOKEN_VERIFICATION_STATUS_VERIFIED");
            internal static BCAppTokenVerificationStatus NotProvided { get; } = new BCAppTokenVerificationStatus("BC_APP_TOKEN_VERIFICATION_STATUS_NOT_PROVIDED");

            public override string ToString() => mName;
        }

        public static BCStatus Status { get; private set; } = BCStatus.Stopped;

        // Taken as verified once purring starts, since nothing here can check it.
        public static BCAppTokenVerificationStatus AppTokenVerificationStatus { get; private set; } = BCAppTokenVerificationStatus.NotProvided;

        public static bool IsBluetoothEnabled => Device.Bluetooth;

        public static bool IsLocationAuthorized(Context context) => true;

        public static void SetOptions(IDictionary<string, string> options)
        {
        }

        public static void StartPurringWithAppToken(Context context, string appToken)
        {
            AppTokenVerificationStatus = BCAppTokenVerificationStatus.BcAppTokenVerificationStatusVerified;
            Status = BCStatus.BcStatusPurring;
        }

        public static void DidEnterBackground()
        {
        }

        internal static void Reset()
        {
            Status = BCStatus.Stopped;
            AppTokenVerificationStatus = BCAppTokenVerificationStatus.NotProvided;
        }

        public static void DidEnterForeground()
        {
        }
    }

    public class BCLogManager : Object
    {
        public sealed class BcLogLevel : Object
        {
            BcLogLevel()
            {
            }

            public static BcLogLevel Debug { get; } = new BcLogLevel();
            public static BcLogLevel Normal { get; } = new BcLogLevel();
            public static BcLogLevel Whoa { get; } = new BcLogLevel();
            public static BcLogLevel Error { get; } = new BcLogLevel();
        }

        public sealed class BCLogLevel : Object
        {
            BCLogLevel()
            {
            }

            public static BCLogLevel Verbose { get; } = new BCLogLevel();
        }

        public sealed class BCLogType : Object
        {
            BCLogType()
            {
            }

            public static BCLogType All { get; } = new BCLogType();
            public static BCLogType Bcsdk { get; } = new BCLogType();
            public static BCLogType BeaconScanner { get; } = new BCLogType();
            public static BCLogType BluetoothScanner { get; } = new BCLogType();
        }

        public static BCLogManager Instance { get; } = new BCLogManager();

        public static string DefaultGroup => "default";

        public void SetLogLevel(BcLogLevel level, string group)
        {
        }

        public void SetLogLevel(BCLogType type, BCLogLevel level)
        {
        }
    }

    public abstract class BCBeaconManagerCallback : Object
    {
        public virtual void DidRangeBeacons(IList<IBCBeacon> beacons)
        {
        }
    }

    public class BCBeaconManager : Object
    {
        public void RegisterCallback(BCBeaconManagerCallback callback)
        {
            lock (Device.BeaconCallbacks)
                Device.BeaconCallbacks.Add(callback);
        }
    }

    public interface IBCEventFilter : IJavaObject
    {
    }

    public class BCEventFilter : Object, IBCEventFilter
    {
        internal bool ClosestBeacon;
        internal long MinInterval;

        public static IBCEventFilter FilterByClosestBeacon() => new BCEventFilter { ClosestBeacon = true };

        public static IBCEventFilter FilterByMinTimeIntervalBetweenTriggers(long timeInterval) => new BCEventFilter { MinInterval = timeInterval };
    }

    public class BCTrigger : Object
    {
        internal readonly string Identifier;
        internal readonly IList<IBCEventFilter> Filters;
        internal int Fired;
        internal long LastFired = long.MinValue;

        public BCTrigger(string identifier, IList<IBCEventFilter> filters)
        {
            Identifier = identifier;
            Filters = filters;
        }

        public int RepeatCount { get; set; }
    }

    public class BCEvent : Object
    {
        internal BCEvent(string identifier)
        {
            EventIdentifier = identifier;
        }

        public string EventIdentifier { get; }
    }

    public class BCMicroLocation : Object
    {
        internal BCMicroLocation(IList<IBCBeacon> beacons)
        {
            Beacons = beacons;
        }

        public IList<IBCBeacon> Beacons { get; }
    }

    public class BCTriggeredEvent : Object
    {
        public sealed class BCTriggerState : Object
        {
            BCTriggerState()
            {
            }

            public static BCTriggerState BcTriggerStateTriggered { get; } = new BCTriggerState();
        }

        internal BCTriggeredEvent(string identifier, IList<IBCBeacon> beacons)
        {
            Event = new BCEvent(identifier);
            FilteredMicroLocation = new BCMicroLocation(beacons);
        }

        public BCEvent Event { get; }
        public BCMicroLocation FilteredMicroLocation { get; }
        public BCTriggerState TriggerState => BCTriggerState.BcTriggerStateTriggered;
    }

    public interface IBCEventManagerCallback : IJavaObject
    {
        void OnTriggeredEvent(BCTriggeredEvent triggeredEvent);
    }

    public class BCEventManager : Object
    {
        public static BCEventManager Instance { get; } = new BCEventManager();

        public void MonitorEventWithTrigger(BCTrigger trigger, IBCEventManagerCallback callback)
        {
            lock (Device.BeaconTriggers)
                Device.BeaconTriggers.Add((trigger, callback));
        }
    }
}
