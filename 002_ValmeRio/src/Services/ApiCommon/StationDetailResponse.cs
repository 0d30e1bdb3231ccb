/*
 * Response wrapping one station read from the stationData key.
 */
using Newtonsoft.Json;
using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class StationDetailResponse : VallaraApiResonse
    {
        [JsonProperty(PropertyName = "stationData")]
        public VallaraStationModel Station { get; set; }
    }
}
