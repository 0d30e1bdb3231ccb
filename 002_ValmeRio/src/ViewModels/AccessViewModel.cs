/*
 * Turns beacon ranging readings into a step-by-step access flow for entering and leaving car
 * parks, and operates the gate through the car park API. Ranged beacons arrive through the nested
 * callback and go to UpdateRangedBeacons, then UpdateBeacons. That method fetches car park details
 * for new beacons, picks the strongest acceptable lane with GetClosest, and refines the lane list
 * and closest lane in UpdateLanes. Each lane reading is also appended to a shared payload model
 * guarded by _payloadModelLock, and SendPayload flushes it on car park change, status change,
 * backgrounding, gate use, timeout or size limit. CurStep is the view state;
 * RequestChangeAccessStep only moves it forward in AccessSteps order, and explicit assignments
 * override that rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValmeRio.DI;
using ValmeRio.Helpers;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;
using ValmeRio.Services.CarPark;
using static ValmeRio.Models.LaneModel;

namespace ValmeRio.ViewModels
{
    /// <summary>
    /// View model for the access screen. It owns its beacon, car park and lane lists and two
    /// background loops: a beacon watchdog started in the constructor and a parking cost poller.
    /// </summary>
    public class AccessViewModel : VallaraViewModel
    {
        private static string TAG = "AccessViewModel: ";

        /// <summary>
        /// Starts at NotLogin until Init or a beacon reading decides the real step.
        /// </summary>
        private AccessSteps mCurStep = AccessSteps.NotLogin;

        public AccessSteps CurStep
        {
            get => mCurStep;
            // Every assignment notifies, even when the value is unchanged. UpdateBeacons therefore
            // raises CurStep a second time only when a beacon changed.
            protected set
            {
                mCurStep = value;
                OnPropertyChanged(nameof(CurStep));
            }
        }

        public IBlueCatsSDKInterfaceServiceCallback BlueCatsSDKInterfaceServiceCallbackImpl
        { get; protected set; }

        /// <summary>
        /// Time of the last beacon batch, read by the constructor's watchdog. It starts at
        /// DateTime.MaxValue, so the elapsed time stays negative and the watchdog never fires
        /// before the first reading.
        /// </summary>
        private DateTime _lastBeaconRead;
        private string _carParkName;
        public string CarParkName
        {
            get => _carParkName;
            set
            {
                if (_carParkName != value)
                {
                    _carParkName = value;
                    OnPropertyChanged(nameof(CarParkName));
                }
            }
        }

        /// <summary>
        /// GetClosest writes the field directly when the car park changes, so no CarParkID
        /// notification is raised on that path.
        /// </summary>
        private long _carParkID;
        public long CarParkID
        {
            get => _carParkID;
            set
            {
                _carParkID = value;
                OnPropertyChanged(nameof(CarParkID));
            }
        }

        /// <summary>
        /// Times of the last accepted car park switch and the last closest lane change. They
        /// throttle switching in GetClosest and UpdateLanes.
        /// </summary>
        private DateTime _lastCarParkChange;
        private DateTime _lastLaneChange;

        /// <summary>
        /// Set while the cost polling loop runs, so KeepUpdatingParkingCost never starts a second
        /// loop.
        /// </summary>
        private bool mUpdatingCostRunning;

        private UserViewModel _userViewModel;
        private ICarParkAPIService _carParkAPIService;
        private double mAmount;
        public double Amount
        {
            get => mAmount;
            private set
            {
                mAmount = value;
                OnPropertyChanged(nameof(Amount));
            }
        }
        private string mErrMsg;
        public string ErrMessge
        {
            get => mErrMsg;
            set
            {
                mErrMsg = value;
                OnPropertyChanged(nameof(ErrMessge));
            }
        }

        /// <summary>
        /// Guards _beaconPayloadModel, which the ranging path, the watchdog and the gate flow all
        /// touch.
        /// </summary>
        private object _payloadModelLock = new object();
        private List<BeaconModel> _beacons;
        public List<BeaconModel> Beacons
        {
            get { return _beacons; }
        }

        /// <summary>
        /// Car parks whose details were fetched with at least one lane. Their lanes are tagged with
        /// the car park ID when added.
        /// </summary>
        private List<CarParkDetailModel> _carParks;
        private List<LaneModel> _lanes;
        /// <summary>
        /// The current lanes ordered strongest RSSI first, rebuilt at the end of every UpdateLanes
        /// call.
        /// </summary>
        private List<LaneModel> _laneBeacons;
        public List<LaneModel> LaneBeacons
        {
            get { return _laneBeacons; }
            private set
            {
                _laneBeacons = value;
                OnPropertyChanged(nameof(LaneBeacons));
            }
        }
        public List<LaneModel> Lanes
        {
            get { return _lanes; }
        }

        /// <summary>
        /// Beacon IDs already looked up, so each beacon's car park detail is requested at most once
        /// until Reset.
        /// </summary>
        private List<string> _processedBeacons;
        /// <summary>
        /// Payload being collected. It is null until the first lane update, and it goes back to
        /// null after each send or Reset.
        /// </summary>
        private BeaconPayloadModel _beaconPayloadModel;

        private LaneModel _closestLane;
        public LaneModel ClosestLane
        {
            get => _closestLane;
            private set
            {
                // Only a real change restamps _lastLaneChange. Assigning the same lane again
                // therefore does not restart the retry wait used in UpdateLanes.
                if (_closestLane != value)
                {
                    _lastLaneChange = DateTime.Now;
                    _closestLane = value;
                    OnPropertyChanged(nameof(ClosestLane));
                }
            }
        }

        /// <summary>
        /// False for the gate cooldown after a successful Access. While false, ranging updates are
        /// ignored and the watchdog does not fire.
        /// </summary>
        private bool mEnableBeaconDetected = true;

        public AccessViewModel()
        {
            _beacons = new List<BeaconModel>();
            _carParks = new List<CarParkDetailModel>();
            _lanes = new List<LaneModel>();
            _laneBeacons = new List<LaneModel>();
            _processedBeacons = new List<string>();
            _beaconPayloadModel = null;
            // Both timestamps are set 10 seconds in the past, so the first car park switch passes
            // the 5 second throttle at once. Waits counted from the last lane change have also
            // already run for 10 seconds.
            _lastCarParkChange = DateTime.Now.AddSeconds(-10);
            _lastBeaconRead = DateTime.MaxValue;
            _lastLaneChange = DateTime.Now.AddSeconds(-10);
            _closestLane = null;
            _userViewModel = new UserViewModel();
            _carParkAPIService = new CarParkAPIService();
            // Watchdog loop, never stopped. Every 5 seconds, while the app is in the foreground
            // and detection is enabled, it acts when no beacon batch has arrived for over 5
            // seconds. It then sends the payload as OutOfRange and resets with the out-of-range
            // step fallback. The check repeats every 5 seconds after that, but SendBeaconPayload
            // returns early once the model is null.
            Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(5000);
                    if (!VallaraApp.Instance.IsInForeground)
                        continue;
                    if ((DateTime.Now - _lastBeaconRead).TotalSeconds > 5 && mEnableBeaconDetected)
                    {
                        SendPayload(BeaconPayloadModel.eReasonType.OutOfRange);
                        Reset(true);
                    }
                }
            });
            // Ranging events reach UpdateRangedBeacons through this callback object, which holds a
            // reference back to this view model.
            BlueCatsSDKInterfaceServiceCallbackImpl = new BlueCatsSDKInterfaceServiceCallbackImp(this);
        }

        /// <summary>
        /// Chooses the first blocking condition in priority order: no data, then Bluetooth off,
        /// then not logged in. Otherwise it starts a status refresh, which is not awaited because
        /// RequestRefreshUserStatus is async void.
        /// </summary>
        public override async Task<CmdResult> Init()
        {
            if (!VallaraApp.Instance.HasDataConnection)
            {
                CurStep = AccessSteps.NoDataConnection;
            }
            else if (!VallaraApp.Instance.HasBluetoothEnabled)
            {
                CurStep = AccessSteps.BluetoothDisabled;
            }
            else if (!VallaraApp.Instance.IsLoggedIn())
            {
                CurStep = AccessSteps.NotLogin;
            }
            else
            {
                RequestRefreshUserStatus();
            }

            return await base.Init();
        }

        /// <summary>
        /// Repeats the blocking checks, then fetches the user's status. Inside a car park, it
        /// stores entry time, cost and car park ID, using now, 0.0 and -1 when no status came back.
        /// It then shows the in-car-park summary and starts cost polling. Outside, it records the
        /// exit time, clears the car park ID to -1 and asks for Scanning, which is accepted only
        /// from NotLogin or a lower step.
        /// </summary>
        public async void RequestRefreshUserStatus()
        {
            if (!VallaraApp.Instance.HasDataConnection)
            {
                CurStep = AccessSteps.NoDataConnection;
                return;
            }
            if (!VallaraApp.Instance.HasBluetoothEnabled)
            {
                CurStep = AccessSteps.BluetoothDisabled;
                return;
            }
            else if (!VallaraApp.Instance.IsLoggedIn())
            {
                CurStep = AccessSteps.NotLogin;
                return;
            }
            // Whether the user is in a car park is read from the app, not from the fetched status,
            // so a null status still takes the in-car-park path.
            var status = await _userViewModel.GetCurUserStatus();
            if (VallaraApp.Instance.InCarPark())
            {
                if (status != null)
                {
                    VallaraApp.Instance.PreferenceStorage?.SetDateValueForKey(status.EntryTime.HasValue ? status.EntryTime.Value : DateTime.Now, GlobalConfig.KEY_LAST_ENTRANCE_TIME);
                    VallaraApp.Instance.PreferenceStorage?.SetDoubleValueForKey(status.Amount.HasValue ? status.Amount.Value : 0.0, GlobalConfig.KEY_LAST_PARK_COST);
                    VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(status.CarParkId, GlobalConfig.KEY_USER_IN_CARPARK_ID);
                }
                else
                {
                    VallaraApp.Instance.PreferenceStorage?.SetDateValueForKey(DateTime.Now, GlobalConfig.KEY_LAST_ENTRANCE_TIME);
                    VallaraApp.Instance.PreferenceStorage?.SetDoubleValueForKey(0.0, GlobalConfig.KEY_LAST_PARK_COST);
                    VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(-1, GlobalConfig.KEY_USER_IN_CARPARK_ID);
                }
                CurStep = AccessSteps.AccessSummaryIn;
                KeepUpdatingParkingCost();
            }
            else
            {
                VallaraApp.Instance.PreferenceStorage?.SetDateValueForKey(DateTime.Now, GlobalConfig.KEY_LAST_EXIT_TIME);
                VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(-1, GlobalConfig.KEY_USER_IN_CARPARK_ID);
                RequestChangeAccessStep(AccessSteps.Scanning);
            }
        }

        /// <summary>
        /// Drops all beacon, car park and lane state and the pending payload without sending it,
        /// then notifies the bound lists. The step changes only when bOutOfRange is set and no
        /// blocking step (NotLogin, BluetoothDisabled, NoDataConnection) is showing. In that case
        /// it returns to AccessSummaryIn inside a car park and to Scanning outside.
        /// </summary>
        public void Reset(bool bOutOfRange = false)
        {
            _beacons = new List<BeaconModel>();
            _carParks = new List<CarParkDetailModel>();
            _lanes = new List<LaneModel>();
            _laneBeacons = new List<LaneModel>();
            _processedBeacons = new List<string>();
            lock (_payloadModelLock)
            {
                _beaconPayloadModel = null;
            }
            _lastCarParkChange = DateTime.Now.AddSeconds(-10);
            _lastLaneChange = DateTime.Now.AddSeconds(-10);
            // Assigned to the field, not the property, so _lastLaneChange is not restamped here.
            // The PropertyChanged below still informs bindings.
            _closestLane = null;
            OnPropertyChanged("Beacons");
            OnPropertyChanged("Lanes");
            OnPropertyChanged("LaneBeacons");
            OnPropertyChanged("ClosestLane");
            if (CurStep == AccessSteps.NotLogin || CurStep == AccessSteps.BluetoothDisabled || CurStep == AccessSteps.NoDataConnection)
            {
                return;
            }
            if (bOutOfRange)
            {
                if (VallaraApp.Instance.InCarPark())
                {
                    CurStep = AccessSteps.AccessSummaryIn;
                }
                else
                {
                    CurStep = AccessSteps.Scanning;
                }
            }
        }

        /// <summary>
        /// ShowAllAvailabelLanes (7) is accepted only from step 7 or lower. It is ignored while the
        /// gate is opening or a summary is showing.
        /// </summary>
        public void RequestListAllAvailableLanes()
        {
            RequestChangeAccessStep(AccessSteps.ShowAllAvailabelLanes);
        }

        /// <summary>
        /// Leaves the all-lanes view. The steps are assigned directly because ClosestLaneFound (5)
        /// and Scanning (3) both sit below ShowAllAvailabelLanes (7), so RequestChangeAccessStep
        /// would refuse them.
        /// </summary>
        public void RequestShowClosetLane()
        {
            if (CurStep == AccessSteps.ShowAllAvailabelLanes)
            {
                if (Lanes.Where(lane => lane.Closest).FirstOrDefault() != null)
                {
                    CurStep = AccessSteps.ClosestLaneFound;
                }
                else
                {
                    CurStep = AccessSteps.Scanning;
                }
            }
        }

        /// <summary>
        /// Forward-only move by enum value. For example, from LanesFound (4) a request for
        /// ClosestLaneFound (5) is applied. From NeedMoreCloser (6) a request for LanesFound (4) is
        /// ignored, so the callers assign the step directly when they need to go back.
        /// </summary>
        private void RequestChangeAccessStep(AccessSteps step)
        {
            if (step >= CurStep)
            {
                CurStep = step;
            }
        }

        /// <summary>
        /// Polls the user's status once a minute while the user is in a car park, and stores and
        /// shows each reported cost. A null status is skipped and polled again. A status that says
        /// not in car park ends the loop and clears the running flag.
        /// </summary>
        private void KeepUpdatingParkingCost()
        {
            if (mUpdatingCostRunning)
            {
                return;
            }

            mUpdatingCostRunning = true;
            Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(60000);
                    var status = await _userViewModel.GetCurUserStatus();
                    if (status == null)
                    {
                        continue;
                    }
                    if (!status.InCarpark)
                    {
                        break;
                    }
                    if (status.Amount.HasValue)
                    {
                        VallaraApp.Instance.PreferenceStorage.SetDoubleValueForKey(status.Amount.Value, GlobalConfig.KEY_LAST_PARK_COST);
                        Amount = status.Amount.Value;
                    }
                }
                mUpdatingCostRunning = false;
            });
        }

        /// <summary>
        /// Entry point for ranged beacons. A reading with Bluetooth off is dropped without changing
        /// the step. A logged-out user is sent to NotLogin. Users with neither a home car park nor
        /// casual access, and readings during the gate cooldown, are ignored.
        /// </summary>
        public void UpdateRangedBeacons(IList<BeaconModel> beacons)
        {
            if (!VallaraApp.Instance.HasBluetoothEnabled)
            {
                return;
            }
            // Taken before the checks, so every payload item from this batch shares one UTC
            // timestamp.
            var timestampUTC = DateTime.UtcNow;
            if (!VallaraApp.Instance.IsLoggedIn())
            {
                CurStep = AccessSteps.NotLogin;
                return;
            }
            if (!VallaraApp.Instance.HasHomeCarPark() && !VallaraApp.Instance.HasCasualAccess())
            {
                return;
            }
            if (!mEnableBeaconDetected)
            {
                return;
            }
            UpdateBeacons(beacons as List<BeaconModel>, timestampUTC);
        }

        /// <summary>
        /// Runs in three stages. First it discovers car parks for new beacons. Then it merges the
        /// readings into _beacons. Finally it picks the closest lane and maps the result to a step.
        /// The Bluetooth and data checks at the end run last, so they override any step chosen
        /// before them, and NoDataConnection wins when both apply.
        /// </summary>
        private void UpdateBeacons(List<BeaconModel> beacons, DateTime timestampUTC)
        {

            _lastBeaconRead = DateTime.Now;

            bool bUpdatedBeacon = false;

            foreach (var beacon in beacons)
            {
                // A beacon is skipped once it was processed or belongs to a lane of a car park
                // already loaded. One detail fetch therefore covers every beacon of that car park.
                if (HasBeenDiscovered(beacon.BeaconID))
                {
                    continue;
                }
                if (VallaraApp.Instance.IsHomeCarPark(beacon.BeaconID) || VallaraApp.Instance.CurUserStatus.CasualAccess)
                {
                    // The detail request is waited on synchronously, so _carParks is complete
                    // before GetClosest runs below. The ranging call is held up for each new
                    // relevant beacon.
                    Task.Run(async () =>
                    {
                        var carParkModel = await GetCarParkDetail(beacon.BeaconID);
                        if (carParkModel.Result == Status.Success)
                        {
                            // A failed request or a car park with no lanes is not stored. The
                            // beacon is still marked processed below, so it is not looked up again
                            // until Reset.
                            if (carParkModel.Lanes != null && carParkModel.Lanes.Count > 0)
                            {
                                carParkModel.Lanes.ForEach(x => x.CarParkID = carParkModel.CarParkID);
                                _carParks.Add(carParkModel);
                            }
                        }
                    }).Wait();
                }
                _processedBeacons.Add(beacon.BeaconID);
            }

            foreach (var beacon in beacons)
            {
                if (UpdateBeacon(beacon, timestampUTC))
                {
                    bUpdatedBeacon = true;
                }
            }

            // A lane from GetClosest means an acceptable lane was heard. ClosestLane is set only
            // after UpdateLanes confirms it.
            LaneModel closest = GetClosest();
            if (closest != null)
            {
                UpdateLanes(closest, timestampUTC);
                // Once a closest lane is confirmed, a detectAll lane shows every lane (LanesFound)
                // and any other lane shows just the closest one. NeedMoreCloser and the summary
                // steps rank higher in the enum, so they are overridden by direct assignment. Any
                // other step moves forward only, so ShowAllAvailabelLanes or a gate step stays.
                if (ClosestLane != null)
                {
                    if (ClosestLane.DetectionType == LaneModel.LaneDetectionType.detectAll)
                    {
                        if (CurStep == AccessSteps.NeedMoreCloser)
                        {
                            CurStep = AccessSteps.LanesFound;
                        }
                        else if (CurStep == AccessSteps.AccessSummaryIn || CurStep == AccessSteps.AccessSummaryOut)
                        {
                            CurStep = AccessSteps.LanesFound;
                        }
                        else
                        {
                            RequestChangeAccessStep(AccessSteps.LanesFound);
                        }
                    }
                    else
                    {
                        if (CurStep == AccessSteps.NeedMoreCloser)
                        {
                            CurStep = AccessSteps.ClosestLaneFound;
                        }
                        else if (CurStep == AccessSteps.AccessSummaryIn || CurStep == AccessSteps.AccessSummaryOut)
                        {
                            CurStep = AccessSteps.ClosestLaneFound;
                        }
                        else
                        {
                            RequestChangeAccessStep(AccessSteps.ClosestLaneFound);
                        }
                    }
                }
                else
                {
                    // A lane was heard but not confirmed yet. The user is asked to move closer if
                    // lanes are listed, and otherwise falls back to the summary step inside a car
                    // park or to Scanning outside.
                    if (VallaraApp.Instance.InCarPark())
                    {
                        if (Lanes != null && Lanes.Count > 0)
                        {
                            CurStep = AccessSteps.NeedMoreCloser;
                        }
                        else
                        {
                            CurStep = AccessSteps.AccessSummaryIn;
                        }
                    }
                    else
                    {
                        if (Lanes != null && Lanes.Count > 0)
                        {
                            CurStep = AccessSteps.NeedMoreCloser;
                        }
                        else
                        {
                            CurStep = AccessSteps.Scanning;
                        }
                    }
                }
            }
            else
            {
                // No acceptable lane is heard. NeedMoreCloser applies only as a forward move while
                // lanes are still listed. Otherwise the base step is assigned directly.
                if (Lanes.Count > 0)
                {
                    RequestChangeAccessStep(AccessSteps.NeedMoreCloser);
                }
                else
                {
                    if (VallaraApp.Instance.InCarPark())
                    {
                        CurStep = AccessSteps.AccessSummaryIn;
                    }
                    else
                    {
                        CurStep = AccessSteps.Scanning;
                    }
                }
            }
            if (bUpdatedBeacon)
            {
                OnPropertyChanged("Beacons");
                OnPropertyChanged("CurStep");
            }
            if (!VallaraApp.Instance.HasBluetoothEnabled)
            {
                CurStep = AccessSteps.BluetoothDisabled;
            }
            if (!VallaraApp.Instance.HasDataConnection)
            {
                CurStep = AccessSteps.NoDataConnection;
            }
        }

        /// <summary>
        /// Adds a beacon the first time its ID is seen and returns true. A known beacon is updated
        /// in place, and the result is true only when its Update reports a change. The caller uses
        /// this to decide whether to raise Beacons.
        /// </summary>
        public bool UpdateBeacon(BeaconModel beacon, DateTime timestampUTC)
        {
            var existing = _beacons.Where(x => x.BeaconID == beacon.BeaconID).FirstOrDefault();
            if (existing == null)
            {
                _beacons.Add(beacon);
                return true;
            }
            else
            {
                if (existing.Update(beacon, timestampUTC))
                {
                    return true;
                }
            }
            return false;
        }

        private bool HasBeenDiscovered(string beaconID)
        {
            if (_processedBeacons.Contains(beaconID))
            {
                return true;
            }
            // Checks whether any lane of a loaded car park lists this beacon ID.
            return _carParks.Any(x => x.Lanes.Any(y => y.LaneBeacons.Any(z => z.BeaconID == beaconID)));
        }

        public async Task<CarParkDetailModel> GetCarParkDetail(string beaconID)
        {
            // The beacon ID identifies the car park. The first argument is always 0 here.
            return await _carParkAPIService.GetCarParkDetailAsync(0, beaconID);
        }

        /// <summary>
        /// Returns the first loaded car park that has a lane with this lane ID, or null.
        /// </summary>
        public CarParkDetailModel GetCarPark(LaneModel lane)
        {
            return _carParks.Where(x => x.Lanes.Any(y => y.LaneID == lane.LaneID)).FirstOrDefault();
        }

        /// <summary>
        /// Scans loaded car parks in insertion order and returns the first lane listing the beacon,
        /// or null.
        /// </summary>
        public LaneModel GetLane(string beaconID)
        {
            foreach (var carPark in _carParks)
            {
                foreach (var lane in carPark.Lanes)
                {
                    if (lane.LaneBeacons.Any(x => x.BeaconID == beaconID))
                    {
                        return lane;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks heard beacons from strongest to weakest; only negative RSSI counts, so -55 is
        /// tried before -70. It returns the lane of the first beacon that maps to a loaded car park
        /// and an acceptable lane type. While the user is in a car park, lanes of other car parks
        /// are skipped.
        /// </summary>
        public LaneModel GetClosest()
        {
            List<LaneModel.LaneType> acceptableLaneTypes = GetAcceptableLaneTypes();
            foreach (var beacon in _beacons.Where(x => x.RSSI < 0).OrderByDescending(x => x.RSSI))
            {
                var lane = GetLane(beacon.BeaconID);
                if (lane == null)
                {
                    continue;
                }
                var carPark = _carParks.Where(x => x.Lanes.Any(y => y.LaneID == lane.LaneID)).FirstOrDefault();
                if (carPark == null)
                {
                    continue;
                }
                if (VallaraApp.Instance.InCarPark() && carPark.CarParkID != VallaraApp.Instance.CurUserStatus.CarParkId)
                {
                    continue;
                }
                if (acceptableLaneTypes.Contains(lane.Type))
                {
                    // Switching to another car park is throttled to once per 5 seconds. Within
                    // that window the lane is still returned, but the old car park's lane state is
                    // kept.
                    if (_carParkID != carPark.CarParkID)
                    {
                        if ((DateTime.Now - _lastCarParkChange).TotalSeconds >= 5)
                        {
                            // On a car park is changed, send a beacon payload out.
                            SendPayload(BeaconPayloadModel.eReasonType.CarParkChanged);

                            _lastCarParkChange = DateTime.Now;
                            // The pending payload belongs to the old car park and is flushed
                            // above. The lane state is cleared so UpdateLanes rebuilds it for the
                            // new car park.
                            _closestLane = null;
                            CarParkName = carPark.CarParkName;
                            _carParkID = carPark.CarParkID;
                            _lanes = new List<LaneModel>();
                            _laneBeacons = new List<LaneModel>();
                            OnPropertyChanged("ClosestLane");
                            OnPropertyChanged("Lanes");
                            OnPropertyChanged("LaneBeacons");
                        }
                    }
                    return lane;
                }
            }
            return null;
        }

        /// <summary>
        /// Refines the lane list for the car park of the lane that GetClosest picked. It drops
        /// lanes of other car parks or unacceptable types, and adds the missing acceptable ones
        /// sorted by group and sort order. It then refreshes each lane's beacon readings and
        /// average RSSI and keeps only the strongest lane's group. Last, it decides whether that
        /// lane becomes ClosestLane, records the reading in the payload and publishes LaneBeacons.
        /// </summary>
        private void UpdateLanes(LaneModel lane, DateTime timestampUTC)
        {
            bool bModified = false;
            var carParkModel = _carParks.Where(x => x.CarParkID == lane.CarParkID).FirstOrDefault();
            if (carParkModel == null)
                return;

            List<LaneModel.LaneType> acceptableLaneTypes = GetAcceptableLaneTypes();

            var removed = _lanes.RemoveAll(x => x.CarParkID != carParkModel.CarParkID || !acceptableLaneTypes.Contains(x.Type));
            if (removed > 0)
            {
                bModified = true;
            }

            var lanes = carParkModel.Lanes.Where(x => !_lanes.Any(y => y.LaneID == x.LaneID) && acceptableLaneTypes.Contains(x.Type));
            if (lanes.Count() > 0)
            {
                _lanes.AddRange(lanes);
                _lanes = _lanes.OrderBy(x => x.LaneGroupID).ThenBy(x => x.SortOrder).ToList();
                bModified = true;
            }

            foreach (var laneItem in _lanes)
            {
                foreach (var laneBeacon in laneItem.LaneBeacons)
                {
                    var bc = _beacons.Where(x => x.BeaconID == laneBeacon.BeaconID).FirstOrDefault();
                    if (bc != null)
                    {
                        laneBeacon.BeaconName = bc.Name;
                        laneBeacon.BeaconSerialNo = bc.SerialNumber;
                        laneBeacon.RSSI = bc.RSSI;
                        // The smoothed value is filled with the raw RSSI as well.
                        laneBeacon.RSSISmoothed = bc.RSSI;
                        laneBeacon.Proximity = bc.Proximity;
                        laneBeacon.Accuracy = bc.Accuracy;
                        laneBeacon.MeasuredPowerAt1Meter = bc.MeasuredPowerAt1Meter;
                    }
                    // History keeps at most 10 entries: when 10 are held, the oldest is dropped
                    // before the new one is added.
                    if (laneBeacon.History.Count >= 10)
                    {
                        laneBeacon.History.RemoveAt(0);
                    }
                    laneBeacon.History.Add(laneBeacon.Clone());
                }
                SetAverageRSSI(laneItem);
            }

            // The strongest lane is the one whose averaged RSSI is closest to zero. Lanes with no
            // negative reading take no part.
            var closestLane = _lanes.Where(x => x.RSSI < 0).OrderByDescending(x => x.RSSI).FirstOrDefault();
            if (closestLane == null)
            {
                _lanes.Clear();
                bModified = true;

            }
            // same group as before
            else if (_lanes.RemoveAll(x => x.LaneGroupID != closestLane.LaneGroupID) > 0)
            {
                bModified = true;
            }

            if (closestLane != null)
            {
                // A closest lane decision is made only after the lane's retry seconds have passed
                // since ClosestLane last changed. Until then, the flags and ClosestLane stay as
                // they are.
                if ((DateTime.Now - _lastLaneChange).TotalSeconds > lane.GetRetrySecs())
                {
                    if (_lanes.Any(x => x.Closest && (x.LaneID != closestLane.LaneID)))
                    {
                        _lanes.Where(x => (x.LaneID != closestLane.LaneID)).ToList().ForEach(y => y.Closest = false);
                        bModified = true;
                    }
                    // Clears Closest on every other lane of all loaded car parks, not just the
                    // listed ones, so no stale flag is left behind.
                    foreach (var c in _carParks)
                    {
                        c.Lanes.Where(x => (x.LaneID != closestLane.LaneID)).ToList().ForEach(y => y.Closest = false);
                    }

                    if (closestLane.Closest == true && _closestLane != null)
                    {
                        // closest lane already selected
                    }
                    else if (_closestLane == null)
                    {
                        var tsecs = (DateTime.Now - _lastCarParkChange).TotalSeconds;
                        if (tsecs >= lane.GetMinDetectionSecs() && (closestLane.RSSI >= closestLane.GetMinRSSI() || tsecs >= lane.GetMaxDetectionSecs()))
                        {
                            closestLane.Closest = true;
                            ClosestLane = closestLane;
                            bModified = true;
                        }
                    }
                    else if (_closestLane != closestLane)
                    {
                        closestLane.Closest = true;
                        ClosestLane = closestLane;
                        bModified = true;
                    }
                }
            }
            else
            {
                if (closestLane == null)
                {
                    ClosestLane = null;
                }
            }

            // Runs on every call, so each reading adds one payload item per listed lane.
            UpdatePayload(timestampUTC);
            if (bModified)
            {
                OnPropertyChanged("Lanes");
                OnPropertyChanged("ClosestLane");
            }
            LaneBeacons = _lanes.OrderByDescending(x => x.RSSI).ToList();
        }

        /// <summary>
        /// Sets the lane's RSSI to the average of its beacons' negative readings, truncated toward
        /// zero by the long cast. For example, -60 and -71 average to -65.5 and store -65. It
        /// returns false when nothing changed or when no beacon of the lane has a negative reading,
        /// in which case the old RSSI stays.
        /// </summary>
        public bool SetAverageRSSI(LaneModel laneModel)
        {
            var bcs = _beacons.Where(x => laneModel.LaneBeacons.Exists(y => y.BeaconID == x.BeaconID) && x.RSSI < 0);

            if (bcs.Count() > 0)
            {
                var newRSSI = (long)bcs.Average(x => x.RSSI);
                if (laneModel.RSSI != newRSSI)
                {
                    laneModel.RSSI = newRSSI;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lane types the user may use now. Outside a car park only entry lanes count. Inside a
        /// nested area, nested exits and pedestrian lanes count. Elsewhere inside, exits, nested
        /// entries and pedestrian lanes count.
        /// </summary>
        private List<LaneModel.LaneType> GetAcceptableLaneTypes()
        {
            var acceptableLaneTypes = new List<LaneModel.LaneType>();
            if (VallaraApp.Instance.InCarPark())
            {
                if (VallaraApp.Instance.IsNested())
                {
                    acceptableLaneTypes.Add(LaneModel.LaneType.nestedExitLane);
                    acceptableLaneTypes.Add(LaneModel.LaneType.pedesLane);
                }
                else
                {
                    acceptableLaneTypes.Add(LaneModel.LaneType.exitLane);
                    acceptableLaneTypes.Add(LaneModel.LaneType.nestedEntryLane);
                    acceptableLaneTypes.Add(LaneModel.LaneType.pedesLane);
                }
            }
            else
            {
                acceptableLaneTypes.Add(LaneModel.LaneType.entryLane);
            }
            return acceptableLaneTypes;
        }

        /// <summary>
        /// Must run under _payloadModelLock. SendPayload reaches SendBeaconPayload synchronously on
        /// this thread, and that method takes the same lock again, which C# lock allows. So by the
        /// next line the model has already been cleared, and exceptions raised here are swallowed.
        /// </summary>
        private void UpdatePayload(DateTime timestampUTC)
        {
            // Record all the beacon information as a payload item (history item)
            try
            {
                lock (_payloadModelLock)
                {
                    if (_beaconPayloadModel == null)
                    {
                        _beaconPayloadModel = new BeaconPayloadModel();
                        _beaconPayloadModel.LaneID = 0;
                        _beaconPayloadModel.CalculatedLaneID = 0;
                    }
                    else
                    {
                        // Check carParkID, if changed then send out payload
                        if (_beaconPayloadModel.CarParkID != _carParkID && _beaconPayloadModel.CarParkID != 0)
                        {
                            SendPayload(BeaconPayloadModel.eReasonType.CarParkChanged);
                        }

                        // Check InCarPark/IsNested, if changed then send out payload.
                        if (_beaconPayloadModel.InCarPark != VallaraApp.Instance.InCarPark() ||
                            _beaconPayloadModel.IsNested != VallaraApp.Instance.IsNested() ||
                            _beaconPayloadModel.UserID != VallaraApp.Instance.CurrentUser.UserId)
                        {
                            SendPayload(BeaconPayloadModel.eReasonType.UserStatusChanged);
                        }
                        // A payload sent above clears the model; this reading starts the next one.
                        _beaconPayloadModel = _beaconPayloadModel ?? new BeaconPayloadModel { LaneID = 0, CalculatedLaneID = 0 };
                    }

                    // The identity fields are refreshed on every reading, so the checks above
                    // compare against the latest one.
                    _beaconPayloadModel.CarParkID = _carParkID;
                    _beaconPayloadModel.UserID = VallaraApp.Instance.CurrentUser.UserId;
                    _beaconPayloadModel.InCarPark = VallaraApp.Instance.InCarPark();
                    _beaconPayloadModel.IsNested = VallaraApp.Instance.IsNested();
                    UpdatePayloadItems(timestampUTC);
                }
            }
            catch (System.Exception)
            {
                // Catch any null exception or index out of boundary exception
            }
        }

        /// <summary>
        /// Appends one item per listed lane, each holding the lane's beacon details, and records
        /// the flagged lane as the calculated lane. More than 180 items sends the payload as
        /// MaxRecords. For example, with three lanes listed that happens on the 61st reading (183
        /// items).
        /// </summary>
        private void UpdatePayloadItems(DateTime timestampUTC)
        {
            foreach (var lane in _lanes)
            {
                var payloadItem = new BeaconPayloadItemModel();
                payloadItem.LaneID = lane.LaneID;
                payloadItem.Closest = lane.Closest;
                payloadItem.RSSI = lane.RSSI;
                payloadItem.TimestampUTC = timestampUTC;
                if (lane.Closest)
                {
                    _beaconPayloadModel.CalculatedLaneID = lane.LaneID;
                }

                foreach (var laneBeacon in lane.LaneBeacons)
                {
                    var payloadDetail = new BeaconPayloadDetailModel();
                    payloadDetail.BeaconID = laneBeacon.BeaconID;
                    payloadDetail.BeaconName = laneBeacon.BeaconName;
                    payloadDetail.BeaconSerialNo = laneBeacon.BeaconSerialNo;
                    payloadDetail.RSSI = laneBeacon.RSSI;
                    payloadDetail.RSSISmoothed = laneBeacon.RSSISmoothed;
                    payloadDetail.Proximity = laneBeacon.Proximity;
                    payloadDetail.Accuracy = laneBeacon.Accuracy;
                    payloadDetail.MeasuredPowerAt1Meter = laneBeacon.MeasuredPowerAt1Meter;

                    payloadItem.Details.Add(payloadDetail);
                }
                _beaconPayloadModel.Items.Add(payloadItem);
            }

            if (_beaconPayloadModel.Items.Count > 180)
            {
                SendPayload(BeaconPayloadModel.eReasonType.MaxRecords);
            }
        }

        /// <summary>
        /// Flushes the pending payload with the Background reason.
        /// </summary>
        public void AppBackgrounded()
        {
            SendPayload(BeaconPayloadModel.eReasonType.Background);
        }

        /// <summary>
        /// Flushes the pending payload with the UserStatusChanged reason.
        /// </summary>
        public void UserStatusChanged()
        {
            SendPayload(BeaconPayloadModel.eReasonType.UserStatusChanged);
        }

        /// <summary>
        /// Opens the gate for the chosen lane. Entry, nested entry and pedestrian lanes call Enter,
        /// and exit and nested exit lanes call Exit. On failure the previous step is restored. On
        /// success it disables beacon detection, waits 10 seconds after fetching status, stores in
        /// or out data, resets and re-enables detection after the lane group delay.
        /// </summary>
        public async Task<CmdResult> Access(LaneModel lane)
        {
            AccessSteps step = CurStep;
            RequestChangeAccessStep(AccessSteps.OpeningBoomGate);
            CmdResult result = null;
            VallaraAccessExitResponse exitResponse = null;
            if (lane.Type == LaneModel.LaneType.entryLane || lane.Type == LaneModel.LaneType.nestedEntryLane || lane.Type == LaneModel.LaneType.pedesLane)
            {
                result = await Enter(lane.LaneID);
            }
            else if (lane.Type == LaneModel.LaneType.exitLane || lane.Type == LaneModel.LaneType.nestedExitLane)
            {
                exitResponse = await Exit(lane.LaneID);
                result = new CmdResult { Result = exitResponse.Result, Message = exitResponse.ErrMsg };
            }
            if (result.Result == Status.Failure)
            {
                CurStep = step;
            }
            else
            {
                mEnableBeaconDetected = false;
                RequestChangeAccessStep(AccessSteps.OpenedBoomGate);

                // When no status is returned, in or out is inferred from the lane type. Entry and
                // nested exit lanes count as inside; exit and pedestrian lanes count as outside.
                var userstatus = await _userViewModel.GetCurUserStatus();
                await Task.Delay(10000);

                if (userstatus != null)
                {
                    VallaraApp.Instance.CurUserStatus = userstatus;
                }
                else
                {
                    if (lane.Type == LaneModel.LaneType.entryLane || lane.Type == LaneModel.LaneType.nestedEntryLane || lane.Type == LaneModel.LaneType.nestedExitLane)
                    {
                        VallaraApp.Instance.CurUserStatus.InCarpark = true;
                    }
                    else if (lane.Type == LaneModel.LaneType.exitLane)
                    {
                        VallaraApp.Instance.CurUserStatus.InCarpark = false;
                    }
                    else if (lane.Type == LaneModel.LaneType.pedesLane)
                    {
                        VallaraApp.Instance.CurUserStatus.InCarpark = false;
                    }
                    userstatus = VallaraApp.Instance.CurUserStatus;
                }
                if (userstatus.InCarpark)
                {
                    VallaraApp.Instance.PreferenceStorage.SetDateValueForKey(userstatus.EntryTime.HasValue ? userstatus.EntryTime.Value : DateTime.Now, GlobalConfig.KEY_LAST_ENTRANCE_TIME);
                    VallaraApp.Instance.PreferenceStorage.SetDoubleValueForKey(userstatus.Amount.HasValue ? userstatus.Amount.Value : 0.0, GlobalConfig.KEY_LAST_PARK_COST);
                    VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(userstatus.CarParkId, GlobalConfig.KEY_USER_IN_CARPARK_ID);
                    VallaraApp.Instance.NotificationService?.RequestRemoveNotificaitons();
                    CurStep = AccessSteps.AccessSummaryIn;
                    KeepUpdatingParkingCost();
                }
                else
                {
                    // A pedestrian lane is entered, so it has no exit response: the entrance time and cost stay.
                    if (exitResponse != null)
                    {
                        VallaraApp.Instance.PreferenceStorage.SetDateValueForKey(exitResponse.EntryTime, GlobalConfig.KEY_LAST_ENTRANCE_TIME);
                        VallaraApp.Instance.PreferenceStorage.SetDoubleValueForKey(exitResponse.Amount.HasValue ? exitResponse.Amount.Value : 0.0, GlobalConfig.KEY_LAST_PARK_COST);
                    }
                    VallaraApp.Instance.PreferenceStorage.SetDateValueForKey(DateTime.Now, GlobalConfig.KEY_LAST_EXIT_TIME);
                    VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(-1, GlobalConfig.KEY_USER_IN_CARPARK_ID);
                    CurStep = AccessSteps.AccessSummaryOut;
                }
                // Stores the lane group delay with a 20 second default. The same delay drives the
                // cooldown below, so a delay of 15 keeps detection off for 15000 ms.
                VallaraApp.Instance.PreferenceStorage.SetDateValueForKey(DateTime.Now, GlobalConfig.KEY_LAST_NOTIFIED_TIME);
                VallaraApp.Instance.PreferenceStorage.SetIntValueForKey(lane.LaneGroupDelay.HasValue ? lane.LaneGroupDelay.Value : 20, GlobalConfig.KEY_LANE_GROUP_DELAY);
                // Called without bOutOfRange, so the summary step chosen above stays on screen.
                Reset();
                Task.Run(async () =>
                {
                    await Task.Delay(lane.LaneGroupDelay.HasValue ? lane.LaneGroupDelay.Value * 1000 : 20 * 1000);
                    mEnableBeaconDetected = true;
                });
            }
            return result;
        }

        /// <summary>
        /// The payload is sent as Entry with the lane ID before the gate request, so the readings
        /// that led to it go out first.
        /// </summary>
        public async Task<CmdResult> Enter(long laneID)
        {
            SendPayload(BeaconPayloadModel.eReasonType.Entry, laneID);
            var response = await _carParkAPIService.EnterAsync(laneID);
            return new CmdResult { Result = response.Result, Message = response.ErrMsg };
        }

        /// <summary>
        /// Sends the payload as Exit with the lane ID, then returns the API's exit response
        /// unchanged.
        /// </summary>
        public async Task<VallaraAccessExitResponse> Exit(long laneID)
        {
            SendPayload(BeaconPayloadModel.eReasonType.Exit, laneID);
            return await _carParkAPIService.ExitAsync(laneID);
        }

        /// <summary>
        /// Fire-and-forget. Logged-out users send nothing and their pending payload is kept. The
        /// lock section in SendBeaconPayload runs before this returns, so callers see the model
        /// cleared at once.
        /// </summary>
        private async void SendPayload(BeaconPayloadModel.eReasonType eReasonType, long? laneID = null)
        {
            if (!VallaraApp.Instance.IsLoggedIn())
            {
                return;
            }
            await SendBeaconPayload(eReasonType, laneID);
        }

        /// <summary>
        /// Stamps user, time, reason and lane on the pending model. It returns early without
        /// clearing it when there is no model or no items. Otherwise it sends a JSON round-trip
        /// copy and sets the model to null for the next payload, so readings recorded during the
        /// upload start a new payload. It always returns true, and exceptions are swallowed.
        /// </summary>
        public async Task<bool> SendBeaconPayload(BeaconPayloadModel.eReasonType eReasonType, long? laneID)
        {
            try
            {
                BeaconPayloadModel copy = null;
                lock (_payloadModelLock)
                {
                    if (_beaconPayloadModel == null)
                    {
                        return true;
                    }
                    _beaconPayloadModel.UserID = VallaraApp.Instance.CurrentUser.UserId;
                    _beaconPayloadModel.TimestampUTC = DateTime.UtcNow;
                    _beaconPayloadModel.ReasonType = (int)eReasonType;
                    _beaconPayloadModel.LaneID = laneID;
                    if (_beaconPayloadModel.Items.Count == 0)
                    {
                        return true;
                    }
                    // make a copy of model which should be send as payload
                    copy = Newtonsoft.Json.JsonConvert.DeserializeObject<BeaconPayloadModel>(Newtonsoft.Json.JsonConvert.SerializeObject(_beaconPayloadModel));
                    // clear payload model for next payload
                    _beaconPayloadModel = null;

                }
                await _carParkAPIService.BeaconPayloadAsync(copy);
            }
            catch (System.Exception)
            {
                // Catch any null exception or index out of boundary exception
            }
            return true;
        }
        /// <summary>
        /// Receives ranging callbacks. Only didRangeBeacons acts, and it forwards non-empty batches
        /// to the owner.
        /// </summary>
        public class BlueCatsSDKInterfaceServiceCallbackImp : IBlueCatsSDKInterfaceServiceCallback
        {
            public AccessViewModel mOwner;

            public BlueCatsSDKInterfaceServiceCallbackImp(AccessViewModel owner)
            {
                mOwner = owner;
            }

            public void didEnterBeacons(IList<BeaconModel> beacons)
            {
                // nothing to do
            }

            public void didEnterSite(BCSiteModel site)
            {
                // nothing to do
            }

            public void didExitBeacons(IList<BeaconModel> beacons)
            {
                // nothing to do
            }

            public void didExitSite(BCSiteModel site)
            {
                // nothing to do
            }

            public void didRangeBeacons(IList<BeaconModel> beacons)
            {
                if (beacons == null || beacons.Count <= 0)
                {
                    return;
                }
                mOwner.UpdateRangedBeacons(beacons);
            }
        }

        /// <summary>
        /// The declaration order is meaningful: RequestChangeAccessStep compares these values
        /// numerically, so inserting or reordering members changes which steps may follow which.
        /// </summary>
        public enum AccessSteps
        {
            NoDataConnection = 0,
            BluetoothDisabled,
            NotLogin,
            Scanning,
            LanesFound,
            ClosestLaneFound,
            NeedMoreCloser,
            ShowAllAvailabelLanes,
            OpeningBoomGate,
            OpenedBoomGate,
            AccessSummaryIn,
            AccessSummaryOut,
            // Names the Android access view uses for the same steps, so the order above still
            // decides which step may follow which.
            AccessDataConnectionOff = NoDataConnection,
            AccessBluetoothOff = BluetoothDisabled,
            AccessSign = NotLogin,
            AccessScanning = Scanning,
            AccessAllLanes = LanesFound,
            AccessOnlyClosestLane = ClosestLaneFound,
            AccessMoveCloser = NeedMoreCloser,
            AccessAllLanesDetailed = ShowAllAvailabelLanes,
            AccessGate = OpeningBoomGate,
            AccessProceed = OpenedBoomGate
        };
    }
}
