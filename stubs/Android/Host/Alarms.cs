// Part of the Android stand-in: alarms set through AlarmManager, fired by the host's clock.
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Host
{
    public static partial class Host
    {
        sealed class Alarm
        {
            public long Due;
            public long Interval;
            public PendingIntent Operation;
        }

        static readonly List<Alarm> alarms = new List<Alarm>();
        static long wallStartMillis;

        internal static void SetAlarm(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            // In this stub the elapsed-time alarm types count milliseconds from launch on the host
            // clock, unlike Android, where they count from boot.
            var due = type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? triggerAtMillis - wallStartMillis : triggerAtMillis;
            lock (alarms)
            {
                alarms.RemoveAll(a => a.Operation == operation);
                alarms.Add(new Alarm { Due = due, Interval = intervalMillis, Operation = operation });
            }
        }

        internal static void CancelAlarm(PendingIntent operation)
        {
            lock (alarms)
            {
                alarms.RemoveAll(a => a.Operation == operation);
            }
        }

        /// <summary>Fires the earliest alarm due by <paramref name="until"/>, moving the clock to it; repeating alarms are set again.</summary>
        static bool RunNextAlarm(long until)
        {
            Alarm next;
            long fireAt;
            lock (alarms)
            {
                next = alarms.OrderBy(a => a.Due).FirstOrDefault();
                if (next == null || next.Due > until)
                {
                    return false;
                }
                fireAt = System.Math.Max(next.Due, NowMillis);
                if (next.Interval > 0)
                {
                    next.Due = fireAt + next.Interval;
                }
                else
                {
                    alarms.Remove(next);
                }
            }
            NowMillis = fireAt;
            Post(next.Operation.Send);
            return true;
        }

        static void ResetAlarms()
        {
            lock (alarms)
            {
                alarms.Clear();
            }
            wallStartMillis = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
