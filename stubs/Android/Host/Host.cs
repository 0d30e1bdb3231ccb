// Part of the Android stand-in: the host that launches the app, runs its UI thread and drives it for the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Host
{
    /// <summary>The app's manifest values the stand-in needs.</summary>
    public sealed class HostManifest
    {
        public string Package { get; internal set; }

        public string VersionCode { get; internal set; }

        public string VersionName { get; internal set; }

        public string Label { get; internal set; }

        internal static HostManifest Load(string path)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(path).Root;
            return new HostManifest
            {
                Package = (string)root.Attribute("package"),
                VersionCode = (string)root.Attribute(android + "versionCode"),
                VersionName = (string)root.Attribute(android + "versionName"),
                Label = (string)root.Element("application")?.Attribute(android + "label"),
            };
        }
    }

    public static partial class Host
    {
        static UiLoop loop;
        static HostManifest manifest;
        const long IdleHorizonMillis = 1000;
        const double MaxRealWaitSeconds = 15;

        /// <summary>The manifest of the launched app, or of the AndroidManifest.xml beside the running program before a launch.</summary>
        public static HostManifest Manifest => manifest ??= LoadDefaultManifest();

        public static string PackageName => Manifest.Package;

        public static Application Application { get; private set; }

        public static Assembly AppAssembly { get; private set; }

        internal static Type LauncherActivity { get; private set; }

        internal static Content.Res.Resources Resources { get; private set; }

        internal static AppResources AppResources { get; private set; }

        /// <summary>The app's data folder: VALMERIO_DATA_DIR, else LocalApplicationData/ValmeRio.</summary>
        public static string DataDir => Environment.GetEnvironmentVariable("VALMERIO_DATA_DIR") is string dir && dir != ""
            ? dir
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ValmeRio");

        /// <summary>The stand-in clock in milliseconds since launch; it moves with <see cref="Wait"/> and with alarms due within a second of a command.</summary>
        public static long NowMillis { get; private set; }

        /// <summary>Factories for system services kept by other parts of the stand-in (location, connectivity, ...), by service name.</summary>
        public static readonly Dictionary<string, Func<Context, Java.Lang.Object>> SystemServices = new Dictionary<string, Func<Context, Java.Lang.Object>>();

        internal static readonly List<Application.IActivityLifecycleCallbacks> LifecycleCallbacks = new List<Application.IActivityLifecycleCallbacks>();

        internal static bool IsUiThread => loop != null && loop.IsCurrent;

        static HostManifest LoadDefaultManifest()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(path) ? HostManifest.Load(path) : new HostManifest();
        }

        /// <summary>
        /// Starts the app in <paramref name="appAssembly"/>: reads appDir/AndroidManifest.xml and appDir/Resources,
        /// creates the [Application] class (OnCreate) and starts the [Activity(MainLauncher = true)] class,
        /// then waits until the app is idle. A second launch first stops the previous app.
        /// </summary>
        public static void Launch(Assembly appAssembly, string appDir)
        {
            Stop();
            AppAssembly = appAssembly;
            manifest = HostManifest.Load(Path.Combine(appDir, "AndroidManifest.xml"));
            AppResources = new AppResources(appAssembly, Path.Combine(appDir, "Resources"));
            Resources = new Content.Res.Resources();
            var types = appAssembly.GetTypes();
            var appTypes = types.Where(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var appType = appTypes.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ?? appTypes.FirstOrDefault() ?? typeof(Application);
            LauncherActivity = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            // The stand-in device's locale, which formats the app's prices and dates.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-AU");
            loop = new UiLoop();
            Run(() =>
            {
                Application = (Application)Create(appType);
                Application.OnCreate();
                var intent = new Intent(Application, LauncherActivity).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask);
                Application.StartActivity(intent);
            });
        }

        /// <summary>Ends the running app: its UI thread stops and all host state is cleared.</summary>
        public static void Stop()
        {
            loop?.Stop();
            loop = null;
            Application = null;
            NowMillis = 0;
            LifecycleCallbacks.Clear();
            ResetComponents();
            ResetAlarms();
            ResetScreen();
            NotificationManager.Reset();
            PendingIntent.Reset();
            Support.V4.Content.LocalBroadcastManager.Reset();
            Content.SharedPreferences.Reset();
            Device.Reset();
        }

        /// <summary>Creates an app object through its parameterless or (IntPtr, JniHandleOwnership) constructor.</summary>
        internal static object Create(Type type)
        {
            if (type.GetConstructor(System.Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type);
            }
            return Activator.CreateInstance(type, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer);
        }

        /// <summary>Queues work on the UI thread.</summary>
        internal static void Post(Action action) => loop?.Post(_ => action(), null);

        internal static void RunBackground(Action work) => loop.RunBackground(work);

        /// <summary>Runs <paramref name="action"/> on the UI thread, waits until the app is idle and rethrows the first error the UI thread raised meanwhile.</summary>
        public static void Run(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }
            if (loop == null)
            {
                throw new InvalidOperationException("The app is not launched.");
            }
            Post(action);
            WaitIdle(NowMillis + IdleHorizonMillis);
            Exception error;
            lock (loop.Errors)
            {
                error = loop.Errors.FirstOrDefault();
                loop.Errors.Clear();
            }
            if (error is CommandException)
            {
                throw error;
            }
            if (error != null)
            {
                throw new HostException(error);
            }
        }

        /// <summary>
        /// Lets <paramref name="seconds"/> pass: real time (at most 15 s, for the app's own timers) and the stand-in
        /// clock, which fires the alarms that fall due, in order; then waits until the app is idle.
        /// </summary>
        public static void Wait(double seconds)
        {
            var target = NowMillis + (long)(seconds * 1000);
            Thread.Sleep(TimeSpan.FromSeconds(Math.Min(seconds, MaxRealWaitSeconds)));
            Run(() => { });
            WaitIdle(target);
            NowMillis = Math.Max(NowMillis, target);
            Run(() => { });
        }

        /// <summary>Waits until the UI thread is idle, firing alarms due up to <paramref name="until"/> as the clock gets to them.</summary>
        static void WaitIdle(long until)
        {
            var quiet = DateTime.MaxValue;
            var started = DateTime.UtcNow;
            while (true)
            {
                var state = loop.State;
                if (state == LoopState.Busy || RunNextAlarm(until))
                {
                    quiet = DateTime.MaxValue;
                }
                else if (quiet == DateTime.MaxValue)
                {
                    quiet = DateTime.UtcNow;
                }
                else if ((DateTime.UtcNow - quiet).TotalMilliseconds >= (state == LoopState.Idle ? 50 : 2000))
                {
                    return;
                }
                if ((DateTime.UtcNow - started).TotalSeconds > 120)
                {
                    throw new TimeoutException("The app did not become idle.");
                }
                Thread.Sleep(5);
            }
        }
    }

    /// <summary>An exception raised on the stand-in's UI thread (the app would have crashed).</summary>
    public sealed class HostException : Exception
    {
        public HostException(Exception inner) : base("The app failed: " + inner.Message, inner)
        {
        }
    }
}
