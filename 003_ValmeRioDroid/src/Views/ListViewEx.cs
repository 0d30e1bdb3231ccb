/*
 * Provides a ListView that measures itself against the height of all its rows instead of the
 * height its parent offers, so the whole list can take its full height.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Runtime;

namespace ValmeRio.Droid.Views
{
    public class ListViewEx: ListView
    {
        public ListViewEx(Context context):
            base(context)
        {
           
        }

        public ListViewEx(Context context, IAttributeSet attrs):
            base(context, attrs)
        {
			
        }

        public ListViewEx(Context context, IAttributeSet attrs, int defStyleAttr):
            base(context, attrs, defStyleAttr)
        {
        
        }

        public ListViewEx(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes):
            base(context, attrs, defStyleAttr, defStyleRes)
        {
        
        }

        public ListViewEx(System.IntPtr javaReference, JniHandleOwnership transfer): 
        base(javaReference, transfer)
        {
        
        }
      

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // A measure spec keeps its mode in the top two bits, so int.MaxValue >> 2 is the
            // largest size that fits; with AtMost the list measures its rows up to that limit, and
            // the width spec passes through unchanged.
            var customHeightMeasureSpec = MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, MeasureSpecMode.AtMost);
            base.OnMeasure(widthMeasureSpec, customHeightMeasureSpec);
        }
    }
}
