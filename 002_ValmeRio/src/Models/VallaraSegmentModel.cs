/*
 * Describes a map segment read from JSON, with its shape as a GeoJSON MultiPolygon, a point list,
 * bay counts, status colours, cost and restrictions. Two properties use custom converters:
 * PolygonConverter parses a polygon sent as a JSON string, and LocationConverter builds the
 * polyline points. Both converters throw on writing, so serializing a segment through them throws.
 */
using System;
using System.Collections.Generic;
using GeoJSON.Net.Geometry;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    // VALLARA Segment Model
    public class VallaraSegmentModel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Desc { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        [JsonProperty(PropertyName = "colour")]
        public string ColorCode { get; set; }

        /// <summary>
        /// The polygon arrives as a string of GeoJSON text, which PolygonConverter parses as a
        /// separate document.
        /// </summary>
        [JsonProperty(PropertyName = "polygon"), JsonConverter(typeof(PolygonConverter))]
        public MultiPolygon Polygon { get; set; }

        /// <summary>
        /// LocationConverter accepts the polyline as an array or as a string of array text, and
        /// drops points it can't convert.
        /// </summary>
        [JsonProperty(PropertyName = "polyline"), JsonConverter(typeof(LocationConverter))]
        public List<LatLngModel> Polyline { get; set; }

        /// <summary>
        /// Status, Vacant and Rate use capitalised keys; on reading, Json.NET's case-insensitive
        /// fallback also matches lower-case keys.
        /// </summary>
        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "statusBackground")]
        public string StatusBkColour { get; set; }

        [JsonProperty(PropertyName = "statusForeground")]
        public string StatusFrColour { get; set; }

        [JsonProperty(PropertyName = "cost")]
        public decimal? Cost { get; set; }

        [JsonProperty(PropertyName = "websiteURL")]
        public string WebsiteURL { get; set; }

        [JsonProperty(PropertyName = "noBays")]
        public int NumberOfBays { get; set; }

        [JsonProperty(PropertyName = "Vacant")]
        public int Vacant { get; set; }

        [JsonProperty(PropertyName = "occupied")]
        public int Occupied { get; set; }

        [JsonProperty(PropertyName = "Rate")]
        public string Rate { get; set; }

        [JsonProperty(PropertyName = "paymentTypes")]
        public List<string> PaymentTypes { get; set; }

        [JsonProperty(PropertyName = "notesHTML")]
        public string NotesHTML { get; set; }

        [JsonProperty(PropertyName = "applicableRestrictions")]
        public List<RestrictionModel> ApplicableRestrictions { get; set; }

        [JsonProperty(PropertyName = "restrictions")]
        public List<RestrictionModel> Restrictions { get; set; }

        [JsonProperty(PropertyName = "zoneId")]
        public long? ZoneId { get; set; }

        [JsonProperty(PropertyName = "zoneName")]
        public string ZoneName { get; set; }
    }

    // Converter for a JSON string value => GeoJSON MultiPolygon
    public class PolygonConverter : JsonConverter
    {
        /// <summary>
        /// Accepts every type; ReadJson returns null unless the target is MultiPolygon.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (objectType == typeof(MultiPolygon))
            {
                // reader.Value is set only for scalar tokens, so a null token returns null;
                // otherwise the value's text is parsed as a GeoJSON MultiPolygon.
                if (reader.Value != null)
                {
                    return JsonConvert.DeserializeObject<MultiPolygon>(reader.Value.ToString());
                }
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
