/*
 * Response holding vehicle types, read from the vehicleTypes key into the Types list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
	public class VehicleTypeResponse : VallaraApiResonse
	{
		[JsonProperty(PropertyName = "vehicleTypes")]
		public List<VehicleType> Types { get; set; }
	}
}
