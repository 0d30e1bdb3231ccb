/*
 * Shows a fixed summary after the user has left a car park. Its tiles show the entry time, the
 * total time between the stored entry and exit times, and the stored total cost. The texts are
 * built on inflate and rebuilt on each OnBring2Front, so newly stored values appear when the view
 * returns. There is no background refresh and no button, so every view is written directly. The
 * title is a fixed white "Your parking summary".
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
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
    public class SummaryOutFragment : AccessBaseFragment
    {
        private TextView mTvEntranceTime;
        private TextView mTvDuration;
        private TextView mTvCost;

        protected override View InflateAccessView(Context context)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.SummaryOutView, null);
            mTvEntranceTime = view.FindViewById<TextView>(Resource.Id.tvTime);
            mTvDuration = view.FindViewById<TextView>(Resource.Id.tvDuration);
            mTvCost = view.FindViewById<TextView>(Resource.Id.tvCost);

            // AddShape relies on the three fields found just above.
            AddShape();

            SetEntranceTime();
            SetDurationTime();
            SetCost();
            return view;
        }

        /// <summary>
        /// Applies the same tile backgrounds as the in-car-park summary, without the rates button
        /// shape. The entrance and duration tiles share one bordered drawable, and the cost tile
        /// gets its own filled one.
        /// </summary>
        private void AddShape()
        {
            Color fillColor = AndroidUtilities.GetColor(mContext, Resource.Color.white);
            Color borderColor = AndroidUtilities.GetColor(mContext, Resource.Color.borderInactive);

            GradientDrawable shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetCornerRadius(5);
            shape.SetColor(fillColor);
            shape.SetStroke(1, borderColor);
            mTvEntranceTime.Background = shape;
            mTvEntranceTime.Elevation = 2;

            mTvDuration.Background = shape;
            mTvDuration.Elevation = 2;

            Color costFillColor = AndroidUtilities.GetColor(mContext, Resource.Color.actionButtonBackground);

            GradientDrawable costShape = new GradientDrawable();
            costShape.SetShape(ShapeType.Rectangle);
            costShape.SetCornerRadius(5);
            costShape.SetColor(costFillColor);
            mTvCost.Background = costShape;
            mTvCost.Elevation = 2;
        }
        /// <summary>
        /// Builds the entry-time text in the same three-line layout as the in-car-park summary.
        /// </summary>
        private void SetEntranceTime()
        {
            string title = mContext.GetString(Resource.String.entered);
            DateTime dt = VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_LAST_ENTRANCE_TIME);
            string time = dt.ToString("hh:mm ");
            string tt = dt.ToString("tt").ToLower();
            string date = dt.ToString("dd/MM/yyyy");


            // The string[] is passed as the params object[] argument list, filling {0} to {3}.
            string msg = string.Format("{0}\n{1}{2}\n{3}", new string[] { title, time, tt, date });

            SpannableString spannableText = new SpannableString(msg);

            int nIndex = 0;
            int eIndex = title.Length;

            spannableText.SetSpan(new AbsoluteSizeSpan(14, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            spannableText.SetSpan(new StyleSpan(TypefaceStyle.Bold), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(time, nIndex, System.StringComparison.CurrentCulture);
            // Here the 20dp span ends exactly at the end of time, including its trailing space, so
            // tt keeps only its 12dp size.
            eIndex = nIndex + time.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(20, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(tt, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + tt.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(12, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(date, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + date.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(12, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            mTvEntranceTime.SetLineSpacing(0, 1.5f);
            mTvEntranceTime.TextFormatted = spannableText;
        }

        private void SetDurationTime()
        {
            string title = mContext.GetString(Resource.String.duration);
            string hrMin = "hr  min";


            DateTime dt = VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_LAST_ENTRANCE_TIME);

            // Minutes from the stored entry time to the stored exit time, so the total stays fixed
            // like the stored cost.
            double minutes = (VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_LAST_EXIT_TIME) - dt).TotalMinutes;
            // For example, an entry at 10:00 and an exit at 11:45 give 105 minutes, which is shown
            // as "01:45". If the stored exit time is earlier than the entry time, the minutes are
            // negative.
            string duration = GetDurationFormatedText(minutes);


            string msg = string.Format("{0}\n{1}\n{2}", title, duration, hrMin);

            SpannableString spannableText = new SpannableString(msg);

            int nIndex = 0;
            int eIndex = title.Length;

            // The sizes are 16, 20 and 14dp, a little larger than the in-car-park summary's 14, 20
            // and 12dp.
            spannableText.SetSpan(new AbsoluteSizeSpan(16, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            spannableText.SetSpan(new StyleSpan(TypefaceStyle.Bold), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(duration, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + duration.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(20, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(hrMin, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + hrMin.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(14, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            mTvDuration.SetLineSpacing(0, 1.5f);
            mTvDuration.TextFormatted = spannableText;
        }

        private void SetCost()
        {
            // The title is a fixed literal, while the description still comes from resources.
            string title = "TOTAL COST";
            string desc = mContext.GetString(Resource.String.currentcostdesc);
            double cost = VallaraApp.Instance.PreferenceStorage.GetDoubleValueForKey(GlobalConfig.KEY_LAST_PARK_COST);
            // "C2" gives current-culture currency with two decimals.
            string costValue = cost.ToString("C2");

            string msg = string.Format("{0}\n{1}\n{2}", title, costValue, desc);

            SpannableString spannableText = new SpannableString(msg);

            int nIndex = 0;
            int eIndex = title.Length;

            spannableText.SetSpan(new AbsoluteSizeSpan(16, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            spannableText.SetSpan(new StyleSpan(TypefaceStyle.Bold), nIndex, eIndex, SpanTypes.ExclusiveExclusive);


            nIndex = msg.IndexOf(costValue, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + costValue.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(20, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(desc, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + desc.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(14, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            mTvCost.SetLineSpacing(0, 1.5f);

            mTvCost.TextFormatted = spannableText;
        }


        public override void OnBring2Front()
        {
            base.OnBring2Front();
            SetBackgroundColor(Resource.Color.actionButtonBackground);

            string title = "Your parking summary";


            SpannableString ss = new SpannableString(title);
            ss.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.white)), 0, title.Length, SpanTypes.InclusiveInclusive);
            ss.SetSpan(new AbsoluteSizeSpan(20, true), 0, title.Length, SpanTypes.ExclusiveExclusive); //dp
            SetFormattedTitle(ss);

            // Rebuilding all three tiles on every return to the front picks up any entry time,
            // exit time or cost stored since the last display.
            SetEntranceTime();
            SetDurationTime();
            SetCost();

        }

        /// <summary>
        /// Only forwards to the base class; there is no loop to stop here.
        /// </summary>
        public override void OnBring2Back()
        {
            base.OnBring2Back();
        }

        private string GetDurationFormatedText(double minutes)
        {
            // The cast truncates to whole minutes before the division. For example, 105.9 becomes
            // 105, which gives "01:45".
            int hr = (int)minutes / 60;
            int min = (int)minutes % 60;

            return string.Format("{0:D2}:{1:D2}", hr, min);
        }
    }
}
