// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): a push message reaches the app's
// service as a start intent (sent by Android.Host.Device.Push), which it hands to OnMessageReceived.
using Android.App;
using Android.Content;

namespace Firebase.Messaging
{
    public sealed class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(string from)
        {
            From = from;
        }

        public string From { get; }
    }

    public class FirebaseMessagingService : Service
    {
        internal const string ActionMessagingEvent = "com.google.firebase.MESSAGING_EVENT";
        internal const string ExtraFrom = "from";

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public override Android.OS.IBinder OnBind(Intent intent) => null;

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent?.Action == ActionMessagingEvent)
            {
                OnMessageReceived(new RemoteMessage(intent.GetStringExtra(ExtraFrom)));
            }
            return StartCommandResult.NotSticky;
        }
    }
}
