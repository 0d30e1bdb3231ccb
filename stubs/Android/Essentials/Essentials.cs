// Stand-in for Xamarin.Essentials' AppInfo/DeviceInfo/Platform: the app's manifest and a fixed plain stand-in device.
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => Android.Host.Host.PackageName;

        public static string Name => Android.Content.Res.Resources.ResolveText(Android.Host.Host.Manifest.Label);

        public static string VersionString => Android.Host.Host.Manifest.VersionName;

        public static string BuildString => Android.Host.Host.Manifest.VersionCode;
    }

    public static class DeviceInfo
    {
        public static string Model => Build.Model;

        public static string Manufacturer => Build.Manufacturer;

        public static string Name => "stand-in";

        public static string VersionString => Build.VERSION.Release;

        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>
        /// Idiom and DeviceType are fixed here, while Xamarin.Essentials reads them from the
        /// device.
        /// </summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name ?? "Unknown";
    }

    public readonly struct DeviceIdiom
    {
        readonly string name;

        DeviceIdiom(string name)
        {
            this.name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString() => name ?? "Unknown";
    }

    public enum DeviceType
    {
        Virtual = 2,
    }

    public static class Platform
    {
        /// <summary>
        /// Does nothing here; Xamarin.Essentials' Init records the current activity for its other
        /// APIs.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}
