/*
 * Login response adding the user id and authentication token, under the same userID and
 * authenticationToken keys that CreateUserResponse uses.
 */
using Newtonsoft.Json;

namespace ValmeRio.Services.ApiCommon
{
    /// <summary>
    /// Response model for Login API method
    /// </summary>
    public class LoginResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "userID")]
        public int UserId { get; set; }
        [JsonProperty(PropertyName = "authenticationToken")]
        public string Token { get; set; }
        #endregion
    }
}
