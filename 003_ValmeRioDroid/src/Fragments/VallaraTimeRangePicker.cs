/*
 * Lets the driver choose an arrival time and a leaving time with one shared date picker and a
 * 24-hour time picker. Tapping the Arriving or Leaving label picks which time the pickers edit and
 * reloads them with that time. Each picker change rebuilds that time from the stored year, month,
 * day, hour and minute, redraws its label, and shows the error text unless arrival is before
 * leaving. Apply hands OnSetTimeRange a flag for whether a picker changed, plus both times, then
 * dismisses; Reset goes back to times around now.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using ValmeRio.Helpers;
using ValmeRio.Droid;
using ValmeRio.Droid.Utilities;

namespace ValmeRio.Droid.Fragments
{
    public class VallaraTimeRangePicker : DialogFragment
    {
        /// <summary>
        /// Overwritten from the arguments in OnCreateView.
        /// </summary>
        private DateTime mTimeIn = DateTime.Now;
        private DateTime mTimeOut = DateTime.Now.AddHours(2.0);
        /// <summary>
        /// Receives whether a picker was changed since load or Reset, then the arrival and leaving
        /// times.
        /// </summary>
        public Action<bool, DateTime, DateTime> OnSetTimeRange { get; set; }

        TextView mTvError;
        TextView mtvArrving;
        TextView mtvLeaving;
        DatePicker datePicker;
        TimePicker timePicker;
        /// <summary>
        /// Date and time parts of the time being edited. A listener that gets only a date, or only
        /// a time, takes the rest from here.
        /// </summary>
        int mYear;
        int mMonth;
        int mDay;
        int mHour;
        int mMin;
        /// <summary>
        /// True once a picker change has been handled. Reset clears it, and LoadPickers leaves it
        /// as it was.
        /// </summary>
        bool mUpdated = false;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var args = this.Arguments;
            // Both arguments are read as DateTime tick counts and must be set before the dialog is
            // shown.
            var timeIn = args.GetLong("TimeIn");
            var timeOut = args.GetLong("TimeOut");
            this.mTimeIn = new DateTime(timeIn);
            this.mTimeOut = new DateTime(timeOut);


            var view = inflater.Inflate(Resource.Layout.TimeRange, container, false);


            this.mtvArrving = view.FindViewById<TextView>(Resource.Id.tvTimeIn);
            // Arriving starts selected. Selected is what GetSelTime and OnPickerValueChanged use
            // to choose which time to edit.
            this.mtvArrving.Selected = true;
            this.mtvLeaving = view.FindViewById<TextView>(Resource.Id.tvTimeOut);
            mTvError = view.FindViewById<TextView>(Resource.Id.tvErr);

            this.mtvArrving.Click += (sender, e) =>
            {
                this.mtvArrving.Selected = true;
                this.mtvLeaving.Selected = false;
                this.SetTimeInLabel(this.mtvArrving.Selected);
                this.SetTimeOutLabel(this.mtvLeaving.Selected);
                this.LoadPickers();
            };

            this.mtvLeaving.Click += (sender, e) =>
            {
                this.mtvArrving.Selected = false;
                this.mtvLeaving.Selected = true;
                this.SetTimeInLabel(this.mtvArrving.Selected);
                this.SetTimeOutLabel(this.mtvLeaving.Selected);
                this.LoadPickers();
            };
            view.FindViewById<ImageButton>(Resource.Id.btnClose).Click += (sender, e) =>
            {
                Dismiss();
            };

            view.FindViewById<Button>(Resource.Id.btnReset).Click += (sender, e) =>
            {
                // Both times go through the Round helper with 15 "minutes"; before rounding,
                // leaving is two hours after arrival.
                mTimeIn = DateTime.Now.Round(15, "minutes");
                mTimeOut = DateTime.Now.AddHours(2).Round(15, "minutes");

                this.mtvArrving.Selected = true;
                this.mtvLeaving.Selected = false;
                this.SetTimeInLabel(this.mtvArrving.Selected);
                this.SetTimeOutLabel(this.mtvLeaving.Selected);
                this.LoadPickers();
                mUpdated = false;
                mTvError.Visibility = ViewStates.Invisible;
            };

            view.FindViewById<Button>(Resource.Id.btnApply).Click += (sender, e) =>
            {
                // The times are passed as they stand; the error label does not stop Apply.
                OnSetTimeRange?.Invoke(mUpdated, this.mTimeIn, mTimeOut);
                Dismiss();
            };

            this.SetTimeInLabel(true);
            this.SetTimeOutLabel(false);

            datePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker);

            timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);
            timePicker.SetIs24HourView(true);
            // The pickers are filled here with the arrival time; switching between Arriving and
            // Leaving, or Reset, reloads them the same way.
            this.LoadPickers();
            timePicker.SetOnTimeChangedListener(new TimeChangedListenerImp(this));

            // SetOnDateChangedListener exists only from Android 8.0 (API 26). Older versions use
            // the DateChanged event, which OnDestroyView unhooks.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                datePicker.SetOnDateChangedListener(new DateChangedListenerImp(this));
            }
            else
            {
                datePicker.DateChanged += DatePicker_DateChanged;
            }

            return view;
        }

        public override void OnDestroyView()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                datePicker.DateChanged -= DatePicker_DateChanged;
            }
            base.OnDestroyView();
        }

        private void DatePicker_DateChanged(object sender, DatePicker.DateChangedEventArgs e)
        {
            // The event's month is zero-based, so 1 is added for DateTime: January arrives as 0
            // and is stored as 1.
            this.OnPickerValueChanged(e.Year, e.MonthOfYear + 1, e.DayOfMonth, mHour, mMin);
        }

        private void SetTimeInLabel(bool bActive)
        {
            this.SetTime(mtvArrving, "Arriving", this.Time2String(this.mTimeIn), bActive);
        }

        private void SetTimeOutLabel(bool bActive)
        {
            this.SetTime(this.mtvLeaving, "Leaving", this.Time2String(this.mTimeOut), bActive);
        }

        private void SetTime(TextView tv, string title, string time, bool bActive)
        {
            var text = $"{title}\n{time}";

            int start = 0;
            int end = title.Length;
            // The color of the whole label shows whether this time is the one being edited. The
            // title is bold at 16dp, and the time runs at 14dp from its start to the end.
            tv.SetTextColor(AndroidUtilities.GetColor(this.Context, bActive ? Resource.Color.dark_gray : Resource.Color.colorInactive));
            SpannableString message = new SpannableString(text);
            message.SetSpan(new AbsoluteSizeSpan(16, true), start, end, SpanTypes.ExclusiveExclusive);
            message.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = text.IndexOf(time, start, System.StringComparison.CurrentCulture);
            end = text.Length;
            message.SetSpan(new AbsoluteSizeSpan(14, true), start, end, SpanTypes.ExclusiveExclusive);

            tv.TextFormatted = message;
        }

        private string Time2String(DateTime time)
        {
            // Day name, two-digit day, month abbreviation and 24-hour time, with a trailing space,
            // formatted in the current culture.
            return time.ToString("ddd dd MMM HH:mm ");
        }

        private DateTime GetSelTime()
        {
            return this.mtvArrving.Selected ? this.mTimeIn : this.mTimeOut;
        }

        /// <summary>
        /// Loads the selected label's time into the pickers and the stored date and time, so a
        /// change to one picker keeps the rest of that time.
        /// </summary>
        private void LoadPickers()
        {
            // The parts are stored before the pickers are set, because setting the pickers can
            // call the listeners, and the listeners read these fields.
            var sel = this.GetSelTime();
            mYear = sel.Year;
            mMonth = sel.Month;
            mDay = sel.Day;
            mHour = sel.Hour;
            mMin = sel.Minute;
            // Setting the pickers can call their listeners; that is no edit by the driver.
            var updated = mUpdated;
            datePicker.DateTime = sel;
            timePicker.Hour = sel.Hour;
            timePicker.Minute = sel.Minute;
            mUpdated = updated;
        }

        private void OnPickerValueChanged(int year, int month, int day, int hour, int min)
        {
            this.mYear = year;
            this.mMonth = month;
            mDay = day;
            this.mHour = hour;
            this.mMin = min;

            // Seconds are always 0, and the parts must form a real date or the constructor throws.
            DateTime dt = new DateTime(year, month, day, hour, min, 0);

            if (this.mtvArrving.Selected)
            {
                // Arrival is valid only when it is strictly earlier than leaving, so equal times
                // show the error.
                var ret = dt.CompareTo(mTimeOut);
                if (ret < 0)
                {
                    this.mTvError.Visibility = ViewStates.Invisible;
                }
                else
                {
                    this.mTvError.Visibility = ViewStates.Visible;
                }
                this.mTimeIn = dt;
                this.SetTimeInLabel(true);
            }
            else
            {
                // Leaving must be strictly later than arrival, so equal times show the error here
                // too.
                var ret = dt.CompareTo(mTimeIn);
                if (ret > 0)
                {
                    this.mTvError.Visibility = ViewStates.Invisible;
                }
                else
                {
                    this.mTvError.Visibility = ViewStates.Visible;
                }
                this.mTimeOut = dt;
                this.SetTimeOutLabel(true);
            }
            // Set on every handled change. If the change was fired by LoadPickers setting the
            // pickers, LoadPickers puts the earlier value back.
            this.mUpdated = true;
        }

        private void Bug36952035WorkRound(NumberPicker picker)
        {
            try
            {
                var method = picker.Class.GetDeclaredMethod("changeValueByOne", Java.Lang.Boolean.Type);
                method.Accessible = true;
                method.Invoke(picker, true);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Carries the stored year, month and day, so a time change keeps the date of the time being
        /// edited.
        /// </summary>
        class TimeChangedListenerImp : Java.Lang.Object, TimePicker.IOnTimeChangedListener
        {
            VallaraTimeRangePicker mOwner;
            public TimeChangedListenerImp(VallaraTimeRangePicker owner)
            {
                this.mOwner = owner;
            }

            public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
            {
                this.mOwner.OnPickerValueChanged(this.mOwner.mYear, this.mOwner.mMonth, this.mOwner.mDay, hourOfDay, minute);
            }
        }

        class DateChangedListenerImp : Java.Lang.Object, DatePicker.IOnDateChangedListener
        {
            VallaraTimeRangePicker mOwner;
            public DateChangedListenerImp(VallaraTimeRangePicker owner)
            {
                this.mOwner = owner;
            }

            public void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                // The month is made one-based, as in DatePicker_DateChanged. Hour and minute come
                // from the stored parts, so the time of day is kept.
                this.mOwner.OnPickerValueChanged(year, monthOfYear+1, dayOfMonth, this.mOwner.mHour, this.mOwner.mMin);
            }
        }
    }
}
