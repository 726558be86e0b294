using System;
using Quartz;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.Jobs;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Represents a recurring trigger that gets fired on a set day of the month every X month(s).
    /// </summary>
    [Serializable]
    public class MonthlyDayRepeatingTrigger : BaseRepeatingTrigger
    {
        /// <summary>
        /// The day of the month to fire the trigger on.
        /// </summary>
        protected int day;
        /// <summary>
        /// The number of months to occur on.
        /// </summary>
        protected int occurEveryXMonths;

        /// <summary>
        /// Constructs a new instance of the MonthlyDayRepeatingTrigger class.
        /// </summary>
        /// <param name="name">A name name used to identify this instance.</param>
        /// <param name="group">The group name the trigger is associated with.</param>
        /// <param name="startTime">The time to first fire the trigger.</param>
        /// <param name="endTime">The latest time to fire the trigger.</param>
        /// <param name="day">The day number of each month to fire the trigger on.</param>
        /// <param name="occurEveryXMonths">The number of months between each occurance.</param>
        /// <param name="repeatsEveryXMinutes">The number of minutes between each occurance.</param>
        public MonthlyDayRepeatingTrigger(string name, string group, DateTime startTime, DateTime endTime,
            int day, int occurEveryXMonths, int repeatsEveryXMinutes)
            : base(name, group, startTime, endTime, repeatsEveryXMinutes)
        {
            this.day = day;
            this.occurEveryXMonths = occurEveryXMonths;
        }

        /// <summary>
        /// Indicates the next time this instance will be fired.
        /// </summary>
        /// <param name="afterTimeLocal">The time this instance was last run.</param>
        /// <returns>The next time the trigger will be fired.  Or startTime if no more occurences.</returns>
        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            // With no previous run, find the last slot of today's minute grid before now, so the
            // search below returns the current or next slot rather than skipping one.
            if (!afterTimeLocal.HasValue) //This is a repeating schedule, lets start 'er up!
            {
                afterTimeLocal = DateTime.Now.Date.Add(startingTimeOffset);
                while (afterTimeLocal < DateTime.Now)
                    afterTimeLocal = afterTimeLocal.Value.AddMinutes(minuteInterval);
                // Step back one interval because the loop overshoots to the first slot at or after
                // now.
                afterTimeLocal = afterTimeLocal.Value.AddMinutes(-minuteInterval);
            }

            if (startTime > afterTimeLocal)
                afterTimeLocal = startTime.AddTicks(-1);

            DateTime lastFiredOfMonth = startTime.Date.AddDays(-startTime.Day + 1);
            DateTime runTimeOfMonth = afterTimeLocal.Value.AddDays(-afterTimeLocal.Value.Day + 1).Date;

            // Find the first month in the cycle that is not before the run month and is long
            // enough to hold the day.
            while (lastFiredOfMonth.Date < runTimeOfMonth || DateTime.DaysInMonth(lastFiredOfMonth.Year, lastFiredOfMonth.Month) < day)
            {
                lastFiredOfMonth = lastFiredOfMonth.AddMonths(occurEveryXMonths);
                if (lastFiredOfMonth.Year == maxYear) //give up!
                    return startTime;
            }

            lastFiredOfMonth = lastFiredOfMonth.AddDays(day - 1);

            int mintuesOffsetFromMidnight = GetStartingOffset();
            DateTime nextstartTime = lastFiredOfMonth.AddMinutes(mintuesOffsetFromMidnight);
            DateTime? nextFireTime = nextstartTime;
            // Walk the minute slots of the chosen day until one is after the last run and is a
            // valid local time.
            while (!nextFireTime.HasValue || nextFireTime.Value <= afterTimeLocal.Value || TimeZoneInfo.Local.IsInvalidTime(nextFireTime.Value))
            {
                nextFireTime = GetNextDailyOccurence(nextstartTime);
                // No more slots in the daily window: jump to the day in the next cycle month that
                // has it and take its first slot without further checks.
                if (!nextFireTime.HasValue)
                {
                    lastFiredOfMonth = nextstartTime.AddDays(-nextstartTime.Day + 1).Date;
                    nextstartTime = lastFiredOfMonth.AddMonths(occurEveryXMonths);
                    while (DateTime.DaysInMonth(nextstartTime.Year, nextstartTime.Month) < day)
                        nextstartTime = nextstartTime.AddMonths(occurEveryXMonths);
                    nextstartTime = nextstartTime.AddDays(day - 1);
                    nextstartTime = nextstartTime.AddMinutes(mintuesOffsetFromMidnight);
                    nextFireTime = nextstartTime;
                    // The break means the new month's first slot is returned even if it falls on a
                    // skipped local time.
                    break;
                }
                nextstartTime = nextFireTime.Value;
            }
            return nextFireTime.Value;
        }
    }
}
