/*
 * Hosts the access flow screens in one RelativeLayout and shows the screen for the shared
 * AccessViewModel's CurStep. On first use of a step, GetAccessFragment creates its fragment; the
 * fragment's view is added with the step's integer in Tag, and the fragment is cached in
 * mFragments. Later visits bring that cached view back to the front. The top child's Tag therefore
 * names the step on show, which OnSend2Back and the Amount handler read back. CurStep changes
 * arrive through PropertyChanged and are applied on the UI thread, and OnBring2Front requests a
 * status refresh and reapplies the current step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Annotation;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Activities;
using ValmeRio.Droid.Utilities;
using ValmeRio.Droid.Views;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Fragments.Access
{
    public class AccessRootView : RelativeLayout
    {
        private AccessViewModel mViewModel;
        /// <summary>
        /// Maps each step to its fragment. An entry is added together with its view, so each key
        /// has exactly one child view in this layout.
        /// </summary>
        private Dictionary<AccessViewModel.AccessSteps, AccessBaseFragment> mFragments = new Dictionary<AccessViewModel.AccessSteps, AccessBaseFragment>();

        public AccessRootView(Context context) : base(context)
        {
            // Marked clickable so touches on this layout are consumed by it instead of passing to
            // views behind it.
            Clickable = true;

            // Reuses the app-wide view model if there is one. Otherwise it creates one, calls Init
            // and stores it on VallaraApp.Instance so later views share it.
            if (VallaraApp.Instance.AccessViewModel != null) {
                mViewModel = VallaraApp.Instance.AccessViewModel;
                mViewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
            else {
                VallaraApp.Instance.AccessViewModel = new AccessViewModel();
                VallaraApp.Instance.AccessViewModel.Init();
                mViewModel = VallaraApp.Instance.AccessViewModel;
                mViewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        /// <summary>
        /// The view model outlives this view, so the view stops listening to it once its window is
        /// gone, e.g. when the hosting activity is destroyed.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            mViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            base.OnDetachedFromWindow();
        }

        public void OnBring2Front()
        {
            // Requests a fresh user status, then reapplies CurStep. This also catches up on step
            // changes that were dropped while the app was in the background.
            mViewModel.RequestRefreshUserStatus();

            HandleAccessSteps(mViewModel.CurStep);
        }

        public void OnSend2Back()
        {
            // The last child is the top, visible step, and its Tag holds that step as an int,
            // which finds its fragment. With no children, nothing is notified.
            if (ChildCount > 0) {
                var step = (AccessViewModel.AccessSteps)(int)GetChildAt(ChildCount - 1).Tag;
                var fragment = mFragments[step];
                fragment.OnBring2Back();
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurStep") {
                // Step changes are dropped while the app is in the background; OnBring2Front
                // reapplies CurStep when the view comes back.
                if (!VallaraApp.Instance.IsInForeground) {
                    return;
                }

                (Context as Activity)?.RunOnUiThread(() =>
                {
                    // Posted to the UI thread. CurStep is read when the action runs, not when the
                    // event fired. If Context is not an Activity, the change is not applied here.
                    HandleAccessSteps(mViewModel.CurStep);
                });
            }
            else if (e.PropertyName == "Amount") {
                // An Amount change only matters on the SummaryIn screen, which is refreshed by
                // calling its OnBring2Front again.
                if (mViewModel.CurStep == AccessViewModel.AccessSteps.AccessSummaryIn) {
                    (Context as Activity)?.RunOnUiThread(() =>
                    {
                        // Uses the top child's step rather than CurStep, so the screen actually on
                        // show is the one refreshed.
                        var curStep = (AccessViewModel.AccessSteps)(int)GetChildAt(ChildCount - 1).Tag;
                        mFragments[curStep].OnBring2Front();
                    });
                }
            }
        }

        /// <summary>
        /// Finds the fragment on show from the top child, then reuses or creates the fragment for
        /// step and notifies the old one. It loads lane data for the lane steps and calls
        /// OnBring2Front last, so the fragment already has that data.
        /// </summary>
        private void HandleAccessSteps(AccessViewModel.AccessSteps step)
        {
            AccessBaseFragment newFragment = null;
            AccessBaseFragment oldFragment = null;

            if (ChildCount > 0) {
                var lastStep = (AccessViewModel.AccessSteps)(int)GetChildAt(ChildCount - 1).Tag;
                oldFragment = mFragments[lastStep];
            }

            if (mFragments.ContainsKey(step)) {
                newFragment = mFragments[step];
            }

            // Only the first visit to a step creates a fragment and adds a view; later visits
            // reuse both.
            if (newFragment == null) {
                newFragment = GetAccessFragment(step);
                var key = (int)step;
                var view = newFragment.GetView(Context);
                // The step's int in Tag is how the top child is mapped back to its step and
                // fragment later.
                view.Tag = key;
                view.Id = GenerateViewId();
                // Every step view fills this layout, so the top one covers the rest.
                var para = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                para.AddRule(LayoutRules.AlignParentStart, view.Id);
                para.AddRule(LayoutRules.AlignParentEnd, view.Id);
                para.AddRule(LayoutRules.AlignParentTop, view.Id);
                para.AddRule(LayoutRules.AlignParentBottom, view.Id);
                AddView(view, para);
                mFragments[step] = newFragment;
            }
            else {
                // Moves the cached fragment's view to the end of the child list, making it the top
                // child that later Tag lookups read.
                BringChildToFront(newFragment.GetView(Context));
            }

            // The old fragment is notified only when the step really changes. Repeating the same
            // step just calls OnBring2Front again.
            if (oldFragment != null && oldFragment != newFragment) {
                oldFragment.OnBring2Back();
            }
            
            // Special Lane Type, they share a single fragment
            if (step == AccessViewModel.AccessSteps.AccessOnlyClosestLane) {
                // Replaces the list's contents with a single clone of the closest lane, so this
                // screen shows one lane.
                var closetLaneFragment = newFragment as LaneFragment;
                if (closetLaneFragment.Lanes == null) {
                    closetLaneFragment.Lanes = new List<LaneModel>();
                }
                closetLaneFragment.Lanes.Clear();
                closetLaneFragment.Lanes.Add(mViewModel.ClosestLane.Clone());
            }
            else if (step == AccessViewModel.AccessSteps.AccessAllLanes) {
                var allLanesFragment = newFragment as LaneFragment;
                if (allLanesFragment.Lanes == null) {
                    allLanesFragment.Lanes = new List<LaneModel>();
                }
                allLanesFragment.Lanes.Clear();
                // For example, three view-model lanes leave the list holding three clones, in the
                // same order.
                mViewModel.Lanes.ForEach((lane) =>
                {
                    allLanesFragment.Lanes.Add(lane.Clone());
                });
            }
            else if (step == AccessViewModel.AccessSteps.AccessAllLanesDetailed) {
                var allLanesDetailedFragment = newFragment as AllLanesFragment;
                // The detailed screen is handed the view model's list object itself, not clones.
                allLanesDetailedFragment.Lanes = mViewModel.Lanes;
            }
            newFragment.OnBring2Front();
        }

        /// <summary>
        /// Creates the fragment for step and wires its callbacks; steps not listed return null.
        /// Every fragment returned gets the shared view model.
        /// </summary>
        private AccessBaseFragment GetAccessFragment(AccessViewModel.AccessSteps step)
        {
            AccessBaseFragment fragment = null;

            switch (step) {
                case AccessViewModel.AccessSteps.AccessSummaryIn:
                    fragment = new SummaryInFragment {
                        OnViewRates = async () =>
                        {
                            using (UserDialogs.Instance.Loading("Loading...")) {
                                // Loads rates for the user's current car park from now to two
                                // hours ahead while a loading dialog is shown; disposing the
                                // dialog handle closes it.
                                var station = await OffStreetStationDetailModel.LoadStationDetail(VallaraApp.Instance.CurUserStatus.CarParkId, DateTime.Now, DateTime.Now.AddHours(2d));

                                // A loaded station is passed to the rates activity through the
                                // application's SharedData under CurSelectedPricedStation before
                                // that activity starts. A null result shows an alert instead.
                                if (station != null) {
                                    ((Context as Activity).Application as ElbeZaDroidApp).SharedData["CurSelectedPricedStation"] = station;
                                    var actIntent = new Intent(Context, typeof(VallaraRatesActivity));
                                    Context.StartActivity(actIntent);
                                }
                                else {
                                    UserDialogs.Instance.Alert("Loading Rates was unsuccessful, please try again.");
                                }
                            }
                        }
                    };
                    break;
                case AccessViewModel.AccessSteps.AccessSummaryOut:
                    fragment = new SummaryOutFragment();
                    break;
                case AccessViewModel.AccessSteps.AccessMoveCloser:
                    fragment = new MoveCloserFragment();
                    break;
                case AccessViewModel.AccessSteps.AccessScanning:
                    fragment = new ScanningFragment();
                    break;
                case AccessViewModel.AccessSteps.AccessGate:
                    fragment = new GateFragment();
                    break;
                case AccessViewModel.AccessSteps.AccessProceed:
                    fragment = new ProceedFragment();
                    break;
                case AccessViewModel.AccessSteps.AccessOnlyClosestLane:
                    // The closest-lane screen offers the more-lanes button. The AccessAllLanes
                    // screen uses the same class with the button hidden.
                    fragment = new LaneFragment {
                        OnProceed = async (lane)=> {
                            // Asks the view model to open the chosen lane; only a Failed result is
                            // reported, using the message it carries.
                            CmdResult result = await mViewModel.Access(lane);
                            if (result.Result == Status.Failed) {
                                UserDialogs.Instance.Alert(result.Message);
                            }
                        },
                        OnShowMoreLane = () => mViewModel.RequestListAllAvailableLanes(),
                        ShouldShowAllLanes = true
                    };
                    break;
                case AccessViewModel.AccessSteps.AccessAllLanes:
                    fragment = new LaneFragment {
                        OnProceed = async (lane) => {
                            CmdResult result = await mViewModel.Access(lane);
                            if (result.Result == Status.Failed) {
                                UserDialogs.Instance.Alert(result.Message);
                            }
                        },
                        OnShowMoreLane = () => mViewModel.RequestListAllAvailableLanes(),
                        ShouldShowAllLanes = false
                    };
                    break;
                case AccessViewModel.AccessSteps.AccessAllLanesDetailed:
                    // Back asks the view model to show the closest lane instead of changing views
                    // here.
                    fragment = new AllLanesFragment {
                        OnTap = async (lane) => {
                            // fragment is the captured local that this initializer's result is
                            // assigned to, so by the time a tap arrives it refers to this
                            // AllLanesFragment. Taps after it has been sent back are ignored.
                            if (fragment.HasBeenSent2Back) {
                                return;    
                            }
                            CmdResult result = await mViewModel.Access(lane);
                            if (result.Result == Status.Failed) {
                                UserDialogs.Instance.Alert(result.Message);
                            }
                        },
                        OnBack = ()=> mViewModel.RequestShowClosetLane()
                    };
                    break;
                case AccessViewModel.AccessSteps.AccessSign:
                    // Each callback starts an activity from this view's Context. Learn More opens
                    // the web view with a fixed title and the how-to URL as extras.
                    fragment = new SignFragment();
                    ((SignFragment)fragment).OnReg = () => {
                        var actIntent = new Intent(Context, typeof(RegisterActivity));
                        Context.StartActivity(actIntent);
                    };
                    ((SignFragment)fragment).OnLogin = () => {
                        var actIntent = new Intent(Context, typeof(LoginActivity));
                        Context.StartActivity(actIntent);
                    };
                    ((SignFragment)fragment).OnLearnMore = () => {
                        var actIntent = new Intent(Context, typeof(VallaraWebViewActivity));
                        actIntent.PutExtra("Title", "How to use this app");
                        var url = GlobalConfig.GetHowToUrl();
                        actIntent.PutExtra("URL", url);
                        Context.StartActivity(actIntent);
                    };
                    break;
                case AccessViewModel.AccessSteps.AccessBluetoothOff:
                    fragment = new BluetoothFragment();
                    break;
                case AccessViewModel.AccessSteps.AccessDataConnectionOff:
                    fragment = new DataConnectionFragment();
                    break;
                default:
                    break;
            }

            if (fragment != null) {
                // Set on every fragment created, so they all read the same view model as this
                // view.
                fragment.ViewModel = mViewModel;
            }

            return fragment;
        }
    }
}
