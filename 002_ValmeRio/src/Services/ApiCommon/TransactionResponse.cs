/*
 * Response holding a list of TransactionModel entries read from the transactions key, null if the
 * key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValmeRio.Models;

namespace ValmeRio.Services.ApiCommon
{
    public class TransactionResponse : VallaraApiResonse
    {
        [JsonProperty(PropertyName = "transactions")]
        public List<TransactionModel> Transactions { get; set; }
    }
}
