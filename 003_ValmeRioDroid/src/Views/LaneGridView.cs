/*
 * Shows a list of lanes as a grid of square text tiles and reports which lane is tapped. Assigning
 * Lanes stores the list and refreshes the grid, using two columns when there are at least two
 * lanes and one column otherwise. The inner adapter reads the lanes straight from its owning view
 * and builds or reuses a tile for each position. It then has the owner's UpdateLaneView write
 * three styled lines: a bold label, a large bold short name and the name. A tap looks up the lane
 * at the tile's position and passes it to OnTap.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using SpanText = ValmeRio.Droid.Utilities.SpanText;
using AndroidUtilities = ValmeRio.Droid.Utilities.AndroidUtilities;
using LaneModel = ValmeRio.Models.LaneModel;
using Android.Graphics;
using System;
using System.Collections.Generic;

namespace ValmeRio.Droid.Views
{
    public class LaneGridView : FrameLayout
    {
        GridView mGridView;
        /// <summary>
        /// The grid refreshes only when Lanes is assigned, so a change made to this list in place
        /// needs a reassignment before it shows.
        /// </summary>
        List<LaneModel> mLanes;
        public Action<LaneModel> OnTap { get; set; }

        public List<LaneModel> Lanes
        {
            get => mLanes;
            set
            {
                mLanes = value;
                UpdateGridView();
            }
        }

        public LaneGridView(Context context) : base(context)
        {
            Initialize();
        }

		void Initialize()
		{
            mGridView = new GridView(Context);
            mGridView.SetGravity(GravityFlags.Center);
            // Leaves 20-pixel gaps between tiles, and StretchMode.ColumnWidth widens the columns
            // to use up any leftover width.
            mGridView.SetHorizontalSpacing(20);
            mGridView.SetVerticalSpacing(20);
            mGridView.StretchMode = StretchMode.ColumnWidth;
            mGridView.LayoutParameters = new ViewGroup.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.WrapContent
            );

            // The adapter is created once and holds this view, so it always reads whatever list
            // Lanes currently holds.
            mGridView.Adapter = new GridViewAdapterImp(this, Context);

            mGridView.ItemClick += (sender, e) => 
            {
                // e.Position indexes the same Lanes list the adapter drew from, so the reported
                // lane matches the tapped tile; with no handler set, the tap does nothing.
                var lane = Lanes[e.Position];
                OnTap?.Invoke(lane);
            };

            AddView(mGridView);
		}

        void UpdateGridView()
        {
            // For example, a null list or one lane gives a single column, and five lanes give two
            // columns of three rows with the last cell empty.
            if (Lanes != null && Lanes.Count >= 2)
                mGridView.NumColumns = 2;
            else
                mGridView.NumColumns = 1;
            
            (mGridView.Adapter as BaseAdapter)?.NotifyDataSetChanged();
        }

		/// <summary>
		/// Builds a new SpannableString on every call, so a recycled tile never keeps spans from
		/// the lane it showed before.
		/// </summary>
		void UpdateLaneView(TextView laneview, LaneModel lane)
		{
            var line = string.Format(
                "{0}\n{1}\n{2}",
                Context.GetString(Resource.String.openLane),
                lane.ShortName,
                lane.Name
            );

            var spannableText = new SpannableString(line);

            var start = 0;
            // The label opens the line, so its length is also where it ends, and the bold span
            // covers exactly the label.
            var end = Context.GetString(Resource.String.openLane).Length;

            spannableText.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            // Searches from the end of the label, so a short name that also appears inside the
            // label text still matches on the second line.
            start = line.IndexOf(lane.ShortName, end);
            // For a 4-character label and a short name of two characters, the line begins with the
            // label, a newline and then the short name, so start is 5 and end is 7.
            end = start + lane.ShortName.Length;

            // The true flag makes 26 a density-independent size; the name on the last line keeps
            // the view's default size and weight.
            spannableText.SetSpan(new AbsoluteSizeSpan(26, true), start, end, SpanTypes.ExclusiveExclusive);
            spannableText.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            laneview.TextFormatted = spannableText;
		}

        /// <summary>
        /// Serves tiles from the owner's Lanes by position; Count is zero while Lanes is null, so
        /// no tile is requested then.
        /// </summary>
        class GridViewAdapterImp : BaseAdapter
        {
            LaneGridView mOwner;
            Context mContext;
            public GridViewAdapterImp(LaneGridView owner, Android.Content.Context context)
            {
                mOwner = owner;
                mContext = context;
            }

            public override int Count
            {
                get
                {
                    if (mOwner.Lanes == null)
                        return 0;
                    return mOwner.Lanes.Count;
                }
            }

            /// <summary>
            /// No item object is handed out; code that needs a lane reads it from Lanes by
            /// position, as the click handler does.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                TextView view = null;
                var lane = mOwner.Lanes[position];
                // A tile is set up only when nothing is recycled; a recycled view already carries
                // this styling and only needs new text.
                if (convertView == null)
                {
                    view = new TextView(mContext);
                    view.SetLineSpacing(0.0f, 2.0f);
                    view.Elevation = 2.0f;
                    view.SetTextColor(AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray));
                    view.Gravity = GravityFlags.Center;
                    view.SetBackgroundResource(Resource.Drawable.laneborderSelector);
                    // Scales 130 by AndroidUtilities.ScaledDensity, so with a factor of 2.0 each
                    // tile is 260 by 260 pixels.
                    var measureSize = 130.0f * AndroidUtilities.ScaledDensity;
                    view.LayoutParameters = new ViewGroup.LayoutParams(
                        (int)measureSize,
                        (int)measureSize
                    );
                }
                else
                {
                    view = convertView as TextView;
                }
                mOwner.UpdateLaneView(view, lane);
                return view;
            }
        }
    }
}
