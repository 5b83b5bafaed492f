using System;

namespace uxLib
{
    public static class DateTimeExtension
    {
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since 1970-01-01 UTC. A date of unspecified kind is taken as local time.
        /// </summary>
        public static double ToUnixTimestamp(this DateTime date)
        {
            return (date.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }
    }
}
