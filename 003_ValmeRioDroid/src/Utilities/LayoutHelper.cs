using Android.Views;
using Android.Widget;

namespace ValmeRio.Droid.Utilities
{
    public static class LayoutHelper
    {
        /// <summary>
        /// LinearLayout params of the given size with left, top, right and bottom margins.
        /// </summary>
        public static ViewGroup.LayoutParams CreateLinear(int width, int height, int left, int top, int right, int bottom)
        {
            var para = new LinearLayout.LayoutParams(width, height);
            para.SetMargins(left, top, right, bottom);
            return para;
        }
    }
}
