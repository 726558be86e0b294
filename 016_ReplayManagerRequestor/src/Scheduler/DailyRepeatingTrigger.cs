/*
 * Fires every minuteInterval minutes inside a daily time window, on every repeatEveryXDays-th day.
 * It starts from the latest whole period at or before the after time, then walks forward with
 * GetNextDailyOccurence. When a day's window runs out, it jumps to the next period.
 */
using System;

namespace ReplayManagerRequestor.Scheduler
{
    [Serializable]
    public class DailyRepeatingTrigger : BaseRepeatingTrigger
    {
        protected int repeatEveryXDays;

        public DailyRepeatingTrigger(string name, string group, DateTime startTime, DateTime endTime, int repeatEveryXDays, int minuteInterval)
            : base(name, group, startTime, endTime, minuteInterval)
        {
            this.repeatEveryXDays = repeatEveryXDays;
        }

        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            if (!afterTimeLocal.HasValue)
            {
                afterTimeLocal = DateTime.Now;
            }

            var startingTime = this.startTime;
            var startingOffset = this.GetStartingOffset();

            if (this.invertTimingWindow)
            {
                // For a window that wraps past midnight, the first fire is the end date's midnight
                // plus the earliest grid minute. For example, start 22:00 and interval 90 give
                // 1320 minus 90 repeatedly to −30, then +90, so 01:00.
                startingTime = this.endTime.Date.AddMinutes(startingOffset);
                if (startingTime > afterTimeLocal.Value)
                {
                    return startingTime;
                }
            }

            if (startingTime > afterTimeLocal.Value)
            {
                return startingTime;
            }

            // Whole periods elapsed, truncated: with repeatEveryXDays 2 and 5.5 days elapsed, 1
            // period of 2 days.
            var dayCountFromStart = (long)(afterTimeLocal.Value - startingTime).TotalMilliseconds;
            dayCountFromStart = dayCountFromStart / (long)(TimeSpan.FromDays(1).TotalMilliseconds * this.repeatEveryXDays);
            var baseTime = startingTime.AddMilliseconds(dayCountFromStart * TimeSpan.FromDays(this.repeatEveryXDays).TotalMilliseconds);

            DateTime? nextTime = baseTime;

            // A null or not-yet-later result keeps the loop going; only a time strictly after
            // afterTimeLocal ends it.
            while (nextTime == null || nextTime.Value <= afterTimeLocal.Value)
            {
                nextTime = this.GetNextDailyOccurence(baseTime);
                //handle going too far down the road on the current day, need to increment repeater and start over
                if (!nextTime.HasValue)
                {
                    // The window on this day is used up, so it moves to the next period's day at
                    // the first grid minute; that time is itself a candidate.
                    baseTime = baseTime.Date.AddDays(this.repeatEveryXDays).AddMinutes(startingOffset);
                    nextTime = baseTime;
                }
                else
                {
                    //set the base time to the next time, so that we start reasonably close to what we need to (bootstrap set)
                    baseTime = nextTime.Value;
                }
            }

            return nextTime.Value;
        }
    }
}
