/*
 * Notice response: ShouldPopup stays false when its key is missing, NoticeMessage holds a single
 * message object, and Detail reads a list from the singular detail key.
 */
using System.Collections.Generic;
using ValmeRio.Models;
using Newtonsoft.Json;

namespace ValmeRio.Services.ApiCommon
{
    public class NoticeResponse : VallaraApiResonse
    {
        [JsonProperty(PropertyName = "shouldPopup")]
        public bool ShouldPopup { get; set; }

        [JsonProperty(PropertyName = "noticeMessage")]
        public NoticeMessageModel NoticeMessage { get; set; }

        [JsonProperty(PropertyName = "detail")]
        public List<NoticeDetailModel> Detail { get; set; }
    }
}
