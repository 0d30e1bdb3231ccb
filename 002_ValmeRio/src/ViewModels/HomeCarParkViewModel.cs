/*
 * Loads the list of access car parks for the monthly parking screen after refreshing the current
 * user's status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.CarPark;

namespace ValmeRio.ViewModels
{
    public class HomeCarParkViewModel : VallaraViewModel
    {
        public List<CarParkModel> CarParks { get; private set; }

        ICarParkAPIService _carParkAPIService;

        public HomeCarParkViewModel()
        {
            Title = "Monthly Parking";
            _carParkAPIService = new CarParkAPIService();
        }

        public override async Task<CmdResult> Init()
        {
            var userViewModel = new UserViewModel();
            // The user status refresh completes before the car parks load, and its result does not
            // affect the returned CmdResult.
            await userViewModel.GetCurUserStatus();
            return await LoadCarParks();
        }

        private async Task<CmdResult> LoadCarParks()
        {
            CmdResult result = new CmdResult { Result = Status.Success };
            var response = await _carParkAPIService.GetVallaraAccessParksAsync();
            if (response != null && response.Result == Status.Success)
            {
                CarParks = response.CarParks;
            }
            else
            {
                // On a null or failed response CarParks becomes an empty list, so bound views
                // never see null after Init. Change notification is raised in both cases.
                CarParks = new List<CarParkModel>();
                result.Result = Status.Failure;
            }

            OnPropertyChanged("CarParks");
            return result;
        }
    }
}
