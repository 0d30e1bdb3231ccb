/*
 * Detail view model for one off-street station, pairing a static loader for station details with
 * favourite handling done through FavouritesStationViewModel's Realm helpers. Toggling a favourite
 * saves the change locally, and adding one also logs an audit event in the background.
 */
using System;
using System.Threading.Tasks;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.Search;

namespace ValmeRio.ViewModels
{
    public class OffStreetStationDetailModel : StationDetailViewModel
    {
        public VallaraStationModel Station { get; private set; }

        public OffStreetStationDetailModel(VallaraStationModel station)
        {
            Title = "Find a Park";
            Station = station;
        }

        public override Task<CmdResult> Init()
        {
            return base.Init();
        }

        public static async Task<VallaraStationModel> LoadStationDetail(int nStationId, DateTime timeIn, DateTime timeOut)
        {
            SearchAPIService searchService = new SearchAPIService();
            // A new service is created for each call. Null is returned when the response is
            // missing or not successful.
            StationDetailResponse response = await searchService.GetStationDetailAsync(nStationId, timeIn, timeOut);
            if (response != null && response.Result == Status.Success)
            {
                return response.Station;
            }

            return null;
        }

        public bool IsInFavourite()
        {
            // Without a signed-in user the id -1 is used, so favourites saved while signed out are
            // stored and looked up under -1.
            var userId = VallaraApp.Instance.CurrentUser != null ? VallaraApp.Instance.CurrentUser.UserId : -1;
            return FavouritesStationViewModel.IsFavourite(userId, Station.StationId);
        }

        public bool ToggleStationFavourite()
        {
            var userId = VallaraApp.Instance.CurrentUser != null ? VallaraApp.Instance.CurrentUser.UserId : -1;
            // If a favourite exists it is removed and false is returned. Otherwise a favourite is
            // built from the station's name, address and coordinates, saved, and true is returned.
            var model = FavouritesStationViewModel.GetFavouriteBy(userId, Station.StationId);
            bool isFavourite = false;
            if (model != null)
            {
                FavouritesStationViewModel.RemoveFromFavourite(model);
                isFavourite = false;
            }
            else
            {
                model = new Models.FavouriteStationModel
                {
                    UserId = userId,
                    StationId = Station.StationId,
                    Name = Station.Name,
                    Address = Station.Address,
                    Latitude = Station.Latitude,
                    Longitude = Station.Longitude
                };

                FavouritesStationViewModel.AddToFavourite(model);
                isFavourite = true;

                // Audit logging runs on a thread-pool task that is not awaited, so the toggle
                // returns before the event is sent.
                Task.Run(async () =>
                {
                    var eventModel = new AuditEventModel { EventType = "Added To Favorites", StationId = Station.StationId };
                    await LogAuditEvent(eventModel);
                });
            }

            return isFavourite;
        }

        public ZoneModel GetZoneModel()
        {
            ZoneModel model = new ZoneModel();
            // A station without a zone id gets ZoneId 0, and the station name becomes the
            // description.
            model.ZoneId = Station.ZoneId ?? 0;
            model.ZoneName = Station.ZoneName;
            model.Desc = Station.Name;
            return model;
        }
    }
}
