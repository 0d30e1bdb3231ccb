using Android.Content;

namespace ValmeRio.Droid.DI
{
    /// <summary>
    /// Receives geofence transitions and hands them to GeofenceService.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class GeofenceBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            GeofenceService.EnqueueWork(context, intent);
        }
    }
}
