/*
 * Reads a LatLngModel or a list of them from JSON whose coordinate keys may be lat or latitude and
 * lng or longitude, in any letter case. ReadJson chooses its path from the requested type and
 * passes each JSON object to CreateLatLngBy; writing is not supported.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using ValmeRio.Models;

namespace ValmeRio.Models
{
    public class LocationConverter : JsonConverter
    {
        /// <summary>
        /// Accepts every type, but ReadJson returns null for any type other than LatLngModel and
        /// List&lt;LatLngModel&gt;.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;

            object ret = null;

            if (objectType == typeof(LatLngModel))
            {
                var jObj = JObject.Load(reader);
                ret = CreateLatLngBy(jObj);
            }
            else if (objectType == typeof(List<LatLngModel>))
            {
                JArray jObjs = null;
                // The list may come as a JSON array or as a string whose text is an array, such as
                // [{"lat":1,"lng":2}]; any other token gives null.
                if (reader.TokenType == JsonToken.String)
                {
                    jObjs = JArray.Parse(serializer.Deserialize<string>(reader));
                }
                else if (reader.TokenType == JsonToken.StartArray)
                {
                    jObjs = JArray.Load(reader);
                }

                if (jObjs == null)
                {
                    return ret;
                }

                var latlngArray = new List<LatLngModel>();
                foreach (var item in jObjs)
                {
                    var jObj = (JObject)item;
                    var latLng = CreateLatLngBy(jObj);
                    // Points that fail conversion are dropped, so [{"lat":1,"lng":2},{"lat":"x"}]
                    // yields the single point (1, 2).
                    if (latLng != null)
                    {
                        latlngArray.Add(latLng);
                    }
                }
                ret = latlngArray;
            }

            return ret;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Serializing a value through this converter throws NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keys are matched without regard to case and other keys are ignored; a missing key leaves
        /// that coordinate at 0. If any value can't be turned into a double, the whole point
        /// becomes null.
        /// </summary>
        LatLngModel CreateLatLngBy(JObject jObj)
        {
            LatLngModel latLng = null;

            if (jObj == null)
                return latLng;

            try
            {
                latLng = new LatLngModel();
                foreach (var prop in jObj.Properties())
                {
                    if (string.Equals(prop.Name, "lat", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(prop.Name, "latitude", StringComparison.OrdinalIgnoreCase))
                    {
                        latLng.Latitude = prop.Value.ToObject<double>();
                    }
                    else if (string.Equals(prop.Name, "lng", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(prop.Name, "longitude", StringComparison.OrdinalIgnoreCase))
                    {
                        latLng.Longitude = prop.Value.ToObject<double>();
                    }
                }
            }
            catch(Exception)
            {
                latLng = null;
            }

            return latLng;
        }
    }
}
