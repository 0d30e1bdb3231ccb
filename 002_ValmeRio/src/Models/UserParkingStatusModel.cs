/*
 * Holds a user's parking state read from JSON: whether they are in a car park, local and UTC entry
 * times, server time, seconds parked, lanes, the car park, and an amount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class UserParkingStatusModel
    {
        /// <summary>
        /// UserId is excluded from JSON in both directions, so code must set it after
        /// deserializing.
        /// </summary>
        [JsonIgnore]
        public int UserId { get; set; }

        [JsonProperty(PropertyName = "inCarPark")]
        public bool InCarpark { get; set; }

        [JsonProperty(PropertyName = "isNested")]
        public bool IsNested { get; set; }


        [JsonProperty(PropertyName = "entryTime")]
        public DateTime? EntryTime { get; set; }

        [JsonProperty(PropertyName = "entryTimeUTC")]
        public DateTime? EntryTimeUTC { get; set; }

        [JsonProperty(PropertyName = "serverTime")]
        public DateTime ServerTimeUTC { get; set; }

        /// <summary>
        /// These nullable fields stay null when the JSON leaves them out.
        /// </summary>
        [JsonProperty(PropertyName = "secondsInCarPark")]
        public int? SecondsInCarPark { get; set; }

        [JsonProperty(PropertyName = "Lanes")]
        public List<LaneModel> Lanes { get; set; }


        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }

        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }


        [JsonProperty(PropertyName = "Amount")]
        public double? Amount { get; set; }
    }
}
