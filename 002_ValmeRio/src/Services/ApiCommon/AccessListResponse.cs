/*
 * Response of the car park access list call, adding the carParks array to the shared result and
 * message fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class AccessListResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "carParks")]
        public List<CarParkModel> CarParks { get; set; }
        #endregion
    }
}
