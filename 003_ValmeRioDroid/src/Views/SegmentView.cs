/*
 * Lays out a row of buttons, one for each title in the comma-separated segments attribute, packed
 * together and centered horizontally. Only the constructors that receive attributes read them, so
 * the context-only constructor gives a red view with no buttons. SetAttributes splits the
 * attribute text and passes the titles to ArrangeSegments. ArrangeSegments creates and adds a
 * button with a generated id for each title. It then builds a ConstraintSet that chains the
 * buttons between the parent's left and right edges and sizes each one to its content.
 */
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables.Shapes;
using Android.Support.Constraints;
using System;
using System.Linq;
using System.Collections.Generic;

namespace ValmeRio.Droid.Views
{
    public class SegmentView : ConstraintLayout
    {
        Shape mIndicator;
        List<Button> mSegs;

        public SegmentView(Context context) : base(context) 
        {
            Initialize();
        }

        public SegmentView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            SetAttributes(attrs);
        }

		public SegmentView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
		{
            Initialize();
            SetAttributes(attrs);
		}

        void Initialize()
        {
            this.SetBackgroundColor(Android.Graphics.Color.Red);
        }

        void SetAttributes(IAttributeSet attrs)
        {
            var arr = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SegmentView);
            var csvSegs = arr.GetString(Resource.Styleable.SegmentView_segments);
            // The TypedArray is recycled right after the string is read, since nothing else is
            // taken from it.
            arr.Recycle();

            if (!string.IsNullOrEmpty(csvSegs))
            {
                // Empty entries are dropped but spaces are kept, so "A,,B" gives two buttons, and
                // "A, B" gives the titles "A" and " B".
                var segs = csvSegs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                ArrangeSegments(segs);
            }
        }

        void ArrangeSegments(string[] titles)
        {
            if (titles == null || titles.Length == 0)
                return;
            
            // Emptied so the list holds only the buttons made in this call.
            if (mSegs == null)
                mSegs = new List<Button>();
            else
                mSegs.Clear();
            
            foreach(var t in titles)
            {
                var v = new Button(Context);
                v.Text = t;
                // A generated id is needed because ConstraintSet refers to views by id.
                v.Id = Button.GenerateViewId();
                // Placeholder size only; the ConstraintSet applied below sets the real width and
                // height.
                v.LayoutParameters = new ViewGroup.LayoutParams(0, 0);
                mSegs.Add(v);
                AddView(v);
            }

            var ids = mSegs.Select(btn => btn.Id).ToArray();
            var constraintSet = new ConstraintSet();
            // Chains the buttons in list order from the parent's left edge to its right edge; null
            // weights and the packed style keep them side by side in the middle.
            constraintSet.CreateHorizontalChain(ConstraintSet.ParentId, ConstraintSet.Left, ConstraintSet.ParentId, ConstraintSet.Right, ids, null, ConstraintSet.ChainPacked);

            mSegs.ForEach(btn =>
            {
                constraintSet.ConstrainWidth(btn.Id, ViewGroup.LayoutParams.WrapContent);
                constraintSet.ConstrainHeight(btn.Id, ViewGroup.LayoutParams.WrapContent);
            });
            // ApplyTo writes the constraints and sizes onto the child views, so it must run after
            // every button has been added.
            constraintSet.ApplyTo(this);
        }
    }
}
