/*
 * Posts a map bounding box, given as north-east and south-west corners, as JSON to a station
 * search path and deserializes the reply into SearchResult. A single static HttpClient is shared
 * by every instance and gets its base address on the first call, which comes from
 * GlobalConfig.ApiHost. Any failure yields null instead of an exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ValmeRio {
	public class ElbeZaApi {
		static HttpClient httpClient = new HttpClient();

		string baseAddress = GlobalConfig.ApiHost("https://api.elbeza.com");
		/// <summary>
		/// Because this path starts with a slash, it replaces any path segment carried by the base
		/// address instead of being appended to it.
		/// </summary>
		string searchUrl = "/resources/v2.0/station/search";

		public ElbeZaApi() {
		}

		public async Task<SearchResult> Search(double neLat, double neLng, double swLat, double swLng) {
			try {
				var request = new SearchRequest {
					Bounds = new Bounds(),
				};

				request.Bounds.ne = new LatLng { latitude = neLat, longitude = neLng };
				request.Bounds.sw = new LatLng { latitude = swLat, longitude = swLng };

				if (httpClient.BaseAddress == null)
					httpClient.BaseAddress = new Uri(baseAddress);
				httpClient.DefaultRequestHeaders.Accept.Clear();
				httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

				var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

				using(HttpResponseMessage response = await httpClient.PostAsync(searchUrl, content)) {
					response.EnsureSuccessStatusCode();
					using (HttpContent httpContent = response.Content) {
						// ... Read the string.
						string json = await response.Content.ReadAsStringAsync();

						return JsonConvert.DeserializeObject<SearchResult>(json);
					}
				}
			} catch (Exception) {
				// Network errors, a non-success status from EnsureSuccessStatusCode and
				// unparseable JSON all land here alike, so a caller sees null and cannot tell
				// these cases apart.
				return null;
			}
		}

		public class SearchRequest {
			public Bounds Bounds { get; set; }
		}

		public class Bounds {
			public LatLng ne { get; set; }
			public LatLng sw { get; set; }
		}

		public class LatLng {
			public double latitude { get; set; }
			public double longitude { get; set; }
		}

		public class SearchResult {
		}
	}
}
