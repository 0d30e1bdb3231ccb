// Part of the Android stand-in: the activity stack, services, broadcasts and system services of the running app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Host
{
    public static partial class Host
    {
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();
        static int startId;
        static readonly List<Intent> externalIntents = new List<Intent>();

        /// <summary>The activity on top of the stack (the one the user sees), or null when the app has no screen.</summary>
        public static Activity CurrentActivity => stack.LastOrDefault(a => !a.IsFinishing);

        /// <summary>Intents the app sent to other apps (mail, browser, settings), oldest first.</summary>
        public static IReadOnlyList<Intent> ExternalIntents => externalIntents;

        internal static View Focused { get; private set; }

        static void ResetComponents()
        {
            stack.Clear();
            services.Clear();
            systemServices.Clear();
            externalIntents.Clear();
            Focused = null;
        }

        internal static void SetFocus(View view)
        {
            var old = Focused;
            if (old == view)
            {
                return;
            }
            Focused = view;
            old?.OnFocusChangeListener?.OnFocusChange(old, false);
            view?.OnFocusChangeListener?.OnFocusChange(view, true);
        }

        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            if (name == Context.LayoutInflaterService)
            {
                return LayoutInflater.From(context);
            }
            lock (systemServices)
            {
                if (!systemServices.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        Context.NotificationService => new NotificationManager(),
                        Context.AlarmService => new AlarmManager(),
                        Context.PowerService => new PowerManager(),
                        Context.InputMethodService => new Views.InputMethods.InputMethodManager(),
                        _ => SystemServices.TryGetValue(name, out var factory) ? factory(context) : null,
                    };
                    systemServices[name] = service;
                }
                return service;
            }
        }

        /// <summary>Starts an app activity on the UI thread after the current work; any other intent goes to a stand-in external app and is recorded.</summary>
        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            var type = intent.ComponentType;
            // An intent that names no app activity is only recorded and dropped; Android would
            // start a matching app or throw ActivityNotFoundException when none matches.
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                lock (externalIntents)
                {
                    // For a chooser the wrapped target intent is recorded in place of the chooser,
                    // so no choice is ever shown.
                    externalIntents.Add(intent.Action == Intent.ActionChooser ? intent.GetIntentExtra(Intent.ExtraIntent) : intent);
                }
                return;
            }
            Post(() => Launch(type, new Intent(intent), from as Activity, requestCode));
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            var top = CurrentActivity;
            var flags = intent.Flags;
            // A singleTask activity already in the task comes to the top; the ones above it finish.
            if (type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == Content.PM.LaunchMode.SingleTask)
            {
                flags |= ActivityFlags.ClearTop | ActivityFlags.SingleTop;
            }
            if (flags.HasFlag(ActivityFlags.ClearTask) && flags.HasFlag(ActivityFlags.NewTask))
            {
                stack.ForEach(a => a.Finish());
            }
            var existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            var singleTop = flags.HasFlag(ActivityFlags.SingleTop);
            if (existing != null && flags.HasFlag(ActivityFlags.ClearTop))
            {
                foreach (var above in stack.Skip(stack.IndexOf(existing) + 1).ToList())
                {
                    above.Finish();
                }
                if (!singleTop)
                {
                    existing.Finish();
                    existing = null;
                }
            }
            if (existing != null && (flags.HasFlag(ActivityFlags.ClearTop) || (singleTop && existing == top)))
            {
                existing.Intent = intent;
                ProcessFinishes();
                if (existing.State == Activity.Life.Resumed)
                {
                    existing.PerformPause();
                }
                existing.PerformNewIntent(intent);
                Settle();
                return;
            }
            if (top != null && top.State == Activity.Life.Resumed)
            {
                top.PerformPause();
            }
            var activity = (Activity)Create(type);
            activity.Intent = intent;
            activity.NoHistory = flags.HasFlag(ActivityFlags.NoHistory) || type.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;
            if (caller != null && requestCode >= 0)
            {
                activity.Caller = caller;
                activity.RequestCode = requestCode;
            }
            stack.Add(activity);
            activity.PerformCreate();
            if (activity.IsFinishing)
            {
                stack.Remove(activity);
                DeliverResult(activity);
                activity.PerformDestroy();
            }
            ProcessFinishes();
            Settle();
            foreach (var below in stack.Where(a => a != CurrentActivity && a.NoHistory).ToList())
            {
                below.Finish();
            }
        }

        internal static void FinishActivity(Activity activity) => Post(() =>
        {
            ProcessFinishes();
            Settle();
        });

        /// <summary>Takes finishing activities off the stack, pauses them and hands their results to their callers.</summary>
        static readonly List<Activity> finished = new List<Activity>();

        static void ProcessFinishes()
        {
            foreach (var activity in stack.Where(a => a.IsFinishing).Reverse().ToList())
            {
                if (activity.State == Activity.Life.Resumed)
                {
                    activity.PerformPause();
                }
                stack.Remove(activity);
                DeliverResult(activity);
                finished.Add(activity);
            }
        }

        static void DeliverResult(Activity activity)
        {
            if (activity.Caller != null && stack.Contains(activity.Caller))
            {
                activity.Caller.PendingResults.Add((activity.RequestCode, activity.ResultCode, activity.ResultData));
            }
        }

        /// <summary>Brings the top activity to resumed, stops the ones below it and destroys the finished ones.</summary>
        static void Settle()
        {
            var top = CurrentActivity;
            if (top != null)
            {
                if (top.State == Activity.Life.Created || top.State == Activity.Life.Stopped)
                {
                    top.PerformStart();
                }
                if (top.State != Activity.Life.Resumed)
                {
                    top.PerformResume();
                }
            }
            foreach (var below in stack.Where(a => a != top && (a.State == Activity.Life.Paused || a.State == Activity.Life.Resumed || a.State == Activity.Life.Started)).ToList())
            {
                if (below.State == Activity.Life.Resumed)
                {
                    below.PerformPause();
                }
                below.PerformStop();
            }
            foreach (var activity in finished.ToList())
            {
                finished.Remove(activity);
                if (activity.State == Activity.Life.Paused || activity.State == Activity.Life.Started)
                {
                    activity.PerformStop();
                }
                activity.PerformDestroy();
            }
        }

        internal static ComponentName StartService(Context from, Intent intent)
        {
            var type = intent.ComponentType;
            Post(() => ServiceFor(type).OnStartCommand(intent, StartCommandFlags.None, ++startId));
            return intent.Component;
        }

        internal static Service ServiceFor(Type type)
        {
            if (!services.TryGetValue(type, out var service))
            {
                services[type] = service = (Service)Create(type);
                service.OnCreate();
            }
            return service;
        }

        /// <summary>
        /// Delivers a broadcast on the UI thread: an explicit intent to its receiver class, an implicit one to
        /// the app's receivers whose [IntentFilter] names the action.
        /// </summary>
        internal static void SendBroadcast(Context from, Intent intent) => Post(() => Deliver(intent));

        static void Deliver(Intent intent)
        {
            var context = Application;
            if (intent.ComponentType is Type type)
            {
                ((BroadcastReceiver)Create(type)).OnReceive(context, intent);
                return;
            }
            // Receivers are picked by the action in their [IntentFilter] alone; unlike Android,
            // the Enabled flag of [BroadcastReceiver] and the filter's categories and data are not
            // checked.
            foreach (var t in AppAssembly.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
            {
                ((BroadcastReceiver)Create(t)).OnReceive(context, intent);
            }
        }
    }
}
