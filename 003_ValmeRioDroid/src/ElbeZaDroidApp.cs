using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using ValmeRio.Droid.Utilities;

namespace ValmeRio.Droid
{
    /// <summary>
    /// The application: starts VallaraAppDroid, fills BundleService, holds the objects screens pass
    /// to each other, and reports to VallaraApp when the app goes to the background (no activity
    /// started) or comes back.
    /// </summary>
    [Application]
    public class ElbeZaDroidApp : Application, Application.IActivityLifecycleCallbacks
    {
        private int mStartedActivities;

        /// <summary>
        /// Objects passed between screens by key, e.g. "CurSelectedPricedStation".
        /// </summary>
        public Dictionary<string, object> SharedData { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Completes when VallaraAppDroid.Initialize has finished; screens that need its services
        /// await it.
        /// </summary>
        public Task Initialization { get; private set; }

        public ElbeZaDroidApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RegisterActivityLifecycleCallbacks(this);

            var metrics = Resources.DisplayMetrics;
            BundleService.DeviceType = Xamarin.Essentials.DeviceInfo.Idiom.ToString();
            BundleService.UUID = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            BundleService.WidthPixel = metrics.WidthPixels;
            BundleService.HeightPixel = metrics.HeightPixels;
            BundleService.Scale = metrics.Density;

            Initialization = new VallaraAppDroid(this).Initialize();
        }

        public void OnActivityStarted(Activity activity)
        {
            if (mStartedActivities++ == 0)
                VallaraApp.Instance.OnAppForegounded();
        }

        public void OnActivityStopped(Activity activity)
        {
            if (--mStartedActivities == 0)
                VallaraApp.Instance.OnAppBackgrounded();
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) { }
        public void OnActivityResumed(Activity activity) { }
        public void OnActivityPaused(Activity activity) { }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        public void OnActivityDestroyed(Activity activity) { }
    }
}
