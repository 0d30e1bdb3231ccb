using System.Threading.Tasks;

using Newtonsoft.Json;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Geo.GeoIP
{
    /// <summary>
    /// Location by the device's IP address, asked of the backend, for when location services fail.
    /// </summary>
    public static class GeoIP
    {
        /// <summary>
        /// Returns null when the lookup fails.
        /// </summary>
        public static async Task<LatLngModel> GetLocationByIP()
        {
            var response = await new GeoIPService().LocateAsync();
            return response.Result == Status.Success ? response.Location : null;
        }

        class GeoIPResponse : VallaraApiResonse
        {
            [JsonProperty(PropertyName = "location")]
            public LatLngModel Location { get; set; }
        }

        class GeoIPService : ActionAPIService
        {
            public GeoIPService() : base("geo")
            {
            }

            public Task<GeoIPResponse> LocateAsync()
            {
                return Send<GeoIPResponse>("ip", null);
            }
        }
    }
}
