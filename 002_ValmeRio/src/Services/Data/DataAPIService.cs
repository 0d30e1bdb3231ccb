/*
 * Client for lookup, asset and audit endpoints. States, countries and audit events go through
 * APIBaseService.Post and are parsed inline, so their errors are not reported through TrackError
 * the way DeserializeResponse would report them. A null body from Post throws during parsing and
 * becomes a Failure response carrying the exception message. GetAsset is different: it issues a
 * plain GET on its own HttpClient, with no envelope, no user headers and no connection check, and
 * returns the body stream or null.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Xamarin.Essentials;

using ValmeRio.Models;
using ValmeRio.Helpers;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services.Data
{
    public class DataAPIService : APIBaseService, IDataAPIService
    {
        public async Task<Stream> GetAsset(int assetId)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/asset/{assetId}";

            Stream responseStream = null;
            try
            {
                // A new client per call, separate from the base class's client, so
                // HttpClientSetup's UserID and AuthenticationToken headers are not applied. Any
                // exception, including one from a non-success status, leaves the stream null.
                HttpClient client = new HttpClient();

                responseStream = await client.GetStreamAsync(endpoint);
            }
            catch (WebException)
            {
                //ignore...
            }
            catch (Exception)
            {
                //ignore...
            }

            return responseStream;
        }

        #region Data Lookups

        /// <summary>
        /// countryId in the body selects the country; for example, GetStateList(5) posts countryId
        /// 5 together with the envelope fields.
        /// </summary>
        public async Task<StateResponse> GetStateList(int nCountryId)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/data/states";

            Dictionary<string, int> payload = new Dictionary<string, int>()
            {
                { "countryId", nCountryId }
            };

            StateResponse response = null;
            string json = await Post(endpoint, payload);

            try
            {
                response = JsonConvert.DeserializeObject<StateResponse>(json);
            }
            catch (Exception e)
            {
                // response is still null when parsing throws, so this branch runs on every failure
                // and sets Result to Failure; ErrMsg gets the exception message.
                if (response == null)
                {
                    response = new StateResponse
                    {
                        Result = Status.Failure
                    };
                }
                response.ErrMsg = e.Message;
            }

            return response;
        }

        public async Task<CountryResponse> GetCountryList()
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/data/countries";

            CountryResponse response = null;
            string json = await Post(endpoint, null);

            try
            {
                response = JsonConvert.DeserializeObject<CountryResponse>(json);
            }
            catch (Exception e)
            {
                // Same failure handling as GetStateList: a null or unparsable body yields a
                // CountryResponse with Result Failure and the exception message.
                if (response == null)
                {
                    response = new CountryResponse
                    {
                        Result = Status.Failure
                    };
                }
                response.ErrMsg = e.Message;
            }

            return response;
        }

        #endregion

        #region Audit
        /// <summary>
        /// Post leaves AuditEventModel's nullable user and start coordinates out of the body when
        /// they are null, while StationId is always sent, as 0 if unset.
        /// </summary>
        public async Task<VallaraApiResonse> LogAuditEvent(AuditEventModel auditevent)
        {
            string endpoint = $"{GlobalConfig.ApiHost("https://api.lotfinder.example")}/{GlobalConfig.APIVersion}/event";

            string json = await Post(endpoint, auditevent);

            VallaraApiResonse response = null;
            try
            {
                response = JsonConvert.DeserializeObject<VallaraApiResonse>(json);
            }
            catch (Exception e)
            {
                if (response == null)
                {
                    response = new VallaraApiResonse();
                }

                response.Result = Status.Failure;
                response.ErrMsg = e.Message;
            }

            return response;
        }
        #endregion
    }
}
