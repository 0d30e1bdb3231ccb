/*
 * Holds lane, beacon, coordinate, menu and notification data, most of it read from JSON through
 * the Newtonsoft attributes. A LaneModel carries its LaneBeaconModel list, and the nullable
 * detection settings are read through Get methods that supply fixed defaults. The copy constructor
 * gives a copy whose beacon list holds cloned beacons without history, while Clone shares one
 * beacon list with the original.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ValmeRio.Models
{
    public class LaneModel
    {
        [JsonProperty(PropertyName = "laneId")]
        public int LaneID { get; set; }

        /// <summary>
        /// CarParkID, RSSI and Closest are JsonIgnore, so a lane read from JSON has them at 0, 0
        /// and false until code sets them.
        /// </summary>
        [JsonIgnore]
        public int CarParkID { get; set; }

        [JsonIgnore]
        public Int64 RSSI { get; set; }

        /// <summary>
        /// No enum converter is attached, so laneType is written as its number, e.g. exitLane as 2.
        /// </summary>
        [JsonProperty(PropertyName = "laneType")]
        public LaneType Type { get; set; }

        [JsonProperty(PropertyName = "laneGroupId")]
        public int LaneGroupID { get; set; }

        /// <summary>
        /// Null when laneGroupDelay is missing or null; no default is applied to it, unlike the
        /// detection settings below.
        /// </summary>
        [JsonProperty(PropertyName = "laneGroupDelay")]
        public int? LaneGroupDelay { get; set; }

        [JsonProperty(PropertyName = "detectionType")]
        public LaneDetectionType DetectionType { get; set; }

        [JsonProperty(PropertyName = "sortOrder")]
        public int SortOrder { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "shortName")]
        public string ShortName { get; set; }

        [JsonProperty(PropertyName = "beaconSensitivity")]
        public int BeaconSensitivity { get; set; }

        [JsonProperty(PropertyName = "laneSensitivity")]
        public int LaneSensitivity { get; set; }

        /// <summary>
        /// A missing laneBeacons key keeps the empty list made by the constructor, but an explicit
        /// null sets it to null.
        /// </summary>
        [JsonProperty(PropertyName = "laneBeacons")]
        public List<LaneBeaconModel> LaneBeacons { get; set; }

        /// <summary>
        /// MinRSSI through RetrySecs stay null when not sent; read them through the Get methods
        /// below, which supply the defaults.
        /// </summary>
        [JsonProperty(PropertyName = "minRSSI")]
        public Int64? MinRSSI { get; set; }

        [JsonProperty(PropertyName = "minDetectionSecs")]
        public Int64? MinDetectionSecs { get; set; }

        [JsonProperty(PropertyName = "maxDetectionSecs")]
        public Int64? MaxDetectionSecs { get; set; }

        [JsonProperty(PropertyName = "retrySecs")]
        public Int64? RetrySecs { get; set; }

        /// <summary>
        /// Not serialized and not set by the copy constructor, so a copy starts with false.
        /// </summary>
        [JsonIgnore]
        public bool Closest { get; set; }

        /// <summary>
        /// An unset MinRSSI reads as 0.
        /// </summary>
        public Int64 GetMinRSSI()
        {
            if (MinRSSI.HasValue)
            {
                return (Int64)MinRSSI;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Falls back to 5 when MinDetectionSecs is null; GetMaxDetectionSecs uses this result as
        /// its own fallback.
        /// </summary>
        public Int64 GetMinDetectionSecs()
        {
            if (MinDetectionSecs.HasValue)
            {
                return (Int64)MinDetectionSecs;
            }
            else
            {
                return 5;
            }
        }

        /// <summary>
        /// With no MaxDetectionSecs the maximum equals the minimum: with MinDetectionSecs 8 it
        /// returns 8, and with neither set it returns 5.
        /// </summary>
        public Int64 GetMaxDetectionSecs()
        {
            if (MaxDetectionSecs.HasValue)
            {
                return (Int64)MaxDetectionSecs;
            }
            else
            {
                return GetMinDetectionSecs();
            }
        }

        /// <summary>
        /// An unset RetrySecs reads as 3.
        /// </summary>
        public Int64 GetRetrySecs()
        {
            if (RetrySecs.HasValue)
            {
                return (Int64)RetrySecs;
            }
            else
            {
                return 3;
            }
        }

        public LaneModel()
        {
            LaneBeacons = new List<LaneBeaconModel>();
        }

        /// <summary>
        /// A null source leaves the new lane with defaults and the empty list from this().
        /// Otherwise each scalar field is copied and each beacon is cloned into this lane's own
        /// list, so adding or removing beacons on one lane leaves the other's list alone; the
        /// cloned beacons have History set to null.
        /// </summary>
        public LaneModel(LaneModel lane) : this()
        {
            if (lane == null)
            {
                return;
            }

            LaneID = lane.LaneID;
            CarParkID = lane.CarParkID;
            RSSI = lane.RSSI;
            Type = lane.Type;
            LaneGroupID = lane.LaneGroupID;
            LaneGroupDelay = lane.LaneGroupDelay;
            DetectionType = lane.DetectionType;
            SortOrder = lane.SortOrder;
            Name = lane.Name;
            ShortName = lane.ShortName;
            BeaconSensitivity = lane.BeaconSensitivity;
            LaneSensitivity = lane.LaneSensitivity;
            MinRSSI = lane.MinRSSI;
            MinDetectionSecs = lane.MinDetectionSecs;
            MaxDetectionSecs = lane.MaxDetectionSecs;
            RetrySecs = lane.RetrySecs;
            lane.LaneBeacons.ForEach(b =>
            {
                LaneBeaconModel clBeacon = b.Clone();
                LaneBeacons.Add(clBeacon);
            });
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone points to the same LaneBeacons list and beacon
        /// objects, so changes to them show in both lanes.
        /// </summary>
        public LaneModel Clone()
        {
            return (LaneModel)this.MemberwiseClone();
        }

        public enum LaneDetectionType
        {
            detectAll = 1,
            detectClosest = 2
        }

        /// <summary>
        /// Each alias below has the same number as an original name, so either name compares equal,
        /// and ToString on such a value may return either name.
        /// </summary>
        public enum LaneType
        {
            entryLane = 1,
            exitLane = 2,
            pedesLane = 3,
            nestedEntryLane = 4,
            nestedExitLane = 5,
            nestedSoftLane = 6,
            // Names the Android lane screen uses for the same numbers.
            Enter = entryLane,
            Exit = exitLane,
            AfterHoursDoor = pedesLane,
            SoftEnter = nestedEntryLane,
            SoftExit = nestedExitLane,
            NestedSoftLane = nestedSoftLane
        }
    }

    public class LaneBeaconModel
    {
        [JsonProperty(PropertyName = "laneBeaconId")]
        public int LaneBeaconID { get; set; }

        [JsonProperty(PropertyName = "beaconId")]
        public string BeaconID { get; set; }

        [JsonProperty(PropertyName = "beaconName")]
        public string BeaconName { get; set; }

        [JsonProperty(PropertyName = "beaconSerialNo")]
        public string BeaconSerialNo { get; set; }

        [JsonProperty(PropertyName = "rssi")]
        public Int64 RSSI { get; set; }

        [JsonProperty(PropertyName = "rssiSmoothed")]
        public Int64 RSSISmoothed { get; set; }

        [JsonProperty(PropertyName = "proximity")]
        public Int64 Proximity { get; set; }

        [JsonProperty(PropertyName = "accuracy")]
        public decimal Accuracy { get; set; }

        [JsonProperty(PropertyName = "measuredPowerAt1Meter")]
        public Int64 MeasuredPowerAt1Meter { get; set; }

        [JsonIgnore]
        public List<LaneBeaconModel> History { get; set; }

        public LaneBeaconModel()
        {
            History = new List<LaneBeaconModel>();
        }

        /// <summary>
        /// The clone's History is null, not an empty list, so code reading History on a clone must
        /// allow for null.
        /// </summary>
        public LaneBeaconModel Clone()
        {
            LaneBeaconModel clBeacon = (LaneBeaconModel)this.MemberwiseClone();

            // Do not copy history
            clBeacon.History = null;

            return clBeacon;
        }
    }

    public class LatLngModel
    {
        [JsonProperty(PropertyName = "latitude")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public double Longitude { get; set; }

        public LatLngModel()
        {

        }

        public LatLngModel(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public class MenuItem
    {
        public string Title { get; set; }

        public string Desc { get; set; }

        public bool HasErrorTip { get; set; }

        public Action OnAction { get; set; }
    }

    public class NotificationModel
    {
        public string Identifier { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }
    }

    public class EnterGeoFenceNotificationModel : NotificationModel
    {
        public int CarParkId { get; set; }

        public int LaneGroupId { get; set; }

        public string CarParkName { get; set; }
    }
}
