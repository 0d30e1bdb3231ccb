/*
 * Describes a zone payment as JSON: zone name, payment type, payment and card ids, a pay id, and
 * the card's masked number. The ids are nullable and stay null when absent.
 */
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class UserPaymentModel
    {
        [JsonProperty(PropertyName = "zoneName")]
        public string ZoneName { get; set; }

        [JsonProperty(PropertyName = "paymentType")]
        public string PaymentType { get; set; }

        [JsonProperty(PropertyName = "paymentId")]
        public long? PaymentId { get; set; }

        [JsonProperty(PropertyName = "creditCardId")]
        public long? CardId { get; set; }


        /// <summary>
        /// PaymentToken is filled from the JSON key "payId", not from a key of its own name.
        /// </summary>
        [JsonProperty(PropertyName = "payId")]
        public long? PaymentToken { get; set; }

        [JsonProperty(PropertyName = "maskedCardNumber")]
        public string MaskedCardNumber { get; set; }
    }
}
