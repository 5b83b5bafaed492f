using System;
using UnityEngine;

namespace uxLib
{
    /// <summary>
    /// Local notifications singleton: the platform's implementation schedules them with the system.
    /// </summary>
    public abstract class LocalNotifications
    {
        private static LocalNotifications _instance;

        public static LocalNotifications Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        _instance = new LocalNotifications_Android();
                    }
                    else
                    {
                        _instance = new LocalNotifications_NA();
                    }
                }
                return _instance;
            }
        }

        protected LocalNotifications()
        {
        }

        public abstract void Init();

        public abstract bool IsInited { get; }

        public abstract bool IsSupported { get; }

        public abstract void ScheduleNotification(LocalNotification notification, DateTime date);

        public abstract void UnscheduleNotification(string id);

        public abstract void UnscheduleAllNotifications();

        public abstract int ScheduledNotificatonsCount { get; }

        /// <summary>
        /// Schedules a notification with the application's name as its title.
        /// The platforms here show no badge: badgeNumber is not kept.
        /// </summary>
        public void ScheduleNotification(string id, string text, int badgeNumber, DateTime date)
        {
            ScheduleNotification(new LocalNotification(id, Application.productName, text), date);
        }

        /// <summary>
        /// Removes every scheduled notification.
        /// </summary>
        public void Clear()
        {
            UnscheduleAllNotifications();
        }
    }
}
