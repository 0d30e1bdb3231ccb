/*
 * Data shapes for a beacon payload in JSON. Each item is one lane's reading and holds a list of
 * per-beacon details. Newtonsoft.Json maps every property to the camelCase key in its JsonProperty
 * attribute, so a C# property can be renamed without changing the wire format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    /// <summary>
    /// One lane reading of a beacon payload, with the readings of the lane's beacons in Details.
    /// </summary>
    public class BeaconPayloadItemModel
    {
        [JsonProperty(PropertyName = "laneID")]
        public long LaneID { get; set; }

        [JsonProperty(PropertyName = "closest")]
        public bool Closest { get; set; }

        [JsonProperty(PropertyName = "rssi")]
        public long RSSI { get; set; }

        [JsonProperty(PropertyName = "timestampUTC")]
        public DateTime TimestampUTC { get; set; }

        [JsonProperty(PropertyName = "details")]
        public List<BeaconPayloadDetailModel> Details { get; set; }

        public BeaconPayloadItemModel()
        {
            // Details starts as an empty list rather than null, so an item built in code can be
            // added to, counted or looped over at once without a null check.
            Details = new List<BeaconPayloadDetailModel>();
        }
    }

    /// <summary>
    /// One beacon's reading within a payload item, under the same keys as LaneBeaconModel.
    /// </summary>
    public class BeaconPayloadDetailModel
    {
        [JsonProperty(PropertyName = "beaconId")]
        public string BeaconID { get; set; }

        [JsonProperty(PropertyName = "beaconName")]
        public string BeaconName { get; set; }

        [JsonProperty(PropertyName = "beaconSerialNo")]
        public string BeaconSerialNo { get; set; }

        [JsonProperty(PropertyName = "rssi")]
        public long RSSI { get; set; }

        [JsonProperty(PropertyName = "rssiSmoothed")]
        public long RSSISmoothed { get; set; }

        [JsonProperty(PropertyName = "proximity")]
        public long Proximity { get; set; }

        /// <summary>
        /// Accuracy is the only fractional reading; the other signal values are whole numbers held
        /// as long.
        /// </summary>
        [JsonProperty(PropertyName = "accuracy")]
        public decimal Accuracy { get; set; }

        [JsonProperty(PropertyName = "measuredPowerAt1Meter")]
        public long MeasuredPowerAt1Meter { get; set; }
    }
}
