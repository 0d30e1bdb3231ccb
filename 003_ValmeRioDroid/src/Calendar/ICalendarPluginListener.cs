using Org.Json;

namespace ValmeRio.Droid.Calendar
{
    /// <summary>
    /// Receives the data of a tapped calendar notification.
    /// </summary>
    public interface ICalendarPluginListener
    {
        void OnSuccess(JSONObject data);
    }
}
