/*
 * Pairs a vehicle type id, read from the JSON key "vehicleTypeId", with its name.
 */
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class VehicleType
    {
        [JsonProperty(PropertyName = "vehicleTypeId")]
        public int TypeId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
    }
}
