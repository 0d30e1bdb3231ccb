using ValmeRio.DI;

namespace ValmeRio.Services.Geo
{
    /// <summary>
    /// The device's location, supplied by each platform; fixes and failures go to Listener.
    /// </summary>
    public abstract class VallaraGeoLocationService
    {
        public IVallaraGeoLocationListener Listener { get; set; }

        /// <summary>
        /// Asks for one fix.
        /// </summary>
        public abstract void LocateMe();
        public abstract void StartUpdatingLocation();
        public abstract void StopUpdatingLocation();
    }
}
