/*
 * Checks, from a host activity, that Bluetooth is on, location permission is granted, location is
 * authorized and the app is exempt from battery optimization, and asks the user for the first
 * missing one. VerifyPermissions runs these checks as an else-if chain, so each call raises at
 * most one of the location or battery prompts. The Bluetooth request is separate and can appear
 * alongside them. Location status is written to VallaraApp.Instance as a side effect. The host
 * activity must forward permission results to OnRequestPermissionResult, which reruns the chain
 * after a grant so the next check gets its turn.
 */
using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Com.Bluecats.Sdk;

namespace ValmeRio.Droid
{
    public class ApplicationPermissions
    {
        /// <summary>
        /// These codes let the activity's result callbacks tell the requests apart; this class
        /// itself handles only the location code.
        /// </summary>
        public static int REQUEST_CODE_ENABLE_BLUETOOTH = 1001;
        public static int REQUEST_CODE_LOCATION_PERMISSIONS = 1002;
        public static int REQUEST_CODE_CAMERA_PERMISSIONS = 1003;
        public static int REQUEST_CODE_IGNORE_BATTERY_OPTIMIZATIONS = 1004;

        private readonly Activity _activity;
        PowerManager _powerManager;

        public ApplicationPermissions(Activity activity)
        {
            _activity = activity;
            _powerManager = (PowerManager)_activity.GetSystemService(Context.PowerService);
        }

        public void VerifyPermissions()
        {
            // This block does not return, so one call can start both the Bluetooth prompt and one
            // of the prompts below.
            if (GlobalConfig.ShowAccessTab && !BlueCatsSDK.IsBluetoothEnabled)
            {
                Intent enableBtIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                _activity.StartActivityForResult(enableBtIntent, REQUEST_CODE_ENABLE_BLUETOOTH);                
            }


            // Runtime permissions and IsIgnoringBatteryOptimizations exist only from API 23 (M).
            // Below that, install-time grants make the remaining checks unnecessary.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return;
            }

            // Only the first unmet condition is acted on. For example, once location is granted
            // and authorized, the next call reaches the battery check.
            if (!LocationPermissionsEnabled())
            {
                ActivityCompat.RequestPermissions(_activity, new[] { Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation }, REQUEST_CODE_LOCATION_PERMISSIONS);
            }
            else if (GlobalConfig.ShowAccessTab && !BlueCatsSDK.IsLocationAuthorized(_activity))
            {
                ShowLocationServicesAlert();
            }
            else if (!_powerManager.IsIgnoringBatteryOptimizations(_activity.PackageName))
            {
                // The permission is granted at install; the user is asked for the exemption here.
                Intent intent = new Intent(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                intent.SetData(Android.Net.Uri.Parse("package:" + _activity.PackageName));
                _activity.StartActivityForResult(intent, REQUEST_CODE_IGNORE_BATTERY_OPTIMIZATIONS);
            }
        }

        private bool LocationPermissionsEnabled()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                VallaraApp.Instance.ErrStripMsg = string.Empty;
                VallaraApp.Instance.LocationServiceEnabled = true;
                return true;
            }

            // Either precise or approximate location is enough to count as enabled.
            bool enabled = ContextCompat.CheckSelfPermission(_activity, Manifest.Permission.AccessFineLocation) ==
                           Permission.Granted ||
                           ContextCompat.CheckSelfPermission(_activity, Manifest.Permission.AccessCoarseLocation) ==
                           Permission.Granted;

            // The message and flag are updated on every check, so they reflect the latest result.
            VallaraApp.Instance.ErrStripMsg = enabled ? string.Empty : "Location service is disabled, you aren't able to access car parks by VallaraAccess";
            VallaraApp.Instance.LocationServiceEnabled = enabled;
            return enabled;
        }

        private void ShowLocationServicesAlert()
        {
            using (AlertDialog.Builder alert = new AlertDialog.Builder(_activity, Android.Resource.Style.ThemeMaterialLightDialogAlert))
            {
                alert.SetTitle("");
                alert.SetMessage("This app requires Location Services to run. Would you like to enable Location Services now?");
                alert.SetPositiveButton("Yes", YesLocationAction);
                alert.SetNegativeButton("No", CancelAction);
                alert.Create().Show();
            }
        }

        private void YesLocationAction(object sender, DialogClickEventArgs e)
        {
            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            _activity.StartActivity(intent);
        }

        private void CancelAction(object sender, DialogClickEventArgs e)
        {
            (sender as AlertDialog).Cancel();
        }

        public void OnRequestPermissionResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == REQUEST_CODE_LOCATION_PERMISSIONS)
            {
                // Only the first result is checked, which is fine location in the request above.
                // On a denial or an empty (cancelled) result, the chain is not rerun.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    VerifyPermissions();
                }
            }
        }
    }
}
