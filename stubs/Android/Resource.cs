// Stand-in for the framework's Android.Resource ids and Android.Manifest permission names.
using System.Xml.Linq;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
            public const int Text1 = 16908308;
        }

        /// <summary>
        /// Only three of the framework's layouts exist in this stub, and each is read as a bare
        /// TextView.
        /// </summary>
        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;

            /// <summary>The framework's one-TextView item layouts; null for the app's own layouts.</summary>
            internal static XElement Framework(int id) => id == SimpleListItem1 || id == SimpleSpinnerItem || id == SimpleSpinnerDropDownItem
                ? new XElement("TextView", new XAttribute(Host.AppResources.AndroidNs + "id", "@android:id/text1"))
                : null;
        }

        public sealed class Style
        {
            public const int ThemeMaterialLightDialogAlert = 16974394;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string RequestIgnoreBatteryOptimizations = "android.permission.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        }
    }
}
