/*
 * Request and response for payment setup. PayInitRequest sends a zone id under the PascalCase
 * ZoneId key, and PayInitResponse returns vehicles, card accounts and zones lists, each null when
 * its key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{

	public class PayInitRequest
	{
		[JsonProperty(PropertyName = "ZoneId")]
		public long ZoneId { get; set; }
	}

    public class PayInitResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "vehicles")]
        public List<VehicleModel> Vehicles { get; set; }
        [JsonProperty(PropertyName = "cardAccounts")]
        public List<UserCardAccountModel> CardAccounts { get; set; }
        [JsonProperty(PropertyName = "zones")]
        public List<ZoneModel> Zones { get; set; }
        #endregion
    }
}
