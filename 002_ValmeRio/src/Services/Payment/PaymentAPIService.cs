using System.Threading.Tasks;

using Newtonsoft.Json;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Payment
{
    public class PaymentAPIService : APIBaseService, IPaymentAPIService
    {
        static string Url(string action) => $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/pay/{action}";

        public async Task<PayInitResponse> ZoneInitAsync(long zoneId)
        {
            string json = await Post(Url("init"), new PayInitRequest { ZoneId = zoneId });

            return DeserializeResponse<PayInitResponse>(json);
        }

        public async Task<PayInitResponse> ZoneInitAsync(LatLngModel location)
        {
            string json = await Post(Url("init"), new { location });

            return DeserializeResponse<PayInitResponse>(json);
        }

        public async Task<PaySearchResponse> ZoneSearchAsync(string zoneName)
        {
            string json = await Post(Url("search"), new { zoneName });

            return DeserializeResponse<PaySearchResponse>(json);
        }

        public async Task<PayStartResponse> PayStartAsync(long zoneId, long vehicleId, long ccId)
        {
            string json = await Post(Url("start"), new { zoneId, vehicleId, ccId });

            return DeserializeResponse<PayStartResponse>(json);
        }

        public async Task<PayStatusResponse> PayStatusAsync()
        {
            string json = await Post(Url("status"), null);

            return DeserializeResponse<PayStatusResponse>(json);
        }

        public async Task<PayStartResponse> PayStopAsync(long payId)
        {
            string json = await Post(Url("stop"), new { payId });

            return DeserializeResponse<PayStartResponse>(json);
        }

        /// <summary>
        /// Returns null when the account could not be created.
        /// </summary>
        public async Task<CardAccounts> CreateAccountAsync(bool isLiveEnv, string token, CreditCardModel cardModel)
        {
            string json = await Post(Url("account"), new { live = isLiveEnv, cardToken = token, card = cardModel });

            if (DeserializeResponse<VallaraApiResonse>(json).Result != Status.Success)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<CardAccounts>(json);
        }
    }
}
