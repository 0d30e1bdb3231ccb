/*
 * Payment start response holding one PayStatueModel read from the payStatusData key.
 */
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class PayStartResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "payStatusData")]
        public PayStatueModel Status { get; set; }
        #endregion
    }
}
