// Stand-in for the Android support library v4 (fragments, compat helpers, local broadcasts, JobIntentService, notifications).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        internal FragmentActivity Host;

        public Bundle Arguments { get; set; }

        public Context Context => Host;

        public Views.View View { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnDestroyView()
        {
        }
    }

    /// <summary>Shown as a dialog on top of its activity: OnCreate, then OnCreateView gives its view.</summary>
    public class DialogFragment : Fragment
    {
        /// <summary>
        /// The tag is ignored, and OnCreate and OnCreateView run at once inside Show; Android
        /// commits a fragment transaction and builds the dialog's view later on the UI thread.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Host = manager.Activity;
            OnCreate(null);
            this.View = OnCreateView(LayoutInflater.From(Host), null, null);
            Android.Host.Host.ShowWindow(this);
        }

        public virtual void Dismiss()
        {
            Android.Host.Host.CloseWindow(this);
            OnDestroyView();
            this.View = null;
        }
    }

    public abstract class FragmentManager : Java.Lang.Object
    {
        internal FragmentActivity Activity;
    }

    sealed class SupportFragmentManager : FragmentManager
    {
    }

    public class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public virtual FragmentManager SupportFragmentManager => fragments ??= new SupportFragmentManager { Activity = this };
    }

    public class ActivityCompat : V4.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);

        /// <summary>
        /// Always false here; Android returns true once the user has denied the permission without
        /// choosing not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => false;
    }

    /// <summary>Work runs off the UI thread, one item at a time per service, as on Android.</summary>
    public abstract class JobIntentService : Service
    {
        readonly object gate = new object();

        /// <summary>
        /// The jobId is ignored; work for every job id goes to the one service object found for the
        /// class.
        /// </summary>
        public static void EnqueueWork(Context context, Java.Lang.Class cls, int jobId, Intent work)
        {
            var service = (JobIntentService)Android.Host.Host.ServiceFor(cls.Type);
            Android.Host.Host.RunBackground(() =>
            {
                lock (service.gate)
                {
                    service.OnHandleWork(work);
                }
            });
        }

        protected abstract void OnHandleWork(Intent intent);

        public override IBinder OnBind(Intent intent) => null;
    }

    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            Builder With(Action set)
            {
                set();
                return this;
            }

            public Builder SetContentTitle(string title) => With(() => notification.Title = title);

            public Builder SetContentText(string text) => With(() => notification.Text = text);

            /// <summary>
            /// This setter, SetOnlyAlertOnce and SetSound ignore their argument and leave the
            /// notification unchanged, while Android records the icon, the alert-once flag and the
            /// sound.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetAutoCancel(bool autoCancel) => With(() => notification.AutoCancel = autoCancel);

            public Builder SetContentIntent(PendingIntent intent) => With(() => notification.ContentIntent = intent);

            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;

            public Builder SetSound(Android.Net.Uri sound) => this;

            public Notification Build() => notification;
        }
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>The stand-in grants every permission.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;

        public static Drawable GetDrawable(Context context, int id) => new Android.Host.ResourceDrawable(id);
    }

    /// <summary>Broadcasts inside the app: SendBroadcastSync runs the matching receivers before it returns.</summary>
    public sealed class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public static LocalBroadcastManager GetInstance(Context context) => instance;

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
            {
                receivers.Add((receiver, filter));
            }
        }

        public void SendBroadcastSync(Intent intent)
        {
            List<BroadcastReceiver> matching;
            lock (receivers)
            {
                matching = receivers.Where(r => r.Filter.Matches(intent)).Select(r => r.Receiver).ToList();
            }
            foreach (var receiver in matching)
            {
                receiver.OnReceive(Android.Host.Host.Application, intent);
            }
        }

        internal static void Reset()
        {
            lock (instance.receivers)
            {
                instance.receivers.Clear();
            }
        }
    }
}

namespace Android.Support.V4.View
{
    /// <summary>Only imported by the app; no type from it is used.</summary>
    internal static class Placeholder
    {
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    /// <summary>Only imported by the app; no type from it is used.</summary>
    internal static class Placeholder
    {
    }
}

namespace Android.Support.Annotation
{
    /// <summary>Only imported by the app; no type from it is used.</summary>
    internal static class Placeholder
    {
    }
}
