using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// An off-street car park found by a search. Cost is the price for the searched time range and
    /// is null when unknown; DurationValue orders stations by how far they are.
    /// </summary>
    public class VallaraStationModel
    {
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

        [JsonProperty(PropertyName = "cost")]
        public double? Cost { get; set; }

        [JsonProperty(PropertyName = "durationValue")]
        public double DurationValue { get; set; }

        /// <summary>
        /// What the car park offers, e.g. "Valet" or "Clearance 2.1 m".
        /// </summary>
        [JsonProperty(PropertyName = "features")]
        public List<string> Features { get; set; }

        [JsonProperty(PropertyName = "tradingHours")]
        public List<TradingHourModel> TradingHours { get; set; }

        [JsonProperty(PropertyName = "rates")]
        public List<RateModel> Rates { get; set; }

        [JsonProperty(PropertyName = "zoneId")]
        public long? ZoneId { get; set; }

        [JsonProperty(PropertyName = "zoneName")]
        public string ZoneName { get; set; }
    }

    /// <summary>
    /// One line of opening hours, e.g. Label "Mon - Fri" and TimeLabel "6:00 AM - 10:00 PM".
    /// </summary>
    public class TradingHourModel
    {
        [JsonProperty(PropertyName = "label")]
        public string Label { get; set; }

        [JsonProperty(PropertyName = "timeLabel")]
        public string TimeLabel { get; set; }
    }

    /// <summary>
    /// One group of rates, e.g. Label "Early Bird" with its prices and notes.
    /// </summary>
    public class RateModel
    {
        [JsonProperty(PropertyName = "label")]
        public string Label { get; set; }

        [JsonProperty(PropertyName = "prices")]
        public List<Price> Prices { get; set; }

        [JsonProperty(PropertyName = "notes")]
        public string Notes { get; set; }
    }
}
