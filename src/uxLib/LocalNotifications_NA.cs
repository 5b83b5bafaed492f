/*
 * Fallback notification backend. Init does nothing, so IsInited stays false. Scheduling and
 * unscheduling calls are ignored, and the count is always zero. Callers can check IsSupported,
 * which is false, before relying on notifications.
 */
using System;

namespace uxLib
{
	internal class LocalNotifications_NA : LocalNotifications 
	{
		public LocalNotifications_NA()
		{
		}

        public override void Init()
        {

        }

        public override bool IsInited
        {
            get { return false; }
        }

        public override bool IsSupported
        {
            get { return false; }
        }

        public override void ScheduleNotification(LocalNotification notification, DateTime date)
        {
        }

        public override void UnscheduleNotification(string id)
        {
        }

        public override void UnscheduleAllNotifications()
        {

        }

        public override int ScheduledNotificatonsCount
        {
            get { return 0; }
        }

	}
}
