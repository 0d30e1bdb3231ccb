/*
 * Runs when the device finishes booting. If CalendarPlugin reports itself running for this
 * context, it starts the plugin again with the interval and blacklist that CalendarPlugin returns,
 * so the plugin keeps running across a reboot.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;

namespace ValmeRio.Droid.Calendar
{
    [BroadcastReceiver]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class CalendarBootReciver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(Intent.ActionBootCompleted))
            {
                Log.Debug(nameof(CalendarBootReciver), "Boot completed");

                if (CalendarPlugin.IsRunning(context))
                {
                    CalendarPlugin.Start(context, CalendarPlugin.GetInterval(context),
                        CalendarPlugin.GetBlackList(context));
                }
            }
        }
    }
}
