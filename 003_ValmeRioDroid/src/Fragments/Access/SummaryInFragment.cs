/*
 * Shows the parking session while the user is inside a car park. It has three styled tiles, for
 * entry time, running duration and current cost, plus a view-rates button. Entry time and cost are
 * read from PreferenceStorage under KEY_LAST_ENTRANCE_TIME and KEY_LAST_PARK_COST. The tiles are
 * filled on inflate and filled again on each OnBring2Front. SetDurationTime also starts a
 * background loop that redraws the duration about once a minute, until OnBring2Back sets mbStop.
 * mHasDurationUpdator keeps a second loop from starting while one is running. Updates made from
 * that loop reach the views through RunOnUiThread.
 */
using System;
using System.Threading.Tasks;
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


    public class SummaryInFragment : AccessBaseFragment
    {
        private ImageView mSummaryIcon;
        private TextView mTvEntranceTime;
        private TextView mTvDuration;
        private TextView mTvCost;
        private Button mbtnRates;
        /// <summary>
        /// Set by the owner and invoked from the rates button. A null value is skipped.
        /// </summary>
        public System.Action OnViewRates { get; set; }

        /// <summary>
        /// Set true by the refresh loop itself once it starts, and cleared when it exits.
        /// </summary>
        bool mHasDurationUpdator = false;
        bool mHasCostUpdator = false;
        /// <summary>
        /// Minutes elapsed since the stored entry time, recomputed on every duration refresh.
        /// </summary>
        double mDuration = 0;
        /// <summary>
        /// The stop flag read by the refresh loop. OnBring2Front clears it and OnBring2Back sets
        /// it.
        /// </summary>
        bool mbStop = false;
      

        protected override View InflateAccessView(Context context)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.SummaryInView, null);
            mSummaryIcon = view.FindViewById<ImageView>(Resource.Id.imgSummaryIcon);
            mTvEntranceTime = view.FindViewById<TextView>(Resource.Id.tvTime);
            mTvDuration = view.FindViewById<TextView>(Resource.Id.tvDuration);
            mTvCost = view.FindViewById<TextView>(Resource.Id.tvCost);
            mbtnRates = view.FindViewById<Button>(Resource.Id.btnViewRates);

            mbtnRates.Click += (object sender, System.EventArgs e) =>
            {
                // Taps are ignored while the fragment is in the back.
                if (HasBeenSent2Back) return;
                OnViewRates?.Invoke();
            };

           

            // AddShape must run after the FindViewById calls above, because it sets backgrounds on
            // those fields.
            AddShape();


            SetEntranceTime();
            SetDurationTime();
            SetCost();
            return view;
        }

        /// <summary>
        /// Builds the tile backgrounds. The entrance and duration tiles get a white rectangle with
        /// a thin border. The cost tile gets a filled rectangle with no border. The rates button
        /// gets a shape with a 50-pixel corner radius, giving it rounded ends. Radii and stroke
        /// widths are in pixels.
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

            // The same GradientDrawable instance backs both the entrance and duration tiles.
            mTvDuration.Background = shape;
            mTvDuration.Elevation = 2;

            Color costFillColor = AndroidUtilities.GetColor(mContext, Resource.Color.actionButtonBackground);

            GradientDrawable costShape = new GradientDrawable();
            costShape.SetShape(ShapeType.Rectangle);
            costShape.SetCornerRadius(5);
            costShape.SetColor(costFillColor);
            mTvCost.Background = costShape;
            mTvCost.Elevation = 2;

            GradientDrawable ratesShape = new GradientDrawable();
            ratesShape.SetColor(fillColor);
            ratesShape.SetCornerRadius(50);
            ratesShape.SetStroke(1, borderColor);

            mbtnRates.Background = ratesShape;




        }

        /// <summary>
        /// Builds the three-line text "title / hh:mm tt / dd/MM/yyyy" from the stored entry time.
        /// The title is 14dp bold, the time is 20dp, and the designator and date are 12dp.
        /// </summary>
        private void SetEntranceTime()
        {
            string title = mContext.GetString(Resource.String.entered);
            DateTime dt = VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_LAST_ENTRANCE_TIME);
            // The format "hh" gives 12-hour time, and the format string has a trailing space. For
            // example, an entry at 14:05 gives "02:05 ", so tt follows after a space.
            string time = dt.ToString("hh:mm ");
            // This is the current culture's AM/PM designator, lowercased. In a culture with no
            // designator it is empty; IndexOf then returns the search start, and the 12dp span has
            // zero length.
            string tt = dt.ToString("tt").ToLower();
            string date = dt.ToString("dd/MM/yyyy");


            // A string[] converts to object[], so the array is passed as the params argument list
            // and fills {0} to {3}.
            string msg = string.Format("{0}\n{1}{2}\n{3}", new string[] { title, time, tt, date });

            SpannableString spannableText = new SpannableString(msg);

            int nIndex = 0;
            int eIndex = title.Length;

            spannableText.SetSpan(new AbsoluteSizeSpan(14, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            spannableText.SetSpan(new StyleSpan(TypefaceStyle.Bold), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            // Each IndexOf starts from the previous match, so the pieces are found in order after
            // the title.
            nIndex = msg.IndexOf(time, nIndex, System.StringComparison.CurrentCulture);
            // The +1 extends the 20dp span one character past time, into the first character of
            // tt. The 12dp span below also covers that character.
            eIndex = nIndex + time.Length + 1;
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

        /// <summary>
        /// Rebuilds the duration tile from the stored entry time and the current clock. On the
        /// first call, it also starts the refresh loop.
        /// </summary>
        private void SetDurationTime()
        {
            string title = mContext.GetString(Resource.String.duration);
            string hrMin = "hr\tmin";


            DateTime dt = VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_LAST_ENTRANCE_TIME);

            // For example, an entry 125.7 minutes ago gives mDuration 125.7, which is shown as
            // "02:05".
            mDuration = (DateTime.Now - dt).TotalMinutes;
            string duration = GetDurationFormatedText(mDuration);


            string msg = string.Format("{0}\n{1}\n{2}", title, duration, hrMin);

            SpannableString spannableText = new SpannableString(msg);

            int nIndex = 0;
            int eIndex = title.Length;

            spannableText.SetSpan(new AbsoluteSizeSpan(14, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            spannableText.SetSpan(new StyleSpan(TypefaceStyle.Bold), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(duration, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + duration.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(20, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);

            nIndex = msg.IndexOf(hrMin, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + hrMin.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(12, true), nIndex, eIndex, SpanTypes.ExclusiveExclusive);
            mTvDuration.SetLineSpacing(0, 1.5f);

            // The text is assigned on the UI thread because this method is also called from the
            // background loop. When mContext is not an Activity, the duration text is not updated
            // at all.
            if((mContext as Activity) != null)
            {
                (mContext as Activity).RunOnUiThread(() =>
                  {
                      mTvDuration.TextFormatted = spannableText;
                  });
            }

            // If a loop is already running, it keeps refreshing, so none is started here.
            if (mHasDurationUpdator)
                return;

            Task.Run(async () =>
            {
                mHasDurationUpdator = true;

                int nDelay = 0;
                while (!mbStop)
                {
                    // Each tick is 100 ms. mbStop is checked again after the wait, so a stop that
                    // arrives during the delay exits without one more refresh.
                    await Task.Delay(100);

                    if (mbStop)
                    {
                        break;
                    }

                    // 600 ticks of 100 ms is about 60 seconds between redraws.
                    nDelay++;
                    //Each 1 minute.
                    if (nDelay >= 600)
                    {
                        nDelay = 0;
                        // This nested call finds mHasDurationUpdator true and returns before
                        // starting another loop.
                        SetDurationTime();
                    }
                }

                // Clearing the flag lets the next OnBring2Front start a fresh loop.
                mHasDurationUpdator = false;
            });
        }

        /// <summary>
        /// Builds the cost tile from the stored cost. The cost is read once per call; the duration
        /// loop does not refresh it.
        /// </summary>
        private void SetCost()
        {
            string title = mContext.GetString(Resource.String.currentcost);
            string desc = mContext.GetString(Resource.String.currentcostdesc);
            double cost = VallaraApp.Instance.PreferenceStorage.GetDoubleValueForKey(GlobalConfig.KEY_LAST_PARK_COST);
            // "C2" formats the value as currency with two decimals, in the current culture. In
            // en-US, 3.5 becomes "$3.50".
            string costValue = cost.ToString("C2");

            string msg = string.Format("{0}\n{1}\n{2}", title, costValue, desc);

            SpannableString spannableText = new SpannableString(msg);

            int nIndex = 0;
            int eIndex = title.Length;

            spannableText.SetSpan(new AbsoluteSizeSpan(14, true), nIndex, eIndex, SpanTypes.InclusiveInclusive);
            spannableText.SetSpan(new StyleSpan(TypefaceStyle.Bold), nIndex, eIndex, SpanTypes.InclusiveInclusive);


            nIndex = msg.IndexOf(costValue, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + costValue.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(20, true), nIndex, eIndex, SpanTypes.InclusiveInclusive);

            nIndex = msg.IndexOf(desc, nIndex, System.StringComparison.CurrentCulture);
            eIndex = nIndex + desc.Length;
            spannableText.SetSpan(new AbsoluteSizeSpan(12, true), nIndex, eIndex, SpanTypes.InclusiveInclusive);

            mTvCost.SetLineSpacing(0, 1.5f);

            // As with the duration, the text is set only when mContext is an Activity.
            if ((mContext as Activity) != null)
            {
                (mContext as Activity).RunOnUiThread(() =>
                {
                    mTvCost.TextFormatted = spannableText;
                });
            }
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();

            SetBackgroundColor(Resource.Color.actionButtonBackground);

            string carParkName = GetCarParkName();


            SpannableString ss = new SpannableString(carParkName);
            ss.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(mContext, Resource.Color.white)), 0, carParkName.Length, SpanTypes.InclusiveInclusive);
            ss.SetSpan(new AbsoluteSizeSpan(20, true), 0, carParkName.Length, SpanTypes.InclusiveInclusive); //dp
            SetFormattedTitle(ss);

            // This must be cleared before SetDurationTime, otherwise a newly started loop would
            // see mbStop and exit at once. If the previous loop has not yet noticed the earlier
            // stop, it simply keeps running, and the guard prevents a second one.
            mbStop = false;

            SetEntranceTime();
            SetDurationTime();
            SetCost();

        }

        public override void OnBring2Back()
        {
            base.OnBring2Back();
            // The loop notices this within one 100 ms tick and exits.
            mbStop = true;
        }

        private string GetDurationFormatedText(double minutes)
        {
            // The cast applies to minutes before the division, so the fraction is truncated. For
            // example, 125.7 becomes 125, which gives hr 2 and min 5, so the text is "02:05". A
            // negative value such as -5 gives "00:-05", and hours above 99 print with more digits.
            int hr = (int)minutes / 60;
            int min = (int)minutes % 60;

            return string.Format("{0:D2}:{1:D2}", hr, min);
        }
    }
}
