/*
 * Declares geofence handling: placing one or several fences, reporting entry or exit by fence id,
 * getting a fence's notification, and asking for the current fence state.
 */
using System.Collections.Generic;
using ValmeRio.Models;

namespace ValmeRio.DI
{
    public interface IGeoFenceMonitor
    {
        void PlaceGeoFence(GeoFenceModel model);
        void PlaceGeoFence(List<GeoFenceModel> models);
        void EntryFence(string fenceId);
        void LeftFence(string fenceId);
        NotificationModel GetFenceNotification(string fenceId);
        void RequestGeoFenceState();
    }
}
