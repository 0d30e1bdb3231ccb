/*
 * Static control point for the calendar checker. Start and Stop schedule or cancel a repeating
 * broadcast alarm aimed at CalendarChecker, and they record the running flag, interval and
 * blacklist in the "ElbeZa" preferences that CalendarChecker reads. It also passes click data to a
 * single listener, holding the latest item when no listener is set.
 */
using Android.App;
using Android.Content;
using Android.OS;

using EventModel = ValmeRio.Droid.Calendar.EventModel;
using Org.Json;

namespace ValmeRio.Droid.Calendar 
{ 
    public class CalendarPlugin
    {
        /// <summary>
        /// Delay before the first alarm, in milliseconds: 5 seconds after the current uptime.
        /// </summary>
        private static long DELAY_MS = 5 * 1000;

        /// <summary>
        /// Holds only the latest undelivered item; a second one that arrives before a listener is
        /// set replaces the first.
        /// </summary>
        private static JSONObject mCachedData = null;
        private static ICalendarPluginListener mListener = null;

        /// <summary>
        /// Read by CalendarCheckNotificationClickActivity to decide whether to start the launcher
        /// activity.
        /// </summary>
        private static bool mIsActived = false;

        public static bool Active
        {
            get { return mIsActived; }
            set { mIsActived = value; }
        }

        public CalendarPlugin()
        {
        }

        public static bool IsRunning(Context context)
        {
            var pref = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);

            return pref.GetBoolean("IsCalendarCheckerRunning", false);
        }

        public static int GetInterval(Context context)
        {
            var pref = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);

            // Returns -1 if Start has never saved an interval.
            return pref.GetInt("CalendarCheckerInterval", -1);
        }

        public static string GetBlackList(Context context)
        {
            var pref = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);

            return pref.GetString("CalendarCheckerBlacklist", null);
        }
        public static void Start(Context context, int interval, string blackList)
        {
            AlarmManager mgr = GetAlarmManager(context);
            PendingIntent pendingIntent = GetPendingIntent(context);

            // AlarmManager.Cancel matches by intent equality, so this removes the alarm left by a
            // previous Start.
            mgr.Cancel(pendingIntent);

            SetRunning(context, false);

            // The elapsed-realtime wakeup alarm counts from boot and wakes the device, so the first
            // tick is set DELAY_MS after the current uptime; being inexact, the system may batch or
            // shift the ticks.
            mgr.SetInexactRepeating(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + DELAY_MS, interval, pendingIntent);
        
            var pref = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private);
            // Commit writes synchronously, so the values are stored before the running flag is set
            // to true.
            pref.Edit().PutInt("CalendarCheckerInterval", interval).
                        PutString("CalendarCheckerBlacklist", blackList).
                        Commit();

            SetRunning(context, true);
        }

        /// <summary>
        /// Clears the running flag; the saved interval and blacklist stay in preferences.
        /// </summary>
        public static void Stop(Context context)
        {
            AlarmManager mgr = GetAlarmManager(context);
            PendingIntent pendingIntent = GetPendingIntent(context);

            mgr.Cancel(pendingIntent);

            SetRunning(context, false);
        }

        /// <summary>
        /// Setting a listener immediately delivers and clears any data that arrived while none was
        /// set; clearing the listener keeps the data for the next one.
        /// </summary>
        public static void SetListener(ICalendarPluginListener listener)
        {
            mListener = listener;

            if (listener != null && mCachedData != null)
            {
                ExecuteListener(mCachedData);
                mCachedData = null;
            }
        }

        /// <summary>
        /// Calls the listener at once if one is set; otherwise keeps the data for SetListener.
        /// </summary>
        public static void ExecuteListener(JSONObject data)
        {
            if (mListener != null)
            {
                mListener.OnSuccess(data);
            }
            else
            {
                mCachedData = data;
            }
        }

        private static void SetRunning(Context context, bool isRunning)
        {
            ISharedPreferencesEditor editor = context.GetSharedPreferences("ElbeZa", FileCreationMode.Private).Edit();
            editor.PutBoolean("IsCalendarCheckerRunning", isRunning);
            editor.Commit();
        }

        private static AlarmManager GetAlarmManager(Context context)
        {
            return (AlarmManager)context.GetSystemService(Context.AlarmService);
        }

        private static PendingIntent GetPendingIntent(Context context)
        {
            Intent i = new Intent(context, typeof(CalendarChecker));

            // CancelCurrent cancels any existing matching PendingIntent and returns a new one each
            // time it is called.
            return PendingIntent.GetBroadcast(context, 0, i, PendingIntentFlags.CancelCurrent);
        }
    }
}
