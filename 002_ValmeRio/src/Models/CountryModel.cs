using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// A country of the vehicle forms; Code is lower case, e.g. "aus".
    /// </summary>
    public class CountryModel
    {
        [JsonProperty(PropertyName = "countryId")]
        public int CountryId { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }
    }
}
