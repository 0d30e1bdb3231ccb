/*
 * Shows detail for an on-street parking segment. The constructor stores the segment it is given,
 * and Init asks the search API for fresh detail on it using TimeIn and TimeOut. GetZoneModel then
 * copies the segment's zone fields into a ZoneModel.
 */
namespace ValmeRio.ViewModels
{
    using System.Threading.Tasks;
    using Helpers;
    using Models;
    using Services.ApiCommon;
    using Services.Search;

    public class OnStreetStationDetailModel : StationDetailViewModel
    {
        /// <summary>
        /// The remote Api detail object for the segment.
        /// </summary>
        public VallaraSegmentModel Segment { get; private set; }

        public OnStreetStationDetailModel(VallaraSegmentModel segment)
        {
            Title = "Find a Park";
            Segment = segment;
        }

        /// <summary>
        /// Task returns the result of the api service call to get station detail.
        /// </summary>
        public override async Task<CmdResult> Init()
        {
            var api = new SearchAPIService();
            SegmentResponse response = await api.GetSegmentDetailAsync(Segment.Id, TimeIn, TimeOut);

            // On failure the segment passed to the constructor is kept, so GetZoneModel still has
            // data to map.
            if (response.Result == Status.Success)
                Segment = response.Segment;

            return new CmdResult()
            {
                Result = response.Result,
                Message = response.ErrMsg
            };
        }

        public ZoneModel GetZoneModel()
        {
            // A null ZoneId becomes 0 in the returned model.
            return new ZoneModel()
            {
                ZoneId = Segment.ZoneId ?? 0,
                ZoneName = Segment.ZoneName,
                Desc = Segment.Desc
            };
        }
    }
}
