// Replacement for GeoJSON.Net (namespace GeoJSON.Net.Geometry): a MultiPolygon and what it holds,
// read from GeoJSON text with Newtonsoft.Json, e.g.
// {"type":"MultiPolygon","coordinates":[[[[151.2,-33.8],[151.3,-33.8],[151.3,-33.9],[151.2,-33.8]]]]}
// where each position is [longitude, latitude] in GeoJSON order.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GeoJSON.Net.Geometry
{
    public class MultiPolygon
    {
        [JsonConstructor]
        public MultiPolygon(IEnumerable<Polygon> coordinates)
        {
            Coordinates = coordinates.ToList().AsReadOnly();
        }

        [JsonProperty(PropertyName = "coordinates")]
        public ReadOnlyCollection<Polygon> Coordinates { get; }
    }

    /// <summary>
    /// The outer ring first, then any holes.
    /// </summary>
    [JsonConverter(typeof(CoordinatesConverter))]
    public class Polygon
    {
        public Polygon(IEnumerable<LineString> coordinates)
        {
            Coordinates = coordinates.ToList().AsReadOnly();
        }

        public ReadOnlyCollection<LineString> Coordinates { get; }
    }

    [JsonConverter(typeof(CoordinatesConverter))]
    public class LineString
    {
        public LineString(IEnumerable<Position> coordinates)
        {
            Coordinates = coordinates.ToList().AsReadOnly();
        }

        public ReadOnlyCollection<Position> Coordinates { get; }
    }

    [JsonConverter(typeof(CoordinatesConverter))]
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    /// <summary>
    /// Polygons, line strings and positions are plain nested arrays in GeoJSON.
    /// </summary>
    internal class CoordinatesConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Polygon) || objectType == typeof(LineString) || objectType == typeof(Position);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var array = JArray.Load(reader);
            if (objectType == typeof(Position))
            {
                return new Position((double)array[1], (double)array[0]);
            }
            if (objectType == typeof(LineString))
            {
                return new LineString(array.Select(p => p.ToObject<Position>(serializer)));
            }
            return new Polygon(array.Select(l => l.ToObject<LineString>(serializer)));
        }

        /// <summary>
        /// Read-only, like the app's PolygonConverter: nothing writes a geometry.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
