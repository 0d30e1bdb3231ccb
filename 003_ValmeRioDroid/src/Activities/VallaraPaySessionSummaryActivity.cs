/*
 * Shows a confirmation summary for a parking session, built from the ParkingZoneViewModel in the
 * application's SharedData. It shows the selected zone, vehicle and payment card, plus a fixed
 * duration and hourly rate when the zone has no rate list. Each Update method builds a
 * SpannableString with a large bold first part and a 12dp caption located by IndexOf. Start asks
 * for confirmation, then calls StartSession on the shared model. On success it opens
 * VallaraPaySessionActivity with ClearTop set, so that closing the session goes back to the find
 * screen.
 */
using System;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using ValmeRio.Droid.Utilities;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Session")]
    public class VallaraPaySessionSummaryActivity : VallaraBaseActivity<ParkingZoneViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraPaySummaryActivity);

            InitActivity();

            InitViewModel();
        }

        protected override void InitActivity()
        {
            base.InitActivity();

            FindViewById<Button>(Resource.Id.btnStart).Click += (object s, EventArgs e) =>
            {
                StartSession();
            };

            FindViewById<Button>(Resource.Id.btnRate).Click += (object s, EventArgs e) =>
            {
                var intent = new Intent(this, typeof(VallaraRatesActivity));
                intent.PutExtra("DataSource", "Zone");
                this.StartActivity(intent);
            };
        }

        #region Utilities

        private void InitViewModel()
        {
            // This screen and VallaraPaySessionActivity both read this key, so they share one view
            // model object instead of passing data by intent.
            BindingContext = (this.Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] as ParkingZoneViewModel;
            BindingContext.Title = "Parking Summary";
            UpdateUI();
        }

        private void UpdateUI()
        {
            var zone = BindingContext?.CurrentSelZone;

            // A zone with a rate list hides the fixed duration and per-hour boxes and shows the
            // Rates button instead. For example, Rates null or empty shows both boxes and hides
            // the button.
            bool hasRates = (zone.Rates != null && zone.Rates.Count > 0);
            FindViewById<LinearLayout>(Resource.Id.rateContainer).Visibility = hasRates ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            FindViewById<LinearLayout>(Resource.Id.durationContainer).Visibility = hasRates ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            FindViewById<Button>(Resource.Id.btnRate).Visibility = hasRates ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            UpdateZoneDesc(zone);
            UpdateDuration(zone);
            UpdatePerHour(zone);
            UpdateVehicleDesc(BindingContext?.SelVehicle);
            UpdatePaymentDesc(BindingContext?.SelCreditCard);
        }

        private void UpdateZoneDesc(ZoneModel zone)
        {
            if (zone == null)
                return;

            // The name gets the bold 15sp span and the description the 12sp span. IndexOf starts
            // searching after the name, so a description that also occurs inside the name is not
            // found there.
            string desc = $"{zone.ZoneName}\n\n{zone.Desc}";
            var spanSt = new SpannableString(desc);

            var start = 0;
            // Example: ZoneName North and Desc Lot A give North, two newlines, Lot A. The name
            // spans 0 to 5, and the description is found at 7 and spans 7 to 12.
            var end = zone.ZoneName.Length;

            // The true argument makes the size density-independent, so 15 means 15dp.
            spanSt.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);
            spanSt.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = desc.IndexOf(zone.Desc, end, StringComparison.CurrentCulture);
            end = start + zone.Desc.Length;
            spanSt.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            FindViewById<TextView>(Resource.Id.tvZoneDesc).TextFormatted = spanSt;
        }

        private void UpdateVehicleDesc(VehicleModel model)
        {
            string desc = $"{model.Desc}\n{model.LicensePlate}";
            var spanSt = new SpannableString(desc);

            var start = 0;
            var end = model.Desc.Length;

            spanSt.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);
            spanSt.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            // Example: Desc Van and plate AB12 give Van, a newline, AB12. The description spans 0
            // to 3, and the plate is found at 4 and spans 4 to 8.
            start = desc.IndexOf(model.LicensePlate, start, StringComparison.CurrentCulture);
            end = start + model.LicensePlate.Length;
            spanSt.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            FindViewById<TextView>(Resource.Id.tvVehicleDesc).TextFormatted = spanSt;
        }

        private void UpdatePaymentDesc(UserCardAccountModel model)
        {
            string desc = $"{model.AccountNum}\n{model.ExpiryDate}";
            var spanSt = new SpannableString(desc);

            var start = 0;
            var end = model.AccountNum.Length;

            spanSt.SetSpan(new AbsoluteSizeSpan(15, true), start, end, SpanTypes.ExclusiveExclusive);
            spanSt.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            // This follows the vehicle text layout: the account number is bold 15dp, and the
            // expiry date gets 12dp where IndexOf first finds it.
            start = desc.IndexOf(model.ExpiryDate, start, StringComparison.CurrentCulture);
            end = start + model.ExpiryDate.Length;
            spanSt.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            FindViewById<TextView>(Resource.Id.tvPaymentInfo).TextFormatted = spanSt;
        }

        private void UpdateDuration(ZoneModel zone)
        {
            string duration = zone.RateDuration;
            string durationDesc = $"{duration}\n\nDuration";
            var spanSt = new SpannableString(durationDesc);

            var start = 0;
            var end = duration.Length;

            // The duration value is 36dp bold dark green. For example, RateDuration 2h gives 2h,
            // two newlines, Duration, with spans 0 to 2 and 4 to 12.
            spanSt.SetSpan(new AbsoluteSizeSpan(36, true), start, end, SpanTypes.ExclusiveExclusive);
            spanSt.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);
            spanSt.SetSpan(new ForegroundColorSpan(AndroidUtilities.GetColor(this, Resource.Color.dark_green)), start, end, SpanTypes.ExclusiveExclusive);

            start = durationDesc.IndexOf("Duration", start, StringComparison.CurrentCulture);
            end = start + "Duration".Length;
            spanSt.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            FindViewById<TextView>(Resource.Id.tvDuration).TextFormatted = spanSt;
        }

        private void UpdatePerHour(ZoneModel zone)
        {
            string rate = zone.RatePerHour;
            // This uses three newlines where UpdateDuration uses two. For example, rate $3 puts
            // Per Hour at 5 to 13. Unlike the duration, the rate gets no colour span.
            string rateDesc = $"{rate}\n\n\nPer Hour";
            var spanSt = new SpannableString(rateDesc);

            var start = 0;
            var end = rate.Length;

            spanSt.SetSpan(new AbsoluteSizeSpan(36, true), start, end, SpanTypes.ExclusiveExclusive);
            spanSt.SetSpan(new StyleSpan(TypefaceStyle.Bold), start, end, SpanTypes.ExclusiveExclusive);

            start = rateDesc.IndexOf("Per Hour", start, StringComparison.CurrentCulture);
            end = start + "Per Hour".Length;
            spanSt.SetSpan(new AbsoluteSizeSpan(12, true), start, end, SpanTypes.ExclusiveExclusive);

            FindViewById<TextView>(Resource.Id.tvRate).TextFormatted = spanSt;
        }

        private async void StartSession()
        {
            var desc = $"Zone: {BindingContext.CurrentSelZone.ZoneName}\nVehicle: {BindingContext.SelVehicle.LicensePlate}\nPayment: {BindingContext.SelCreditCard.AccountNum}";
            var confirmed = await UserDialogs.Instance.ConfirmAsync(desc, "Confirmation");

            if (!confirmed)
                return;

            // Disposing the Loading handle when the block ends hides the indicator after either
            // the navigation or the alert.
            using (UserDialogs.Instance.Loading("Requesting to start your session"))
            {
                var result = await BindingContext.StartSession();
                if (result.Result == Status.Success)
                {
                    var intent = new Intent(this, typeof(VallaraPaySessionActivity));
                    // VallaraPaySessionActivity stores this flag as mClearStack. This screen is
                    // not finished here, so it stays below the session until the ClearTop return
                    // to VallaraFindActivity removes it.
                    intent.PutExtra("ClearTop", true);
                    this.StartActivity(intent);
                }

                else
                {
                    UserDialogs.Instance.Alert(result.Message);
                }
            }
        }
        #endregion
    }
}
