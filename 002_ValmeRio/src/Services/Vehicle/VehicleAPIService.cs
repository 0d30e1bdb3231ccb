/*
 * Client for the vehicle actions: listing the user's vehicles and the known types, and adding,
 * reading, deleting, updating and activating one. Each method passes an action name and a body to
 * the inherited Send, and the base constructor is given "vehicle".
 */
using System.Threading.Tasks;

using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Vehicle
{
    public class VehicleAPIService : ActionAPIService, IVehicleAPIService
    {
        public VehicleAPIService() : base("vehicle")
        {
        }

        public Task<VehicleListReponse> GetVehicleListAsync()
        {
            return Send<VehicleListReponse>("list", null);
        }

        public Task<VehicleTypeResponse> GetVehicleTypesAsync()
        {
            return Send<VehicleTypeResponse>("types", null);
        }

        public Task<VallaraApiResonse> AddVehicleAsync(VehicleModel model)
        {
            // Add, delete, update and activate send the whole VehicleModel as the body, while
            // detail sends only the id.
            return Send<VallaraApiResonse>("add", model);
        }

        public Task<VallaraApiResonse> GetVehicleDetailAsync(long vehicleId)
        {
            return Send<VallaraApiResonse>("detail", new { vehicleId });
        }

        public Task<VallaraApiResonse> DeleteVehicleAsync(VehicleModel model)
        {
            return Send<VallaraApiResonse>("delete", model);
        }

        public Task<VallaraApiResonse> UpdateVehicleAsync(VehicleModel model)
        {
            return Send<VallaraApiResonse>("update", model);
        }

        public Task<VallaraApiResonse> ActiveVehicleAsync(VehicleModel model)
        {
            return Send<VallaraApiResonse>("activate", model);
        }
    }
}
