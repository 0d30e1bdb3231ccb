/*
 * Declares async zone payment calls: looking up a zone by id, location or name, starting payment
 * for a zone, vehicle and card, checking status, stopping by payment id, and creating a card
 * account.
 */
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Payment
{
    public interface IPaymentAPIService
    {
        Task<PayInitResponse> ZoneInitAsync(long zoneId);
        Task<PayInitResponse> ZoneInitAsync(LatLngModel location);
        Task<PaySearchResponse> ZoneSearchAsync(string zoneName);
        Task<PayStartResponse> PayStartAsync(long zoneId, long vehicleId, long ccId);
        Task<PayStatusResponse> PayStatusAsync();
        Task<PayStartResponse> PayStopAsync(long payId);
        Task<CardAccounts> CreateAccountAsync(bool isLiveEnv, string token, CreditCardModel cardModel);
    }
}
