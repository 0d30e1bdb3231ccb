using System;

namespace ValmeRio.Models
{
    /// <summary>
    /// One ranged beacon with its latest reading. A negative RSSI is a real reading; 0 means none.
    /// </summary>
    public class BeaconModel
    {
        public string BeaconID { get; set; }
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public long RSSI { get; set; }
        public long Proximity { get; set; }
        public decimal Accuracy { get; set; }
        public long MeasuredPowerAt1Meter { get; set; }

        /// <summary>
        /// Takes the newer reading of the same beacon and returns whether it differs from the one
        /// held so far.
        /// </summary>
        public bool Update(BeaconModel beacon, DateTime timestampUTC)
        {
            bool changed = RSSI != beacon.RSSI || Proximity != beacon.Proximity || Accuracy != beacon.Accuracy;

            Name = beacon.Name;
            SerialNumber = beacon.SerialNumber;
            RSSI = beacon.RSSI;
            Proximity = beacon.Proximity;
            Accuracy = beacon.Accuracy;
            MeasuredPowerAt1Meter = beacon.MeasuredPowerAt1Meter;

            return changed;
        }
    }
}
