using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Java.Lang;

namespace ValmeRio.Droid.DI
{
    /**
    * Geofence Error Messages
    *
    * Contains a static method for getting error messages associated with
    * an error code or {@link java.lang.Exception} object returned by
    * Geofence APIs.
    *
    */
    public static class GeofenceErrorMessages
    {
        /**
         * Returns the error string for a geofencing exception.
         */
        public static string GetErrorString(Context context, Exception ex)
        {
            // Only ApiException carries a status code; every other exception gets the unknown
            // error text.
            if (ex is ApiException apiException)
            {
                return GetErrorString(context, apiException.StatusCode);
            }
            else
            {
                return context.Resources.GetString(Resource.String.unknown_geofence_error);
            }
        }

        /**
         * Returns the error string for a geofencing error code.
         */
        public static string GetErrorString(Context context, int errorCode)
        {
            var resources = context.Resources;
            switch (errorCode)
            {
                case GeofenceStatusCodes.GeofenceNotAvailable:
                    return resources.GetString(Resource.String.geofence_not_available);

                case GeofenceStatusCodes.GeofenceTooManyGeofences:
                    return resources.GetString(Resource.String.geofence_too_many_geofences);

                case GeofenceStatusCodes.GeofenceTooManyPendingIntents:
                    return resources.GetString(Resource.String.geofence_too_many_pending_intents);

                default:
                    return resources.GetString(Resource.String.unknown_geofence_error);
            }
        }
    }
}
