using System;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// Nothing here ties Status to StatusCode, so setting one leaves the other unchanged.
    /// RequestDate is non-nullable, so a missing value reads as DateTime.MinValue, while a missing
    /// ApprovedDate stays null. Status has no converter attribute, so Newtonsoft writes it as its
    /// number unless the serializer settings add a string enum converter.
    /// </summary>
    public class AccessRequest
    {
        /// <summary>
        /// Gets or sets a value indicating whether this access park is active
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [JsonProperty(PropertyName = "active")]
        public bool Active { get; set; }

        /// <summary>
        /// gets or sets the comment response when requesting car park access
        /// </summary>
        /// <value>The comment.</value>
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the date this car park access was approved
        /// </summary>
        /// <value>The approved date.</value>
        [JsonProperty(PropertyName = "approvedDate")]
        public DateTime? ApprovedDate { get; set; }

        /// <summary>
        /// Gets or sets the car park Id
        /// </summary>
        /// <value>The car park identifier.</value>
        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }

        /// <summary>
        /// Gets or sets the car park name.
        /// </summary>
        /// <value>The car park name.</value>
        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }

        /// <summary>
        /// Gets or sets the request datetime
        /// </summary>
        /// <value>The request date.</value>
        [JsonProperty(PropertyName = "requestDate")]
        public DateTime RequestDate { get; set; }

        /// <summary>
        /// Gets or sets the access status.
        /// </summary>
        /// <value>The status.</value>
        [JsonProperty(PropertyName = "status")]
        public AccessStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the status code that is associated with the status name, needed to support websocket J=0
        /// </summary>
        /// <value>The status code.</value>
        [JsonProperty(PropertyName = "statusCode")]
        public int StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the user's email address
        /// </summary>
        /// <value>The email.</value>
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
    }
}
