// Stand-in for Android.App services, pending intents, alarms and notifications; the stand-in host runs and records them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public abstract class Service : ContextWrapper
    {
        protected Service()
        {
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, [Runtime.GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public virtual void OnDestroy()
        {
        }

        /// <summary>Posts the service's ongoing notification, as Android shows it (CancelAll leaves it).</summary>
        public void StartForeground(int id, Notification notification)
        {
            notification.Foreground = true;
            NotificationManager.Post(id, notification);
        }

    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0,
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        NoCreate = 536870912,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
    }

    /// <summary>A recorded intent to start an activity, service or broadcast later (from a notification or an alarm).</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        enum Kind
        {
            Activity,
            Broadcast,
        }

        static readonly List<PendingIntent> live = new List<PendingIntent>();
        readonly Kind kind;
        readonly int requestCode;
        readonly Context context;
        Intent intent;

        PendingIntent(Kind kind, Context context, int requestCode, Intent intent)
        {
            this.kind = kind;
            this.context = context;
            this.requestCode = requestCode;
            this.intent = intent;
        }

        static PendingIntent Get(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (live)
            {
                var existing = live.FirstOrDefault(p => p.kind == kind && p.requestCode == requestCode && p.intent.FilterEquals(intent));
                // A pending intent dropped here by CancelCurrent can still be sent, unlike
                // Android, where sending a cancelled one throws CanceledException.
                if (existing != null && flags.HasFlag(PendingIntentFlags.CancelCurrent))
                {
                    live.Remove(existing);
                    existing = null;
                }
                if (existing != null)
                {
                    if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    {
                        existing.intent = new Intent(intent);
                    }
                    return existing;
                }
                if (flags.HasFlag(PendingIntentFlags.NoCreate))
                {
                    return null;
                }
                var created = new PendingIntent(kind, context, requestCode, new Intent(intent));
                live.Add(created);
                return created;
            }
        }

        internal static void Reset()
        {
            lock (live)
            {
                live.Clear();
            }
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Activity, context, requestCode, intent, flags);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Broadcast, context, requestCode, intent, flags);

        public void Send() => Send(context, Result.Ok, null);

        /// <summary>Sends with the fill-in intent's extras added (a geofence transition, say).</summary>
        public void Send(Context context, Result code, Intent fillInIntent)
        {
            // Only the fill-in's extras are merged and the code is ignored; Android's fillIn also
            // copies the action, data and other fields that the stored intent leaves empty.
            var copy = new Intent(intent);
            if (fillInIntent?.Extras is Bundle extras)
            {
                copy.PutExtras(extras);
            }
            switch (kind)
            {
                case Kind.Activity:
                    context.StartActivity(copy.AddFlags(ActivityFlags.NewTask));
                    break;
                case Kind.Broadcast:
                    context.SendBroadcast(copy);
                    break;
            }
        }
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        readonly Context context;
        Intent last;

        TaskStackBuilder(Context context)
        {
            this.context = context;
        }

        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder(context);

        /// <summary>The stand-in keeps no parent declarations; the back stack is what the app already has.</summary>
        public TaskStackBuilder AddParentStack(ComponentName sourceActivityName) => this;

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            // Keeps just the last intent added, so the pending intent starts one activity;
            // Android's builder keeps them all and starts the whole stack.
            last = nextIntent;
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags) => PendingIntent.GetActivity(context, requestCode, last, flags);
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
    }

    /// <summary>Alarms fire by the stand-in host's clock (see Host.Wait).</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public virtual void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Host.Host.SetAlarm(type, triggerAtMillis, intervalMillis, operation);

        public virtual void Cancel(PendingIntent operation) => Host.Host.CancelAlarm(operation);
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
        internal bool AutoCancel;
        internal bool Foreground;
        internal PendingIntent ContentIntent;
    }

    public enum NotificationImportance
    {
        None = 0,
        Default = 3,
        High = 4,
    }

    public enum NotificationVisibility
    {
        Public = 1,
    }

    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            // The name and importance are dropped; Android keeps them on the channel.
            Id = id;
        }

        public string Id { get; }

        public int LightColor { get; set; }

        public NotificationVisibility LockscreenVisibility { get; set; }
    }

    /// <summary>Posted notifications are kept by the host, shown on its screen dump and can be tapped.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        internal static readonly List<(int Id, Notification Notification)> Posted = new List<(int, Notification)>();

        internal static void Post(int id, Notification notification)
        {
            lock (Posted)
            {
                var index = Posted.FindIndex(p => p.Id == id);
                if (index >= 0)
                {
                    Posted[index] = (id, notification);
                }
                else
                {
                    Posted.Add((id, notification));
                }
            }
        }

        internal static void Reset()
        {
            lock (Posted)
            {
                Posted.Clear();
                channels.Clear();
            }
        }

        public virtual void Notify(int id, Notification notification) => Post(id, notification);

        public virtual void CancelAll()
        {
            lock (Posted)
            {
                Posted.RemoveAll(p => !p.Notification.Foreground);
            }
        }

        public virtual void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Posted)
            {
                channels[channel.Id] = channel;
            }
        }

        public virtual NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (Posted)
            {
                return channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }
    }
}
