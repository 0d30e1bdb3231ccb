using System.Collections.Generic;
using Newtonsoft.Json;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Models
{
    /// <summary>
    /// A car park with its lanes, looked up by one of its beacons. It carries its own result and
    /// message, since the reply is read without a wrapper.
    /// </summary>
    public class CarParkDetailModel : VallaraApiResonse
    {
        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkID { get; set; }

        [JsonProperty(PropertyName = "carParkName")]
        public string CarParkName { get; set; }

        [JsonProperty(PropertyName = "lanes")]
        public List<LaneModel> Lanes { get; set; }
    }
}
