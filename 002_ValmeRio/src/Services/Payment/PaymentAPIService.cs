/*
 * Client for the pay-by-app actions. Each method names one action, builds a body and hands both to
 * the inherited Send, typed by the reply it expects; the base constructor is given "pay". Zone
 * lookup by id, position or name comes first, then starting, checking and stopping a session.
 * CreateAccountAsync instead posts and parses the reply itself.
 */
using System.Threading.Tasks;

using Newtonsoft.Json;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Payment
{
    public class PaymentAPIService : ActionAPIService, IPaymentAPIService
    {
        public PaymentAPIService() : base("pay")
        {
        }

        public Task<PayInitResponse> ZoneInitAsync(long zoneId)
        {
            return Send<PayInitResponse>("init", new PayInitRequest { ZoneId = zoneId });
        }

        public Task<PayInitResponse> ZoneInitAsync(LatLngModel location)
        {
            // Looked up by id, the body is a PayInitRequest. Looked up by position, it is an
            // anonymous object whose only property, location, takes its name from the parameter.
            return Send<PayInitResponse>("init", new { location });
        }

        public Task<PaySearchResponse> ZoneSearchAsync(string zoneName)
        {
            return Send<PaySearchResponse>("search", new { zoneName });
        }

        public Task<PayStartResponse> PayStartAsync(long zoneId, long vehicleId, long ccId)
        {
            return Send<PayStartResponse>("start", new { zoneId, vehicleId, ccId });
        }

        public Task<PayStatusResponse> PayStatusAsync()
        {
            // Status sends no body and passes null to Send.
            return Send<PayStatusResponse>("status", null);
        }

        public Task<PayStartResponse> PayStopAsync(long payId)
        {
            return Send<PayStartResponse>("stop", new { payId });
        }

        /// <summary>
        /// Returns null when the account could not be created.
        /// </summary>
        public async Task<CardAccounts> CreateAccountAsync(bool isLiveEnv, string token, CreditCardModel cardModel)
        {
            string json = await Post(Url("account"), new { live = isLiveEnv, cardToken = token, card = cardModel });

            // The same reply text is parsed twice: first as the common response to read Result,
            // then, only on success, as CardAccounts.
            if (DeserializeResponse<VallaraApiResonse>(json).Result != Status.Success)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<CardAccounts>(json);
        }
    }
}
