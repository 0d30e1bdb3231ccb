using Newtonsoft.Json;

namespace ValmeRio.Services.ApiCommon
{
    /// <summary>
    /// Response model for Register API method
    /// </summary>
    public class RegisterResponse : VallaraApiResonse
    {
        #region Membersweb
        /// <summary>
        /// The user is never read from or written to JSON; code outside deserialization fills it.
        /// </summary>
        [JsonIgnore]
        public Models.UserModel User { get; set; }
        #endregion
    }
}
