/*
 * Declares the callbacks an implementer receives when a site is entered or exited and when beacons
 * are entered, exited or ranged.
 */
using System.Collections.Generic;
using ValmeRio.Models;

namespace ValmeRio.DI
{
    public interface IBlueCatsSDKInterfaceServiceCallback
    {
        void didEnterSite(BCSiteModel site);
        void didExitSite(BCSiteModel site);
        void didEnterBeacons(IList<BeaconModel> beacons);
        void didExitBeacons(IList<BeaconModel> beacons);
        void didRangeBeacons(IList<BeaconModel> beacons);
    }
}
