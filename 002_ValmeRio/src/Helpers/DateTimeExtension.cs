/*
 * Rounds a time up to the next multiple of a minute interval, then clears the seconds and any
 * smaller parts.
 */
using System;

namespace ValmeRio.Helpers
{
    public static class DateTimeExtension
    {
        public static DateTime Round(this DateTime dateTime, uint interval, string key)
        {
            var result = dateTime;
            if (key == "minutes") {
                var new_minute = dateTime.Minute;
                // For example, 9:50 with interval 15 gives 15+3*15=60, so 10 minutes are added and
                // AddMinutes carries over to 10:00. A zero interval throws on the modulo, and keys
                // other than "minutes" only truncate.
                if (dateTime.Minute % interval > 0)
                    new_minute = (int)(interval + (dateTime.Minute/interval)*interval);
                var diff = new_minute - dateTime.Minute;
                result = dateTime.AddMinutes(diff);
            }
            return new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, 0, result.Kind);
        }
    }
}
