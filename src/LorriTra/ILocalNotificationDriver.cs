namespace LorriTra
{
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Contract for scheduling a local notification after a delay and for cancelling one or all of
    /// them.
    /// </summary>
    public interface ILocalNotificationDriver
	{
		void ScheduleLocalNotification(LocalNotificationModel notification, System.TimeSpan delay);
        void CancelLocalNotification(LocalNotificationModel notification);
        void CancelAllLocalNotifications();
    }
}
