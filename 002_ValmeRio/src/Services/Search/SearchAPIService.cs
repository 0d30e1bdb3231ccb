/*
 * Client for the search actions. It finds car parks around a point for an arrival and departure
 * time, within bounds and under a filter. It also fetches the geofence at a point, or the detail
 * of one street segment or station for a time range. Each call goes through the inherited Send,
 * and the base constructor is given "search".
 */
using System;
using System.Threading.Tasks;

using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Search
{
    public class SearchAPIService : ActionAPIService, ISearchAPIService
    {
        public SearchAPIService() : base("search")
        {
        }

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
            var response = await Send<SearchResponse>("parking", request);
            // The reply is tagged with the centre the search was made around, so whoever reads the
            // response knows where its results were sought.
            response.SearchLocation = request.Location;
            return response;
        }

        public Task<GeoFenceResponse> GetGeoFenceAsync(double latitude, double longitude)
        {
            return Send<GeoFenceResponse>("geofence", new { latitude, longitude });
        }

        public Task<SegmentResponse> GetSegmentDetailAsync(int segId, DateTime timeIn, DateTime timeOut)
        {
            // The request property names differ from the parameter names: segId goes out as
            // segmentId and the times as arrivalDateTime and departureDateTime.
            return Send<SegmentResponse>("segment", new { segmentId = segId, arrivalDateTime = timeIn, departureDateTime = timeOut });
        }

        public Task<StationDetailResponse> GetStationDetailAsync(int stationId, DateTime timeIn, DateTime timeOut)
        {
            return Send<StationDetailResponse>("station", new { stationId, arrivalDateTime = timeIn, departureDateTime = timeOut });
        }
    }
}
