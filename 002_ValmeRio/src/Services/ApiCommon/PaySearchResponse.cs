/*
 * Payment zone search response, adding a zones list to the shared result and message fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class PaySearchResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "zones")]
        public List<ZoneModel> Zones { get; set; }
        #endregion
    }
}
