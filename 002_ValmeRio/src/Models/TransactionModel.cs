using System;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// One entry of the payment history.
    /// </summary>
    public class TransactionModel
    {
        /// <summary>
        /// The key is "Id" with a capital I, unlike the other keys.
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int Id { get; set; }

        // How much was paid
        [JsonProperty(PropertyName = "amount")]
        public double? Amount { get; set; }

        // Transaction completion date and time
        [JsonProperty(PropertyName = "eventDateTime")]
        public DateTime TransactionTime { get; set; }

        // e.g. ABANDON, PAYMENT. ABANDON means the parking duration didn't reach min
        // parking duration.
        [JsonProperty(PropertyName = "action")]
        public string Action { get; set; }

        // Where was parked
        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }

        /// <summary>
        /// The lane is carried as a plain string, not as a LaneModel.
        /// </summary>
        [JsonProperty(PropertyName = "carParkLane")]
        public string CarParkLane { get; set; }

        [JsonProperty(PropertyName = "EntryTime")]
        public DateTime? EntryTime { get; set; }

        [JsonProperty(PropertyName = "ExitTime")]
        public DateTime? ExitTime { get; set; }

        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }

        /// <summary>
        /// "+08:00" is fixed text, not computed from the value. hh is 12-hour time, so tt is what
        /// marks AM or PM.
        /// </summary>
        public string DateStr => $"{TransactionTime:d/M/yyyy hh:mm tt} +08:00";
    }
}
