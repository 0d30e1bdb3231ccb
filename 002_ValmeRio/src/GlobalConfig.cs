/*
 * Holds static configuration for one code base that runs under several package identities. It
 * picks names, texts, URLs, map regions and tab visibility by comparing the running package name
 * (AppId) against the BRABENO and WELVOVIO constants, and any other package gets the default
 * values. It also keeps fixed settings, per-platform key lookups, a host override read from the
 * environment, string keys for stored values and notifications, and a JSON map style. Every brand
 * getter reads AppId again on each access, so nothing is cached and no setup call is needed first.
 */
using ValmeRio.Models;
using ValmeRio.Helpers;
using System.Collections.Generic;

namespace ValmeRio
{
	public static class GlobalConfig
	{
		/// <summary>
		/// This is static readonly rather than const, so callers read it at run time. The search
		/// request in ElbeZaApi builds its own versioned path and does not use this value.
		/// </summary>
		public static readonly string APIVersion = "v4.0";
		/// <summary>
		/// Backend host: env VALMERIO_API_URL when set, else the host the caller names.
		/// </summary>
		public static string ApiHost(string namedHost) => System.Environment.GetEnvironmentVariable("VALMERIO_API_URL")?.TrimEnd('/') ?? namedHost;
		/// <summary>
		/// The .* on both ends let the pattern match a whole string that merely contains one listed
		/// word. Because \b needs a word break on each side, "at work today" matches but "homework"
		/// does not.
		/// </summary>
		public static readonly string EventBlackList = ".*\\b(home|office|school|uni|work|n/a|here|usual)\\b.*";
		public static readonly int EventLoopingInterval = 900000;
		public static readonly string GoogleUnrestrictedKey = "YOUR_GOOGLE_UNRESTRICTED_API_KEY";
		public static readonly double DistanceFilter = 1000;
		public static readonly string ClientSecret = "YOUR_CLIENT_SECRET";

		public static readonly string LocationServiceAlertMessage = "Cannot load car parks as location request has been denied. Please grant permission to use your location service.";

		/// <summary>
		/// This can be set at run time and is the same for every package, unlike GuideSplash2 and
		/// GuideSplash3, which are worked out per brand on each read.
		/// </summary>
		public static string GuideSplash1 { get; set; } = "Access car parks with your smartphone, no more tickets or pay stations";
		public static string TermsAndConditions = "Terms and Conditions";
		/// <summary>
		/// This is formatted once during type initialisation. It comes after TermsAndConditions
		/// because static fields initialise in textual order, and later assignments to
		/// TermsAndConditions do not change it. Moved above that field, it would format with null
		/// and read "By using this app, you agree to the ."
		/// </summary>
		public static string TermsAndConditionsMessage = string.Format("By using this app, you agree to the {0}.", TermsAndConditions);

		//App Config	
		public const string ELBEZA = "com.elbeza.app.App";
		/// <summary>
		/// These package names are compared for exact equality against the running app's package
		/// name; any other value, including the ELBEZA one, falls through to the ElbeZa
		/// defaults.
		/// </summary>
		public const string BRABENO = "com.elbeza.app.care";
		/// <summary>
		/// This is const so the switch statements below can use it as a case label, which a static
		/// readonly field cannot be.
		/// </summary>
		public const string WELVOVIO = "com.elbeza.app.welvovio";

		//HUB CONFIG
		public const string HUB_LISTEN_SECRET = "Endpoint=sb://elbezanotificationhubnamespace.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";
		public const string HUB_NAME = "elbezanotificationhub";

		/// <summary>
		/// Maps two-letter country codes to a map centre and zoom, with smaller zoom values for
		/// larger countries (RU 2, IE 6). The default string comparer is case-sensitive, so a
		/// lower-case code such as "au" misses and falls back to the AU entry.
		/// </summary>
		static Dictionary<string, VallaraLocModel> DefaultCountryGeo = new Dictionary<string, VallaraLocModel>
		{
			{"AU", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= -25.274398, Longitude= 133.775136}, Zoom=4} },
			{"CA", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= 56.130366, Longitude= -106.346771}, Zoom=3} },
			{"IE", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= 53.412910, Longitude= -8.243890}, Zoom=6} },
			{"NZ", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= -40.900557, Longitude= 174.885971}, Zoom=5} },
			{"RU", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= 61.524010, Longitude= 105.318756}, Zoom=2} },
			{"UA", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= 48.379433, Longitude= 31.165580}, Zoom=5} },
			{"US", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= 37.090240, Longitude= -95.712891}, Zoom=3} },
			{"GB", new VallaraLocModel{ LatLng = new LatLngModel{Latitude= 55.378051, Longitude= -3.435973}, Zoom=5} },
		};

		/// <summary>
		/// Only an exact package-name match counts; a renamed or suffixed package is treated as
		/// ElbeZa.
		/// </summary>
		public static bool IsBrabeNoApp { get { return AppId == GlobalConfig.BRABENO; } }
		/// <summary>
		/// This is an exact ordinal match, the same test that ShowAccessTab and ShowPayTab repeat
		/// inline against AppId.
		/// </summary>
		public static bool IsWelvovio { get { return AppId == GlobalConfig.WELVOVIO; } }
		/// <summary>
		/// This is read from Xamarin.Essentials on every access, so each brand check asks the
		/// platform again. It gives the Android package name or the iOS bundle identifier.
		/// </summary>
		public static string AppId { get { return Xamarin.Essentials.AppInfo.PackageName; } }
		public static string AppName { get { return GetAppName(); } }

		/// <summary>
		/// Unknown package names, including ELBEZA, return the ElbeZa name.
		/// </summary>
		private static string GetAppName() {
			switch (AppId) {
				case GlobalConfig.BRABENO:
					return "BrabeNo";
				case GlobalConfig.WELVOVIO:
					return "ParkWelvovio";
				default:
					return "ElbeZa";
			}
		}

		public static string SupportEmail {
			get {
				// Welvovio shares the ElbeZa address, since only BrabeNo is singled out.
				return (IsBrabeNoApp) ? "customerservice@brabeno.com.au" : "customersupport@elbeza.com";
			}
		}

		public static string GuideSplash2 {
			get {
				// Welvovio gets the ElbeZa wording here, unlike GuideSplash3 and
				// GuideSplash3Desc which have a Welvovio case.
				return (IsBrabeNoApp) ? "Arrive at a car park, open the gate with your smartphone & enter.\nWhen it's time to leave, drive to the exit, open the gate & pay you're off!"
					: "Arrive at a ElbeZa partner car park, open the gate with smartphone & enter.\nWhen it's time to leave, drive to the exit, open the gate & pay you're off!";
			}
		}

		public static string GuideSplash3 { get { return GetSplash3(); } }

		/// <summary>
		/// Uses the same three-way split as GetAppName: each of the two named packages gets its own
		/// text and every other package gets the default wording. The \n splits each text over two
		/// lines.
		/// </summary>
		private static string GetSplash3() {
			switch (AppId) {
				case GlobalConfig.BRABENO:
					return "Sign-up for your account today.\nRegister your credit card & you're ready to park!";
				case GlobalConfig.WELVOVIO:
					return "Welcome to ParkWelvovio\nWhere you can find a place to park in the city.";
				default:
					return "Sign-up for your ElbeZa account today.\nRegister your credit card & you're ready to park!";
			}
		}

		public static string GuideSplash3Desc { get { return GetSplash3Desc(); } }

		private static string GetSplash3Desc() {
			switch (AppId) {
				case GlobalConfig.BRABENO:
					return "* Your credit card will only be charged \nwhen you park with the BrabeNo app.";
				case GlobalConfig.WELVOVIO:
					return "Get real time and other updates on \navailable parking locations.\nJust check the app, plan your trip and you’re off!"; 
				default:
					return "*Your credit card will only be charged \nwhen you park with ElbeZa at a partner car park.";
			}
		}

		/// <summary>
		/// Hidden only for Welvovio; BrabeNo and ElbeZa both show the tab.
		/// </summary>
		public static bool ShowAccessTab {
			get {
				return AppId != GlobalConfig.WELVOVIO;
			}
		}

		/// <summary>
		/// Uses the same test as ShowAccessTab, so the access and pay tabs are always shown or
		/// hidden together.
		/// </summary>
		public static bool ShowPayTab {
			get {
				return AppId != GlobalConfig.WELVOVIO;
			}
		}

		/// <summary>
		/// Returns null for any Platform value other than iOS and Android, so a caller on another
		/// platform gets no key and must handle null.
		/// </summary>
		public static string GetGoogleMapAppKey(Platform platform) {
			string apiKey = null;
			switch (platform) {
				case Platform.iOS:
					apiKey = "YOUR_IOS_GOOGLE_MAPS_API_KEY";
					break;

				case Platform.Android:
					apiKey = "YOUR_ANDROID_GOOGLE_MAPS_API_KEY";
					break;
			}
			return apiKey;
		}

		/// <summary>
		/// Has the same shape as GetGoogleMapAppKey and likewise returns null for any platform
		/// outside the two cases.
		/// </summary>
		public static string GetBluecatsAppToken(Platform platform) {
			string apiKey = null;
			switch (platform) {
				case Platform.iOS:
					apiKey = "";
					break;

				case Platform.Android:
					apiKey = "YOUR_BLUECATS_APP_TOKEN";
					break;
			}
			return apiKey;
		}

		//NS Keys
		public static readonly string KEY_LAST_ENTRANCE_TIME = "KeyLastEntranceTime";
		public static readonly string KEY_LAST_EXIT_TIME = "KeyLastExitTime";
		public static readonly string KEY_LAST_PARK_COST = "KeyLastParkingCost";
		public static readonly string KEY_APP_VERSION = "KeyAppVersion";
		public static readonly string KEY_APP_BUILD_VERION = "KeyAppBuildVersion";
		public static readonly string KEY_LANE_GROUP_DELAY = "KeyLaneGroupDelay";

		public static readonly string KEY_LAUNCHED_BEFORE = "KeyLaunchedBefore";

		public static readonly string KEY_LAST_DETECTED_CARPARKID = "LastDetectedCarParkId";
		public static readonly string KEY_LAST_NOTIFIED_CARPARKID = "LastNotifiedCarParkId";
		public static readonly string KEY_LAST_NOTIFIED_TIME = "LastNotifiedTime";
		public static readonly string KEY_ENABLE_DEV_MODE = "EnableDevMode";
		public static readonly string KEY_NOTIFICATION_SILENCE_INTERVAL = "KeyNotificationSilenceInterval";
		public static readonly string KEY_SERVER_NOTIFICATION_ID = "KeyServerNotificationId";

		public static readonly string KEY_USER_IN_CARPARK = "KeyUserInCarPark";
		public static readonly string KEY_USER_IN_CARPARK_ID = "KeyUserInCarParkId";
		public static readonly string KEY_USER_PAY_ID = "KeyUserPayId"; 
		public static readonly string KEY_USER_PAY_START_TIME = "KeyUserPayStartTime";
		public static readonly string KEY_USER_PAY_STOP_TIME = "KeyUserPayStopTime";
		public static readonly string KEY_USER_PAY_COST = "KeyUserPayCurCost";

		/// <summary>
		/// These values use lowerCamel names without the Key prefix seen above, so an entry's
		/// stored name cannot be inferred from the field-name pattern.
		/// </summary>
		public static readonly string KEY_USER_ID_NS = "userID";
		public static readonly string KEY_USER_TOKEN_NS = "authenticationToken";
		public static readonly string KEY_USER_FIRST_NAME_NS = "firstName";
		public static readonly string KEY_USER_LAST_NAME_NS = "lastName";
		public static readonly string KEY_USER_EMAIL_NS = "email";
		public static readonly string KEY_USER_HOME_CARPARK_ID_NS = "homeCarParkId";
		public static readonly string KEY_USER_HOME_CARPARK_NAME_NS = "homeCarParkName";

		public static readonly string NOTIFICATION_BLUETOOTH_STATUS_CHANGE = "NotificationBluetoothStatusChanged";
		public static readonly string NOTIFICATION_BEACON_IN_RANGE = "NotificationBeaconInRange";
		public static readonly string NOTIFICATION_USER_STATUS_CHANGED = "NotificationUserStatusChanged";
		public static readonly string NOTIFICATION_VEHICLE_ADDED = "NotificationVehicleAdded";
		public static readonly string NOTIFICATION_VEHICLE_UPDATED = "NotificationVehicleUpdated";
		public static readonly string NOTIFICATION_VEHICLE_DELETE = "NotificationVehicleDeleted";
		public static readonly string NOTIFCATION_CLOSE_SESSION_PAGE = "NotificationCloseSessionPage";
		public static readonly string NOTIFCATION_LOGIN_COMPLETE = "NotificationLoginCompleted";
		public static readonly string NOTIFICATION_USER_CREDITCARD_ADDED = "NotificationUserCreditCardAdded";

		/// <summary>
		/// Evaluates to 1800 once at type initialisation. As static readonly rather than const, its
		/// value is read at run time instead of being copied into callers.
		/// </summary>
		public static readonly int DEFAULT_NOTIFICATION_SILENCE_INTERVAL = 30 * 60;

		public static readonly string URL_SCHEME = "ubilink";

		/// <summary>
		/// Welvovio ignores the country code and always centres on its fixed location at zoom 15.5.
		/// Any other brand falls back to "AU" for an unlisted code.
		/// </summary>
		public static VallaraLocModel GetDefaultRegionLocation(string countryCode) {
			// WELVOVIO_DEFAULT_LOC is declared below but is a static field initialised before any
			// static method can run, so it is set here.
			if (IsWelvovio) { return new VallaraLocModel {LatLng=WELVOVIO_DEFAULT_LOC, Zoom=15.5}; }
			// A null countryCode makes ContainsKey throw ArgumentNullException; it is only reached
			// for non-Welvovio brands.
			return DefaultCountryGeo.ContainsKey(countryCode) ? DefaultCountryGeo[countryCode] : DefaultCountryGeo["AU"];
		}

		/// <summary>
		/// This field is public and not readonly, so reassigning it changes what
		/// GetDefaultRegionLocation returns for WELVOVIO. That method wraps this same LatLngModel
		/// in a new VallaraLocModel on each call.
		/// </summary>
		public static LatLngModel WELVOVIO_DEFAULT_LOC = new LatLngModel { Latitude = -33.751998, Longitude = 150.693947 };

		/// <summary>
		/// Appends AppId unencoded as the appId query value; GetPrivacyPolicyUrl builds its link
		/// the same way.
		/// </summary>
		public static string GetTermsConditionsUrl() {
			return "https://console.elbeza.com/App/Terms?appId="+AppId;
		}

		public static string GetPrivacyPolicyUrl() {
			return "https://console.elbeza.com/App/Privacy?appId="+AppId;
		}

		public static string GetAboutUrl() {
			// Welvovio has no separate about page and reuses its FAQ link.
			if (IsWelvovio) { return GetFaqUrl(); }
			return (IsBrabeNoApp) ? "https://www.brabeno.com.au/about-us/" : "https://elbeza.com/revolutionising-parking/";
		}

		/// <summary>
		/// Only WELVOVIO gets a link scoped by appId; BRABENO and the default brand share one fixed
		/// help-centre link.
		/// </summary>
		public static string GetFaqUrl() {
			return IsWelvovio ? "https://console.elbeza.com/App/faq?appId=" + AppId : "https://elbeza.freshdesk.com/support/solutions/folders/35000014772";
		}

		/// <summary>
		/// For WELVOVIO this method and GetAboutUrl both delegate to GetFaqUrl, so all three return
		/// the same string for that package.
		/// </summary>
		public static string GetHowToUrl() {
			return IsWelvovio ? GetFaqUrl() : "https://elbeza.freshdesk.com/support/articles/35000048574-using-the-elbeza-app-for-access-and-payments";
		}

		/// <summary>
		/// Returns a JSON array of Google Maps style rules, each pairing a featureType and
		/// elementType with stylers. Order matters: poi is first hidden for all elements, then its
		/// geometry.fill is turned back on in #e9e9e9 and poi.park is filled #deebd8. As a result,
		/// POI areas stay shaded while their labels and icons stay hidden.
		/// </summary>
		public static string GetMapStyle() {
			return @"[

    {
        ""featureType"": ""administrative"",
        ""elementType"": ""labels.text.fill"",
        ""stylers"": [
            {
                ""color"": ""#444444""
            }
        ]
    },
    {
        ""featureType"": ""administrative.land_parcel"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""visibility"": ""off""
            }
        ]
    },
    {
        ""featureType"": ""landscape"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""color"": ""#f2f2f2""
            }
        ]
    },
    {
        ""featureType"": ""landscape"",
        ""elementType"": ""labels.text"",
        ""stylers"": [
            {
                ""weight"": ""0.95""
            }
        ]
    },
    {
        ""featureType"": ""landscape.man_made"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""visibility"": ""off""
            }
        ]
    },
    {
        ""featureType"": ""poi"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""visibility"": ""off""
            }
        ]
    },
    {
        ""featureType"": ""poi"",
        ""elementType"": ""geometry.fill"",
        ""stylers"": [
            {
                ""visibility"": ""on""
            },
            {
                ""color"": ""#e9e9e9""
            }
        ]
    },
    {
        ""featureType"": ""poi.park"",
        ""elementType"": ""geometry.fill"",
        ""stylers"": [
            {
                ""color"": ""#deebd8""
            },
            {
                ""visibility"": ""on""
            }
        ]
    },
    {
        ""featureType"": ""road"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""saturation"": -100
            },
            {
                ""lightness"": 45
            }
        ]
    },
    {
        ""featureType"": ""road.highway"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""visibility"": ""simplified""
            }
        ]
    },
    {
        ""featureType"": ""road.arterial"",
        ""elementType"": ""labels.icon"",
        ""stylers"": [
            {
                ""visibility"": ""off""
            }
        ]
    },
    {
        ""featureType"": ""transit"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""visibility"": ""off""
            }
        ]
    },
    {
        ""featureType"": ""water"",
        ""elementType"": ""all"",
        ""stylers"": [
            {
                ""color"": ""#c4e5f3""
            },
            {
                ""visibility"": ""on""
            }
        ]
    }
]";
		}
	}
}
