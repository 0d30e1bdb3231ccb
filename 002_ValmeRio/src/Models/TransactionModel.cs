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
    }
}
