using System;
using Quartz;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Represents a recurring trigger that gets fired on a set day of each occur X month(s).
    /// </summary>
    [Serializable]
    public class MonthlyDayOneTimeTrigger : BaseTrigger
    {
        /// <summary>
        /// The number of months to occur on.
        /// </summary>
        protected int occurEveryXMonths;
        /// <summary>
        /// The day of the month to fire the trigger on.
        /// </summary>
        protected int day;

        /// <summary>
        /// Constructs a new instance of the MonthlyDayOneTimeTrigger class.
        /// </summary>
        /// <param name="name">A name name used to identify this instance.</param>
        /// <param name="group">The group name the trigger is associated with.</param>
        /// <param name="startTime">The time to first fire the trigger.</param>
        /// <param name="day">The day number of each month to fire the trigger on.</param>
        /// <param name="occurEveryXMonths">The number of months between each occurance.</param>
        public MonthlyDayOneTimeTrigger(string name, string group, DateTime startTime, int day, int occurEveryXMonths)
            : base(name, group, startTime)
        {
            this.occurEveryXMonths = occurEveryXMonths;
            this.day = day;
        }

        /// <summary>
        /// Indicates the next time this instance will be fired.
        /// </summary>
        /// <param name="afterTimeLocal">The time this instance was last run.</param>
        /// <returns>The next time the trigger will be fired.  Or startTime if no more occurences.</returns>
        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            DateTime nextFireTime = DateTime.Now;

            if (!afterTimeLocal.HasValue)
                afterTimeLocal = DateTime.Now;

            // A start time still in the future wins, moved forward to the day in its month, or to a
            // later month when its month is too short for the day, the day has already passed in
            // that month, or the time does not exist locally.
            if (startTime > afterTimeLocal)
            {
                nextFireTime = startTime;
                bool moveToNextMonth = DateTime.DaysInMonth(nextFireTime.Year, nextFireTime.Month) < day || nextFireTime.Day > day;
                if (!moveToNextMonth && nextFireTime.Day < day)
                    nextFireTime = nextFireTime.AddDays(day - nextFireTime.Day);
                while (moveToNextMonth || TimeZoneInfo.Local.IsInvalidTime(nextFireTime))
                {
                    // Go to the first of the month, step the interval, then land on the requested
                    // day; e.g. day 31 from 15 Jan with a 1-month interval skips Feb and gives 31
                    // Mar.
                    nextFireTime = nextFireTime.AddDays(-nextFireTime.Day + 1).AddMonths(occurEveryXMonths);
                    while (DateTime.DaysInMonth(nextFireTime.Year, nextFireTime.Month) < day)
                        nextFireTime = nextFireTime.AddMonths(occurEveryXMonths);
                    nextFireTime = nextFireTime.AddDays(day - 1);
                    moveToNextMonth = false;
                }
                return nextFireTime;
            }

            // Both values are reduced to the first of their month so months compare whole,
            // stepping from the start month by the interval so only months in the cycle are
            // considered.
            DateTime lastFiredOfMonth = startTime.AddDays(-startTime.Day + 1);
            DateTime runTimeOfMonth = afterTimeLocal.Value.Date.AddDays(-afterTimeLocal.Value.Day + 1);
            // Keep stepping while the month is before the run month, is too short for the day, or
            // its day is not after the last run.
            while (lastFiredOfMonth < runTimeOfMonth || DateTime.DaysInMonth(lastFiredOfMonth.Year, lastFiredOfMonth.Month) < day
                || lastFiredOfMonth.AddDays(day - 1) < afterTimeLocal)
            {
                lastFiredOfMonth = lastFiredOfMonth.AddMonths(occurEveryXMonths);

                // maxYear bounds the search; returning startTime signals no further occurrence.
                if (lastFiredOfMonth.Year == maxYear) //give up!
                    return startTime;
            }

            nextFireTime = lastFiredOfMonth.AddDays(day - 1);

            // Strictly after the last run, and never on a local time skipped by a daylight saving
            // change.
            while (nextFireTime <= afterTimeLocal.Value || TimeZoneInfo.Local.IsInvalidTime(nextFireTime))
            {
                // Date drops the time of day here, so the start time's time of day is added back
                // below.
                nextFireTime = nextFireTime.AddDays(-nextFireTime.Day + 1).Date.AddMonths(occurEveryXMonths);
                while (DateTime.DaysInMonth(nextFireTime.Year, nextFireTime.Month) < day)
                    nextFireTime = nextFireTime.AddMonths(occurEveryXMonths);
                nextFireTime = nextFireTime.AddDays(day - 1);
                nextFireTime = nextFireTime.Add(startTime - startTime.Date);
                if (nextFireTime.Year == maxYear) //give up!
                    return startTime;
            }

            return nextFireTime;
        }
    }
}
