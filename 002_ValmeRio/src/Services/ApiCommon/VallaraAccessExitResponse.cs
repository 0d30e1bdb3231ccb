/*
 * Result of the car park exit call: entry time, seconds spent, and an amount that stays null when
 * absent, while SecondsInCarPark reads as 0 when absent.
 */
using System;
using Newtonsoft.Json;

namespace ValmeRio.Services.ApiCommon
{
    public class VallaraAccessExitResponse : VallaraApiResonse
    {
        #region Properties
		[JsonProperty(PropertyName = "entryTime")]
        public DateTime EntryTime { get; set; }

        [JsonProperty(PropertyName = "secondsInCarPark")]
        public int SecondsInCarPark { get; set; }

        [JsonProperty(PropertyName = "Amount")]
        public double? Amount { get; set; }
        #endregion
    }
}
