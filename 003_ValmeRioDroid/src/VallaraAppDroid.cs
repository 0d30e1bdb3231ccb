/*
 * Builds the Android side of the app object and wires it to the beacon SDK. The constructor
 * publishes it as the shared instance. Initialize creates storage, notification and location
 * services. Only when the access tab is configured does it also set up beacon ranging, a repeating
 * heard-beacon trigger and the beacon background service. A static foreground flag is shared with
 * the nested event callback. Backgrounding clears it, so triggered beacon events are collected and
 * a background loop asks the server for notices. Foregrounding sets it, which ends that loop, and
 * restarts the SDK when it is not purring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Com.Bluecats.Sdk;
using ValmeRio;
using ValmeRio.Droid.DI;
using ValmeRio.Droid.Extensions;
using ValmeRio.Droid.Utilities;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.CarPark;
using ValmeRio.Services.Geo;
using ValmeRio.ViewModels;
using Platform = ValmeRio.Helpers.Platform;

namespace ValmeRio.Droid
{
	/// <summary>
	/// Android side of VallaraApp: registers itself as the shared instance, starts platform services
	/// and, when the access tab is enabled, wires up beacon ranging and background beacon notices.
	/// </summary>
	public class VallaraAppDroid : VallaraApp
	{

		protected static string TAG = "VallaraAppDroid";

		private Context _context;
		private BCBeaconManager _beaconManager;
		private BeaconManagerCallback _beaconManagerCallback;
		private BeaconEventManagerCallback _beaconEventManagerCallback;


		/// <summary>
		/// The same identifier names the trigger created in Initialize and is the only event id
		/// OnTriggeredEvent accepts, so the two uses must stay equal.
		/// </summary>
		private static readonly String EVENT_HEARD_BEACON = "EVENT_HEARD_BEACON";
		/// <summary>
		/// 5 * 1000 = 5000 ms. It is used both as the SDK's minimum gap between triggers and as the
		/// notice fetcher's delay between passes.
		/// </summary>
		private static readonly Int32 MIN_BEACON_TRIGER_INTERVAL = 5 * 1000;
		/// <summary>
		/// Static so the nested event callback, a separate object, can read it. It stays false
		/// until the first foreground call, and while false the notice fetcher keeps looping.
		/// </summary>
		private static Boolean mIsInForeground = false;

		public VallaraAppDroid(Context context) : base(Platform.Android)
		{
			// Set before any service is built so code reached through VallaraApp.Instance during
			// initialization finds this object.
			VallaraApp._instance = this;
			_context = context;
		}

		/// <summary>
		/// Converts every ranged beacon to a BeaconModel, without filtering, and hands the whole
		/// batch to the shared AccessViewModel on each ranging callback.
		/// </summary>
		public class BeaconManagerCallback : BCBeaconManagerCallback
		{
			protected static string TAG = "BeaconManagerCallback";
			public override void DidRangeBeacons(IList<IBCBeacon> beacons)
			{
				Log.Debug(TAG, "onDidRangeBeacons");
				List<BeaconModel> models = new List<BeaconModel>();
				Array.ForEach(beacons.ToArray(), beacon =>
				{
					models.Add(beacon.ToModel());

				});
				VallaraApp.Instance.AccessViewModel.UpdateRangedBeacons(models);
			}
		}

		public class BeaconEventManagerCallback : Java.Lang.Object, IBCEventManagerCallback
		{
			protected static string TAG = "BeaconEventManagerCallback";
			private Context mContext;
			/// <summary>
			/// Guards against starting a second fetcher loop; the loop itself clears it when it
			/// exits.
			/// </summary>
			private Boolean mHasNoticeFetcherRunning = false;
			/// <summary>
			/// Holds the beacons of the most recent triggered event only. It is filled by
			/// OnTriggeredEvent and drained by the fetcher, both under mLocker.
			/// </summary>
			private List<NoticeBeaconInfoModel> mLatestBeacons = new List<NoticeBeaconInfoModel>();
			private readonly object mLocker = new object();
			private ICarParkAPIService _carParkAPIService;


			public BeaconEventManagerCallback(Context context)
			{
				mContext = context;
				this._carParkAPIService = new CarParkAPIService();
			}

			/// <summary>
			/// Loops until the app is foregrounded. Each pass copies and clears the pending beacons
			/// under the lock, so each batch is sent at most once. The network call is then made
			/// outside the lock, so incoming events are not blocked while it waits.
			/// </summary>
			private void StartNoticeFetcher()
			{
				if (mHasNoticeFetcherRunning) return;
				mHasNoticeFetcherRunning = true;
				Task.Run(async () =>
				{
					while (!mIsInForeground)
					{
						NoticeRequestModel model = null;
						lock (mLocker)
						{
							if (mLatestBeacons.Count > 0)
							{
								model = new NoticeRequestModel();
								model.Beacons = new List<NoticeBeaconInfoModel>();
								model.Beacons.AddRange(mLatestBeacons);
								mLatestBeacons.Clear();
							}
						}
						if (model != null)
						{
							var responseData = await this._carParkAPIService.GetNotificationAsync(model);
							// A local notification is posted only for a non-null, succeeded
							// response that asks for a popup; any other response drops that batch
							// silently.
							if (responseData != null && responseData.Result == Status.Succeeded && responseData.ShouldPopup)
							{
								VallaraApp.Instance.NotificationService?.PostLocalNotification(responseData);
							}
						}
						// The delay runs on every pass, even when nothing was sent, which limits
						// requests to one per 5000 ms.
						await Task.Delay(MIN_BEACON_TRIGER_INTERVAL);
					}
					// Reached only after foregrounding ends the loop; clearing the flag lets the
					// next background trigger start a new loop.
					mHasNoticeFetcherRunning = false;
				});
			}

			public void OnTriggeredEvent(BCTriggeredEvent triggeredEvent)
			{
				Log.Debug(TAG, "onTriggeredEvent" + triggeredEvent.Event.EventIdentifier);

				// Events are ignored in the foreground, when no user status is loaded, for other
				// event ids and for any state other than triggered.
				if (mIsInForeground) return;
				if (VallaraApp.Instance.CurUserStatus == null) return;

				if (triggeredEvent.Event?.EventIdentifier != EVENT_HEARD_BEACON) return;
				if (triggeredEvent.TriggerState != BCTriggeredEvent.BCTriggerState.BcTriggerStateTriggered) return;

				StartNoticeFetcher();
				lock (mLocker)
				{
					// Clearing first means unsent beacons from an earlier event are replaced, not
					// merged, so only the latest event's beacons are reported.
					mLatestBeacons.Clear();
					foreach (IBCBeacon beacon in triggeredEvent.FilteredMicroLocation.Beacons)
					{
						var model = new NoticeBeaconInfoModel();
						model.RSSI = beacon.RSSI.LongValue();
						// Eddystone beacons use their UID, others their proximity UUID. Major and
						// minor are appended when present, so a UUID beacon with major 10 and
						// minor 3 gives "<uuid>:10:3".
						var BeaconID = beacon.IsEddystone ? beacon.Eddystone.Uid : beacon.ProximityUUIDString;
						if (beacon.Major != null) BeaconID += $":{beacon.Major}";
						if (beacon.Minor != null) BeaconID += $":{beacon.Minor}";
						model.BeaconID = BeaconID;
						mLatestBeacons.Add(model);

					}
				}

			}

		}
		/// <summary>
		/// Connectivity and preference storage are set before base.Initialize runs; the
		/// notification and location services are created only after it completes.
		/// </summary>
		public async override Task Initialize()
		{

			HasDataConnection = Connectivity.HasConnection();
			PreferenceStorage = new Extensions.PersistentStorage(_context);
			await base.Initialize();
			NotificationService = new NativeNotificationService(_context);
			LocationService = new GeoLocationService(_context);

			if (GlobalConfig.ShowAccessTab)
			{
				GeoFenceMonitor = new GeoFenceMonitor(_context);
				_beaconManager = new BCBeaconManager();
				_beaconManagerCallback = new BeaconManagerCallback();
				_beaconManager.RegisterCallback(_beaconManagerCallback);

				BCLogManager.Instance.SetLogLevel(BCLogManager.BcLogLevel.Debug,BCLogManager.DefaultGroup);
				BCLogManager.Instance.SetLogLevel(BCLogManager.BcLogLevel.Normal, BCLogManager.DefaultGroup);
				BCLogManager.Instance.SetLogLevel(BCLogManager.BcLogLevel.Whoa, BCLogManager.DefaultGroup);
				BCLogManager.Instance.SetLogLevel(BCLogManager.BcLogLevel.Error, BCLogManager.DefaultGroup);

				Dictionary<string, string> sdkOptions = new Dictionary<string, string>();
				sdkOptions.Add("BC_OPTION_CACHE_ALL_BEACONS_FOR_APP", "true");
				sdkOptions.Add("BC_OPTION_DISCOVER_BEACONS_NEARBY", "true");
				// SDK options are passed as strings; here the deep-sleep wakeup interval is one
				// minute.
				sdkOptions.Add("BC_OPTION_DEEP_SLEEP_WAKEUP_TIME_INTERVAL_IN_MINUTES", "1");
				BlueCatsSDK.SetOptions(sdkOptions);

				var eventFilter = new System.Collections.Generic.List<IBCEventFilter>();
				// The SDK will not fire this trigger again within 5000 ms of the previous firing.
				eventFilter.Add(BCEventFilter.FilterByMinTimeIntervalBetweenTriggers(MIN_BEACON_TRIGER_INTERVAL));
				var trigger = new BCTrigger(EVENT_HEARD_BEACON, eventFilter);
				// Int32.MaxValue repeats keep the trigger firing for the life of the process.
				trigger.RepeatCount = Int32.MaxValue;
				_beaconEventManagerCallback = new BeaconEventManagerCallback(_context);
				BCEventManager.Instance.MonitorEventWithTrigger(trigger, _beaconEventManagerCallback);

				// The beacon service receives the app token as an intent extra under this key.
				var serviceIntent = new Intent(_context, typeof(Beacon.VallaraBeaconService));
				serviceIntent.PutExtra("BlueCatsSDK_APP_TOKEN", GlobalConfig.GetBluecatsAppToken(Helpers.Platform.Android));
				_context.StartService(serviceIntent);
			}
		}

		// Override-able method used to execute code when application goes into background
		public override void OnAppBackgrounded()
		{
			Android.Util.Log.Debug(TAG, "OnAppBackgrounded");
			base.OnAppBackgrounded();
			// With the flag cleared, OnTriggeredEvent accepts events again, and the next accepted
			// event starts the fetcher loop.
			mIsInForeground = false;
			if (GlobalConfig.ShowAccessTab)
			{
				Beacon.VallaraBeaconService.DidEnterBackground();
				AccessViewModel?.AppBackgrounded();
				AccessViewModel?.Reset(false);
			}
		}


		// Override-able method used to execute code when application is foregrounded
		public override void OnAppForegounded()
		{
			Android.Util.Log.Debug(TAG, "OnAppForegounded");
			base.OnAppForegounded();
			// Connectivity and Bluetooth state are read again on each foreground.
			HasDataConnection = Connectivity.HasConnection();
			HasBluetoothEnabled = BlueCatsSDK.IsBluetoothEnabled;
			// Setting the flag makes OnTriggeredEvent return early and ends a running fetcher loop
			// after its current delay.
			mIsInForeground = true;
			if (GlobalConfig.ShowAccessTab)
			{
				Beacon.VallaraBeaconService.DidEnterForeground();
				// Lanes heard before are dropped, so the access steps start again from scanning.
				AccessViewModel?.Reset(true);
				if (BlueCatsSDK.Status != BlueCatsSDK.BCStatus.BcStatusPurring)
				{
					// Records the SDK status it is restarting from and the user id, or "0" when no
					// user is loaded.
					var data = $"PurringFromStatus:{BlueCatsSDK.Status.ToString()} UserId: {(VallaraApp.Instance.CurrentUser != null ? VallaraApp.Instance.CurrentUser.UserId.ToString() : "0")}";
					AppCenterProxyService.Instance.TrackEvent(data, null);
					StartPurring();
				}
			}
		}

		/// <summary>
		/// Starts the SDK with the app token, then a background task polls every second until the
		/// token is verified. Once verified, it logs if the SDK is purring; the task only logs.
		/// </summary>
		private void StartPurring()
		{
			BlueCatsSDK.StartPurringWithAppToken(_context, GlobalConfig.GetBluecatsAppToken(Helpers.Platform.Android));
			Log.Debug(TAG, "startPurringWithAppToken " + GlobalConfig.GetBluecatsAppToken(Helpers.Platform.Android));
			Task.Run(async () =>
			{
				await Task.Delay(1000);
				while (BlueCatsSDK.AppTokenVerificationStatus != BlueCatsSDK.BCAppTokenVerificationStatus.BcAppTokenVerificationStatusVerified)
				{
					await Task.Delay(1000);
				}
				if (BlueCatsSDK.Status == BlueCatsSDK.BCStatus.BcStatusPurring)
				{
					Log.Debug(TAG, "******************  BcStatusPurring   ********************");
				}
			});
		}

		/// <summary>
		/// Returns at once when an app version is already stored, and in that case
		/// base.VersionCheck is not called. Otherwise it reads a user id and token from the
		/// "prefs.db" preferences. When both are present and no user is loaded, it builds
		/// CurrentUser and fetches its details. On success it saves the user and loads the user
		/// status, then calls the base check.
		/// </summary>
		protected async override void VersionCheck()
		{
			string appVersion = PreferenceStorage.GetStringValueForKey(GlobalConfig.KEY_APP_VERSION);
			string appBuild = PreferenceStorage.GetStringValueForKey(GlobalConfig.KEY_APP_BUILD_VERION);
			if (!String.IsNullOrEmpty(appVersion)) // new version, just return
			{
				return;
			}

			ISharedPreferences prefs = _context.GetSharedPreferences("prefs.db", FileCreationMode.Private);
			// The id is stored as a float and cast to int; the default 0 is treated as no user.
			int userId = (int)prefs.GetFloat(GlobalConfig.KEY_USER_ID_NS, 0);
			string token = prefs.GetString(GlobalConfig.KEY_USER_TOKEN_NS, String.Empty);

			if (userId != 0 && !String.IsNullOrEmpty(token) && CurrentUser == null)
			{
				CurrentUser = new UserModel
				{
					UserId = userId,
					Token = token,
					Activated = true,
					Updated = true
				};
				var userViewModel = new UserViewModel();
				var response = await userViewModel.GetUserDetail(userId);
				// On failure, CurrentUser keeps the model built above with only id and token
				// filled.
				if (response.Result == Status.Succeeded)
				{
					SaveCurUserForCompatiblePurpose();
					CurUserStatus = await userViewModel.GetCurUserStatus();
				}
			}
			base.VersionCheck();


		}
	}
}
