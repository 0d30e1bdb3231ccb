/*
 * Response of the state lookup, adding a states list to the shared result and message fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class StateResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "states")]
        public List<StateModel> States { get; set; }
        #endregion
    }
}
