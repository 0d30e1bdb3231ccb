using Newtonsoft.Json;
using Realms;

namespace ValmeRio.Models
{
    /// <summary>
    /// A signed-in user as the server sends it and as the app keeps it in Realm. Activated marks
    /// the user the app starts with; a HomeCarParkId of null means no home car park.
    /// </summary>
    public class UserModel : RealmObject
    {
        [JsonProperty(PropertyName = "userID")]
        public int UserId { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string UserEmail { get; set; }

        [JsonProperty(PropertyName = "authenticationToken")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "facebookToken")]
        public string FacebookToken { get; set; }

        [JsonProperty(PropertyName = "accountType")]
        public string AccountType { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "phoneNum")]
        public string PhoneNum { get; set; }

        [JsonProperty(PropertyName = "homeCarParkId")]
        public int? HomeCarParkId { get; set; }

        [JsonProperty(PropertyName = "homeCarParkName")]
        public string HomeCarParkName { get; set; }

        [JsonProperty(PropertyName = "activated")]
        public bool Activated { get; set; }

        [JsonProperty(PropertyName = "updated")]
        public bool Updated { get; set; }
    }
}
