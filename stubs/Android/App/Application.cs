// Stand-in for Android.App.Application and the manifest attributes the stand-in host reads by reflection.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        /// <summary>
        /// Both arguments are ignored here; in Xamarin.Android this constructor ties the managed
        /// object to an existing Java instance.
        /// </summary>
        public Application(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public static Context Context => Host.Host.Application;

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Host.Host.LifecycleCallbacks.Add(callback);

        public interface IActivityLifecycleCallbacks : Java.Lang.IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityStarted(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityStopped(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityDestroyed(Activity activity);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Icon { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; }

        public bool Exported { get; set; }

        public string Name { get; set; }

        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
    }

    public enum Permission
    {
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; set; }

        public string VersionName { get; set; }
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new HostPackageManager();

        public abstract Intent GetLaunchIntentForPackage(string packageName);

        public abstract PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);

        sealed class HostPackageManager : PackageManager
        {
            public override Intent GetLaunchIntentForPackage(string packageName) => packageName == Host.Host.PackageName ? new Intent(Host.Host.Application, Host.Host.LauncherActivity) : null;

            /// <summary>
            /// Answers with this app's version for any package name and ignores the flags; Android
            /// throws NameNotFoundException for a package that is not installed.
            /// </summary>
            public override PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo
            {
                VersionCode = int.TryParse(Host.Host.Manifest.VersionCode, out var code) ? code : 0,
                VersionName = Host.Host.Manifest.VersionName,
            };
        }
    }
}
