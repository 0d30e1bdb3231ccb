/*
 * Abstract, platform-neutral application object that holds the signed-in user, that user's cached
 * status, preference storage and location, notification and geofence services, while derived
 * platform types fill in the virtual hooks. Initialize sets the order of startup: it builds the
 * Realm configuration, runs LoadConfig, restores the activated user and fetches their details,
 * creates the access view model when enabled, runs VersionCheck, marks the app as foregrounded and
 * prepares stored preferences. The query helpers near the end read CurUserStatus, which
 * TryGetCurUserStatus fills and caches, and most of them answer false while it is null.
 */
using System;
using System.Linq;
using ValmeRio.Models;
using ValmeRio.Services;
using ValmeRio.DI;
using ValmeRio.Services.Geo;
using System.ComponentModel;
using Realms;
using ValmeRio.ViewModels;
using ValmeRio.Helpers;

namespace ValmeRio
{
    public abstract class VallaraApp : INotifyPropertyChanged
    {       
        /// <summary>
        /// Instance only exposes this field, which this class never assigns; being protected, it
        /// can be set from a derived type.
        /// </summary>
        protected static VallaraApp _instance;
        protected VallaraGeoLocationService _locationService = null;
        protected IPersistentStorage mPersistentStorage = null;
        private string mErrStripMsg = null;

        /// <summary>
        /// In this class only the ErrStripMsg setter raises this event; the other settable
        /// properties change without notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region DATA PROPERTIES
        public UserModel CurrentUser { get; set; }
        public UserStatusModel CurUserStatus { get; set; }
        #endregion

        #region COMMEN PROPERTIES
        public Platform AppPlatform { get; protected set; }
        public RealmConfiguration RealmConfig { get; private set; }
        public AccessViewModel AccessViewModel { get; set; }
        #endregion

        public IGeoFenceMonitor GeoFenceMonitor { get; set; }

        public NotificationService NotificationService { get; protected set; }

        public bool IsInForeground { get; protected set; }


        public static VallaraApp Instance
        {
            get { return _instance; }
        }

        public bool LocationServiceEnabled { get; set; }
        public VallaraGeoLocationService LocationService
        {
            get => _locationService;
            protected set => _locationService = value;
        }
        public LatLngModel CurLocation { get; set; }

        public IPersistentStorage PreferenceStorage
        {
            get => mPersistentStorage;
            protected set => mPersistentStorage = value;
        }

        #region VARIABLES
        protected bool mHasBluetoothEnabled = true;
        #endregion

        public bool HasBluetoothEnabled
        {
            get => mHasBluetoothEnabled;
            // OnBluetoothStatusChanged runs on every assignment, even when the new value equals
            // the old one.
            set
            {
                mHasBluetoothEnabled = value;
                this.OnBluetoothStatusChanged();
            }
        }

        public bool HasDataConnection { get; set; }

        protected VallaraApp(Platform platform)
        {
            AppPlatform = platform;
        }

        public virtual async System.Threading.Tasks.Task Initialize()
        {
            // The Realm configuration is built first so that RealmConfig is set before any later
            // step reads it.
            InitReaml();
            LoadConfig();

            var userViewModel = new UserViewModel();
            // GetCurrentActivatedUser is called statically, and the instance created above is used
            // only to fetch details for a user that was found.
            CurrentUser = UserViewModel.GetCurrentActivatedUser();

            if (CurrentUser != null)
                await userViewModel.GetUserDetail(CurrentUser.UserId);

            // The null check keeps an existing AccessViewModel if Initialize runs more than once.
            if (GlobalConfig.ShowAccessTab && AccessViewModel == null)
            {
                AccessViewModel = new AccessViewModel();
                await AccessViewModel.Init();
            }

            VersionCheck();

            this.IsInForeground = true;

            // The value comes before the key; the last detected car park id is reset to 0 on every
            // start, as it also is on backgrounding.
            this.PreferenceStorage?.SetLongValueForKey(0, GlobalConfig.KEY_LAST_DETECTED_CARPARKID);
            // The result is null when PreferenceStorage is null, and in that case the writes below
            // are skipped as well.
            var silenceInterval = this.PreferenceStorage?.GetIntValueForKey(GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL);

            if (silenceInterval == null)
            {
                this.PreferenceStorage?.SetIntValueForKey(GlobalConfig.DEFAULT_NOTIFICATION_SILENCE_INTERVAL, GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL);
            }
            else if (silenceInterval.Value == 0)
            {
                // old version of user defaults does not contains silence interval key
                this.PreferenceStorage?.SetIntValueForKey(GlobalConfig.DEFAULT_NOTIFICATION_SILENCE_INTERVAL, GlobalConfig.KEY_NOTIFICATION_SILENCE_INTERVAL);
            }
        }

        public bool CanExecuteDeepLink(string strUrl)
        {
            // Returns false for every URL.
            return false;
        }

        /// <summary>
        /// Returns early when no user is signed in; otherwise it opens Realm with RealmConfig, so
        /// Initialize must have run first.
        /// </summary>
        protected void SaveCurUserForCompatiblePurpose()
        {
            if (VallaraApp.Instance.CurrentUser == null)
                return;

            var realm = Realms.Realm.GetInstance(VallaraApp.Instance.RealmConfig);

            // A new object is filled field by field instead of adding CurrentUser itself to Realm.
            var user = new UserModel()
            {
                UserId = VallaraApp.Instance.CurrentUser.UserId,
                UserEmail = VallaraApp.Instance.CurrentUser.UserEmail,
                Token = VallaraApp.Instance.CurrentUser.Token,
                FacebookToken = VallaraApp.Instance.CurrentUser.FacebookToken,
                AccountType = VallaraApp.Instance.CurrentUser.AccountType,
                FirstName = VallaraApp.Instance.CurrentUser.FirstName,
                LastName = VallaraApp.Instance.CurrentUser.LastName,
                PhoneNum = VallaraApp.Instance.CurrentUser.PhoneNum,
                HomeCarParkId = VallaraApp.Instance.CurrentUser.HomeCarParkId,
                HomeCarParkName = VallaraApp.Instance.CurrentUser.HomeCarParkName,
                Activated = VallaraApp.Instance.CurrentUser.Activated,
                Updated = VallaraApp.Instance.CurrentUser.Updated
            };

            realm.Write(() =>
            {
                // Passing false for update means Realm adds the object rather than updating one
                // with a matching primary key.
                realm.Add(user, false);
            });
        }

        private void InitReaml()
        {
            var realmConfig = new RealmConfiguration();

            // Opening a database stored under a lower schema version triggers the migration
            // callback below.
            realmConfig.SchemaVersion = 4;
            realmConfig.MigrationCallback = (migration, oldSchemaVersion) =>
            {
                var allUsers = migration.NewRealm.All<UserModel>();

                for (var i = 0; i < allUsers.Count(); i++)
                {
                    var newUser = allUsers.ElementAt(i);

                    if (oldSchemaVersion < 4)
                    {
                        // For example, a user saved under schema 3 with HomeCarParkId 0 or -1 is
                        // left with null, while an id of 12 is kept.
                        if (newUser.HomeCarParkId <= 0)
                        {
                            newUser.HomeCarParkId = null;
                        }
                    }
                }
            };

            RealmConfig = realmConfig;
        }

        /// <summary>
        /// Empty hooks that derived types can override; Initialize calls both.
        /// </summary>
        protected virtual void VersionCheck()
        {
        }

        protected virtual void LoadConfig()
        {
        }

        public virtual void GetLocationService() { }

        public virtual void UseNativeLocationService() { }

        public virtual void UseIPLocationService() { }

        public virtual void OnAppForegounded()
        {
            this.IsInForeground = true;
        }

        public virtual void OnAppBackgrounded()
        {
            this.IsInForeground = false;
            // Backgrounding clears the stored car park id back to 0, so it does not carry over to
            // the next foreground session.
            this.PreferenceStorage?.SetLongValueForKey(0, GlobalConfig.KEY_LAST_DETECTED_CARPARKID);
        }

        protected virtual void OnBluetoothStatusChanged() { }

        public string ErrStripMsg
        {
            get => mErrStripMsg;
            set
            {
                mErrStripMsg = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ErrStripMsg"));
            }
        }

        public bool IsLoggedIn()
        {
            return CurrentUser != null;
        }

        /// <summary>
        /// The first non-null result is cached, and later calls return it without a request; if the
        /// fetch returns null, the next call tries again.
        /// </summary>
        public async System.Threading.Tasks.Task<UserStatusModel> TryGetCurUserStatus()
        {
            if (CurUserStatus != null)
                return CurUserStatus;

            // With no signed-in user there is nothing to fetch, so null is returned and no request
            // is made.
            if (CurrentUser == null)
                return null;

            CurUserStatus = await new UserViewModel().GetCurUserStatus();

            return CurUserStatus;
        }

        public bool HasCard()
        {
            return CurUserStatus != null && CurUserStatus.HasCard;
        }

        public bool IsAccessOnly()
        {
            // For example, HomeCarParkId 12 with AccessType "Approved" returns true because the
            // comparison ignores case, while HomeCarParkId -1 returns false whatever the access
            // type.
            if (CurUserStatus != null && CurUserStatus.HomeCarParkId != null && CurUserStatus.HomeCarParkId != -1)
            {                             
                return string.Compare(CurUserStatus.AccessType, "approved", ignoreCase: true) == 0;
            }

            return false;
        }

        public bool HasHomeCarPark()
        {
            // Unlike IsAccessOnly, this counts a HomeCarParkId of -1 as having a home car park.
            return CurUserStatus?.HomeCarParkId != null;
        }

        public bool HasCasualAccess()
        {
            return CurUserStatus != null && CurUserStatus.CasualAccess;
        }

        public bool InCarPark()
        {
            bool inCp = false;
            // With no cached status this falls back to the stored flag, and here PreferenceStorage
            // is used without a null check.
            if (CurUserStatus == null) {
                inCp = PreferenceStorage.GetBooleanValueForKey(GlobalConfig.KEY_USER_IN_CARPARK);
            }
            else
            {
                inCp = CurUserStatus.InCarpark;
            }
            return inCp;
        }

        public bool IsNested()
        {
            return CurUserStatus != null && CurUserStatus.IsNested;
        }

        public bool IsHomeCarPark(string beaconID)
        {
            // A home car park id must be present; after that the result is true only when some
            // lane holds a beacon whose BeaconID exactly equals the given string.
            if (this.CurUserStatus == null || !this.CurUserStatus.HomeCarParkId.HasValue)
                return false;

            return this.CurUserStatus.Lanes.Any(
                x => x.LaneBeacons.Any(y => y.BeaconID == beaconID));
        }
    }
}
