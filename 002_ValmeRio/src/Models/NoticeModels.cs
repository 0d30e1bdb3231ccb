using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// The beacons heard in the background, sent to ask whether a notice should be shown.
    /// </summary>
    public class NoticeRequestModel
    {
        [JsonProperty(PropertyName = "beacons")]
        public List<NoticeBeaconInfoModel> Beacons { get; set; }
    }

    /// <summary>
    /// BeaconID is the Eddystone UID or proximity UUID, followed by ":major" and ":minor" when
    /// present.
    /// </summary>
    public class NoticeBeaconInfoModel
    {
        [JsonProperty(PropertyName = "beaconId")]
        public string BeaconID { get; set; }

        [JsonProperty(PropertyName = "rssi")]
        public long RSSI { get; set; }
    }

    public class NoticeMessageModel
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// The car park a notice is about.
    /// </summary>
    public class NoticeDetailModel
    {
        [JsonProperty(PropertyName = "carParkId")]
        public int CarParkId { get; set; }
    }
}
