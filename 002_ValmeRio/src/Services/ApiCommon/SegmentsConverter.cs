/*
 * Converter output depends on the incoming token: a JSON null gives null, any other non-array
 * token gives null, and an array gives a list with one model for each element whose segment value
 * is an object.
 */
using System;
using System.Collections.Generic;

using ValmeRio.Models;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValmeRio.Services.ApiCommon
{
	/// <summary>
	/// Reads an array of wrappers such as [{"segment":{...}}] into a List of VallaraSegmentModel.
	/// It only reads.
	/// </summary>
	public class SegmentsConverter : JsonConverter
	{
		/// <summary>
		/// Returns true for any type, so whatever member this converter is attached to receives
		/// ReadJson's list or null.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			// can read any
			return true;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;

			object result = null;
			if (reader.TokenType == JsonToken.StartArray)
			{
				var array = JArray.Load(reader);
    			var segments = new List<VallaraSegmentModel>();

                foreach (var item in array)
				{
				    // Each element must be a JSON object, or the cast throws. An element such as
				    // {"segment": null} holds a Null-typed token and is skipped, so
				    // [{"segment":{...}},{"segment":null}] yields a one-item list.
				    var segment = ((JObject)item)["segment"];
					if (segment.Type == JTokenType.Object)
					{
						// Inner objects are parsed with default settings rather than the
						// serializer passed in, so that serializer's converters and settings do
						// not apply here.
						var model = JsonConvert.DeserializeObject<VallaraSegmentModel>(segment.ToString());
						segments.Add(model);
					}
				}

				result = segments;
			}

			return result;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
