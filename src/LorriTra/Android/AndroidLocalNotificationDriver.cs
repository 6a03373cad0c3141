/*
 * Android version of the local notification driver; all three interface members have empty bodies,
 * so scheduling or cancelling notifications does nothing on this platform.
 */
using LorriTra;
using System;

namespace LorriTra.Android
{
    public class AndroidLocalNotificationDriver : ILocalNotificationDriver
    {
        #region ILocalNotificationDriver implementation

        public void ScheduleLocalNotification(LocalNotificationModel notification, TimeSpan delay)
        {
        }

        public void CancelLocalNotification(LocalNotificationModel notification)
        {
        }

        public void CancelAllLocalNotifications()
        {
            
        }
        
        #endregion
    }
}
