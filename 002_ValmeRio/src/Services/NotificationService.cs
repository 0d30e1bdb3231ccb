/*
 * An abstract INotify base that each platform subclasses. It has no code of its own, so a subclass
 * must supply local posting from a NotificationModel or a NoticeResponse, remote posting, token
 * registration and removal.
 */
using ValmeRio.DI;
using ValmeRio.Models;
using ValmeRio.Services.ApiCommon;

namespace ValmeRio.Services
{
    /// <summary>
    /// Posts the app's notifications; each platform supplies its own.
    /// </summary>
    public abstract class NotificationService : INotify
    {
        public abstract void PostLocalNotification(NotificationModel message);
        public abstract void PostLocalNotification(NoticeResponse notice);
        public abstract void PostRemoteNotification(object message);
        public abstract void RegisterWithDeviceToken(object deviceToken);
        public abstract void RequestRemoveNotificaitons();
    }
}
