/*
 * Holds the reply to a parking query: a result status with its message, and the payment, car park,
 * times and amount for the stay. Nullable fields stay null when the reply leaves them out.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValmeRio.Helpers;

namespace ValmeRio.Models
{
    public class ParkingQueryModel
    {
        /// <summary>
        /// StringEnumConverter lets result be sent as the name of a Status member and writes it
        /// back as that name.
        /// </summary>
        [JsonProperty(PropertyName = "result"), JsonConverter(typeof(StringEnumConverter))]
        public Status Result { get; set; }

        [JsonProperty(PropertyName ="message")]
        public string ErrMsg { get; set; }

        [JsonProperty(PropertyName = "userPaymentID")]
        public long? UserPaymentID { get; set; }

        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }

        [JsonProperty(PropertyName = "carParkAddress")]
        public string CarParkAddress { get; set; }

        [JsonProperty(PropertyName = "paymentDate")]
        public DateTime? PaymentDate { get; set; }

        [JsonProperty(PropertyName = "entryDateTime")]
        public DateTime? EntryDateTime { get; set; }

        [JsonProperty(PropertyName = "exitDateTime")]
        public DateTime? ExitDateTime { get; set; }

        [JsonProperty(PropertyName = "amount")]
        public double? Amount { get; set; }

        [JsonProperty(PropertyName = "productName")]
        public string ProductName { get; set; }

        /// <summary>
        /// Kept as the text sent; no duration is worked out from the entry and exit times here.
        /// </summary>
        [JsonProperty(PropertyName = "durationString")]
        public string DurationString { get; set; }

        [JsonProperty(PropertyName = "depositReference")]
        public string DepositReference { get; set; }
    }
}
