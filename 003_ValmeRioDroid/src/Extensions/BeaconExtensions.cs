using Com.Bluecats.Sdk;
using ValmeRio.Models;

namespace ValmeRio.Droid.Extensions
{
    public static class BeaconExtensions
    {
        /// <summary>
        /// The id is the Eddystone UID or proximity UUID, followed by ":major" and ":minor" when
        /// present, the same form the background notice request sends, e.g. "uuid:12:3".
        /// </summary>
        public static BeaconModel ToModel(this IBCBeacon beacon)
        {
            var beaconID = beacon.IsEddystone ? beacon.Eddystone.Uid : beacon.ProximityUUIDString;
            if (beacon.Major != null) beaconID += $":{beacon.Major}";
            if (beacon.Minor != null) beaconID += $":{beacon.Minor}";

            return new BeaconModel
            {
                BeaconID = beaconID,
                RSSI = beacon.RSSI.LongValue()
            };
        }
    }
}
