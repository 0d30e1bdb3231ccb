/*
 * Response of the country lookup, adding the countries array to the shared result and message
 * fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class CountryResponse : VallaraApiResonse
    {
        #region Properties
        [JsonProperty(PropertyName = "countries")]
        public List<CountryModel> Countries { get; set; }
        #endregion
    }
}
