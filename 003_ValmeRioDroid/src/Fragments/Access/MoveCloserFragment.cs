/*
 * An access-screen fragment that inflates the move-closer layout and hands its flashing view to
 * the inherited mFlashView. Each time it comes to the front, it builds a two-line title. The first
 * line is a bold 20dp heading, chosen by whether the current user status says the user is in a car
 * park. The second line is the car park name. Both lines are dark gray, and the normal access
 * background is then applied.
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
   

    public class MoveCloserFragment : AccessBaseFragment
    {
        protected override View InflateAccessView(Context context)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.MoveCloserView, null);
            mFlashView = view.FindViewById<FlashingView>(Resource.Id.flashingView);
            return view;
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();

            string carParkName = GetCarParkName();
            string title = string.Empty;
            // When InCarpark is true the exit-found text is shown; otherwise the entrance-found
            // text is shown.
            if (VallaraApp.Instance.CurUserStatus.InCarpark)
            {
                title = mContext.GetString(Resource.String.exitfound);
            }
            else
            {
                title = mContext.GetString(Resource.String.entrancefound);
            }

            // The title and the name are joined by a newline. For example, a 3-character title and
            // the name "P1" give a 6-character msg, "ABC\nP1".
            string msg = string.Format("{0}\n{1}", title, carParkName);


            // eIndex is title.Length, so the first set of spans ends just before the newline. In
            // the example they cover 0..3.
            int sIndex = 0, eIndex = title.Length;

            Color foreColor = AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray);


            SpannableString formattedTitle = new SpannableString(msg);
            formattedTitle.SetSpan(new ForegroundColorSpan(foreColor), sIndex, eIndex, SpanTypes.InclusiveInclusive);
            formattedTitle.SetSpan(new AbsoluteSizeSpan(20, true), sIndex, eIndex, SpanTypes.InclusiveInclusive); //dp
            formattedTitle.SetSpan(new StyleSpan(TypefaceStyle.Bold), sIndex, eIndex, SpanTypes.InclusiveInclusive);

            // The second span runs from the newline to the end (3..6 in the example). It sets only
            // the colour, so the name keeps the default size and weight.
            sIndex = eIndex;
            eIndex = msg.Length;
            formattedTitle.SetSpan(new ForegroundColorSpan(foreColor), sIndex, eIndex, SpanTypes.InclusiveInclusive);
            SetFormattedTitle(formattedTitle);

            SetBackgroundColor(Resource.Color.accessviewnormalbk);
        }
    }
}
