/*
 * Builds the screens of the car park access flow. Each is a subclass of AccessBaseFragment that
 * creates its view once in InflateAccessView and refreshes its title, background and data in
 * OnBring2Front each time it comes to the top. The Bluetooth, data connection, gate and lane
 * screens build a two-line title the same way: a first line that is bold, 20 dp and dark gray,
 * then a second line with the car park name in dark gray, passed to the inherited
 * SetFormattedTitle. AllLanesFragment copies OnTap into its grid at inflate time, and both lane
 * screens pass Lanes to their grid on each OnBring2Front. Back and lane taps in the lane screens
 * are dropped while HasBeenSent2Back is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Utilities;
using ValmeRio.Droid.Views;
using Android.Graphics.Drawables;
using Android.Support.Constraints;
using Android.Text;
using Android.Text.Style;
using Android.Support.V4.Graphics.Drawable;
using ValmeRio.Models;
using Android.Locations;
using ValmeRio.ViewModels;
using Acr.UserDialogs;
using Android.Content.PM;
using ValmeRio.Helpers;

namespace ValmeRio.Droid.Fragments.Access
{
    /// <summary>
    /// Shows every lane in a grid with a Back button below it. The grid gets the OnTap callback
    /// directly, and the Back button calls OnBack.
    /// </summary>
    public class AllLanesFragment : AccessBaseFragment
    {
        private LaneGridView mLaneGridView;
        /// <summary>
        /// Read once in InflateAccessView and copied into the grid, so it has to be assigned before
        /// the view is inflated. Assigning it later does not reach the grid.
        /// </summary>
        public Action<LaneModel> OnTap { get; set; }
        public Action OnBack { get; set; }
        /// <summary>
        /// Passed to the grid on each OnBring2Front, so a new list takes effect the next time the
        /// fragment comes to the front.
        /// </summary>
        public List<LaneModel> Lanes { get; set; }

        protected override View InflateAccessView(Context context)
        {
            // Root view include 2 buttons, one is Back, one is the normal lane grid view
            var rootView = new RelativeLayout(context);

            // Add Back Button
            Button backButton = new Button(context);
            backButton.Id = View.GenerateViewId();
            backButton.Text = "Back";
            // Does nothing while HasBeenSent2Back is true, so a late tap on a screen that has
            // already been sent back does not fire OnBack.
            backButton.Click += (sender, e) =>
            {
                if (HasBeenSent2Back) {
                    return;    
                }
                OnBack?.Invoke();
            };
            backButton.SetTextColor(ValmeRio.Droid.Utilities.AndroidUtilities.GetColor(context, Resource.Color.dark_gray));
            // Gives the button a white background whose corners are rounded with a 50 px radius.
            var backBtnShape = new GradientDrawable();
            backBtnShape.SetColor((int)Color.White);
            backBtnShape.SetCornerRadius(50f);
            backButton.Background = backBtnShape;
            var backBtnLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            backBtnLayout.AddRule(LayoutRules.CenterHorizontal, backButton.Id);
            backBtnLayout.AddRule(LayoutRules.AlignParentBottom, backButton.Id);
            // Keeps the button 30 px above the bottom edge of the root layout.
            backBtnLayout.SetMargins(0, 0, 0, 30);
            backButton.LayoutParameters = backBtnLayout;

            // Add Lane Grid View
            mLaneGridView = new LaneGridView(context);
            mLaneGridView.Id = View.GenerateViewId();

            mLaneGridView.OnTap = OnTap;
            var gridViewLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Anchors the grid's bottom to the Back button and its top to the parent, so the grid
            // never extends over the button. This is why the button id is generated first.
            gridViewLayout.AddRule(LayoutRules.Above, backButton.Id);
            gridViewLayout.AddRule(LayoutRules.CenterHorizontal, mLaneGridView.Id);
            gridViewLayout.AddRule(LayoutRules.AlignParentTop, mLaneGridView.Id);
            gridViewLayout.SetMargins(10, 10, 10, 10);
            mLaneGridView.LayoutParameters = gridViewLayout;

            rootView.AddView(mLaneGridView);
            rootView.AddView(backButton);

            return rootView;
        }

        public override void OnBring2Back()
        {
            base.OnBring2Back();
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();
            // Needs mLaneGridView from InflateAccessView, so the view must be inflated before this
            // runs. The grid is handed the current Lanes list every time.
            mLaneGridView.Lanes = Lanes;
        }
    }

    /// <summary>
    /// Screen for the Bluetooth-off step: a static layout plus a two-line title rebuilt on each
    /// OnBring2Front.
    /// </summary>
    public class BluetoothFragment : AccessBaseFragment
    {
        protected override View InflateAccessView(Context context)
        {
            var inflater = LayoutInflater.From(context);
            // Inflated without a parent, so the layout parameters of the XML root are not applied.
            var view = inflater.Inflate(Resource.Layout.BluetoothView, null);

            return view;
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();
            var vallaraCarparkName = GetCarParkName();
            // The title is the fixed message, a newline, then the car park name from the base
            // class.
            var originTitle = $"{mContext.GetString(Resource.String.cannotcontectcarpark)}\n{vallaraCarparkName}";
            var formattedtitle = new SpannableString(originTitle);

            var start = 0;
            // The first spans cover only the message. For example, a 20-character message gets
            // gray, 20 dp and bold on indices 0 to 20, with the end excluded.
            var end = mContext.GetString(Resource.String.cannotcontectcarpark).Length;
            var graycolor = AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray);
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);
            // The true flag makes the size 20 density-independent pixels rather than raw pixels.
            formattedtitle.SetSpan(new AbsoluteSizeSpan(20, true), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            // The second span starts at the newline and runs to the end, so the car park name is
            // gray but keeps the default size and weight.
            start = end;
            end = originTitle.Length;
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);

            SetFormattedTitle(formattedtitle);

            SetBackgroundColor(Resource.Color.accessviewnormalbk);
        }
    }

    /// <summary>
    /// Same title layout as the Bluetooth screen, but with the data connection layout and its own
    /// message.
    /// </summary>
    public class DataConnectionFragment : AccessBaseFragment
    {
        protected override View InflateAccessView(Context context)
        {
            var inflater = LayoutInflater.From(context);
            var view = inflater.Inflate(Resource.Layout.DataConnectionView, null);

            return view;
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();
            var vallaraCarparkName = GetCarParkName();
            var originTitle = $"{mContext.GetString(Resource.String.sthwrong)}\n{vallaraCarparkName}";
            var formattedtitle = new SpannableString(originTitle);

            var start = 0;
            var end = mContext.GetString(Resource.String.sthwrong).Length;
            var graycolor = AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray);
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new AbsoluteSizeSpan(20, true), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = end;
            end = originTitle.Length;
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);

            SetFormattedTitle(formattedtitle);

            SetBackgroundColor(Resource.Color.accessviewnormalbk);
        }
    }

    /// <summary>
    /// Shows a circular progress view over the gate image. The progress restarts each time the
    /// screen comes to the front and stops when it is sent back.
    /// </summary>
    public class GateFragment : AccessBaseFragment
    {
        private CircleProgressView mProgressView;
        protected override View InflateAccessView(Context context)
        {
            var inflater = LayoutInflater.From(context);
            var view = inflater.Inflate(Resource.Layout.ConnectingGateView, null);

            // To Add circleProgress to the view
            mProgressView = new CircleProgressView(context, null);
            mProgressView.Id = View.GenerateViewId();
            mProgressView.SetBackgroundResource(Resource.Drawable.connectboomgate);
            var layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            mProgressView.LayoutParameters = layout;

            var container = view.FindViewById<LinearLayout>(Resource.Id.gateLayout);
            container.AddView(mProgressView);
            return view;
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();
            var vallaraCarparkName = GetCarParkName();
            var doorStatus = string.Empty;
            // The first line depends on whether the user is already in the car park: inside gives
            // the exit text, otherwise the entrance text.
            if (VallaraApp.Instance.CurUserStatus.InCarpark) {
                doorStatus = mContext.GetString(Resource.String.exitfound);
            }
            else {
                doorStatus = mContext.GetString(Resource.String.entrancefound);
            }
            var originTitle = $"{doorStatus}\n{vallaraCarparkName}";
            var formattedtitle = new SpannableString(originTitle);

            var start = 0;
            // The span bounds follow the status string that was chosen, so they stay correct for
            // either of the two texts.
            var end = doorStatus.Length;
            var graycolor = AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray);
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new AbsoluteSizeSpan(20, true), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = end;
            end = originTitle.Length;
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);

            SetFormattedTitle(formattedtitle);

            SetBackgroundColor(Resource.Color.accessviewnormalbk);

            // Progress is set up again and started on every bring-to-front. mProgressView exists
            // only after InflateAccessView has run.
            mProgressView.SetProgressNum(100f, 10000);
            mProgressView.StartProgress();
        }

        public override void OnBring2Back()
        {
            base.OnBring2Back();
            // Stops the progress that OnBring2Front started.
            mProgressView.StopProgress();
        }

    }

    /// <summary>
    /// Shows one or more lanes in a grid, with an optional button for more lanes, and takes its
    /// title from the type of the first lane.
    /// </summary>
    public class LaneFragment : AccessBaseFragment
    {
        private LinearLayout mLaneRootView;
        private LaneGridView mLaneGridView;
        private Button mBtnMoreLanes;

        public List<LaneModel> Lanes { get; set; }
        public Action<LaneModel> OnProceed { get; set; }
        public Action OnShowMoreLane { get; set; }
        /// <summary>
        /// When true, the more-lanes button is shown only if the view model lists more than one
        /// lane. When false, the button is always hidden.
        /// </summary>
        public bool ShouldShowAllLanes { get; set; }
        protected override View InflateAccessView(Context context)
        {
            View view = LayoutInflater.From(context).Inflate(Resource.Layout.LaneFoundView, null);
            // Fills the inherited flashing view field from this layout.
            mFlashView = view.FindViewById<FlashingView>(Resource.Id.flashingview);
            mBtnMoreLanes = view.FindViewById<Button>(Resource.Id.btnMoreLanes);

            // Only forwards the tap to OnShowMoreLane; what happens next is decided by whoever set
            // the callback.
            mBtnMoreLanes.Click += (sender, e) =>
            {
                OnShowMoreLane?.Invoke();
            };
            
            mLaneRootView = view.FindViewById<LinearLayout>(Resource.Id.laneRootView);
            mLaneGridView = new LaneGridView(context);
            // Wraps OnProceed so taps are dropped while HasBeenSent2Back is true. OnProceed is
            // read when the tap happens, so it may be set after inflation.
            mLaneGridView.OnTap = (model) =>
            {
                if (HasBeenSent2Back) {
                    return;    
                }
                OnProceed?.Invoke(model);
            };
            mLaneGridView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            mLaneRootView.AddView(mLaneGridView);

            // Needs mBtnMoreLanes, so it must run after the button has been found.
            AddShape();
            
            return view;
        }

        public override void OnBring2Back()
        {
            base.OnBring2Back();
        }

        public override void OnBring2Front()
        {
            base.OnBring2Front();

            SetBackgroundColor(Resource.Color.accessviewnormalbk);

            // Refreshes the grid, the button and the title from the current Lanes each time the
            // fragment comes to the front.
            Update2Date();
        }

        private void AddShape()
        {
            var moreLanesBtnShape = new GradientDrawable();
            moreLanesBtnShape.SetColor((int)Color.White);
            moreLanesBtnShape.SetCornerRadius(50f);
            mBtnMoreLanes.Background = moreLanesBtnShape;
        }

        private void Update2Date()
        {
            mLaneGridView.Lanes = Lanes;

            if (ShouldShowAllLanes) {
                // Uses the view model's Lanes, not this fragment's Lanes. For example, two
                // view-model lanes make the button Visible even when only the closest lane is
                // shown. Invisible keeps the button's space in the layout.
                mBtnMoreLanes.Visibility = (ViewModel?.Lanes != null && ViewModel.Lanes.Count > 1) ? ViewStates.Visible : ViewStates.Invisible;
            }
            else {
                mBtnMoreLanes.Visibility = ViewStates.Invisible;
            }

            // With a null or empty list the title is just N/A, and no styled title is built.
            if (Lanes == null || Lanes.Count <= 0) {
                SetTitle("N/A");
                return;
            }

            var lane = Lanes[0];
            var laneType = string.Empty;
            // Soft and plain entrances share one label, as do soft and plain exits. Any other type
            // leaves laneType empty, so the title starts with the newline.
            switch (lane.Type) {
                case LaneModel.LaneType.Enter:
                case LaneModel.LaneType.SoftEnter:
                    laneType = "Entrance found";
                    break;
                case LaneModel.LaneType.Exit:
                case LaneModel.LaneType.SoftExit:
                    laneType = "Exit found";
                    break;
                case LaneModel.LaneType.AfterHoursDoor:
                    laneType = "After hours access door";
                    break;
                case LaneModel.LaneType.NestedSoftLane:
                    laneType = "nested Soft lane";
                    break;
                default:
                    break;
            }

            var vallaraCarparkName = GetCarParkName();
            var originTitle = $"{laneType}\n{vallaraCarparkName}";

            var formattedtitle = new SpannableString(originTitle);
            var start = 0;
            // For example, "Exit found" (10 characters) gets gray, 20 dp and bold on indices 0 to
            // 10.
            var end = laneType.Length;
            var graycolor = AndroidUtilities.GetColor(mContext, Resource.Color.dark_gray);
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new AbsoluteSizeSpan(20, true), start, end, SpanTypes.ExclusiveExclusive);
            formattedtitle.SetSpan(new StyleSpan(Android.Graphics.TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            // The name's span is found by searching the title from index 0 for its first match,
            // rather than starting right after laneType.
            start = originTitle.IndexOf(vallaraCarparkName, 0, StringComparison.CurrentCulture);
            end = start + vallaraCarparkName.Length;
            formattedtitle.SetSpan(new ForegroundColorSpan(graycolor), start, end, SpanTypes.ExclusiveExclusive);
            SetFormattedTitle(formattedtitle);
        }

    }
}
