/*
 * Runs a parking-gate screen that shows one state at a time by toggling four area views: a pulsing
 * radar while waiting, the entry and lane-control areas, or an info panel after access. OnResume
 * starts the radar and OnStop cancels it. Each OpenRadar call first cancels the set it replaces.
 * AccessPark awaits the view model's Access for one lane. On success it plays a gate-open,
 * car-move, gate-close sequence and then shows the info panel, which returns to the radar after
 * five seconds.
 */
using System;
using Android.App;
using Android.Animation;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Access")]
    public class AccessActivity : VallaraBaseActivity<ValmeRio.ViewModels.AccessViewModel>
    {
        ImageView mImgCar;
        View mGateBar;
        int mGateBarWidth;
        ViewGroup mEntryArea, mControlArea, mRadarArea, mInfoArea;
        Android.Widget.GridLayout mControlGrid;
        ImageView mImgRadar, mImgInfo;
        TextView mtvControlMsg;
        bool mStopBeaconLoop;
        ViewGroup mRootLayout;
        /// <summary>
        /// Holds the running infinite radar pulse so CloseRadar can cancel it; null until OpenRadar
        /// first runs.
        /// </summary>
        AnimatorSet mRadarAnimator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AccessActivity_layout);
            BindingContext = new ValmeRio.ViewModels.AccessViewModel();
            BindingContext.Init();
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.closewhite);

            mImgCar = FindViewById<ImageView>(Resource.Id.imgCar);
            mGateBar = FindViewById<View>(Resource.Id.viewGateBar);
            mEntryArea = FindViewById<ViewGroup>(Resource.Id.entryArea);
            mControlArea = FindViewById<ViewGroup>(Resource.Id.controlArea);
            mRadarArea = FindViewById<ViewGroup>(Resource.Id.radarArea);
            mInfoArea = FindViewById<ViewGroup>(Resource.Id.infoArea);
            mControlGrid = FindViewById<Android.Widget.GridLayout>(Resource.Id.controlGrid);
            mImgRadar = FindViewById<ImageView>(Resource.Id.imgRadar);
            mImgInfo = FindViewById<ImageView>(Resource.Id.imgInfo);
            mtvControlMsg = FindViewById<TextView>(Resource.Id.controlMsg);
            mRootLayout = FindViewById<ViewGroup>(Resource.Id.accessRootLayout);

        }

        protected override void OnResume()
        {
            // Runs on every resume, including a return from the background, so the screen always
            // comes back in the radar state.
            OpenRadar();
            base.OnResume();
        }

        protected override void OnStop()
        {
            mStopBeaconLoop = true;
            // Cancels the infinite pulse so it does not keep animating while the activity is
            // stopped.
            CloseRadar();
            base.OnStop();
        }

        void OpenRadar()
        {
            // Cancelling first keeps at most one radar set running; without it a repeat call, such
            // as the one five seconds after ShowInfoView, would leave the old infinite set
            // animating with nothing referencing it.
            CloseRadar();
            mEntryArea.Visibility = ViewStates.Gone;
            mControlArea.Visibility = ViewStates.Gone;
            mRadarArea.Visibility = ViewStates.Visible;
            mInfoArea.Visibility = ViewStates.Gone;

            // Both axes grow from 0 to 1 and restart together, giving a pulse; the set's
            // SetDuration applies to both children, so each pulse lasts 2000 ms.
            var scaleXFlip = ObjectAnimator.OfFloat(mImgRadar, "ScaleX", 0f, 1f);
            scaleXFlip.RepeatMode = ValueAnimatorRepeatMode.Restart;
            scaleXFlip.RepeatCount = ValueAnimator.Infinite;
            var scaleYFlip = ObjectAnimator.OfFloat(mImgRadar, "ScaleY", 0f, 1f);
            scaleYFlip.RepeatMode = ValueAnimatorRepeatMode.Restart;
            scaleYFlip.RepeatCount = ValueAnimator.Infinite;
            mRadarAnimator = new AnimatorSet();
            mRadarAnimator.Play(scaleXFlip).With(scaleYFlip);
            mRadarAnimator.SetDuration(2000);
            mRadarAnimator.Start();
        }

        void CloseRadar()
        {
            if(mRadarAnimator != null)
            {
                if(mRadarAnimator.IsStarted)
                {
                    mRadarAnimator?.Cancel();
                }
            }
        }


        async void AccessPark(int nLineId)
        {
            ValmeRio.Helpers.CmdResult res = null;
            // Read before the access request is awaited, so it reflects whether the user was
            // inside the car park beforehand; true later selects the smile image and false the
            // thumb.
            bool bExit = VallaraApp.Instance.InCarPark();
            // Passes the first lane whose LaneID equals nLineId, as found by Find.
            res = await BindingContext.Access(BindingContext.Lanes.Find(lane => lane.LaneID == nLineId));
            if(res.Result == ValmeRio.Helpers.Status.Success)
            {
                // The current width is saved so the closing animation can grow the bar back to
                // exactly this size.
                mGateBarWidth = mGateBar.LayoutParameters.Width;
                // Changing LayoutParameters.Width alone does not re-measure the view, so each
                // frame also calls RequestLayout.
                Animator gateBarHide = ValueAnimator.OfInt(mGateBarWidth, 1).SetDuration(1000);
                (gateBarHide as ValueAnimator).Update += (sender, e) =>
                {
                    mGateBar.LayoutParameters.Width = (int)e.Animation.AnimatedValue;
                    mGateBar.RequestLayout();
                };
                Animator carMove = ObjectAnimator.OfFloat(mImgCar, "translationY", -200).SetDuration(1000);
                carMove.StartDelay = 10;
                Animator gateBarShow = ValueAnimator.OfInt(1, mGateBarWidth).SetDuration(1000);
                (gateBarShow as ValueAnimator).Update += (sender, e) =>
                {
                    mGateBar.LayoutParameters.Width = (int)e.Animation.AnimatedValue;
                    mGateBar.RequestLayout();
                };
                // Fires only after the bar has grown back, so the info panel appears once the
                // whole sequence has finished.
                gateBarShow.AnimationEnd += (sender, e) =>
                {
                    mControlGrid.Visibility = ViewStates.Invisible;
                    ShowInfoView(bExit);
                };
                AnimatorSet animSet = new AnimatorSet();
                // Plays gateBarHide, then carMove, then gateBarShow, each 1000 ms, so the sequence
                // takes about three seconds plus the 10 ms car delay.
                animSet.Play(carMove).After(gateBarHide).Before(gateBarShow);
                animSet.Start();
            }
            else
            {
                // On any other status nothing animates and the result's message is shown.
                Acr.UserDialogs.UserDialogs.Instance.Alert(res.Message);
            }
        }

        void ShowRangeView()
        {
            mRadarArea.Visibility = ViewStates.Gone;
            mInfoArea.Visibility = ViewStates.Gone;
            // Resets the car, which the success animation leaves 200 pixels up.
            mImgCar.TranslationY = 0;
            mEntryArea.Visibility = ViewStates.Visible;
            mControlArea.Visibility = ViewStates.Visible;
            AddLineControls();
        }

        void ShowInfoView(bool exit)
        {
            mRadarArea.Visibility = ViewStates.Gone;
            mEntryArea.Visibility = ViewStates.Gone;
            mControlArea.Visibility = ViewStates.Gone;
            mInfoArea.Visibility = ViewStates.Visible;
            if (exit)
            {
                mImgInfo.SetImageResource(Resource.Drawable.smile);
            }
            else
            {
                mImgInfo.SetImageResource(Resource.Drawable.thumb);
            }

            // The five-second wait runs off the UI thread, and OpenRadar is marshalled back with
            // RunOnUiThread because it changes views and starts animators.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await System.Threading.Tasks.Task.Delay(5000);
                RunOnUiThread(OpenRadar);
            });
        }

        void AddLineControls()
        {
            mControlGrid.RemoveAllViews();
        }

       

    }
}
