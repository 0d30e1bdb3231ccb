/*
 * Shows a running parking pay session: zone, vehicle, elapsed hours and minutes, cost, and either
 * the hourly rate and duration or a button to the rates screen. The constructor inflates the
 * layout and fills it once from the view model's PayStatus. After that, cost is redrawn only when
 * the view model reports a change to Amount, and the elapsed time is redrawn about once a minute
 * by a background loop. That loop runs until mbStop is set, either by a successful stop request or
 * by the view leaving the window. Stopping asks for confirmation, calls the view model, then moves
 * to the session end screen or shows the server message.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ValmeRio.Droid.Activities;
using ValmeRio.ViewModels;
using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Droid;
using Acr.UserDialogs;
using ValmeRio.Droid.Utilities;

namespace ValmeRio.Droid.Fragments
{
    public class VallaraSessionView : LinearLayout
    {
        /// <summary>
        /// Source of PayStatus for every redraw and of StopSession; it must be set before the
        /// layout is built.
        /// </summary>
        ParkingZoneViewModel mViewModel;
        /// <summary>
        /// True while the elapsed-time loop runs, so UpdatingDuration does not start a second loop.
        /// </summary>
        bool mHasDurationUpdator = false;
        /// <summary>
        /// Set once a stop succeeds or the view is detached; it ends the background loop that
        /// refreshes elapsed time.
        /// </summary>
        bool mbStop = false;
        public VallaraSessionView(Context context, ParkingZoneViewModel viewModel) : base(context)
        {
            // Assigned first because AddLayout ends in InitView, which reads the view model.
            this.mViewModel = viewModel;
            this.AddLayout();
        }

        private void AddLayout()
        {
            // Inflated without attaching so that the match-parent layout params can be set before
            // AddView. The view must be added before InitView, because UpdateUI looks up its
            // children through this view.
            var layout = LayoutInflater.From(this.Context).Inflate(Resource.Layout.VallaraSessionFragment, this, false);
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            layout.LayoutParameters = layoutParams;

            this.AddView(layout);

            this.InitView(layout);
        }
        private void InitView(View view)
        {
            this.UpdateUI(this.mViewModel.PayStatus);

            view.FindViewById<Button>(Resource.Id.btnStop).Click += (s, e) =>
            {
                StopSession();
            };

            view.FindViewById<Button>(Resource.Id.btnRate).Click += (s, e) =>
            {
                var intent = new Intent(this.Context, typeof(VallaraRatesActivity));
                intent.PutExtra("DataSource", "PayStatus");
                this.Context.StartActivity(intent);
            };

            // The handler reads PayStatus again instead of taking a value from the event, so the
            // cost shown is whatever PayStatus holds after Amount changes.
            this.mViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(mViewModel.Amount))
                {
                    this.UpdateCost(this.mViewModel.PayStatus);
                }
            };

        }

        private void UpdateUI(PayStatueModel payStatue)
        {
            // A session with at least one rate is treated as charter: the rate and duration boxes
            // are hidden and the Rates button is shown instead. A null or empty list shows the
            // boxes.
            bool inCharter = (payStatue.Rates != null && payStatue.Rates.Count > 0) ? true : false;
            this.FindViewById<LinearLayout>(Resource.Id.rateContainer).Visibility = inCharter? ViewStates.Gone: ViewStates.Visible;
            this.FindViewById<LinearLayout>(Resource.Id.durationContainer).Visibility = inCharter ? ViewStates.Gone : ViewStates.Visible;
            this.FindViewById<Button>(Resource.Id.btnRate).Visibility = inCharter ? ViewStates.Visible : ViewStates.Gone;

            this.UpdateZoneDesc(payStatue);
            this.UpdateTime();
            this.UpdateVehicleDesc(payStatue);
            // Starts the once-a-minute elapsed-time refresh; later calls return at once while it
            // runs.
            this.UpdatingDuration();
            this.UpdateCost(payStatue);
            // Per-hour and duration text are filled only when their boxes are visible.
            if (!inCharter)
            {
                this.UpdatePerHour(payStatue);
                this.UpdateDuration(payStatue);
            }
        }

        private void UpdateZoneDesc(PayStatueModel payStatus)
        {
            // The name is bold at 15dp, then a blank line, then the description at 12dp. The true
            // in each AbsoluteSizeSpan makes the size device-independent pixels.
            var text = $"{payStatus.ZoneName}\n\n{payStatus.ZoneDescription}";
            SpannableString message = new SpannableString(text);

            int start = 0;
            int end = payStatus.ZoneName.Length;
            message.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            // Searching from the end of the name skips a match inside the name when the
            // description is a substring of it.
            start = text.IndexOf(payStatus.ZoneDescription, end, System.StringComparison.CurrentCulture);
            end = start + payStatus.ZoneDescription.Length;
            message.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvZoneDesc).TextFormatted = message;
        }


        private void UpdateVehicleDesc(PayStatueModel payStatue)
        {
            // Same layout as the zone text but with a single line break: the description bold at
            // 15dp, then the plate at 12dp, found by searching past the description.
            var text = $"{payStatue.VehicleDescription}\n{payStatue.VehicleLicensePlate}";
            SpannableString message = new SpannableString(text);

            int start = 0;
            int end = payStatue.VehicleDescription.Length;
            message.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = text.IndexOf(payStatue.VehicleLicensePlate, end, System.StringComparison.CurrentCulture);
            end = start + payStatue.VehicleLicensePlate.Length;
            message.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvVehicleDesc).TextFormatted = message;
        }

        private void UpdateTime()
        {
            // Elapsed time is measured from the session start kept in preference storage, not from
            // the view model.
            var sessionStart = VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_USER_PAY_START_TIME);
            var timeSpan = DateTime.Now - sessionStart;
            var TotalMinute = timeSpan.TotalMinutes; 

            // Minutes are truncated before splitting: 135.7 minutes becomes 135, which gives hour
            // 2 and minute 15.
            var hour = ((int)TotalMinute) / 60;
            var minute = ((int)TotalMinute) % 60;

            Color textColor = AndroidUtilities.GetColor(this.Context, Resource.Color.dark_gray);

            var time = $"{hour}\n\nHour";
            SpannableString message = new SpannableString(time);

            int start = 0;
            int end = hour.ToString().Length;
            // The number is large, bold and dark gray; the label under it is 12dp.
            message.SetSpan(new AbsoluteSizeSpan(36, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new ForegroundColorSpan(textColor), start, end, SpanTypes.ExclusiveExclusive);

            // The number holds only digits, so the first "Hour" found is the label.
            start = time.IndexOf("Hour", start, System.StringComparison.CurrentCulture);
            end = start + "Hour".Length;
            message.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvHour).TextFormatted = message;


            time = $"{minute}\n\nMinute";
            message = new SpannableString(time);

            start = 0;
            end = minute.ToString().Length;
            message.SetSpan(new AbsoluteSizeSpan(36, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new ForegroundColorSpan(textColor), start, end, SpanTypes.ExclusiveExclusive);

            start = time.IndexOf("Minute", start, System.StringComparison.CurrentCulture);
            end = start + "Minute".Length;
            message.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvMinute).TextFormatted = message;
        }

        private void UpdateCost(PayStatueModel payStatus)
        {
            // Returning early on null leaves the previous cost on screen.
            if (payStatus == null)
            {
                return;
            }

            var text = $"Current Cost:\t\t{payStatus.AmountString}";
            SpannableString message = new SpannableString(text);

            int start = 0;
            // Only the label, without its colon, is bold; the amount after the two tabs gets the
            // same 15dp size but no bold.
            int end = "Current Cost".Length;
            message.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = text.IndexOf(payStatus.AmountString, start, System.StringComparison.CurrentCulture);
            end = start + payStatus.AmountString.Length;
            message.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvCost).TextFormatted = message;
        }

        async void StopSession()
        {
            if (await UserDialogs.Instance.ConfirmAsync("Are you sure you want to stop this session?"))
            {
                // The loading indicator stays up for the whole block, including the failure alert,
                // and closes when the block ends.
                using (UserDialogs.Instance.Loading("Requesting to stop your session...."))
                {
                    var response = await this.mViewModel.StopSession();
                    if (response.Result == Status.Success)
                    {
                        // Ends the elapsed-time loop before leaving the screen.
                        mbStop = true;
                        var intent = new Intent(Context, typeof(VallaraPaySessionEndActivity));
                        // With ClearTop, if a session-end activity is already in the task, the
                        // activities above it are cleared instead of another being stacked.
                        intent.AddFlags(ActivityFlags.ClearTop);
                        this.Context.StartActivity(intent);
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(response.Message);
                        // Only this message, matched ignoring case, is taken to mean the session
                        // is already over, and it sends the driver back to the find screen. Any
                        // other failure leaves this view in place.
                        if (response.Message.Contains("Pay session has already been stopped", System.StringComparison.OrdinalIgnoreCase))
                        {
                            var intent = new Intent(Context, typeof(VallaraFindActivity));
                            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            this.Context.StartActivity(intent);
                        }
                    }
                }
            }
        }

        private void UpdatingDuration()
        {
            if(this.mHasDurationUpdator)
            {
                return;
            }

            // The loop waits 100 ms per tick and counts ticks. 600 ticks is about 60 seconds,
            // after which the elapsed time is redrawn.
            Task.Run(async () =>
            {
                this.mHasDurationUpdator = true;
                int nDelay = 0;
                while (!this.mbStop)
                {
                    await Task.Delay(100);
                    // Checked after the wait as well, so a stop during the 100 ms sleep ends the
                    // loop without another tick.
                    if (this.mbStop)
                    {
                        break;
                    }
                    nDelay += 1;
                    if (nDelay >= 10 * 60)
                    {
                        nDelay = 0;
                        // UpdateTime touches views, so it is posted to the UI thread instead of
                        // running on the pool thread.
                        this.Post(UpdateTime);
                    }
                }
                // Cleared on exit so that a later UpdatingDuration call can start a new loop.
                this.mHasDurationUpdator = false;
            });
        }

        /// <summary>
        /// The screen is gone, so the loop ends here when no stop ended it.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            this.mbStop = true;
            base.OnDetachedFromWindow();
        }

        private void UpdateDuration(PayStatueModel payStatue)
        {
            // The duration value is 36dp, bold and dark green, above a 12dp "Duration" label.
            var text = $"{payStatue.RateDuration}\n\nDuration";
            SpannableString message = new SpannableString(text);

            int start = 0;
            int end = payStatue.RateDuration.Length;
            message.SetSpan(new AbsoluteSizeSpan(36, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(this.Context, Resource.Color.dark_green)), start, end,
               SpanTypes.ExclusiveExclusive);

            start = text.IndexOf("Duration", start, System.StringComparison.CurrentCulture);
            end = start + "Duration".Length;
            message.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvDuration).TextFormatted = message;
        }

        private void UpdatePerHour(PayStatueModel payStatue)
        {
            // The rate is 36dp and bold, with no color span, so it keeps the TextView's own color.
            // Three line breaks come before the 12dp "Per Hour" label.
            var text = $"{payStatue.RatePerHour}\n\n\nPer Hour";
            SpannableString message = new SpannableString(text);

            int start = 0;
            int end = payStatue.RatePerHour.Length;
            message.SetSpan(new AbsoluteSizeSpan(36, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
            start = text.IndexOf("Per Hour", start, System.StringComparison.CurrentCulture);
            end = start + "Per Hour".Length;
            message.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            this.FindViewById<TextView>(Resource.Id.tvRate).TextFormatted = message;
        }
    }
}
