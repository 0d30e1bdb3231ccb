using System;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class TransactionModel
    {
        /// <summary>
        /// Amount is a decimal here, while UserParkingStatusModel holds its Amount as a nullable
        /// double.
        /// </summary>
        [JsonProperty(PropertyName = "Amount")]
        public decimal Amount { get; set; }

        [JsonProperty(PropertyName = "EntryTime")]
        public DateTime? EntryTime { get; set; }

        [JsonProperty(PropertyName = "ExitTime")]
        public DateTime? ExitTime { get; set; }

        [JsonProperty(PropertyName = "TransactionTime")]
        public DateTime? TransactionTime { get; set; }

        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }

        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }

        /// <summary>
        /// "+08:00" is fixed text, not computed from the value. A null TransactionTime leaves only
        /// " +08:00", and hh is 12-hour time, so tt is what marks AM or PM.
        /// </summary>
        public string DateStr => $"{TransactionTime:d/M/yyyy hh:mm tt} +08:00";
    }
}
