/*
 * Shows one restriction as four text fields in a bordered box, all drawn in the color the model
 * names. The view inflates its layout into itself when it is constructed and keeps the box and the
 * four text views. SetRestrictionModel then fills in the texts and tints them. It also draws a
 * one-pixel outline in the same color with only the top corners rounded.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using RestrictionModel = ValmeRio.Models.RestrictionModel;

namespace ValmeRio.Droid.Views
{
    public class RestrictionView : FrameLayout
    {
        private RelativeLayout mLayout;
        private TextView mtvSymble;
        private TextView mtvType;
        private TextView mtvDays;
        private TextView mtvTimes;

        public RestrictionView(Context context) : base(context)
        {
            Initialize();
        }

        public RestrictionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public RestrictionView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Inflating with this view as the root adds the layout as a child, so the FindViewById
        /// calls below search that layout's views.
        /// </summary>
        void Initialize()
        {
            LayoutInflater.From(Context)
                .Inflate(Resource.Layout.RestrictionView_layout, this);
            mLayout = FindViewById<RelativeLayout>(Resource.Id.restrictionviewlayout);
            mtvSymble = FindViewById<TextView>(Resource.Id.tvSymble);
            mtvType = FindViewById<TextView>(Resource.Id.tvType);
            mtvDays = FindViewById<TextView>(Resource.Id.tvDays);
            mtvTimes = FindViewById<TextView>(Resource.Id.tvTimes);
        }

        public void SetRestrictionModel(RestrictionModel model)
        {
            // A null model leaves whatever the view last showed.
            if (model == null) return;
            // Color.ParseColor throws on text it cannot parse, so Colour must hold a valid color
            // string such as "#RRGGBB"; a throw here happens before any field changes.
            var color = Color.ParseColor(model.Colour);
            mtvSymble.Text = model.Symble;
            mtvSymble.SetTextColor(color);

            mtvType.Text = model.Type;
            mtvType.SetTextColor(color);

            mtvDays.Text = model.DaysLabel;
            mtvDays.SetTextColor(color);

            mtvTimes.Text = model.TimesLabel;
            mtvTimes.SetTextColor(color);

            var gradient = new GradientDrawable();

            gradient.SetShape(ShapeType.Rectangle);
            // The eight values are x and y radii for the top-left, top-right, bottom-right and
            // bottom-left corners, so only the two top corners are rounded, by 5 pixels.
            gradient.SetCornerRadii(new float[]{5.0f, 5.0f, 5.0f, 5.0f, 0.0f, 0.0f, 0.0f, 0.0f});
            // The border is 1 pixel wide in the model's color, and a new drawable is built on
            // every call.
            gradient.SetStroke(1, Color.ParseColor(model.Colour));

            mLayout.Background = gradient;

        }

    }
}
