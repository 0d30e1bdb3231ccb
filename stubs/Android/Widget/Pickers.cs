// Stand-in for Android.Widget's date, time and number pickers: values only (the host sets them as a user would).
using System;
using Android.Content;
using Android.Util;
using Java.Lang;

namespace Android.Widget
{
    public class DatePicker : FrameLayout
    {
        IOnDateChangedListener listener;
        DateTime date = DateTime.Today;

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DateTime DateTime
        {
            get => date;
            set => date = value.Date;
        }

        public event EventHandler<DateChangedEventArgs> DateChanged;

        public void SetOnDateChangedListener(IOnDateChangedListener l) => listener = l;

        /// <summary>Sets the date as the user does, telling the listeners.</summary>
        internal void Pick(DateTime value)
        {
            date = value.Date;
            listener?.OnDateChanged(this, date.Year, date.Month - 1, date.Day);
            DateChanged?.Invoke(this, new DateChangedEventArgs(date.Year, date.Month - 1, date.Day));
        }

        internal override string Describe() => "date " + date.ToString("yyyy-MM-dd");

        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }
        }

        public interface IOnDateChangedListener : IJavaObject
        {
            void OnDateChanged(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }
    }

    public class TimePicker : FrameLayout
    {
        IOnTimeChangedListener listener;

        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Hour { get; set; }

        public int Minute { get; set; }

        /// <summary>
        /// The 12- or 24-hour choice is ignored here. On Android it changes how the picker shows
        /// the time.
        /// </summary>
        public void SetIs24HourView(Java.Lang.Boolean is24HourView)
        {
        }

        public void SetOnTimeChangedListener(IOnTimeChangedListener l) => listener = l;

        /// <summary>Sets the time as the user does, telling the listener.</summary>
        internal void Pick(int hour, int minute)
        {
            Hour = hour;
            Minute = minute;
            listener?.OnTimeChanged(this, hour, minute);
        }

        internal override string Describe() => $"time {Hour:00}:{Minute:00}";

        public interface IOnTimeChangedListener : IJavaObject
        {
            void OnTimeChanged(TimePicker view, int hourOfDay, int minute);
        }
    }

    public class NumberPicker : LinearLayout
    {
        IFormatter formatter;

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        /// <summary>
        /// Any value is stored as given. Android's NumberPicker keeps its value within
        /// MinValue..MaxValue, wrapping or clamping it.
        /// </summary>
        public int Value { get; set; }

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        public void SetFormatter(IFormatter formatter) => this.formatter = formatter;

        /// <summary>Sets the value as the user does, telling the listeners.</summary>
        internal void Pick(int value)
        {
            Value = value;
            ValueChanged?.Invoke(this, new ValueChangeEventArgs(value));
        }

        internal override string Describe() => $"value {Value} {Host.Host.Quote(formatter?.Format(Value) ?? Value.ToString())} ({MinValue}..{MaxValue})";

        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int newVal)
            {
                NewVal = newVal;
            }

            public int NewVal { get; }
        }

        public interface IFormatter : IJavaObject
        {
            string Format(int value);
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class GridLayout : Views.ViewGroup
    {
        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AbsoluteLayout : Views.ViewGroup
    {
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
