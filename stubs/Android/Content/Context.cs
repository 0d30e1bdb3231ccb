// Stand-in for Android.Content's Context family: one process, services and resources come from the stand-in host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string ConnectivityService = "connectivity";

        public virtual string PackageName => Host.Host.PackageName;

        public virtual Context ApplicationContext => Host.Host.Application;

        public virtual Resources Resources => Host.Host.Resources;

        public virtual Resources.Theme Theme => Resources.Theme.Instance;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual Java.Lang.Object GetSystemService(string name) => Host.Host.GetSystemService(this, name);

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(set, attrs);

        public virtual void StartActivity(Intent intent) => Host.Host.StartActivity(this, intent, -1);

        public virtual ComponentName StartService(Intent service) => Host.Host.StartService(this, service);

        public virtual void SendBroadcast(Intent intent) => Host.Host.SendBroadcast(this, intent);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        internal readonly Type Type;

        internal ComponentName(string packageName, Type type)
        {
            PackageName = packageName;
            Type = type;
            ClassName = type?.FullName;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        public override string ToString() => $"ComponentInfo{{{PackageName}/{ClassName}}}";
    }

    /// <summary>The stand-in has no content providers of its own; the peripheral libraries add the queries the app makes.</summary>
    public partial class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }

    public interface ISharedPreferences : Java.Lang.IJavaObject
    {
        ISharedPreferencesEditor Edit();

        bool Contains(string key);

        bool GetBoolean(string key, bool defValue);

        float GetFloat(string key, float defValue);

        int GetInt(string key, int defValue);

        long GetLong(string key, long defValue);

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : Java.Lang.IJavaObject
    {
        void Apply();

        bool Commit();

        ISharedPreferencesEditor Clear();

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor PutString(string key, string value);
    }

    /// <summary>Shared preferences kept as one JSON file per name in the data folder's shared_prefs.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        /// <summary>
        /// Every value is kept as a string, so a getter of another type reinterprets it: after
        /// PutInt 5, GetString gives "5", GetBoolean of "yes" gives false, and GetInt of a
        /// non-number throws FormatException. Android throws ClassCastException for a type
        /// mismatch.
        /// </summary>
        readonly Dictionary<string, string> values;

        SharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        internal static SharedPreferences Get(string name)
        {
            var path = Path.Combine(Host.Host.DataDir, "shared_prefs", name + ".json");
            lock (open)
            {
                if (!open.TryGetValue(path, out var prefs))
                {
                    open[path] = prefs = new SharedPreferences(path);
                }
                return prefs;
            }
        }

        internal static void Reset()
        {
            lock (open)
            {
                open.Clear();
            }
        }

        string Raw(string key)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var v) ? v : null;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public bool Contains(string key) => Raw(key) != null;

        public bool GetBoolean(string key, bool defValue) => Raw(key) is string v ? v == "true" : defValue;

        public float GetFloat(string key, float defValue) => Raw(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defValue;

        public int GetInt(string key, int defValue) => Raw(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defValue;

        public long GetLong(string key, long defValue) => Raw(key) is string v ? long.Parse(v, CultureInfo.InvariantCulture) : defValue;

        public string GetString(string key, string defValue) => Raw(key) ?? defValue;

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();
            bool clear;

            public Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            ISharedPreferencesEditor Put(string key, string value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value ? "true" : "false");

            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value.ToString("R", CultureInfo.InvariantCulture));

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value.ToString(CultureInfo.InvariantCulture));

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value.ToString(CultureInfo.InvariantCulture));

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            /// <summary>
            /// Writes the file before returning, as Commit does; Android's apply updates memory at
            /// once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();

            public bool Commit()
            {
                lock (prefs.values)
                {
                    if (clear)
                    {
                        prefs.values.Clear();
                    }
                    foreach (var change in changes)
                    {
                        if (change.Value == null)
                        {
                            prefs.values.Remove(change.Key);
                        }
                        else
                        {
                            prefs.values[change.Key] = change.Value;
                        }
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.path));
                    File.WriteAllText(prefs.path, JsonSerializer.Serialize(prefs.values));
                }
                // Always true: a failed write throws from File.WriteAllText instead, whereas
                // Android's commit returns false.
                return true;
            }
        }
    }
}
