/*
 * Turns car park models into Play Services geofences and turns an entered fence's id back into a
 * local notification. BuildFence checks location permission and removes every fence registered
 * through the cached pending intent. It then adds one circular enter/exit fence per lane group,
 * with the car park id, lane group id and name encoded in the request id. GetFenceNotification
 * reverses that encoding when EntryFence receives a fence id. mFences and the cached pending
 * intent are shared state, so each placement that passes the permission check replaces the
 * previous set rather than adding to it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using Android.Util;
using Realms;
using ValmeRio.DI;
using ValmeRio.Models;

namespace ValmeRio.Droid.DI
{
    public class GeoFenceMonitor : IGeoFenceMonitor
    {
        GeofencingClient mGeoFenceClient;
        /// <summary>
        /// Holds the fences of the latest placement; RemoveAll clears it and BuildFence refills it
        /// before sending everything in one request.
        /// </summary>
        List<IGeofence> mFences;
        /// <summary>
        /// Created once and reused, so removing and adding fences both address the same broadcast
        /// target.
        /// </summary>
        PendingIntent mGeofencePendingIntent;
        Context mContext;

        public GeoFenceMonitor(Context context)
        {
            mFences = new List<IGeofence>();
            mContext = context;
            mGeoFenceClient = LocationServices.GetGeofencingClient(context);
        }

        public void PlaceGeoFence(List<GeoFenceModel> models)
        {
            BuildFence(models);
        }

        public void PlaceGeoFence(GeoFenceModel model)
        {
            // A null model is ignored and the fences already registered stay in place.
            if (model == null)
                return;

            BuildFence(new List<GeoFenceModel>() { model });
        }

        public void RequestGeoFenceState()
        {
        }

        /// <summary>
        /// An id that does not parse gives no notification.
        /// </summary>
        public void EntryFence(string fenceId)
        {
            var notification = GetFenceNotification(fenceId);
            if (notification != null)
                VallaraApp.Instance.NotificationService?.PostLocalNotification(notification);
        }

        public void LeftFence(string fenceId)
        {

        }

        #region Private Methods.

        /// <summary>
        /// Builds the notification from the request id alone, using the format that BuildFence
        /// writes, so no lookup of the models is needed.
        /// </summary>
        public NotificationModel GetFenceNotification(string fenceId)
        {
            NotificationModel notification = null;

            if (!string.IsNullOrEmpty(fenceId))
            {
                // Only ids with exactly four non-empty parts are accepted. For example,
                // "GeoFence:12:3:North" gives car park 12, lane group 3 and name "North". A name
                // containing ':' makes five parts and an empty name leaves three, so both give
                // null.
                var splited = fenceId.Split(":", StringSplitOptions.RemoveEmptyEntries);
                if (splited.Length == 4)
                {
                    string carparkName = splited[3];
                    // The first part is not checked, but both middle parts must parse as int or no
                    // notification is built.
                    if (int.TryParse(splited[1], out int carparkId) && int.TryParse(splited[2], out int lanegroupId))
                    {
                        notification = new EnterGeoFenceNotificationModel()
                        {
                            Identifier = fenceId,
                            Title = "ElbeZa",
                            Content = "Close to the car park " + carparkName,
                            CarParkName = carparkName,
                            CarParkId = carparkId,
                            LaneGroupId = lanegroupId
                        };
                    }
                }
            }

            return notification;
        }

        void RemoveAll()
        {
            // Removes, in Play Services, the fences tied to the shared pending intent before the
            // local list is emptied.
            mGeoFenceClient.RemoveGeofences(GetGeofencePendingIntent());
            mFences.Clear();
        }

        bool CheckPermissions()
        {
            // Below API 23 the location permission is granted at install time, so no runtime check
            // is needed.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                return true;

            // For Android api level 23 or higher version, check if user granted ACCESS_FINE_LOCATION.
            Android.Content.PM.Permission permission = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(mContext, Android.Manifest.Permission.AccessFineLocation);
            if (permission != Android.Content.PM.Permission.Granted)
                return false;

            return true;
        }

        class OnSuccessListenerImp : Java.Lang.Object, Android.Gms.Tasks.IOnSuccessListener
        {
            GeoFenceMonitor mOwner;
            public OnSuccessListenerImp(GeoFenceMonitor owner)
            {
                mOwner = owner;
            }
            public void OnSuccess(Java.Lang.Object result)
            {
                
            }
        }

        class OnFailureListenerImp : Java.Lang.Object, Android.Gms.Tasks.IOnFailureListener
        {
            GeoFenceMonitor mOwner;
            public OnFailureListenerImp(GeoFenceMonitor owner)
            {
                mOwner = owner;
            }
            public void OnFailure(Java.Lang.Exception e)
            {

            }
        }

        void BuildFence(List<GeoFenceModel> models)
        {
            // Without permission the method returns before RemoveAll, so previously registered
            // fences keep being monitored.
            if (!CheckPermissions())
                return;

            RemoveAll();

            models.ForEach((model) =>
            {
                model.LaneGroups.ForEach(lanegroup =>
                {
                    var builder = new GeofenceBuilder();
                    // Colons separate the fields that GetFenceNotification and GeofenceService
                    // split apart again.
                    builder.SetRequestId($"GeoFence:{model.CarParkId}:{lanegroup.LaneGroupId}:{model.CarParkName}");
                    builder.SetCircularRegion(lanegroup.Latitude, lanegroup.Longitude, (float)lanegroup.Radius);
                    // Both transitions are requested so that the receiver is told about exits as
                    // well as entries.
                    builder.SetTransitionTypes(Android.Gms.Location.Geofence.GeofenceTransitionEnter | Android.Gms.Location.Geofence.GeofenceTransitionExit);
                    builder.SetExpirationDuration(Android.Gms.Location.Geofence.NeverExpire);
                    var fence = builder.Build();
                    mFences.Add(fence);
                });
            });

            // A request without fences is refused by Play Services; none are left to watch.
            if (mFences.Count == 0)
                return;

            GeofencingRequest geoFencingRequest = GetGeofencingRequest();
            MonitorGeofence(geoFencingRequest, GetGeofencePendingIntent());
        }

        GeofencingRequest GetGeofencingRequest()
        {
            GeofencingRequest.Builder builder = new GeofencingRequest.Builder();
            // With the enter initial trigger, a fence that already contains the device fires an
            // entry as soon as it is registered.
            builder.SetInitialTrigger(GeofencingRequest.InitialTriggerEnter);
            builder.AddGeofences(mFences);
            return builder.Build();
        }

        void MonitorGeofence(GeofencingRequest request, PendingIntent intent)
        {
            // Registration is asynchronous, and its outcome is delivered only to the two listener
            // objects.
            mGeoFenceClient.AddGeofences(request, intent)
                .AddOnSuccessListener(new OnSuccessListenerImp(this))
                .AddOnFailureListener(new OnFailureListenerImp(this));
        }

        PendingIntent GetGeofencePendingIntent()
        {
            if (mGeofencePendingIntent != null)
                return mGeofencePendingIntent;

            var intent = new Intent(mContext, typeof(GeofenceBroadcastReceiver));
            // Request code 0 with UpdateCurrent gives back a matching pending intent, so the same
            // target is used for removal.
            mGeofencePendingIntent = PendingIntent.GetBroadcast(mContext, 0, intent, PendingIntentFlags.UpdateCurrent);
            return mGeofencePendingIntent;
        }

        #endregion Private Methods.
    }
}
