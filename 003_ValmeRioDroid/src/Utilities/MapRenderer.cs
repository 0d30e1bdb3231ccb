using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using ValmeRio.Models;

namespace ValmeRio.Droid.Utilities
{
    /// <summary>
    /// Marker images for stations. There is no map to draw on, so every station gets the app icon.
    /// </summary>
    public static class MapRenderer
    {
        public static Drawable GetStationImage(VallaraStationModel station, Context context, int scale)
        {
            return ContextCompat.GetDrawable(context, Resource.Drawable.Icon);
        }
    }
}
