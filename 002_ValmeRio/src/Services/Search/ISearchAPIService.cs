/*
 * Declares async searches around a latitude and longitude within bounds and filters for a time
 * window, plus a geofence lookup near a point and segment or station detail for the same window.
 */
using System;
using System.Threading.Tasks;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Search
{
    public interface ISearchAPIService
    {
        Task<SearchResponse> SearchAsync(double latitude, double longitude, DateTime timeIn, DateTime timeOut, BoundsModel bounds, FilterModel filter);
        Task<GeoFenceResponse> GetGeoFenceAsync(double latitude, double longitude);
        Task<SegmentResponse> GetSegmentDetailAsync(int segId, DateTime timeIn, DateTime timeOut);
        Task<StationDetailResponse> GetStationDetailAsync(int stationId, DateTime timeIn, DateTime timeOut);
    }
}
