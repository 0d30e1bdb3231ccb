/*
 * Search request body. When posted through APIBaseService.Post, a null Location, Bounds or Filter
 * is dropped, while the two non-nullable DateTime fields are always written, converted to local
 * time.
 */
using System;

using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class SearchRequest
    {
        [JsonProperty(PropertyName = "location")]
        public LatLngModel Location { get; set; }

        [JsonProperty(PropertyName = "bounds")]
        public BoundsModel Bounds { get; set; }

        [JsonProperty(PropertyName = "arrivalDateTime")]
        public DateTime ArrivalTime { get; set; }

        [JsonProperty(PropertyName = "departureDateTime")]
        public DateTime DepartureTime { get; set; }

        [JsonProperty(PropertyName = "filter")]
        public FilterModel Filter { get; set; }
    }
}
