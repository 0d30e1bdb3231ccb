/*
 * Activity opened by tapping a calendar-checker notification. It packs the event extras into a
 * JSON object with the action "calendarCheckerNotificationClick" and passes it to CalendarPlugin,
 * starts the launcher activity when the plugin is inactive, then clears this app's notifications
 * and finishes on resume.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Org.Json;

namespace ValmeRio.Droid.Calendar
{
    [Activity(Label = "Calendar")]
    public class CalendarCheckNotificationClickActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If no listener is set, ExecuteListener caches the data, and SetListener delivers it
            // once one is set.
            ProcessPushBundle(CalendarPlugin.Active);

            if(!CalendarPlugin.Active)
            {
                ForceMainActivityReload();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            NotificationManager nfm = GetSystemService(Context.NotificationService) as NotificationManager;
            // CancelAll removes every notification this app is showing, not only the calendar one.
            nfm?.CancelAll();

            // Finished here rather than in OnCreate, which would skip OnResume and the clearing.
            Finish();
        }

        private void ProcessPushBundle(bool bPluginActived)
        {
            Bundle extBundle = Intent.Extras;

            // With no extras, nothing is sent to the plugin.
            if (extBundle != null)
            {
                // JSONObject.Put throws on NaN or infinite doubles; any such exception is
                // swallowed, and the data is not sent.
                try
                {
                    JSONObject data = new JSONObject();
                    data.Put("action", "calendarCheckerNotificationClick");
                    data.Put("eventTitle", extBundle.GetString("eventTitle"));
                    data.Put("eventLocation", extBundle.GetString("eventLocation"));
                    // Bundle getters return 0 for missing keys, so absent times or coordinates are
                    // sent as 0.
                    data.Put("eventStartTime", extBundle.GetLong("eventStartTime"));
                    data.Put("eventEndTime", extBundle.GetLong("eventEndTime"));
                    data.Put("latitude", extBundle.GetDouble("latitude"));
                    data.Put("longitude", extBundle.GetDouble("longitude"));

                    CalendarPlugin.ExecuteListener(data);
                }
                catch (Exception)
                {

                }
            }
        }

        private void ForceMainActivityReload()
        {
            Intent intent = this.PackageManager.GetLaunchIntentForPackage(this.ApplicationContext.PackageName);
            // Clearing the package restriction leaves an intent resolved only by its component and
            // launcher flags.
            intent.SetPackage(null);
            this.StartActivity(intent);
        }
    }
}
