/*
 * Declares notification handling: posting local notifications from a model or a server notice,
 * handling remote messages, registering a device token, and removing notifications.
 */
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.DI
{
    public interface INotify
    {
        void PostLocalNotification(NotificationModel message);
        void PostLocalNotification(NoticeResponse notice);

        void PostRemoteNotification(object message);
        void RegisterWithDeviceToken(object deviceToken);
        void RequestRemoveNotificaitons();
    }
}
