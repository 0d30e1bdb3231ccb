/*
 * Declares async car park calls: entering or exiting by lane id, fetching notices, sending beacon
 * payloads, loading car park detail by nullable id or beacon id, and listing access parks.
 */
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.CarPark
{
    public interface ICarParkAPIService
    {
        Task<VallaraApiResonse> EnterAsync(long laneId);
        Task<VallaraAccessExitResponse> ExitAsync(long laneId);
        Task<NoticeResponse> GetNotificationAsync(NoticeRequestModel request);
        Task<VallaraApiResonse> BeaconPayloadAsync(BeaconPayloadModel beaconPayloadModel);
        Task<CarParkDetailModel> GetCarParkDetailAsync(int? carParkID, string beaconID);
        Task<AccessListResponse> GetVallaraAccessParksAsync();
    }
}
