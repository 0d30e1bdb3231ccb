/*
 * Broadcast receiver that is not exported and is registered for boot completion, with a receive
 * handler that takes no action. A private helper gets a launch intent from the package manager,
 * flags it for a new task, and passes it to StartService.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;


namespace ValmeRio.Droid.Beacon
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    public class NotificationReceiver : BroadcastReceiver
    {
        private Context mContext;

        public override void OnReceive(Context context, Intent intent)
        {
        }

        // StartElbeZa is not called from OnReceive.
        private void StartElbeZa(Context context)
        {
            Intent intent = context.PackageManager.GetLaunchIntentForPackage("");
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);
            context.StartService(intent);
        }
        
    }
}
