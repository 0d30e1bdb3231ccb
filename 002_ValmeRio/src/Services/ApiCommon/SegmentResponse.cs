/*
 * Response wrapping one segment read from the segmentData key.
 */
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class SegmentResponse : VallaraApiResonse
    {
        [JsonProperty(PropertyName = "segmentData")]
        public VallaraSegmentModel Segment { get; set; }
    }
}
