using System.Threading.Tasks;

using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Vehicle
{
    public class VehicleAPIService : APIBaseService, IVehicleAPIService
    {
        static string Url(string action) => $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/vehicle/{action}";

        public async Task<VehicleListReponse> GetVehicleListAsync()
        {
            string json = await Post(Url("list"), null);

            return DeserializeResponse<VehicleListReponse>(json);
        }

        public async Task<VehicleTypeResponse> GetVehicleTypesAsync()
        {
            string json = await Post(Url("types"), null);

            return DeserializeResponse<VehicleTypeResponse>(json);
        }

        public async Task<VallaraApiResonse> AddVehicleAsync(VehicleModel model)
        {
            string json = await Post(Url("add"), model);

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> GetVehicleDetailAsync(long vehicleId)
        {
            string json = await Post(Url("detail"), new { vehicleId });

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> DeleteVehicleAsync(VehicleModel model)
        {
            string json = await Post(Url("delete"), model);

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> UpdateVehicleAsync(VehicleModel model)
        {
            string json = await Post(Url("update"), model);

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        public async Task<VallaraApiResonse> ActiveVehicleAsync(VehicleModel model)
        {
            string json = await Post(Url("activate"), model);

            return DeserializeResponse<VallaraApiResonse>(json);
        }
    }
}
