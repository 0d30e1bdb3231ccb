using Newtonsoft.Json;
using Realms;

namespace ValmeRio.Models
{
    /// <summary>
    /// A station the user marked as favourite, kept in Realm per user id (-1 when signed out).
    /// Distance is only for display and is not stored.
    /// </summary>
    public class FavouriteStationModel : RealmObject
    {
        [JsonProperty(PropertyName = "userId")]
        public int UserId { get; set; }

        [JsonProperty(PropertyName = "stationId")]
        public int StationId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        [JsonIgnore]
        public string Distance { get; set; }
    }
}
