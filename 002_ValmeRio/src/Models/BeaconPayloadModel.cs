/*
 * Carries one beacon report as a JSON object, with each property bound to a camelCase key through
 * Newtonsoft.Json attributes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ValmeRio.Models
{
    public class BeaconPayloadModel
    {
        /// <summary>
        /// Numbering starts at 1, so Exit is 2 and UserStatusChanged is 7, and no member has the
        /// value 0.
        /// </summary>
        public enum eReasonType { Entry = 1, Exit, OutOfRange, Background, MaxRecords, CarParkChanged, UserStatusChanged };

        [JsonProperty(PropertyName = "userID")]
		public long UserID { get; set; }
		[JsonProperty(PropertyName = "inCarPark")]
		public bool InCarPark { get; set; }
		[JsonProperty(PropertyName = "isNested")]
		public bool IsNested { get; set; }
		/// <summary>
		/// Held as a long rather than eReasonType, so a number matching no enum member still
		/// deserializes.
		/// </summary>
		[JsonProperty(PropertyName = "reasonType")]
        public long ReasonType { get; set; }
		[JsonProperty(PropertyName = "carParkID")]
		public long CarParkID { get; set; }
		[JsonProperty(PropertyName = "calculatedLaneID")]
		public long? CalculatedLaneID { get; set; }
		[JsonProperty(PropertyName = "laneID")]
		public long? LaneID { get; set; }
		[JsonProperty(PropertyName = "timestampUTC")]
		public DateTime TimestampUTC { get; set; }
		[JsonProperty(PropertyName = "items")]
		public List<BeaconPayloadItemModel> Items { get; set; }

		/// <summary>
		/// Items starts as an empty list, so a new instance never holds null there.
		/// </summary>
		public BeaconPayloadModel() {
			Items = new List<BeaconPayloadItemModel>();
		}
	}
}
