/*
 * Receives Firebase Cloud Messaging events through the service's intent filter, logs the sender,
 * and passes each message to the shared app's notification service when one is set.
 */
using Android.App;

using Android.Util;
using Firebase.Messaging;

namespace ValmeRio.Droid.Service
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class FirebaseMsgService : Firebase.Messaging.FirebaseMessagingService
	{
		string TAG = "FirebaseMsgService";
		public override void OnMessageReceived(RemoteMessage message)
		{
			Log.Debug(TAG, "From: " + message.From);
			VallaraApp.Instance.NotificationService?.PostRemoteNotification(message);
		}

	}
}
