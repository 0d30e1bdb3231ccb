/*
 * Hosts the session view for the ParkingZoneViewModel kept in the application's SharedData and
 * changes where closing the screen leads. When the ClearTop extra is true, as the summary screen
 * sets after starting a session, closing goes back to VallaraFindActivity instead of using the
 * base close behaviour.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ValmeRio.Droid.Fragments;
using ValmeRio.ViewModels;

namespace ValmeRio.Droid.Activities
{
    /// <summary>
    /// Shows the running session from the shared ParkingZoneViewModel inside an VallaraSessionView
    /// filling rootLayout.
    /// </summary>
    [Activity(Label = "VallaraPay")]
    public class VallaraPaySessionActivity : VallaraBaseActivity<ParkingZoneViewModel>
    {
        VallaraSessionView mSessionView;
        /// <summary>
        /// Read from the ClearTop extra. It is false when the extra is absent, which keeps the base
        /// OnClosed behaviour.
        /// </summary>
        bool mClearStack;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.VallaraPaySessionActivity);
            mClearStack = Intent.GetBooleanExtra("ClearTop", false);

            InitActivity();
        }

        protected override void InitActivity()
        {
            base.InitActivity();

            // Reads the same SharedData entry as the summary screen, so the session view is built
            // on the same object that screen used.
            BindingContext = (this.Application as ElbeZaDroidApp).SharedData["ParkingZoneViewModel"] as ParkingZoneViewModel;
            BindingContext.Title = "Parking Session";

            mSessionView = new VallaraSessionView(this, BindingContext)
            {
                LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent,
                                                                                LinearLayout.LayoutParams.MatchParent)
            };

            FindViewById<LinearLayout>(Resource.Id.rootLayout).AddView(mSessionView);
        }

        protected override void OnClosed()
        {
            if (mClearStack)
            {
                var intent = new Intent(this, typeof(VallaraFindActivity));
                // ClearTop with SingleTop reuses an existing VallaraFindActivity and removes the
                // summary and session screens above it from the back stack.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                this.StartActivity(intent);
                // Returning here skips base.OnClosed, so the return to VallaraFindActivity
                // replaces the default close handling.
                return;
            }

            base.OnClosed();
        }
    }
}
