using Newtonsoft.Json;

namespace ValmeRio.Services.ApiCommon
{
    /// <summary>
    /// Response model for Register API method
    /// </summary>
    public class CreateUserResponse : VallaraApiResonse
    {
		/// <summary>
		/// The same keys and types as LoginResponse, so the same handling applies.
		/// </summary>
		[JsonProperty(PropertyName = "userID")]
		public int UserId { get; set; }
		[JsonProperty(PropertyName = "authenticationToken")]
		public string Token { get; set; }
    }
}
