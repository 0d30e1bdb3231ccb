/*
 * Receives the boot-completed broadcast and compares the intent's action with that same action
 * string before taking its branch.
 */
using System;
using Android.App;
using Android.Content;

namespace ValmeRio.Droid.Beacon
{
    [BroadcastReceiver]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class BeaconNotifiedBootReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals("android.intent.action.BOOT_COMPLETED"))
            {
            }
        }
    }
}
