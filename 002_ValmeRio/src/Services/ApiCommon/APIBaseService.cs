/*
 * Shared transport for the API services. Post wraps any payload in a JSON envelope of app, device,
 * location and user fields, sends it on one HttpClient whose auth headers are rebuilt on each
 * call, and returns the raw body or null. DeserializeResponse turns that body into a
 * VallaraApiResonse subtype. A null or malformed body becomes an instance with Result set to
 * Failure and ErrMsg holding the exception message. CarParkAPIService and DataAPIService call Post
 * and then parse the string it returns.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

using Microsoft.AppCenter.Crashes;

using ValmeRio.Helpers;

namespace ValmeRio.Services.ApiCommon
{
    public abstract class APIBaseService
    {
        /// <summary>
        /// One client per service instance, reused across calls; HttpClientSetup changes its
        /// default headers before each post.
        /// </summary>
        private HttpClient _httpClient;

        protected APIBaseService()
        {
            _httpClient = new HttpClient();
        }

        #region Protected Methods

        /// <summary>
        /// The new() constraint lets the catch build an empty T. A null json, which is what Post
        /// returns on failure, makes the deserializer throw, so the caller gets a Failure object
        /// instead of null, and the error is also reported through
        /// AppCenterProxyService.TrackError.
        /// </summary>
        protected T DeserializeResponse<T>(string json) where T : VallaraApiResonse, new()
        {
            T response = null;
            try
            {
                response = JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                AppCenterProxyService.Instance.TrackError(e, null);
                // Deserialization threw before the assignment, so response is still null here and
                // a fresh T is created.
                if (response == null)
                {
                    response = new T();
                }
                response.Result = Status.Failure;
                response.ErrMsg = e.Message;
            }

            return response;
        }

        /// <summary>
        /// Returns the response body, or null when there is no data connection, the payload does
        /// not serialize to a JSON object, the status is not 2xx, or any exception occurs; nothing
        /// is rethrown.
        /// </summary>
        protected async Task<string> Post(string endPoint, object payload)
        {
            string result = null;

            try
            {
                if(!VallaraApp.Instance.HasDataConnection)
                {
                    return null;
                }

                // Null members are dropped, and dates are converted to local time and written
                // without offset or fractional seconds. A null payload becomes an empty object, so
                // the envelope fields are still sent.
                string content = payload == null ? string.Empty : JsonConvert.SerializeObject
                        (
                            payload,
                            new JsonSerializerSettings
                            {
                                NullValueHandling = NullValueHandling.Ignore,
                                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                                DateFormatString = "yyyy-MM-ddTHH:mm:ss",
                            }
                        );
                // The payload is re-parsed as a JObject so envelope keys can be added. A payload
                // that serializes to an array or a primitive makes Parse throw, and the outer
                // catch then leaves the result null.
                JObject jObject = content == string.Empty ? new JObject() : JObject.Parse(content);

                // Envelope keys are set after parsing, so they overwrite any payload member with
                // the same name.
                jObject["appId"] = GlobalConfig.AppId;
                jObject["appName"] = AppInfo.Name;
                jObject["appPackageName"] = AppInfo.PackageName;
                jObject["clientSecret"] = GlobalConfig.ClientSecret;

                jObject["appVersion"] = AppInfo.VersionString;
                jObject["appBuild"] = AppInfo.BuildString;

                jObject["deviceModel"] = DeviceInfo.Model;
                jObject["deviceManufacturer"] = DeviceInfo.Manufacturer;
                jObject["deviceName"] = DeviceInfo.Name;
                jObject["deviceVersion"] = DeviceInfo.VersionString;
                jObject["devicePlatform"] = DeviceInfo.Platform.ToString();
                jObject["deviceIdiom"] = DeviceInfo.Idiom.ToString();
                jObject["deviceType"] = DeviceInfo.DeviceType.ToString();
                // Location keys are added only when a location is known; otherwise they are absent
                // rather than null.
                if (VallaraApp.Instance.CurLocation != null)
                {
                    jObject["currentLatitude"] = VallaraApp.Instance.CurLocation.Latitude;
                    jObject["currentLongitude"] = VallaraApp.Instance.CurLocation.Longitude;
                }

                if(VallaraApp.Instance.CurrentUser != null)
                {
                    jObject["userID"] = VallaraApp.Instance.CurrentUser.UserId.ToString();
                }

				string json = jObject.ToString();

                // Headers are refreshed right before sending so they match the user current at the
                // moment of this call.
                HttpClientSetup();

				HttpContent httpContent = new StringContent(json, Encoding.UTF8, "application/json");

				HttpResponseMessage responseMessage = await _httpClient.PostAsync(endPoint, httpContent);
				// A non-2xx status throws HttpRequestException here, and the general catch
				// swallows it, so error bodies are never returned.
				responseMessage.EnsureSuccessStatusCode();
				result = await responseMessage.Content.ReadAsStringAsync();
            }
            catch (WebException)
            {
                //ignore...
            }
            catch (AggregateException eList)
            {
                // Every inner exception is marked handled, so nothing propagates and result stays
                // null.
                eList.Handle((ex) =>
                {
                    return true;
                });
            }
            catch (TaskCanceledException)
            {
                //ignore...
                return null;
            }
            catch (Exception)
            {
                //ignore...
            }

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Clearing first means no UserID or AuthenticationToken header is left over from an
        /// earlier user; when CurrentUser is null, the request goes out without either header.
        /// </summary>
        private void HttpClientSetup()
        {
            // API Standard headers setup
            lock (_httpClient)
            {
                _httpClient.DefaultRequestHeaders.Clear();

                if (VallaraApp.Instance.CurrentUser != null)
                {
                    _httpClient.DefaultRequestHeaders.Add("UserID", VallaraApp.Instance.CurrentUser.UserId.ToString());
                    _httpClient.DefaultRequestHeaders.Add("AuthenticationToken", VallaraApp.Instance.CurrentUser.Token);
                }
            }
        }

        #endregion
    }
}
