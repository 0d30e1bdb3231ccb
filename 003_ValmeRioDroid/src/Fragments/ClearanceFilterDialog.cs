/*
 * Lets the driver pick a minimum clearance, as a whole part from 0 to 9 and a fraction in steps of
 * 0.05, or mark it as open air. The start value comes from the "Clearance" argument and is split
 * into parts that seed the two pickers; each picker change rebuilds the value and the title text.
 * The open-air checkbox disables both pickers and swaps in 999, which the title and the splitter
 * treat as open air. Done hands the current value to OnValueChanged, when set, and dismisses the
 * dialog.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace ValmeRio.Droid.Fragments
{
    public class ClearanceFilterDialog : DialogFragment
    {
        /// <summary>
        /// Called with the chosen clearance when Done is tapped; 999 means open air.
        /// </summary>
        public Action<float> OnValueChanged { get; set; }
        /// <summary>
        /// mInteger holds the whole part (0..9) and mFraction the fraction in hundredths, always a
        /// multiple of 5 once a picker has moved.
        /// </summary>
        int mInteger;
        int mFraction;
        /// <summary>
        /// The value that is shown and returned: rebuilt from the parts on each picker change, or
        /// 999 while open air is checked.
        /// </summary>
        float mClearance;

        TextView mTvClearance;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Arguments must hold a "Clearance" float before the dialog is shown.
            var args = this.Arguments;
            mClearance= args.GetFloat("Clearance");
            // Must run before the pickers are given their start values, since they read mInteger
            // and mFraction.
            SeperateParts(mClearance);
            var view = inflater.Inflate(Resource.Layout.ClearanceFilterPicker, container, false);

            mTvClearance = view.FindViewById<TextView>(Resource.Id.tvClearance);

            UpdateClearanceTitle(mClearance);

            view.FindViewById<Button>(Resource.Id.btnDone).Click += (sender, e) =>
            {
                this.OnValueChanged?.Invoke(this.mClearance);
                this.Dismiss();
            };

            var numStartPicker = view.FindViewById<NumberPicker>(Resource.Id.numStart);
            numStartPicker.MinValue = 0;
            numStartPicker.MaxValue = 9;
            numStartPicker.Value = mInteger;
            numStartPicker.ValueChanged += (sender, e) =>
            {
                mInteger = e.NewVal;
                CalculateClearance();
                UpdateClearanceTitle(mClearance);
            };

            // A stored fraction that is not a multiple of 5, such as 37, lands on index 7 and
            // shows 35, but mClearance keeps .37 until a picker moves.
            var numEndPicker = view.FindViewById<NumberPicker>(Resource.Id.numEnd);
            numEndPicker.MinValue = 0;
            numEndPicker.MaxValue = 19;
            // The picker index counts fifths of hundredths: 0.35 gives mFraction 35 and index 7.
            numEndPicker.Value = mFraction / 5;
            // Shows each index as two-digit hundredths: index 1 reads "05" and index 19 reads
            // "95".
            numEndPicker.SetFormatter(new FractionPartFormatterImp());
            numEndPicker.ValueChanged += (sender, e) =>
            {
                mFraction = e.NewVal * 5;
                CalculateClearance();
                UpdateClearanceTitle(mClearance);
            };

            view.FindViewById<CheckBox>(Resource.Id.ckOpenAir).CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                view.FindViewById(Resource.Id.numStart).Enabled = !e.IsChecked;
                view.FindViewById(Resource.Id.numEnd).Enabled = !e.IsChecked;
                if (e.IsChecked)
                {
                    this.mClearance = 999;
                }
                else
                {
                    // Unchecking rebuilds the value from the parts kept while the pickers were
                    // disabled, the same sum that CalculateClearance makes.
                    this.mClearance = this.mInteger + this.mFraction / 100.0f;
                }
                UpdateClearanceTitle(this.mClearance);
            };
            return view;
        }

        private void CalculateClearance()
        {
            // For example, mInteger 3 and mFraction 35 give 3 + 0.35 = 3.35.
            mClearance = mInteger + mFraction / 100.0f;
        }

        private void UpdateClearanceTitle(float clearance)
        {
            // Both checks allow 0.01 of slack for float error. 999 reads "Open Air", 0 reads
            // "N/A", and any other value is printed as the float itself.
            if (Math.Abs(999.0f - clearance) < 0.01f)
            {
                mTvClearance.Text = "Open Air";
            }
            else if (Math.Abs(0.0f - clearance) < 0.01f)
            {
                mTvClearance.Text = "N/A";
            }
            else
            {
                mTvClearance.Text = $"Min clearance: {clearance}";
            }
        }

        /// <summary>
        /// Splits a clearance into whole and hundredths parts, e.g. 2.35 gives 2 and 35 (rounded,
        /// as the float may fall just under .35). The open-air value leaves both parts at 0.
        /// </summary>
        private void SeperateParts(float clearance)
        {
            if (Math.Abs(999.0f - clearance) < 0.01f)
            {
                return;
            }
            mInteger = (int)clearance;
            mFraction = (int)Math.Round((clearance - mInteger) * 100);
        }

        class FractionPartFormatterImp : Java.Lang.Object, NumberPicker.IFormatter
        {
            public string Format(int value)
            {
                return (5 * value).ToString("D2");
            }
        }
    }
}
