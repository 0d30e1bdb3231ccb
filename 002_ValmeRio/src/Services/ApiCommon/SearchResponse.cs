/*
 * Search response with stations and segments lists, an optional id, and arrival and departure
 * times read from the same keys that SearchRequest writes. SearchLocation is marked JsonIgnore, so
 * it is never filled from the body and can only be set by code.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class SearchResponse : VallaraApiResonse
    {
        [JsonIgnore]
        public LatLngModel SearchLocation { get; set; }

        [JsonProperty(PropertyName = "stations")]
        public List<VallaraStationModel> Stations { get; set; }

        [JsonProperty(PropertyName = "segments")]
        public List<VallaraSegmentModel> Segments { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "arrivalDateTime")]
        public DateTime TimeIn { get; set; }

        [JsonProperty(PropertyName = "departureDateTime")]
        public DateTime TimeOut { get; set; }
    }
}
