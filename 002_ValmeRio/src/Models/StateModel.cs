/*
 * Holds one state read from JSON: its numeric id, name and code.
 */
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class StateModel
    {
        [JsonProperty(PropertyName = "stateId")]
        public int StateId { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }
    }
}
