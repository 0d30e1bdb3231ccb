/*
 * Declares async vehicle calls: listing vehicles and vehicle types, fetching one vehicle by id,
 * and adding, deleting, updating or activating a vehicle passed as a model.
 */
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Vehicle
{
    public interface IVehicleAPIService
    {
        Task<VehicleListReponse> GetVehicleListAsync();
        Task<VehicleTypeResponse> GetVehicleTypesAsync();
        Task<VallaraApiResonse> AddVehicleAsync(VehicleModel model);
        Task<VallaraApiResonse> GetVehicleDetailAsync(long vehicleId);
        Task<VallaraApiResonse> DeleteVehicleAsync(VehicleModel model);
        Task<VallaraApiResonse> UpdateVehicleAsync(VehicleModel model);
        Task<VallaraApiResonse> ActiveVehicleAsync(VehicleModel model);
    }
}
