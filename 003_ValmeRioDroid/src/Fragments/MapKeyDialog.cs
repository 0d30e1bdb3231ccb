/*
 * Shows the map legend from MapKey_layout, closed by the "Got it" button, with two legend rows
 * shown or hidden by global flags.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ValmeRio.Droid;

namespace ValmeRio.Droid.Fragments
{
    public class MapKeyDialog : DialogFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MapKey_layout, container, false);
            view.FindViewById<Button>(Resource.Id.btnGotit).Click += (sender, e) =>
            {
                Dismiss();
            };
            view.FindViewById<TextView>(Resource.Id.lblPayByAppMapKey).Visibility = GlobalConfig.IsWelvovio ? ViewStates.Gone : ViewStates.Visible;
            // Invisible, unlike Gone above, keeps the row's space in the layout while it is
            // hidden.
            view.FindViewById<TextView>(Resource.Id.lblStandardParkingMapKey).Visibility = GlobalAppBooleans.ShowStandardParkingMapKey ? ViewStates.Visible : ViewStates.Invisible;
            return view;
        }
    }
}
