// Stand-in for the calendar provider, system settings and media (Android.Provider, Android.Database,
// Android.Content.ContentResolver.Query, Android.Media): calendar rows are the events the host added
// with Device.AddCalendarEvent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Android.Database;
using Android.Host;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            // The device id stays the same for one data folder (one installed app).
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Host.Host.DataDir));
                return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }
    }

    public sealed class CalendarContract : Java.Lang.Object
    {
        public sealed class Events : Java.Lang.Object
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.calendar/events");
        }
    }
}

namespace Android.Database
{
    public interface ICursor : Java.Lang.IJavaObject
    {
        bool MoveToNext();
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        string GetString(int columnIndex);
        void Close();
    }

    // Rows already projected to the queried columns.
    sealed class RowCursor : Java.Lang.Object, ICursor
    {
        readonly List<object[]> mRows;
        int mPosition = -1;

        public RowCursor(List<object[]> rows)
        {
            mRows = rows;
        }

        public bool MoveToNext() => ++mPosition < mRows.Count;

        public int GetInt(int columnIndex) => Convert.ToInt32(mRows[mPosition][columnIndex], CultureInfo.InvariantCulture);

        public long GetLong(int columnIndex) => Convert.ToInt64(mRows[mPosition][columnIndex], CultureInfo.InvariantCulture);

        public string GetString(int columnIndex) => Convert.ToString(mRows[mPosition][columnIndex], CultureInfo.InvariantCulture);

        public void Close()
        {
        }
    }
}

namespace Android.Content
{
    public partial class ContentResolver
    {
        // Events of the calendar provider. The selection is a chain of "(column op ?)" terms joined
        // with AND, each compared numerically with its argument; other URIs have no provider here.
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri?.ToString() != Provider.CalendarContract.Events.ContentUri.ToString())
                return null;
            // Only terms of the form "column op ?" are read, and every one must hold. Anything
            // else in the selection, such as OR, LIKE or !=, is skipped, where the real provider
            // evaluates the selection as SQL.
            var terms = Regex.Matches(selection ?? "", @"(\w+)\s*(<=|>=|<|>|=)\s*\?");
            var rows = new List<object[]>();
            lock (Device.CalendarEvents)
            {
                // sortOrder is ignored, so rows come back in the order the host added the events.
                foreach (var row in Device.CalendarEvents)
                {
                    bool match = true;
                    int arg = 0;
                    foreach (Match term in terms)
                    {
                        double left = Convert.ToDouble(row[term.Groups[1].Value], CultureInfo.InvariantCulture);
                        double right = double.Parse(selectionArgs[arg++], CultureInfo.InvariantCulture);
                        switch (term.Groups[2].Value)
                        {
                            case "<=": match &= left <= right; break;
                            case ">=": match &= left >= right; break;
                            case "<": match &= left < right; break;
                            case ">": match &= left > right; break;
                            default: match &= left == right; break;
                        }
                    }
                    if (match)
                        rows.Add(Array.ConvertAll(projection, column => row[column]));
                }
            }
            return new RowCursor(rows);
        }
    }
}

namespace Android.Media
{
    public enum AudioUsageKind
    {
        Notification = 5
    }

    public enum RingtoneType
    {
        Notification = 2
    }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The usage is discarded, and Build always returns empty attributes.
            /// </summary>
            public Builder SetUsage(AudioUsageKind usage) => this;

            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    public class RingtoneManager : Java.Lang.Object
    {
        /// <summary>
        /// The type is ignored, so every type gets the notification sound's URI.
        /// </summary>
        public static Android.Net.Uri GetActualDefaultRingtoneUri(Android.Content.Context context, RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/notification_sound");
        }
    }
}

namespace Android.Preferences
{
    // Only named by a namespace alias in the app; no type from it is used.
    internal static class PreferenceManager
    {
    }
}

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
    }
}

namespace Android.Net
{
    // Data connection state as the host set it (Device.SetDataConnection).
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.DataConnection ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }
}
