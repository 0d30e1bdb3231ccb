/*
 * Shows a static access screen from its layout and only keeps a reference to the root layout.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using ValmeRio.Droid.Utilities;

namespace ValmeRio.Droid.Activities
{
    [Activity(Label = "Access")]
    public class VallaraAccessActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.VallaraAccessActivity_layout);
            mRootLayout = FindViewById<RelativeLayout>(Resource.Id.accessRootLayout);
		}

		private RelativeLayout mRootLayout;
	}
}
