/*
 * Describes a parking zone from JSON: its long id, name, description, hourly rate, rate duration,
 * and its list of rate entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class ZoneModel
    {
        [JsonProperty(PropertyName = "zoneId")]
        public long ZoneId { get; set; }

        [JsonProperty(PropertyName = "zoneName")]
        public string ZoneName { get; set; }


        [JsonProperty(PropertyName = "zoneDescription")]
        public string Desc { get; set; }

        /// <summary>
        /// Both rate fields are strings, so they must be parsed before any arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "ratePerHour")]
        public string RatePerHour { get; set; }

        [JsonProperty(PropertyName = "rateDuration")]
        public string RateDuration { get; set; }

        [JsonProperty(PropertyName = "rates")]
        public List<RateModel> Rates { get; set; }

    }
}
