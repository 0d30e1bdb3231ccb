using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// The visible map area of a search, given by its north-east and south-west corners.
    /// </summary>
    public class BoundsModel
    {
        [JsonProperty(PropertyName = "ne")]
        public LatLngModel NorthEast { get; set; }

        [JsonProperty(PropertyName = "sw")]
        public LatLngModel SouthWest { get; set; }
    }
}
