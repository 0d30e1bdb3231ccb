/*
 * Client for the car park endpoints. Each method builds its URL from GlobalConfig's host and API
 * version, posts a small body through APIBaseService.Post and parses the reply into a typed
 * response. The beacon payload, enter, exit, access list and notification calls parse through
 * DeserializeResponse and so report failures to TrackError; GetCarParkDetailAsync parses inline
 * and does not. In every method, a failed post comes back as a response with Result set to Failure
 * rather than as null.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.CarPark
{
    public class CarParkAPIService : APIBaseService, ICarParkAPIService
    {
        /// <summary>
        /// Request body for the detail call. carParkID is sent under the laneId key and beaconID
        /// under beaconId, and Post leaves out a null member: with carParkID null and beaconID
        /// "B1", only beaconId and the envelope fields are posted.
        /// </summary>
        public class DetailRequest
        {
			[JsonProperty(PropertyName = "laneId")]
            public int? CarParkID { get; set; }

			[JsonProperty(PropertyName = "beaconId")]
            public string BeaconID { get; set; }
        }
        public async Task<CarParkDetailModel> GetCarParkDetailAsync(int? carParkID, string beaconID)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/carpark/detail";

            var request = new DetailRequest
            {
                CarParkID = carParkID,
                BeaconID = beaconID
            };
            string json = await Post(endpoint, request);

            // Parsed here instead of through DeserializeResponse, so failures are not sent to
            // TrackError. A null body from Post throws in DeserializeObject and returns as a new
            // CarParkDetailModel with Result set to Failure.
            CarParkDetailModel response = null;
            try
            {
                response = JsonConvert.DeserializeObject<CarParkDetailModel>(json);
            }
            catch (Exception e)
            {
                if (response == null)
                {
                    response = new CarParkDetailModel();
                }
                response.Result = Status.Failure;
                response.ErrMsg = e.Message;
            }

            return response;
        }

        public async Task<VallaraApiResonse> BeaconPayloadAsync(BeaconPayloadModel beaconPayloadModel)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/carpark/beaconpayload";

            string json = await Post(endpoint, beaconPayloadModel);

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        /// <summary>
        /// Posts {"laneId": n} merged into Post's envelope; for example, laneId 42 is sent
        /// alongside the app, device and user fields. Only the shared Result and ErrMsg are read
        /// back.
        /// </summary>
        public async Task<VallaraApiResonse> EnterAsync(long laneId)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/carpark/enter";

            var payload = new Dictionary<string, long>()
            {
                { "laneId", laneId }
            };
            string json = await Post(endpoint, payload);

            return DeserializeResponse<VallaraApiResonse>(json);
        }

        /// <summary>
        /// Same body as EnterAsync, but parsed into VallaraAccessExitResponse to get entry time,
        /// duration and amount.
        /// </summary>
        public async Task<VallaraAccessExitResponse> ExitAsync(long laneId)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/carpark/exit";

            var payload = new Dictionary<string, long>()
            {
                { "laneId", laneId }
            };
            string json = await Post(endpoint, payload);

            return DeserializeResponse<VallaraAccessExitResponse>(json);
        }

        public async Task<AccessListResponse> GetVallaraAccessParksAsync()
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/carpark/accesslist";

            // A null payload still sends the envelope, because Post starts from an empty object.
            string json = await Post(endpoint, null);

            return DeserializeResponse<AccessListResponse>(json);
        }

        public async Task<NoticeResponse> GetNotificationAsync(NoticeRequestModel request)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/carpark/notification";

            string json = await Post(endpoint, request);

            return DeserializeResponse<NoticeResponse>(json);
        }
    }
}
