using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Summary of the pay session that has just been stopped, read from the shared
    /// ParkingZoneViewModel. Closing it, or going back, returns to the home screen.
    /// </summary>
    [Activity(Label = "VallaraPay")]
    public class VallaraPaySessionEndActivity : VallaraBaseActivity<ParkingZoneViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraPaySessionEndActivity);

            InitActivity();

            BindingContext = (this.Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] as ParkingZoneViewModel;
            Title = "Session Ended";

            var payStatus = BindingContext.PayStatus;
            FindViewById<TextView>(Resource.Id.tvZoneDesc).Text = $"{payStatus.ZoneName}\n{payStatus.ZoneDescription}";
            FindViewById<TextView>(Resource.Id.tvVehicleDesc).Text = $"{payStatus.VehicleDescription}\n{payStatus.VehicleLicensePlate}";
            FindViewById<TextView>(Resource.Id.tvTime).Text = $"Started: {payStatus.StartTime}\nStopped: {payStatus.StopTime}";
            FindViewById<TextView>(Resource.Id.tvCost).Text = $"Total Cost: {payStatus.AmountString}";
        }

        public override void OnBackPressed()
        {
            OnClosed();
        }

        protected override void OnClosed()
        {
            var intent = new Intent(this, typeof(VallaraFindActivity));
            // Removes the pay screens above the home screen and reuses it.
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(intent);
        }
    }
}
