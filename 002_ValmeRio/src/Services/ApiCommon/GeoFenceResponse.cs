/*
 * Response carrying geofences, read from the details key rather than from a key matching the
 * property name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class GeoFenceResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "details")]
        public List<GeoFenceModel> GeoFences { get; set; }
        #endregion
    }
}
