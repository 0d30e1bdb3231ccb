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

        /// <summary>
        /// Refreshes the current user's status before loading the car parks.
        /// </summary>
        public override async Task<CmdResult> Init()
        {
            var settingView = new UserViewModel();
            await settingView.GetCurUserStatus();
            return await LoadCarParks();
        }

        /// <summary>
        /// On failure CarParks becomes an empty list, not null, so bindings always have a
        /// collection.
        /// </summary>
        private async Task<CmdResult> LoadCarParks()
        {
            CmdResult result = new CmdResult { Result = Status.Success };
            var regionResp = await _carParkAPIService.GetVallaraAccessParksAsync();
            if (regionResp != null && regionResp.Result == Status.Success)
            {
                CarParks = regionResp.CarParks;
            }
            else
            {
                CarParks = new List<CarParkModel>();
                result.Result = Status.Failure;
            }

            OnPropertyChanged("CarParks");
            return result;
        }
    }
}
