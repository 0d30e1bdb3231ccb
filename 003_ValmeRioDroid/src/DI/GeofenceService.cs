/*
 * Background job that receives geofence transition intents and handles them off the main thread.
 * EnqueueWork queues an intent under a fixed job id. OnHandleWork decodes it into a
 * GeofencingEvent, logs errors through GeofenceErrorMessages, posts a local notification for each
 * entered fence, and only logs exits. Each notification is built by parsing the fence's request id
 * back into car park id, lane group id and name.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.Util;
using Android.Support.V4.App;
using ValmeRio.Models;

namespace ValmeRio.Droid.DI
{
    [Service(Enabled = true, Exported = true, Permission = "android.permission.BIND_JOB_SERVICE", Name = "valmeRio.Droid.ID.GeofenceService")]
    public class GeofenceService: JobIntentService
    {
        /// <summary>
        /// JobIntentService requires every enqueue for one service class to use the same job id.
        /// </summary>
        static int JOB_ID = 999;
        static readonly string TAG = "GeofenceService";

        public static void EnqueueWork(Context context, Intent intent)
        {
            EnqueueWork(context, Java.Lang.Class.FromType(typeof(GeofenceService)), JOB_ID, intent);
        }

        protected override void OnHandleWork(Intent intent)
        {
            var geofencingEvent = GeofencingEvent.FromIntent(intent);
            // An event carrying an error has no transition to act on, so it is logged and dropped.
            if (geofencingEvent.HasError)
            {
                string errorMessage = GeofenceErrorMessages.GetErrorString(this, geofencingEvent.ErrorCode);
                Log.Error(TAG, errorMessage);
                return;
            }

            if (geofencingEvent.GeofenceTransition == Geofence.GeofenceTransitionEnter)
            {
                // One event can report several fences at once; each gets its own notification
                // attempt.
                foreach (var geofence in geofencingEvent.TriggeringGeofences)
                {
                    EntryFence(geofence.RequestId);
                }
            }
            else if (geofencingEvent.GeofenceTransition == Geofence.GeofenceTransitionExit) 
            {
                foreach (var geofence in geofencingEvent.TriggeringGeofences)
                {
                    LeftFence(geofence.RequestId);
                }
            }
            else
            {
                // The unknown transition value is passed as a format argument for the resource
                // message.
                Log.Error(TAG, GetString(Resource.String.geofence_transition_invalid_type), geofencingEvent.GeofenceTransition);
            }
        }

        #region Fence entry or left.

        private void EntryFence(string fenceId)
        {
            Android.Util.Log.Info(TAG, "Entry fence: " + fenceId);

            var notification = GetFenceNotification(fenceId);
            if (notification != null)
                VallaraApp.Instance.NotificationService?.PostLocalNotification(notification);

            // Checked after posting so that a missing service shows up in the log when no
            // notification appears.
            if (VallaraApp.Instance?.NotificationService == null)
            {
                Android.Util.Log.Info(TAG, "NotificationService is null");
            }
        }

        private void LeftFence(string fenceId)
        {
            Android.Util.Log.Info(TAG, "Left fence: " + fenceId);
        }

        #endregion Fence entry or left.

        NotificationModel GetFenceNotification(string fenceId)
        {
            NotificationModel notification = null;

            if (!string.IsNullOrEmpty(fenceId))
            {
                // Same rule as in GeoFenceMonitor: exactly four non-empty colon-separated parts
                // with integer ids, otherwise null.
                var splited = fenceId.Split(":", StringSplitOptions.RemoveEmptyEntries);
                if (splited.Length == 4)
                {
                    string carparkName = splited[3];
                    if (int.TryParse(splited[1], out int carparkId) && int.TryParse(splited[2], out int lanegroupId))
                    {
                        notification = new EnterGeoFenceNotificationModel()
                        {
                            Identifier = fenceId,
                            Title = "ElbeZa",
                            Content = "Close to the carpark " + carparkName,
                            CarParkName = carparkName,
                            CarParkId = carparkId,
                            LaneGroupId = lanegroupId
                        };
                    }
                }
            }

            return notification;
        }
    }
}
