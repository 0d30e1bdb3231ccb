/*
 * Response holding the vehicles list, with the same key and model type that PayInitResponse uses.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
	public class VehicleListReponse : VallaraApiResonse
	{
		[JsonProperty(PropertyName = "vehicles")]
		public List<VehicleModel> Vehicles { get; set; }
	}
}
