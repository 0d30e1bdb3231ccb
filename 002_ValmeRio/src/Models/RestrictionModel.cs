/*
 * Holds one parking restriction as display text: its symbol, type, day and time labels and colour,
 * all strings as sent.
 */
using System;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class RestrictionModel
    {
        [JsonProperty(PropertyName = "symbol")]
        public string Symble { get; set; }

        [JsonProperty(PropertyName ="type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "daysLabel")]
        public string DaysLabel { get; set; }

        [JsonProperty(PropertyName = "timesLabel")]
        public string TimesLabel { get; set; }

        /// <summary>
        /// Kept as the text sent, with no colour parsing here.
        /// </summary>
        [JsonProperty(PropertyName = "colour")]
        public string Colour { get; set; }
    }
}
