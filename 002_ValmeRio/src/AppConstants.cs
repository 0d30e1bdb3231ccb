/*
 * Holds compile-time string constants for third-party service credentials, with separate iOS and
 * Android entries, plus the server base address.
 */
namespace ValmeRio
{
    public static class AppConstants
    {
        /// <summary>
        /// Since these are const, their values are copied into every referencing assembly at build
        /// time, so a change needs those callers rebuilt.
        /// </summary>
        public const string GooglePlaceApiKey = "YOUR_GOOGLE_PLACES_API_KEY";

        //google map
        public const string MapKeyiOS = "";
        public const string MapKeyAndroid = "YOUR_GOOGLE_MAPS_ANDROID_KEY";

        //bluecats
        public const string BlueCatsAppTokeniOS = "";
        public const string BlueCatsAppTokenAndroid = "YOUR_BLUECATS_ANDROID_APP_TOKEN";

        //AppCenter
        public const string AppCenterKeyiOS = "";
        public const string AppCenterKeyDroid = "YOUR_APPCENTER_ANDROID_APP_SECRET";

        // server
        public const string BaseURL = "https://api.parking-service.example/";
    }
}
