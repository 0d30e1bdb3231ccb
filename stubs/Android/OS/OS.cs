// Stand-in for Android.OS: bundles, the UI looper and handlers (run by the stand-in host), build info of a fixed plain device.
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> map;

        public Bundle()
        {
            map = new Dictionary<string, object>();
        }

        public Bundle(Bundle b)
        {
            map = new Dictionary<string, object>(b.map);
        }

        internal object GetObject(string key) => map.TryGetValue(key, out var v) ? v : null;

        internal void PutObject(string key, object value) => map[key] = value;

        public void PutAll(Bundle b)
        {
            foreach (var kv in b.map)
            {
                map[kv.Key] = kv.Value;
            }
        }

        public void PutString(string key, string value) => map[key] = value;

        public void PutLong(string key, long value) => map[key] = value;

        public void PutDouble(string key, double value) => map[key] = value;

        public void PutFloat(string key, float value) => map[key] = value;

        public string GetString(string key) => GetObject(key) as string;

        public long GetLong(string key, long defaultValue = 0) => GetObject(key) is long v ? v : defaultValue;

        public double GetDouble(string key, double defaultValue = 0) => GetObject(key) is double v ? v : defaultValue;

        public float GetFloat(string key, float defaultValue = 0) => GetObject(key) is float v ? v : defaultValue;

        public override string ToString() => "{" + string.Join(", ", map.Select(kv => kv.Key + "=" + Show(kv.Value))) + "}";

        static string Show(object v) => v is string[] a ? "[" + string.Join(", ", a) + "]" : v?.ToString();
    }

    public interface IBinder : Java.Lang.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        O = 26,
    }

    public static class Build
    {
        public static string Manufacturer => "StandIn";

        public static string Model => "Plain .NET";

        public static class VERSION
        {
            public static string Release => "8.0.0";

            public static string Sdk => "26";

            public static BuildVersionCodes SdkInt => BuildVersionCodes.O;
        }
    }

    /// <summary>The uptime is the stand-in clock, which starts at 0 when the app is launched.</summary>
    public static class SystemClock
    {
        public static long ElapsedRealtime() => Host.Host.NowMillis;
    }

    public sealed class PowerManager : Java.Lang.Object
    {
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;
    }
}
