using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// A car park near the user with the circles around its lane groups, each watched as a
    /// geofence.
    /// </summary>
    public class GeoFenceModel
    {
        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }

        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }

        [JsonProperty(PropertyName = "laneGroups")]
        public List<GeoFenceLaneGroupModel> LaneGroups { get; set; }
    }

    /// <summary>
    /// Radius is in metres.
    /// </summary>
    public class GeoFenceLaneGroupModel
    {
        [JsonProperty(PropertyName = "laneGroupId")]
        public int LaneGroupId { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        [JsonProperty(PropertyName = "radius")]
        public double Radius { get; set; }
    }
}
