// Stand-in for Android.Util: attribute sets, log (to the console's error stream), display metrics of a fixed plain screen.
using System;

namespace Android.Util
{
    public interface IAttributeSet : Java.Lang.IJavaObject
    {
    }

    public sealed class Log
    {
        /// <summary>Set VALMERIO_LOG=1 to see the app's log lines on stderr.</summary>
        static readonly bool enabled = Environment.GetEnvironmentVariable("VALMERIO_LOG") == "1";

        static int Write(string level, string tag, string msg)
        {
            if (enabled)
            {
                Console.Error.WriteLine($"{level}/{tag}: {msg}");
            }
            return 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        public static int Error(string tag, string format, params object[] args) => Write("E", tag, string.Format(format, args));
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2;

        public float ScaledDensity { get; set; } = 2;

        public int WidthPixels { get; set; } = 720;

        public int HeightPixels { get; set; } = 1280;
    }

    public class AndroidException : Java.Lang.Exception
    {
    }
}
