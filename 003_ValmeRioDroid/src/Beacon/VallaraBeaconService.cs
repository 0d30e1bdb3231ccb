/*
 * Runs the BlueCats beacon SDK inside a foreground Android service. OnCreate builds a beacon
 * manager with a ranging callback and promotes the service to the foreground under a silent
 * channel. Each OnStartCommand reads the app token from the intent, sets logging and SDK options,
 * starts the SDK, and registers a repeating trigger whose callback posts a car park entry or exit
 * notification. Ranging results fan out to callbacks that other classes register in a static,
 * lock-guarded dictionary keyed by class name. Static DidEnterForeground and DidEnterBackground
 * flip a shared flag that stops notifications while the app is in front, and they pass the change
 * on to the SDK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Media;
using Com.Bluecats.Sdk;
using ValmeRio.DI;
using ValmeRio.Models;
using ValmeRio.Droid.Extensions;
using ValmeRio.Droid.Activities;
using ValmeRio.Droid.Utilities;
using System.Threading.Tasks;
using System.Threading;

namespace ValmeRio.Droid.Beacon
{
    [Service]
    public class VallaraBeaconService : Android.App.Service
    {
        /// <summary>
        /// Shared with MyBeaconManagerCallback, which logs under the service's tag.
        /// </summary>
        protected static string TAG = "SDKInterfaceService";
        
        /// <summary>
        /// Channel ids picked in OnTriggeredEvent by InCarPark: the exit channel when inside a car
        /// park, otherwise the entry channel.
        /// </summary>
        private static readonly string ENTRY_NOTIFICATION_CHANNEL = "entry";
        private static readonly string EXIT_NOTIFICATION_CHANNEL = "exit";
        /// <summary>
        /// Channel for the foreground notification built in GetServiceNotifcation.
        /// </summary>
        private static readonly string BEACON_SERVICE_CHANNEL = "BeaconService";

        /// <summary>
        /// Identifier of the trigger registered in OnStartCommand; it is logged with each triggered
        /// event.
        /// </summary>
        private static readonly string EVENT_HEARD_BEACON = "EVENT_HEARD_BEACON";

        /// <summary>
        /// Every beacon notification is posted with this one id, so a new one replaces the one
        /// already shown instead of stacking.
        /// </summary>
        private static readonly int EVENT_LOCAL_NOTIFICATION_ID = 111;

        /// <summary>
        /// Id passed to StartForeground for the ongoing service notification.
        /// </summary>
        public static readonly int BLUECATS_NOTIFICATION_ID = 999;

        /// <summary>
        /// Shared by all service instances; keys are caller class names, so registering the same
        /// name twice makes Dictionary.Add throw. Used only under _blueCatsSDKServiceCallbacksLock.
        /// </summary>
        [System.WeakAttribute]
        private static Dictionary<string, IBlueCatsSDKInterfaceServiceCallback> _blueCatsSDKServiceCallbacks;
        private static readonly object _blueCatsSDKServiceCallbacksLock = new object();
        /// <summary>
        /// Created per service instance in OnCreate; its registered callback receives ranging
        /// results.
        /// </summary>
        private BCBeaconManager _beaconManager;
        // Bluecats
        private MyBeaconManagerCallback _beaconManagerCallback;
        /// <summary>
        /// Rebuilt on every OnStartCommand, so a later start request replaces the reference kept
        /// here.
        /// </summary>
        private BeaconEventManagerCallback _beaconEventManagerCallback;

        /// <summary>
        /// Static so the static DidEnter methods can set it and the nested event callback can read
        /// it; true suppresses beacon notifications.
        /// </summary>
        private static bool mIsInForeground = false;

        private static Dictionary<string, IBlueCatsSDKInterfaceServiceCallback> GetBlueCatsSDKServiceCallbacks()
        {
            // Callers hold the lock while they use the dictionary, so the SDK thread never ranges
            // over it while an activity registers or unregisters, and only one is ever created.
            lock (_blueCatsSDKServiceCallbacksLock)
            {
                // Callers that already hold the lock re-enter the same monitor here, which C#
                // allows because Monitor is reentrant.
                if (_blueCatsSDKServiceCallbacks == null)
                {
                    _blueCatsSDKServiceCallbacks = new Dictionary<string, IBlueCatsSDKInterfaceServiceCallback>();
                }
                return _blueCatsSDKServiceCallbacks;
            }
        }

        //  MARK: - Service LifeCycle Methods

        public override void OnCreate()
        {
            base.OnCreate();

            // The manager and its callback are set up before going to the foreground, so ranging
            // results have a receiver as soon as the SDK runs.
            _beaconManager = new BCBeaconManager();
            // Bluecats
            _beaconManagerCallback = new MyBeaconManagerCallback();
            _beaconManager.RegisterCallback(_beaconManagerCallback);

            // Calls StartForeground during creation, so the service is a foreground service before
            // any start command is handled.
            StartForegroundService();

            Log.Debug(TAG, "OnCreate");
        }

        /// <summary>
        /// Runs on every start request, so the logging, options, purring and trigger monitoring are
        /// applied again each time.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Log.Debug(TAG, "OnStartCommand");
            base.OnStartCommand(intent, flags, startId);

            // Bluecats
            var headlessSDKToken = "";
            // Android passes a null intent when it restarts a sticky service, so the token extra
            // is read only when both the intent and the extra exist; otherwise the default stays.
            if (intent != null && intent.GetStringExtra("BlueCatsSDK_APP_TOKEN") != null)
            {
                headlessSDKToken = intent.GetStringExtra("BlueCatsSDK_APP_TOKEN");
            }

            // BlueCatsSDK vars for LOGGING
            BCLogManager.Instance.SetLogLevel(BCLogManager.BCLogType.Bcsdk, BCLogManager.BCLogLevel.Verbose);
            BCLogManager.Instance.SetLogLevel(BCLogManager.BCLogType.BeaconScanner, BCLogManager.BCLogLevel.Verbose);
            BCLogManager.Instance.SetLogLevel(BCLogManager.BCLogType.BluetoothScanner, BCLogManager.BCLogLevel.Verbose);
            // Verbose is set for each named log type and again for All.
            BCLogManager.Instance.SetLogLevel(BCLogManager.BCLogType.All, BCLogManager.BCLogLevel.Verbose);
            
            // The options are passed to SetOptions as string key/value pairs before
            // StartPurringWithAppToken is called below.
            Dictionary<string, string> sdkOptions = new Dictionary<string, string>();
            // BlueCatsSDK vars for CACHE ALL BEACONS
            sdkOptions.Add("BC_OPTION_CACHE_ALL_BEACONS_FOR_APP", "true");
            // BlueCatsSDK vars for NEARBY
            sdkOptions.Add("BC_OPTION_DISCOVER_BEACONS_NEARBY", "true");
            // BlueCatsSDK vars for BC_OPTION_DEEP_SLEEP_WAKEUP_TIME_INTERVAL_IN_MINUTES
            sdkOptions.Add("BC_OPTION_DEEP_SLEEP_WAKEUP_TIME_INTERVAL_IN_MINUTES", "1");
            BlueCatsSDK.SetOptions(sdkOptions);
            
            // Started with the application context rather than the service itself.
            BlueCatsSDK.StartPurringWithAppToken(this.ApplicationContext, headlessSDKToken);

            Log.Debug(TAG, "startPurringWithAppToken " + headlessSDKToken);

            // Polls once a second until token verification reports Verified, then logs if the SDK
            // is purring. The loop ends only on Verified, and this task only logs; nothing below
            // waits for it.
            Task.Run(() =>
             {
                 Thread.Sleep(1000);
                 while (BlueCatsSDK.AppTokenVerificationStatus != BlueCatsSDK.BCAppTokenVerificationStatus.BcAppTokenVerificationStatusVerified)
                 {
                     Thread.Sleep(1000);
                 }
                 if (BlueCatsSDK.Status == BlueCatsSDK.BCStatus.BcStatusPurring)
                 {
                     Log.Debug(TAG, "******************  BcStatusPurring   ********************");
                 }
             });

            // The trigger fires only for the closest beacon, and triggers must be at least 5000 ms
            // apart.
            List<IBCEventFilter> filters = new List<IBCEventFilter>();
            filters.Add(BCEventFilter.FilterByClosestBeacon());
            filters.Add(BCEventFilter.FilterByMinTimeIntervalBetweenTriggers(5000));
            BCTrigger trigger = new BCTrigger(EVENT_HEARD_BEACON, filters);
            // With int.MaxValue repeats, the trigger keeps firing for as long as monitoring lasts.
            trigger.RepeatCount = int.MaxValue;
            _beaconEventManagerCallback = new BeaconEventManagerCallback(this);
            BCEventManager.Instance.MonitorEventWithTrigger(trigger, _beaconEventManagerCallback);

            // Sticky tells Android to recreate the service after it is killed and call
            // OnStartCommand again, with a null intent.
            return StartCommandResult.Sticky;

        }


        void StartForegroundService()
        {
            Notification notification = this.GetServiceNotifcation();
            StartForeground(BLUECATS_NOTIFICATION_ID, notification);
        }

        /// <summary>
        /// On Android O and later the notification must name a channel, so one is created and its
        /// id is used; earlier versions have no channels, and the id stays empty.
        /// </summary>
        private Android.App.Notification GetServiceNotifcation()
        {
            var notificationChannelId = string.Empty;
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
            {
                notificationChannelId = this.CreateNotificationChannel(BEACON_SERVICE_CHANNEL, "ElbeZa");
            }

            return new NotificationCompat.Builder(this, notificationChannelId)
                                        .Build();
        }

        private string CreateNotificationChannel(string sChannelId, string sChannelName)
        {
            // Importance None keeps the foreground notification from making sound or appearing as
            // a heads-up. Creating a channel with an existing id does not add a second one, so
            // this can run on every OnCreate.
            NotificationChannel notificationChannel = new NotificationChannel(sChannelId, sChannelName, NotificationImportance.None);
            notificationChannel.LightColor = AndroidUtilities.GetColor(this, Resource.Color.dark_blue);
            notificationChannel.LockscreenVisibility = NotificationVisibility.Public;
            NotificationManager service = GetSystemService(NotificationService) as NotificationManager;
            // The as cast yields null if the system service is not a NotificationManager, and the
            // call is skipped.
            service?.CreateNotificationChannel(notificationChannel);
            return sChannelId;
        }
        public override void OnDestroy()
        {
            Log.Debug(TAG, "OnDestroy");

            base.OnDestroy();
        }

        //  MARK: - Public methods

        public static void RegisterBlueCatsSDKServiceCallback(string className, IBlueCatsSDKInterfaceServiceCallback callback)
        {
            Log.Debug(TAG, "RegisterBlueCatsSDKServiceCallback");

            // The lock is taken here and again inside the getter, on the same object. If className
            // is already present, Add throws and nothing is registered.
            lock (_blueCatsSDKServiceCallbacksLock)
                GetBlueCatsSDKServiceCallbacks().Add(className, callback);
        }

        /// <summary>
        /// Remove returns false for a name that is not registered and throws nothing; a null name
        /// throws ArgumentNullException.
        /// </summary>
        public static void UnregisterBlueCatsSDKServiceCallback(string className)
        {
            Log.Debug(TAG, "UnregisterBlueCatsSDKServiceCallback");

            lock (_blueCatsSDKServiceCallbacksLock)
                GetBlueCatsSDKServiceCallbacks().Remove(className);
        }

        /// <summary>
        /// Static so activities can call it without binding; it sets the flag that OnTriggeredEvent
        /// checks before notifying.
        /// </summary>
        public static void DidEnterForeground()
        {
            Log.Debug(TAG, "DidEnterForeground");

            mIsInForeground = true;
            BlueCatsSDK.DidEnterForeground();
        }

        public static void DidEnterBackground()
        {
            Log.Debug(TAG, "DidEnterBackground");

            mIsInForeground = false;
            BlueCatsSDK.DidEnterBackground();
        }

        /// <summary>
        /// Each bind returns a new binder that exposes this service instance to clients in the same
        /// process.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            return new LocalBinder(this);
        }

        /// <summary>
        /// Holds no reference to the service; it reaches the callback dictionary through the static
        /// members.
        /// </summary>
        public class MyBeaconManagerCallback : BCBeaconManagerCallback
        {
            public override void DidRangeBeacons(IList<IBCBeacon> beacons)
            {
                Log.Debug(VallaraBeaconService.TAG, "DidRangeBeacons");
                // Each registered callback receives its own newly built list of models; they are
                // called on a copy taken under the lock.
                List<IBlueCatsSDKInterfaceServiceCallback> callbacks;
                lock (_blueCatsSDKServiceCallbacksLock)
                    callbacks = GetBlueCatsSDKServiceCallbacks().Values.ToList();
                foreach (var callback in callbacks)
                {
                    // Dictionary.Add accepts a null value, so null entries are skipped here.
                    if (callback != null)
                    {
                        var models = new List<BeaconModel>();
                        // Models are rebuilt for every callback: with 3 ranged beacons and 2
                        // registered callbacks, ToModel runs 6 times.
                        Array.ForEach(beacons.ToArray(), beacon => { models.Add(beacon.ToModel()); });
                        callback.didRangeBeacons(models);
                    }
                }
            }
        }

        // Class used for the client Binder.
        public class LocalBinder : Binder
        {
            public LocalBinder(VallaraBeaconService service)
            {
                this.Service = service;
            }

            /// <summary>
            /// Set only by the constructor; bound clients use it to reach the running service.
            /// </summary>
            public VallaraBeaconService Service { get; private set; }
        }

        // Bluecats
        public class BeaconEventManagerCallback : Java.Lang.Object, IBCEventManagerCallback
        {
            /// <summary>
            /// The owning service is the Context used for the intent, the task stack and the
            /// notification manager.
            /// </summary>
            private VallaraBeaconService mOwner;

            /// <summary>
            /// Hides the service's TAG, so this callback logs under its own tag.
            /// </summary>
            protected static string TAG = "BeaconEventManagerCallback";

            public BeaconEventManagerCallback(VallaraBeaconService owner)
            {
                mOwner = owner;
            }

            /// <summary>
            /// Returns early if the app is in front or no user status exists. A notification is
            /// posted only when the user's email is confirmed and the app is access-only or has a
            /// card.
            /// </summary>
            public void OnTriggeredEvent(BCTriggeredEvent triggeredEvent)
            {
                Log.Debug(TAG, "onTriggeredEvent" + triggeredEvent.Event.EventIdentifier);
                // Notifications are posted only while the app is in the background, as set by
                // DidEnterBackground.
                if (VallaraBeaconService.mIsInForeground)
                {
                    return;
                }
                if (VallaraApp.Instance.CurUserStatus == null)
                {
                    return;
                }

                if (VallaraApp.Instance.CurUserStatus.EmailConfirmed)
                {
                    if (VallaraApp.Instance.IsAccessOnly() || VallaraApp.Instance.HasCard())
                    {
                        Intent intent = new Intent(mOwner, typeof(VallaraFindActivity));
                        // The extra marks that VallaraFindActivity was opened from a beacon
                        // notification.
                        intent.PutExtra("BeaconNotification", true);

                        // This ensures that navigating backward from the Activity leads out of
                        // the app to Home page
                        Android.App.TaskStackBuilder stackBuilder = Android.App.TaskStackBuilder.Create(mOwner);
                        stackBuilder.AddParentStack(intent.Component);

                        stackBuilder.AddNextIntent(intent);

                        NotificationManager notificationManager = (NotificationManager)mOwner.GetSystemService(Context.NotificationService);

                        // Both channels are created on every trigger; creating one that already
                        // exists leaves it as it is.
                        if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
                        {
                            Log.Debug(TAG, "SDK = " + Android.OS.Build.VERSION.SdkInt);

                            String entryNotificationChannelDescription = "Close to car park entry";
                            // High importance lets the notification make sound and show as a
                            // heads-up.
                            NotificationChannel entryNotificationChannel = new NotificationChannel(VallaraBeaconService.ENTRY_NOTIFICATION_CHANNEL, entryNotificationChannelDescription, Android.App.NotificationImportance.High);
                            notificationManager.CreateNotificationChannel(entryNotificationChannel);

                            String exitNotificationChannelDescription = "Close to car park exit";
                            NotificationChannel exitNotificationChannel = new NotificationChannel(VallaraBeaconService.EXIT_NOTIFICATION_CHANNEL, exitNotificationChannelDescription, Android.App.NotificationImportance.High);
                            notificationManager.CreateNotificationChannel(exitNotificationChannel);
                        }

                        // Decides the wording: inside a car park gives the exit channel and "Close
                        // to car park exit"; outside gives entry.
                        bool isInCarPark = VallaraApp.Instance.InCarPark();

                        // With request code 0 and UpdateCurrent, a matching existing PendingIntent
                        // keeps its identity and takes the new intent's extras.
                        PendingIntent resultPendingIntent = stackBuilder.GetPendingIntent(0, PendingIntentFlags.UpdateCurrent);

                        // SetOnlyAlertOnce together with the fixed id means that replacing a
                        // notification still on screen does not sound again. AutoCancel dismisses
                        // it on tap.
                        NotificationCompat.Builder builder = new NotificationCompat.Builder(mOwner, isInCarPark? VallaraBeaconService.EXIT_NOTIFICATION_CHANNEL : VallaraBeaconService.ENTRY_NOTIFICATION_CHANNEL)
                                                                        .SetContentTitle(isInCarPark ? "Close to car park exit" : "Close to car park entry")
                                                                        .SetContentIntent(resultPendingIntent)
                                                                        .SetOnlyAlertOnce(true)
                                                                        .SetAutoCancel(true)
                                                                        .SetSmallIcon(Resource.Drawable.Icon);
                        // SetSound applies only before Android O; from O onward the channel's
                        // sound setting is used.
                        Android.Net.Uri notificationSound = RingtoneManager.GetActualDefaultRingtoneUri(mOwner, RingtoneType.Notification);
                        builder.SetSound(notificationSound);

                        notificationManager.Notify(VallaraBeaconService.EVENT_LOCAL_NOTIFICATION_ID, builder.Build());
                    }
                }
            }
        }
    }
}
