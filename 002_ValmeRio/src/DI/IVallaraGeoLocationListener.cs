/*
 * Receives location updates as latitude and longitude, or a failure notice.
 */
namespace ValmeRio.DI
{
    public interface IVallaraGeoLocationListener
    {
        void OnUpdatedLocation(double latitude, double longitude);
        void OnFailed();
    }
}
