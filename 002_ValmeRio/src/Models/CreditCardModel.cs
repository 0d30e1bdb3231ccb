using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// A payment card as entered by the user or shown masked by the server. Month and year are
    /// kept as text.
    /// </summary>
    public class CreditCardModel
    {
        [JsonProperty(PropertyName = "cardNumber")]
        public string CardNumber { get; set; }

        [JsonProperty(PropertyName = "expiryMonth")]
        public string ExpiryMonth { get; set; }

        [JsonProperty(PropertyName = "expiryYear")]
        public string ExpiryYear { get; set; }

        [JsonProperty(PropertyName = "fullName")]
        public string FullName { get; set; }

        [JsonProperty(PropertyName = "cvv")]
        public string CVV { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }
    }

    /// <summary>
    /// The card account the payment provider creates for a card; its id is attached to the user.
    /// </summary>
    public class CardAccounts
    {
        [JsonProperty(PropertyName = "promisePayId")]
        public string PromisePayId { get; set; }
    }

    /// <summary>
    /// A card the user can pay a zone session with, e.g. AccountNum "XXXX-XXXX-XXXX-1111" and
    /// ExpiryDate "12/2030".
    /// </summary>
    public class UserCardAccountModel
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "accountNum")]
        public string AccountNum { get; set; }

        [JsonProperty(PropertyName = "expiryDate")]
        public string ExpiryDate { get; set; }

        [JsonProperty(PropertyName = "default")]
        public bool Default { get; set; }
    }
}
