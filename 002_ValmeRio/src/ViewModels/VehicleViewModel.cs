/*
 * Loads and caches the user's vehicles together with country, state and vehicle type lookups, and
 * sends vehicle changes to the vehicle API service. Init fetches the vehicles, the countries, the
 * states of the country with code "aus" and then the vehicle types, stopping at the first failure.
 * Add relies on the country list that Init loads. After a successful call, the cached Vehicles
 * list is refetched or edited to match the server.
 */
using System;
using System.Collections.Generic; 
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.Vehicle;
using ValmeRio.Services.Data;

namespace ValmeRio.ViewModels
{
    public class VehicleViewModel : VallaraViewModel
    {
        IVehicleAPIService _vehicleAPIService;
        IDataAPIService _dataAPIService;

        /// <summary>
        /// Filled only by GetCountryList. Add reads its "aus" entry.
        /// </summary>
        List<CountryModel> mCountries = new List<CountryModel>();
        public List<StateModel> States { get; private set; } = new List<StateModel>();
        public List<VehicleType> VehicleTypes{ get; private set; } = new List<VehicleType>();
        public List<VehicleModel> Vehicles { get; private set; } = new List<VehicleModel>();

        public VehicleViewModel()
        {
            _vehicleAPIService = new VehicleAPIService();
            _dataAPIService = new DataAPIService();
        }

        //get countries, states, vehicles from server
        public override async Task<CmdResult> Init()
        {
            //get vehicle list of current user
            CmdResult result = await GetVehicles();

            if (result.Result == Status.Success)
            {
                result = await GetCountryList();
            }

            if(result.Result == Status.Success)
            {
                // If countries loaded but none has the code "aus", Init fails with its own message
                // and skips the vehicle types.
                CountryModel country = mCountries.Where(c => c.Code == "aus").FirstOrDefault();

                if(country != null)
                {
                    result = await GetStateList(country.CountryId);
                }
                else
                {
                    result.Result = Status.Failure;
                    result.Message = "Loading data failed.";
                    return result;
                }
            }

            if(result.Result == Status.Success)
            {
                result = await GetVehicleTypeList();
            }


            return result;
        }
        /// <summary>
        /// Requires Init to have loaded the "aus" country. Otherwise FirstOrDefault yields null and
        /// reading CountryId throws. After a successful add, the whole list is fetched again, and a
        /// failed refetch is returned in place of the add's success.
        /// </summary>
        public async Task<CmdResult> Add(VehicleModel model)
        {
             model.CountryId = mCountries.Where(c => c.Code == "aus").FirstOrDefault().CountryId;

             VallaraApiResonse response = await _vehicleAPIService.AddVehicleAsync(model);

             if (response.Result == Status.Success)
             {   
                 CmdResult cmd = await GetVehicles();
                 
                 if(cmd.Result == Status.Failure)
                 {
                     return cmd;
                 }
             }

             return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        

        public async Task<CmdResult> Update(VehicleModel model)
        {
            VallaraApiResonse response = await _vehicleAPIService.UpdateVehicleAsync(model);

            if(response.Result == Status.Success)
            {
                // Finds the cached copy so the list shows the updated values without a refetch.
                VehicleModel target = Vehicles.Where(v => v.VehicleId == model.VehicleId).FirstOrDefault();

                if (target != null)
                {
                    target.Clone(model);
                }

                // Only one vehicle stays active; target is null when the vehicle is not in Vehicles.
                if (model.IsActive)
                {
                    Vehicles.ForEach(v => v.IsActive = false);
                    if (target != null)
                    {
                        target.IsActive = true;
                    }
                }
            }

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        public async Task<CmdResult> Delete(VehicleModel model)
        {
            VallaraApiResonse response = await _vehicleAPIService.DeleteVehicleAsync(model);

            if (response.Result == Status.Success)
            {
               VehicleModel target = Vehicles.Where(v => v.VehicleId == model.VehicleId).FirstOrDefault();

                if(target != null)
                {
                    Vehicles.Remove(target);
                }
            }

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        public async Task<CmdResult> Detail(long vehicleId)
        {
            // Only the status and message of the response are returned, and nothing is cached.
            VallaraApiResonse response = await _vehicleAPIService.GetVehicleDetailAsync(vehicleId);

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// On success the Vehicles contents are replaced, not merged. On failure the previous
        /// contents stay in place.
        /// </summary>
        public async Task<CmdResult> GetVehicles()
        {
            VehicleListReponse response = await _vehicleAPIService.GetVehicleListAsync();

            if (response.Result == Status.Success)
            {
                Vehicles.Clear();
                Vehicles.AddRange(response.Vehicles);
            }

            return new CmdResult() { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// Accepts one to seven uppercase letters or digits, each of which may have a single space
        /// before it. For example, "ABC 123" passes as six characters, while "abc1" fails because
        /// it is lowercase. A null plate throws.
        /// </summary>
        public static bool ValidatePlate(string plate)
        {
            return Regex.IsMatch(plate, @"^( ?[A-Z0-9]){1,7}$");
        }

        /// <summary>
        /// Allows up to 50 characters, including an empty string. A null description throws.
        /// </summary>
        public static bool ValideateDesc(string desc)
        {
            return desc.Length <= 50;
        }

        /// <summary>
        /// Appends to mCountries without clearing it, unlike GetVehicles, which replaces its list.
        /// The state and type loaders below also append in the same way.
        /// </summary>
        async Task<CmdResult> GetCountryList()
        {
            CountryResponse response = await _dataAPIService.GetCountryList();

            CmdResult result = new CmdResult();
            result.Result = response.Result;
            result.Message = response.ErrMsg;

            if(response.Result == Status.Success)
            {
                mCountries.AddRange(response.Countries);
            }

            return result;
        }

        async Task<CmdResult> GetStateList(int nCountryId)
        {
            StateResponse response = await _dataAPIService.GetStateList(nCountryId);
            
            CmdResult result = new CmdResult();
            result.Result = response.Result;
            result.Message = response.ErrMsg;

            if (response.Result == Status.Success)
            {
                States.AddRange(response.States);
            }

            return result;
        }

        async Task<CmdResult> GetVehicleTypeList()
        {
            VehicleTypeResponse response = await _vehicleAPIService.GetVehicleTypesAsync();

            CmdResult result = new CmdResult();
            result.Result = response.Result;
            result.Message = response.ErrMsg;

            if (response.Result == Status.Success)
            {
                VehicleTypes.AddRange(response.Types);
            }

            return result;
        }
    }
}
