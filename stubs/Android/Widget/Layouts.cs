// Stand-in for Android.Widget's layout containers: they hold children; positioning is a renderer's job.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The default style attribute is ignored, while Android applies that style to the view.
        /// </summary>
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }
    }

    public enum Orientation
    {
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        public Orientation Orientation { get; set; }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

        }
    }

    public enum LayoutRules
    {
        Above = 2,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterHorizontal = 14,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override ViewGroup.LayoutParams NewLayoutParams(int width, int height) => new LayoutParams(width, height);

        /// <summary>As drawn on Android: a later shown child that fills the layout with a background hides the children before it.</summary>
        internal override IEnumerable<View> ShownChildren => Children.Skip(Math.Max(0, Children.FindLastIndex(c => c.Visibility == ViewStates.Visible && c.Background != null
            && c.LayoutParameters?.Width == ViewGroup.LayoutParams.MatchParent && c.LayoutParameters?.Height == ViewGroup.LayoutParams.MatchParent)));

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// The rule is dropped here. Android stores it in the params, and RelativeLayout places
            /// the child by it.
            /// </summary>
            public void AddRule(LayoutRules verb, int subject)
            {
            }
        }
    }
}
