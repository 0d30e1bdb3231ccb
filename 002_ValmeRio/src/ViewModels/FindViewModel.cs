/*
 * Backs the car park search screen, holding the user's location, target, map bounds, time window,
 * sort order and a Realm-stored search filter, and running searches against the search API. Device
 * location arrives through the nested listener, which sets CurrentLocation and falls back to an
 * IP-based lookup on failure. Setting CurrentLocation also publishes it app-wide and may request
 * geofences. Searches keep only the newest response, which SortBy re-sorts in place and which
 * GetSegment and GetStation consult before calling the API. Init must run before Filter is read or
 * set, since it loads or creates the stored filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Realms;
using ValmeRio.DI;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.Geo.GeoIP;
using ValmeRio.Services.Search;

namespace ValmeRio.ViewModels
{
    public class FindViewModel : VallaraViewModel
    {
        /// <summary>
        /// Called with each search response that passes the overtaking check, and the code allows
        /// that response to be null.
        /// </summary>
        public Action<SearchResponse> UpdateParkInfoAction;

        public bool MapMode
        {
            get
            {
                return _mapMode;
            }
            set
            {
                _mapMode = value;
                OnPropertyChanged("MapMode");
            }
        }

        private bool _mapMode = true;

        public bool IsTriggerByLocate { get; set; }

        public LatLngModel CurrentLocation
        {
            get
            {
                return _curLoc;
            }
            set
            {
                _curLoc = value;
                // Also written to the app-wide CurLocation so other screens see the latest fix.
                VallaraApp.Instance.CurLocation = _curLoc;

                // Boundary detect
                if (GlobalConfig.ShowAccessTab)
                {
                    // value is dereferenced here, so a null location must not be assigned while
                    // ShowAccessTab is on.
                    RequestGeoFence(value.Latitude, value.Longitude);
                }

                OnPropertyChanged("CurrentLocation");
            }
        }

        public LatLngModel TargetLocation
        {
            get
            {
                return _targetLoc;
            }
            set
            {
                _targetLoc = value;
                OnPropertyChanged("TargetLocation");
            }
        }

        public bool IsSearchedByUser
        {
            get
            {
                return _searchedByUser;
            }
            set
            {
                _searchedByUser = value;
                OnPropertyChanged("IsSearchedByUser");
            }
        }

        public BoundsModel Bounds
        {
            get
            {
                return _bound;
            }
            set
            {
                _bound = value;
                OnPropertyChanged("Bounds");
            }
        }

        public bool TimeRangeUpdated
        {
            get
            {
                return _timeRangeUpdated;
            }
            set
            {
                _timeRangeUpdated = value;
                OnPropertyChanged("TimeRangeUpdated");
            }
        }

        private string mTimeRangeDesc = "Now for 2 Hrs";
        public string TimeRangeDesc
        {
            get { return mTimeRangeDesc; }
            set
            {
                mTimeRangeDesc = value;
                OnPropertyChanged("TimeRangeDesc");
            }
        }

        /// <summary>
        /// Both defaults go through DateTimeExtension.Round with a 15-minute step and are two hours
        /// apart, matching the default TimeRangeDesc text. ResetTime restores the same values.
        /// </summary>
        public DateTime ArrivalTime { get; set; } = DateTimeExtension.Round(DateTime.Now, 15, "minutes");
        public DateTime DepartureTime { get; set; } = DateTimeExtension.Round(DateTime.Now.AddHours(2), 15, "minutes");

        private SortOrder mSortOrder = SortOrder.Price;

        public SortOrder SortBy
        {
            get { return mSortOrder; }
            set
            {
                mSortOrder = value;
                // Re-sorts the cached stations in place. With no response yet nothing happens, and
                // any other SortOrder keeps the current order.
                if (mSortOrder == SortOrder.Distance)
                {
                    mLatestSearchRsp?.Stations?.Sort(SortByDistance);
                }
                else if (mSortOrder == SortOrder.Price)
                {
                    mLatestSearchRsp?.Stations?.Sort(SortByPrice);
                }

                OnPropertyChanged("SortBy");
            }
        }

        private FilterModel mFilter;

        public FilterModel Filter
        {
            get
            {
                return mFilter;
            }
            set
            {
                // The stored filter is updated field by field inside a Realm write, so mFilter
                // stays the same persisted object and value itself is never kept. mFilter must
                // already be loaded by LoadFilter.
                Realm realm = null;
                if (mFilter.IsManaged)
                {
                    realm = mFilter.Realm;
                }
                else
                {
                    realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
                }

                realm.Write(() =>
                {
                    mFilter.EnableOffStreeParking = value.EnableOffStreeParking;
                    mFilter.EnableOnStreetParking = value.EnableOnStreetParking;
                    mFilter.MaxClearance = value.MaxClearance;
                    mFilter.UbipayAvailable = value.UbipayAvailable;
                    mFilter.ChargingAvailable = value.ChargingAvailable;
                    mFilter.ValetAvailable = value.ValetAvailable;
                    mFilter.DisabledSpaceAvailable = value.DisabledSpaceAvailable;
                });
                OnPropertyChanged("Filter");
            }
        }

        ISearchAPIService _searchAPIService;

        private SearchResponse mLatestSearchRsp;
        /// <summary>
        /// Counts started searches so the newest request can be told apart from older ones still in
        /// flight.
        /// </summary>
        private int mSearchCount;

        public FindViewModel()
        {
            _searchAPIService = new SearchAPIService();
            Title = "Find a Park";
            // Overrides the Price default on the field. No response exists yet, so the sort does
            // nothing here.
            SortBy = SortOrder.Distance;
            if (VallaraApp.Instance.LocationService != null)
            {
                VallaraApp.Instance.LocationService.Listener = new GeoLocationListenerImpl(this);
            }
        }

        public override Task<CmdResult> Init()
        {
            // Registers the listener again only when the location service has none at this point.
            if (VallaraApp.Instance.LocationService != null && VallaraApp.Instance.LocationService.Listener == null)
            {
                VallaraApp.Instance.LocationService.Listener = new GeoLocationListenerImpl(this);
            }

            // LoadFilter runs first so Filter is usable once Init returns. LocateMe only starts a
            // lookup whose result arrives later through the listener.
            LoadFilter();
            LocateMe();
            return base.Init();
        }

        public string GetTimeRangeDesc()
        {
            // Example: an arrival at 10:00 and a departure at 12:00 give TotalHours 2, so the
            // arrival date and time are followed by " for 2 hours". A 45-minute range gives " for
            // 45 mins", and a zero or negative range adds no suffix. The int casts truncate day
            // and hour counts.
            var desc = ArrivalTime.ToString("dd/MM/yy HH:mm");
            var timeRange = DepartureTime - ArrivalTime;
            if (timeRange.TotalDays > 1)
            {
                desc += " for more than " + ((int)timeRange.TotalDays).ToString() + " days";
            }
            else if (timeRange.TotalDays == 1)
            {
                desc += " for 1 day";
            }
            else if (timeRange.TotalHours == 1)
            {
                desc += " for 1 hour";
            }
            else if (timeRange.TotalHours > 1)
            {
                desc += " for " + ((int)timeRange.TotalHours).ToString() + " hours";
            }
            else if (timeRange.TotalMinutes > 0)
            {
                desc += " for " + ((int)timeRange.TotalMinutes).ToString() + " mins";
            }

            return desc;
        }

        public void LocateMe()
        {
            if (VallaraApp.Instance.LocationService != null)
            {
                VallaraApp.Instance.LocationService.LocateMe();
            }
        }

        public void ResetTime()
        {
            ArrivalTime = DateTimeExtension.Round(DateTime.Now, 15, "minutes");
            DepartureTime = DateTimeExtension.Round(DateTime.Now.AddHours(2), 15, "minutes");
            TimeRangeDesc = "Now for 2 Hrs";
            TimeRangeUpdated = true;
        }

        /// <summary>
        /// Fire-and-forget search. The filter is copied so the request does not hold the stored
        /// Realm object. Any exception is swallowed, which leaves the previous response in place,
        /// and so is the response of a search that a newer one has overtaken.
        /// </summary>
        public async void SearchCarParks(double latitude, double longitude, DateTime timeIn, DateTime timeOut, BoundsModel bounds, FilterModel filter)
        {
            FilterModel optFilter = null;
            if (filter != null)
            {
                optFilter = new FilterModel(filter);
            }

            // Example: if search 1 is still waiting when search 2 starts, mSearchCount becomes 2,
            // so search 1's response fails the check below and is dropped.
            var search = ++mSearchCount;
            try
            {
                var response = await _searchAPIService.SearchAsync(latitude, longitude, timeIn, timeOut, bounds, optFilter);
                if (search != mSearchCount)
                {
                    return;
                }
                mLatestSearchRsp = response;
                UpdateParkInfoAction?.Invoke(mLatestSearchRsp);
                var locs = new List<LatLngModel>();
                mLatestSearchRsp?.Stations?.ForEach((s) => { locs.Add(new LatLngModel(s.Latitude, s.Longitude)); });
            }
            catch (AggregateException aggEx)
            {
                aggEx.Handle((ex) => true);
            }
            catch (Exception)
            {
            }
        }

        public void SearchCarParks(double latitude, double longitude)
        {
            // Uses the stored time window, bounds and filter with explicit coordinates. The
            // overloads below instead need TargetLocation and return silently when it is null.
            SearchCarParks(latitude, longitude, ArrivalTime, DepartureTime, Bounds, Filter);
        }

        public void SearchCarParks(DateTime timeIn, DateTime timeOut)
        {
            if (TargetLocation == null)
            {
                return;
            }

            SearchCarParks(TargetLocation.Latitude, TargetLocation.Longitude, timeIn, timeOut, Bounds, Filter);
        }

        public void SearchCarParks()
        {
            if (TargetLocation == null)
            {
                return;
            }

            SearchCarParks(TargetLocation.Latitude, TargetLocation.Longitude, ArrivalTime, DepartureTime, Bounds, Filter);
        }

        public async Task<VallaraSegmentModel> GetSegment(int segId)
        {
            // Looks in the latest search response first and calls the API only when the segment is
            // absent. The result is null if both come up empty.
            var seg = mLatestSearchRsp?.Segments?.Where(s => s.Id == segId).FirstOrDefault();
            if (seg == null)
            {
                var rsp = await _searchAPIService.GetSegmentDetailAsync(segId, ArrivalTime, DepartureTime);
                if (rsp != null && rsp.Result == Status.Success)
                {
                    seg = rsp.Segment;
                }
            }

            return seg;
        }

        public async Task<VallaraStationModel> GetStation(int stationId)
        {
            var station = mLatestSearchRsp?.Stations?.Where(s => s.StationId == stationId).FirstOrDefault();
            if (station == null)
            {
                // The fallback detail request uses the current ArrivalTime and DepartureTime. A
                // null or failed response leaves station null.
                var rsp = await _searchAPIService.GetStationDetailAsync(stationId, ArrivalTime, DepartureTime);
                if (rsp != null && rsp.Result == Status.Success)
                {
                    station = rsp.Station;
                }
            }

            return station;
        }

        private void GetIPLoc()
        {
            // Used when device location fails. The continuation assigns through the
            // CurrentLocation setter, so the app location and geofence request update as for a
            // device fix, and a null result is ignored.
            GeoIP.GetLocationByIP().ContinueWith((arg) =>
            {
                if (arg.Result != null)
                {
                    CurrentLocation = arg.Result;
                }
            });
        }

        public void LoadFilter()
        {
            var realm = Realm.GetInstance(VallaraApp.Instance.RealmConfig);
            // The first stored FilterModel is the one filter this view model uses. When none
            // exists, a default with both parking types enabled and the other options off is
            // created and persisted so later loads find it.
            mFilter = realm.All<FilterModel>().FirstOrDefault();
            if (mFilter == null)
            {
                mFilter = new FilterModel
                {
                    EnableOffStreeParking = true,
                    EnableOnStreetParking = true,
                    MaxClearance = 0,
                    UbipayAvailable = false,
                    ChargingAvailable = false,
                    ValetAvailable = false,
                    DisabledSpaceAvailable = false
                };
                realm.Write(() => { realm.Add(mFilter); });
            }
        }

        #region Private Methods
        public int SortByPrice(VallaraStationModel station1, VallaraStationModel station2)
        {
            if (station1 == null)
            {
                if (station2 == null)
                {
                    return 0;
                }

                return -1;
            }

            if (station2 == null)
            {
                return 1;
            }

            // Stations without a cost count as Double.MaxValue and sort after priced ones, and
            // equal costs fall back to DurationValue. Null stations sort first. Example: costs 5,
            // null and 3 sort as 3, 5, null.
            double cost1 = station1.Cost ?? Double.MaxValue;
            double cost2 = station2.Cost ?? Double.MaxValue;
            if (cost1.CompareTo(cost2) == 0)
            {
                return station1.DurationValue.CompareTo(station2.DurationValue);
            }

            return cost1.CompareTo(cost2);
        }

        public int SortByDistance(VallaraStationModel station1, VallaraStationModel station2)
        {
            if (station1 == null)
            {
                if (station2 == null)
                {
                    return 0;
                }

                return -1;
            }

            if (station2 == null)
            {
                return 1;
            }

            // The reverse of SortByPrice: DurationValue decides, and cost breaks ties, with a
            // missing cost treated as Double.MaxValue. Null stations still sort first.
            if (station1.DurationValue.CompareTo(station2.DurationValue) == 0)
            {
                var cost1 = station1.Cost ?? Double.MaxValue;
                var cost2 = station2.Cost ?? Double.MaxValue;
                return cost1.CompareTo(cost2);
            }

            return station1.DurationValue.CompareTo(station2.DurationValue);
        }

        async void RequestGeoFence(double latitiude, double longitude)
        {
            // Called without awaiting from the CurrentLocation setter. The fences are handed to
            // the app's GeoFenceMonitor only on success and only when a monitor exists.
            var result = await _searchAPIService.GetGeoFenceAsync(latitiude, longitude);
            if (result.Result == Status.Success)
            {
                VallaraApp.Instance.GeoFenceMonitor?.PlaceGeoFence(result.GeoFences);
            }
        }

        LatLngModel _curLoc;
        LatLngModel _targetLoc;

        BoundsModel _bound;
        bool _timeRangeUpdated;
        bool _searchedByUser;

        /// <summary>
        /// Forwards location service callbacks to the owning view model. Each fix becomes a new
        /// CurrentLocation, and a failure starts the IP lookup.
        /// </summary>
        class GeoLocationListenerImpl : IVallaraGeoLocationListener
        {
            FindViewModel _owner;

            public GeoLocationListenerImpl(FindViewModel owner)
            {
                _owner = owner;
            }

            public void OnUpdatedLocation(double latitude, double longitude)
            {
                _owner.CurrentLocation = new LatLngModel() { Latitude = latitude, Longitude = longitude };
            }

            public void OnFailed()
            {
                _owner.GetIPLoc();
            }
        }
        #endregion
    }
}
