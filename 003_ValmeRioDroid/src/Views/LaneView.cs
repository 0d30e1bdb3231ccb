/*
 * Displays one lane as clickable three-line text: a bold label, a larger bold short name, and the
 * name in small type, all in the dark_gray color. Assigning Lane stores the model and rebuilds the
 * text, and tapping the view passes the current Lane to OnTap. The spans for each line are
 * gathered into a list first. They are then applied in one pass to a single SpannableString, which
 * replaces the text view's content.
 */
using ValmeRio.Droid.Utilities;
using LaneModel = ValmeRio.Models.LaneModel;
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Text;
using Android.Text.Style;
using Android.Graphics;
using System.Collections.Generic;

namespace ValmeRio.Droid.Views
{
    public class LaneView : FrameLayout
    {
        /// <summary>
        /// The setter rebuilds the text even when the same model is assigned again; a null model is
        /// stored but leaves the previous text on screen.
        /// </summary>
        public LaneModel Lane
        {
            get => mModel;
            set
            {
                mModel = value;
                OnLaneChanged(mModel);
            }
        } 

        public Action<LaneModel> OnTap { get; set; }

        private TextView mTextView;
        private LaneModel mModel;

        /// <summary>
        /// Stays black only until Initialize replaces it with the dark_gray resource color.
        /// </summary>
        Color mForegroundColor = Color.Black;

        public LaneView(Context context) : base(context) 
        {
            Initialize();
        }

        public LaneView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        void Initialize()
        {
            Clickable = true;
            mForegroundColor = AndroidUtilities.GetColor(Context, Resource.Color.dark_gray);

            mTextView = new TextView(Context);
            mTextView.LayoutParameters = new ViewGroup.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.MatchParent
            );
            AddView(mTextView);

            // Sends the stored Lane, which is null if no lane has been assigned yet.
            Click += (sender, e) => { OnTap?.Invoke(Lane); };
        }

        void OnLaneChanged(LaneModel lane)
        {
            if (lane == null) return;

            // The label resource comes first, then the short name, then the name, each on its own
            // line; the spans below are placed by searching this string.
            var line = string.Format(
                "{0}\n{1}\n{2}",
                Context.GetString(Resource.String.openLane),
                lane.ShortName,
                lane.Name
            );

            // Collected first and applied in list order once the SpannableString exists.
            var spanTexts = new List<SpanText>();

            var start = 0;
            // The label opens the line, so its range runs from 0 to its length; it gets the color,
            // 14 dp and bold.
            var end = Context.GetString(Resource.String.openLane).Length;

            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new ForegroundColorSpan(mForegroundColor),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });


            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new AbsoluteSizeSpan(14, true),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });


            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new StyleSpan(TypefaceStyle.Bold),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });

            // First occurrence after the label, so a short name that also appears in the label
            // still gets its 24 dp bold styling on its own line.
            start = line.IndexOf(Lane.ShortName, end);
            // Lane is the same object as the lane argument, because the setter stores mModel
            // before it calls this method.
            end = start + Lane.ShortName.Length;

        
            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new ForegroundColorSpan(mForegroundColor),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });


            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new AbsoluteSizeSpan(24, true),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });


            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new StyleSpan(TypefaceStyle.Bold),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });

            // Searching from index 0 places the name's color and 12 dp span on the name's first
            // appearance anywhere in the line; when the name appears only once, that is the third
            // line.
            start = line.IndexOf(Lane.Name, 0);
            end = start + Lane.Name.Length;

            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new ForegroundColorSpan(mForegroundColor),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });


            spanTexts.Add(new SpanText
            {
                Start = start,
                End = end,
                Span = new AbsoluteSizeSpan(12, true),
                TypeOfSpan = SpanTypes.ExclusiveExclusive
            });

            var spannableText = new SpannableString(line);
            // Each span uses ExclusiveExclusive, so text inserted at a span's edges would not take
            // its styling.
            spanTexts.ForEach((spanText) => 
            {
                spannableText.SetSpan(
                    spanText.Span,
                    spanText.Start,
                    spanText.End,
                    spanText.TypeOfSpan
                );
            });
            // Adds 20 pixels between lines and leaves the multiplier at 1.
            mTextView.SetLineSpacing(20, 1.0f);
            mTextView.TextFormatted = spannableText;
        }
    }
}
