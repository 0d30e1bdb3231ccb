/*
 * Shows local car park notifications and prepares the push channel on Android. Both
 * PostLocalNotification overloads reduce their input to a car park id, title and text and pass
 * them to PopupNotice. PopupNotice asks CanPopupNotification whether to show anything, then builds
 * a notification that opens VallaraFindActivity. CanPopupNotification throttles by a silence
 * interval and by car park, and it records the car park and time whenever it allows a
 * notification, so calling it counts as notifying. All popups share one notification id, so a new
 * one replaces the one still shown.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using ValmeRio.Droid.Activities;
using ValmeRio.Models;
using ValmeRio.Services;
using ValmeRio.Services.ApiCommon;
using NotificationManager = Android.App.NotificationManager;
using Android.Util;

using Prefs = Android.Preferences;
using System;

namespace ValmeRio.Droid.DI
{
    public class NativeNotificationService : ValmeRio.Services.NotificationService
    {
        static readonly string TAG = "NotificationService";
        // Channel Id for onrange notification.
        static readonly string ONRANGE_NOTIFICATION_CHANNEL_ID = "com.cyvenor.app.notification.onrange";
        /// <summary>
        /// Fixed id, so each popup replaces any earlier one still in the shade instead of stacking.
        /// </summary>
        static readonly int EVENT_LOCAL_NOTIFICATION_ID = 111;
        static readonly string PUSH_NOTIFICATION_CHANNEL_ID = "com.elbeza.app.notification.remote";
        static readonly int PUSH_NOTIFICATION_ID = 112;

        Context mContext;

        public NativeNotificationService(Context context)
        {
            mContext = context;
        }

        public override void PostLocalNotification(NotificationModel message)
        {
            // The message must be an EnterGeoFenceNotificationModel; any other type makes the
            // as-cast null, and reading CarParkId then throws.
            int carparkId = (message as EnterGeoFenceNotificationModel).CarParkId;
            PopupNotice(carparkId, message.Title, message.Content);
        }

        public override void PostLocalNotification(NoticeResponse notice)
        {
            // Detail must hold at least one entry; only its first car park id is used for
            // throttling, and an empty list makes First throw.
            int carparkId = notice.Detail.First().CarParkId;
            PopupNotice(carparkId, notice.NoticeMessage.Title, notice.NoticeMessage.Message);
        }

        public override void PostRemoteNotification(object message)
        {
            if (message == null)
                return;
            // Only ensures that the push channel exists on Android O and later; nothing is
            // displayed here.
            CreatePushNotificationChannel();
        }

        public override void RegisterWithDeviceToken(object deviceToken)
        {
            
        }

        public override void RequestRemoveNotificaitons()
        {
            // Cancels all of this app's notifications, but only while the user is in a car park.
            if (VallaraApp.Instance.InCarPark())
            {
                var notificationManager = (NotificationManager)mContext.GetSystemService(Context.NotificationService);
                notificationManager.CancelAll();
            }
        }

        #region Privates.

        private void PopupNotice(int carparkId, string title, string message)
        {
            // Throttling runs first, so nothing is built when the popup is suppressed.
            if (!CanPopupNotification(carparkId))
                return;

            Intent notifyIntent = new Intent(mContext, typeof(VallaraFindActivity));
            notifyIntent.PutExtra("BeaconNotification", true);

            Android.App.TaskStackBuilder stackBuilder = Android.App.TaskStackBuilder.Create(mContext);
            // Adds the parent activities declared for VallaraFindActivity, so back navigation
            // after tapping leads through them.
            stackBuilder.AddParentStack(notifyIntent.Component);
            stackBuilder.AddNextIntent(notifyIntent);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                Log.Debug(TAG, "SDK = " + Build.VERSION.SdkInt);
            }

            NotificationManager mngr = (NotificationManager)mContext.GetSystemService(Context.NotificationService);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Channels exist from Android O. This one is created once with high importance and
                // reused afterwards.
                NotificationChannel channel = mngr.GetNotificationChannel(ONRANGE_NOTIFICATION_CHANNEL_ID);
                if (channel == null) {
                    channel = new NotificationChannel(ONRANGE_NOTIFICATION_CHANNEL_ID, ONRANGE_NOTIFICATION_CHANNEL_ID, NotificationImportance.High);
                    mngr.CreateNotificationChannel(channel);
                }
            }

            AudioAttributes attributes = new AudioAttributes.Builder()
                .SetUsage(AudioUsageKind.Notification)
                .Build();
            string sound = "android.resource://" + mContext.ApplicationContext.PackageName + "/raw/honkhonk";

            Android.Net.Uri uri = Android.Net.Uri.Parse(sound);

            // Request code 0 with UpdateCurrent reuses one pending intent and refreshes its
            // extras.
            PendingIntent notifyPendingIntent =
                    stackBuilder.GetPendingIntent(
                            0,
                            PendingIntentFlags.UpdateCurrent
                    );

            NotificationCompat.Builder builder = new NotificationCompat.Builder(mContext, ONRANGE_NOTIFICATION_CHANNEL_ID)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetContentIntent(notifyPendingIntent)
                .SetOnlyAlertOnce(true)
                .SetAutoCancel(true)
                .SetSmallIcon(Resource.Drawable.Icon);

            Android.Net.Uri defaultlUri = RingtoneManager.GetActualDefaultRingtoneUri(mContext, RingtoneType.Notification);
            // Uses the user's default notification ringtone.
            builder.SetSound(defaultlUri);

            mngr.Notify(EVENT_LOCAL_NOTIFICATION_ID, builder.Build());
        }

        private bool CanPopupNotification(int carparkId)
        {
            // Nothing pops up while the app is in the foreground.
            if (VallaraApp.Instance.IsInForeground)
                return false;

            var can = true;
            var lastNotifiedTime = VallaraApp.Instance.PreferenceStorage.GetDateValueForKey(GlobalConfig.KEY_LAST_NOTIFIED_TIME);
            var diff = DateTime.Now - lastNotifiedTime;
            var silenceInterval = VallaraApp.Instance.PreferenceStorage.GetIntValueForKey(GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL);
            if (VallaraApp.Instance.InCarPark())
            {
                // In a car park both conditions must hold. For example, with an interval of 600 s
                // and current car park 7, an event for 7 after 700 s is shown, while one for car
                // park 9 never is.
                can = diff.TotalSeconds >= silenceInterval &&
                      carparkId == VallaraApp.Instance.CurUserStatus.CarParkId;
            }
            else
            {
                // Outside a car park either condition is enough. For example, with an interval of
                // 600 s and car park 7 notified 300 s ago, car park 9 is shown and car park 7 is
                // held back.
                can = diff.TotalSeconds >= silenceInterval ||
                      carparkId != VallaraApp.Instance.PreferenceStorage.GetIntValueForKey(GlobalConfig.KEY_LAST_NOTIFIED_CARPARKID);
            }

            if (can)
            {
                // Recording here makes the next call measure from this notification.
                VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(carparkId, GlobalConfig.KEY_LAST_NOTIFIED_CARPARKID);
                VallaraApp.Instance.PreferenceStorage.SetDateValueForKey(DateTime.Now, GlobalConfig.KEY_LAST_NOTIFIED_TIME);
            }

            return can;
        }

        protected void CreatePushNotificationChannel()
        {
            // Below Android O there are no channels, so nothing needs creating.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            NotificationManager mngr = (NotificationManager)mContext.GetSystemService(Context.NotificationService);
            NotificationChannel channel = mngr.GetNotificationChannel(PUSH_NOTIFICATION_CHANNEL_ID);
            if (channel == null)
            {
                // The push channel uses default importance, lower than the high importance of the
                // on-range channel.
                channel = new NotificationChannel(PUSH_NOTIFICATION_CHANNEL_ID, PUSH_NOTIFICATION_CHANNEL_ID, NotificationImportance.Default);
                mngr.CreateNotificationChannel(channel);
            }
        }

        #endregion Privates.
    }
}
