/*
 * Implements local notifications on Android by forwarding each call as a static method call on a
 * Java class. Init must run first, because it creates the Java class handle. Until then every
 * operation logs a message and returns without acting, and the count reads zero. Scheduling passes
 * the id, title, text and a timestamp multiplied by 1000 to the Java side.
 */
using UnityEngine;
using System;

namespace uxLib
{
	internal class LocalNotifications_Android : LocalNotifications 
	{
        AndroidJavaClass _bridge;

		public LocalNotifications_Android() : base()
		{
		}

        /// <summary>
        /// Repeated calls reuse the existing handle, so Init can safely run more than once.
        /// </summary>
        public override void Init()
        {
            if (_bridge == null)
            {
                _bridge = new AndroidJavaClass("com.uxlib.base.localnotifications.LocalNotifications");
            }
        }

        public override bool IsInited
        {
            get { return (_bridge != null); }
        }

        public override bool IsSupported
        {
            get { return true; }
        }

        public override void ScheduleNotification(LocalNotification notification, DateTime date)
        {
            if (IsInited == false)
            {
                Debug.Log("LocalNotifications is not inited");
                return;
            }

            // The cast binds before the multiplication, so any fractional part of the timestamp is
            // dropped first: 12.9 becomes 12, then 12000.
            long time = (long)DateTimeExtension.ToUnixTimestamp (date) * 1000;

            _bridge.CallStatic("schedule", 	
                                notification.Id,
                                notification.Title,
                                notification.Text,                       
                                time);
        }

        public override void UnscheduleNotification(string id)
        {
            if (IsInited == false)
            {
                Debug.Log("LocalNotifications is not inited");
                return;
            }

            _bridge.CallStatic("unschedule", id);
        }

        public override void UnscheduleAllNotifications()
        {
            if (IsInited == false)
            {
                Debug.Log("LocalNotifications is not inited");
                return;
            }

            _bridge.CallStatic("unscheduleAll");
        }

        public override int ScheduledNotificatonsCount
        {
            get 
            {
                if (IsInited == false)
                {
                    Debug.Log("LocalNotifications is not inited");
                    return 0;
                }

                // The count is fetched from the Java side each time it is read, not cached here.
                return _bridge.CallStatic<int>("count");
            }
        }
	}
}
