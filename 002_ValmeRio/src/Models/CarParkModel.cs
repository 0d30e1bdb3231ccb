using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// A car park the user can ask access to, e.g. as home (monthly) car park.
    /// </summary>
    public class CarParkModel
    {
        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }
    }
}
