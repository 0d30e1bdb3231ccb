using Android.App;
using Android.Content;
using Android.Graphics;

namespace ValmeRio.Droid.Utilities
{
    /// <summary>
    /// Colour and size helpers; the sizes use the display metrics of the application.
    /// </summary>
    public static class AndroidUtilities
    {
        public static Color GetColor(Context context, int colorResId)
        {
            return context.Resources.GetColor(colorResId);
        }

        /// <summary>
        /// Density-independent pixels to pixels, rounded to the nearest pixel.
        /// </summary>
        public static int Dip2Px(int dp)
        {
            return (int)(dp * Application.Context.Resources.DisplayMetrics.Density + 0.5f);
        }

        public static float ScaledDensity
        {
            get { return Application.Context.Resources.DisplayMetrics.ScaledDensity; }
        }
    }
}
