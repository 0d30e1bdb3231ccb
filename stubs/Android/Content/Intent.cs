// Stand-in for Android.Content intents, intent filters and broadcast receivers.
using System;
using System.Collections.Generic;
using Android.OS;
using Java.Lang;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ResetTaskIfNeeded = 2097152,
        ClearTask = 32768,
        ClearTop = 67108864,
        NewTask = 268435456,
        SingleTop = 536870912,
        NoHistory = 1073741824,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext.PackageName, type);
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Flags = o.Flags;
            Component = o.Component;
            Package = o.Package;
            if (o.extras != null)
            {
                extras = new Bundle(o.extras);
            }
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        public ComponentName Component { get; set; }

        public string Package { get; set; }

        /// <summary>A copy of the extras, or null when there are none (as on Android).</summary>
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        Bundle Ext() => extras ??= new Bundle();

        public static Intent CreateChooser(Intent target, string title)
        {
            // The title is ignored here, while Android's CreateChooser stores a non-null title in
            // the chooser as its EXTRA_TITLE extra.
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            return chooser;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        /// <summary>Intents for the app's own components resolve to them; any other intent is taken by a stand-in external app.</summary>
        public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) => Component ?? new ComponentName(Action ?? "external", (Type)null);

        public Intent PutExtras(Bundle extras)
        {
            Ext().PutAll(extras);
            return this;
        }

        public Intent PutExtra(string name, string value) => PutValue(name, value);

        public Intent PutExtra(string name, int value) => PutValue(name, value);

        public Intent PutExtra(string name, long value) => PutValue(name, value);

        public Intent PutExtra(string name, bool value) => PutValue(name, value);

        public Intent PutExtra(string name, string[] value) => PutValue(name, value);

        public Intent PutExtra(string name, ICharSequence value) => PutValue(name, value);

        internal Intent PutExtra(string name, Intent value) => PutValue(name, value);

        Intent PutValue(string name, object value)
        {
            Ext().PutObject(name, value);
            return this;
        }

        public string GetStringExtra(string name) => extras?.GetObject(name) switch
        {
            string s => s,
            ICharSequence c => c.ToString(),
            _ => null,
        };

        public string[] GetStringArrayExtra(string name) => extras?.GetObject(name) as string[];

        public int GetIntExtra(string name, int defaultValue) => extras?.GetObject(name) is int v ? v : defaultValue;

        public long GetLongExtra(string name, long defaultValue) => extras?.GetObject(name) is long v ? v : defaultValue;

        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetObject(name) is bool v ? v : defaultValue;

        internal Intent GetIntentExtra(string name) => extras?.GetObject(name) as Intent;

        internal Type ComponentType => Component?.Type;

        /// <summary>Action, component and data: what Android compares when matching PendingIntents.</summary>
        internal bool FilterEquals(Intent o) => Action == o.Action && ComponentType == o.ComponentType && Data?.ToString() == o.Data?.ToString();

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null)
            {
                parts.Add("act=" + Action);
            }
            if (Data != null)
            {
                parts.Add("dat=" + Data);
            }
            if (Component != null)
            {
                parts.Add("cmp=" + Component.ClassName);
            }
            if (extras != null)
            {
                parts.Add("extras=" + extras);
            }
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public IntentFilter(string action)
        {
            Actions.Add(action);
        }

        public void AddAction(string action) => Actions.Add(action);

        /// <summary>
        /// Only the action is compared here, whereas Android's IntentFilter also matches the
        /// intent's categories, data and type.
        /// </summary>
        internal bool Matches(Intent intent) => intent.Action != null && Actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public bool Exported { get; set; }
    }

    public class IntentSender : Java.Lang.Object
    {
        public class SendIntentException : Android.Util.AndroidException
        {
        }
    }

    public interface IDialogInterface : Java.Lang.IJavaObject
    {
        void Cancel();

        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}
