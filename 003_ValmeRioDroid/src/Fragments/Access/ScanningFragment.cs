/*
 * An access-screen fragment for the searching state. It inflates the scanning layout and stores
 * its flashing view in the inherited mFlashView. On coming to the front, it shows a single bold
 * 20dp line from the searchCarPark string, in the access text colour, on the access background. It
 * shows no car park name.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;

using ValmeRio;
using ValmeRio.Droid;
using ValmeRio.Droid.Utilities;
using ValmeRio.Models;
using ValmeRio.Droid.Views;

namespace ValmeRio.Droid.Fragments.Access
{
    
    public class ScanningFragment : AccessBaseFragment
    {
        protected override View InflateAccessView(Context context)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.ScanningView_layout, null);
            mFlashView = view.FindViewById<FlashingView>(Resource.Id.searchingFlashView);
            return view;
        }

        /// <summary>
        /// Only forwards to the base class; no extra work is done when this view is sent back.
        /// </summary>
        public override void OnBring2Back()
        {
            base.OnBring2Back();
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();

            string title = mContext.GetString(Resource.String.searchCarPark);

            Color foreColor = AndroidUtilities.GetColor(mContext, Resource.Color.accessText);

            // There is a single line, so every span covers the whole title, from 0 to
            // title.Length.
            SpannableString ss = new SpannableString(title);
            ss.SetSpan(new ForegroundColorSpan(foreColor), 0, title.Length, SpanTypes.InclusiveInclusive);
            ss.SetSpan(new AbsoluteSizeSpan(20, true), 0, title.Length, SpanTypes.InclusiveInclusive); //dp
            ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, title.Length, SpanTypes.InclusiveInclusive);


            SetFormattedTitle(ss);
            SetBackgroundColor(Resource.Color.accessBackground);
        }
    }
}
