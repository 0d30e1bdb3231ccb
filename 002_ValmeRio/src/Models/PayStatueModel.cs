/*
 * Holds the state of one payment session with its vehicle, zone and rates, plus Price and Rate
 * types for labelled price lists. Times, seconds active and rate figures are kept as the strings
 * sent and are not parsed here, so code that needs numbers or dates must convert them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class PayStatueModel
    {
        [JsonProperty(PropertyName = "userPayId")]
        public int UserPayId { get; set; }

        /// <summary>
        /// Each time comes twice, in local and in UTC form; nothing here checks that the two agree.
        /// </summary>
        [JsonProperty(PropertyName ="startTime")]
        public string StartTime { get; set; }

        [JsonProperty(PropertyName = "startTimeUTC")]
        public string StartTimeUTC { get; set; }

        [JsonProperty(PropertyName = "stopTime")]
        public string StopTime { get; set; }

        [JsonProperty(PropertyName = "stopTimeUTC")]
        public string StopTimeUTC { get; set; }

        [JsonProperty(PropertyName = "serverTime")]
        public string ServerTime { get; set; }

        [JsonProperty(PropertyName = "secondsActive")]
        public string SecondsActive { get; set; }

        /// <summary>
        /// Null when amount is missing or null; AmountString holds the text form separately.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public double? Amount { get; set; }

        [JsonProperty(PropertyName = "amountString")]
        public string AmountString { get; set; }

        [JsonProperty(PropertyName = "vehicleId")]
        public string VehicleID { get; set; }

        [JsonProperty(PropertyName = "vehicleLicensePlate")]
        public string VehicleLicensePlate { get; set; }

        [JsonProperty(PropertyName = "vehicleDescription")]
        public string VehicleDescription { get; set; }

        [JsonProperty(PropertyName = "vehicleStateId")]
        public string VehicleStateID { get; set; }

        /// <summary>
        /// On reading, Json.NET falls back to case-insensitive name matching, so a vehicleStateName
        /// key also fills this property.
        /// </summary>
        [JsonProperty(PropertyName = "VehicleStateName")]
        public string VehicleStateName { get; set; }

        [JsonProperty(PropertyName ="zoneId")]
        public int ZoneId { get; set; }

        [JsonProperty(PropertyName = "zoneName")]
        public string ZoneName { get; set; }

        [JsonProperty(PropertyName = "zoneDescription")]
        public string ZoneDescription { get; set; }

        [JsonProperty(PropertyName = "ratePerHour")]
        public string RatePerHour { get; set; }

        [JsonProperty(PropertyName = "rateDuration")]
        public string RateDuration { get; set; }

        [JsonProperty(PropertyName = "rates")]
        public List<RateModel> Rates { get; set; }
    }

    public class Price
    {
        [JsonProperty(PropertyName = "label")]
        public string Label { get; set; }

        /// <summary>
        /// The JSON key is price, though the property is named Rate.
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public string Rate { get; set; }
    }

    public class Rate
    {
        [JsonProperty(PropertyName = "label")]
        public string Label { get; set; }

        [JsonProperty(PropertyName = "sortOrder")]
        public string SortOrder { get; set; }

        [JsonProperty(PropertyName = "notes")]
        public string Notes { get; set; }

        /// <summary>
        /// SortOrder is text, so ordering by it as a string puts "10" before "9".
        /// </summary>
        [JsonProperty(PropertyName = "prices")]
        public List<Price> Prices { get; set; }
    }
}
