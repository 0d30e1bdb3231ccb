/*
 * Payment status response listing PayStatueModel entries from activeSessions, the same type that
 * PayStartResponse returns singly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class PayStatusResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "activeSessions")]
        public List<PayStatueModel> ActiveSessions { get; set; }
        #endregion
    }
}
