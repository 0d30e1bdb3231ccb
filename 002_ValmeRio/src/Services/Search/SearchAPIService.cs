using System;
using System.Threading.Tasks;

using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Search
{
    public class SearchAPIService : APIBaseService, ISearchAPIService
    {
        static string Url(string action) => $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/search/{action}";

        public async Task<SearchResponse> SearchAsync(double latitude, double longitude, DateTime timeIn, DateTime timeOut, BoundsModel bounds, FilterModel filter)
        {
            var request = new SearchRequest
            {
                Location = new LatLngModel(latitude, longitude),
                Bounds = bounds,
                ArrivalTime = timeIn,
                DepartureTime = timeOut,
                Filter = filter
            };
            string json = await Post(Url("parking"), request);

            var response = DeserializeResponse<SearchResponse>(json);
            response.SearchLocation = request.Location;
            return response;
        }

        public async Task<GeoFenceResponse> GetGeoFenceAsync(double latitude, double longitude)
        {
            string json = await Post(Url("geofence"), new { latitude, longitude });

            return DeserializeResponse<GeoFenceResponse>(json);
        }

        public async Task<SegmentResponse> GetSegmentDetailAsync(int segId, DateTime timeIn, DateTime timeOut)
        {
            string json = await Post(Url("segment"), new { segmentId = segId, arrivalDateTime = timeIn, departureDateTime = timeOut });

            return DeserializeResponse<SegmentResponse>(json);
        }

        public async Task<StationDetailResponse> GetStationDetailAsync(int stationId, DateTime timeIn, DateTime timeOut)
        {
            string json = await Post(Url("station"), new { stationId, arrivalDateTime = timeIn, departureDateTime = timeOut });

            return DeserializeResponse<StationDetailResponse>(json);
        }
    }
}
