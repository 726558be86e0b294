using System;
using Quartz;
using Galnoren.Common.Logging;
using ReplayManagerAPI;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Represents a recurring trigger that gets fired on a set days of the week every X week(s).
    /// </summary>
    [Serializable]
    public class WeeklyOneTimeTrigger : BaseTrigger
    {
        /// <summary>
        /// A bit mask that represents the days of the week to fire the trigger.
        /// </summary>
        protected WeekDays days;
        /// <summary>
        /// The number of weeks to occur on.
        /// </summary>
        protected int weekInterval;

        /// <summary>
        /// Constructs a new instance of the WeeklyOneTimeTrigger class.
        /// </summary>
        /// <param name="name">A name name used to identify this instance.</param>
        /// <param name="group">The group name the trigger is associated with.</param>
        /// <param name="startTime">The time to first fire the trigger.</param>
        /// <param name="days">A bit mask that represents the days of the week to fire on.</param>
        /// <param name="occursEveryXWeeks">The number of weeks between each occurance.</param>
        public WeeklyOneTimeTrigger(string name, string group, DateTime startTime, WeekDays days, int occursEveryXWeeks) 
            : base(name, group, startTime)
        {
            this.days = days;
            this.weekInterval = occursEveryXWeeks;
        }

        /// <summary>
        /// Indicates the next time this instance will be fired.
        /// </summary>
        /// <param name="afterTimeLocal">The time this instance was last run.</param>
        /// <returns>The next time the trigger will be fired.  Or startTime if no more occurences.</returns>
        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            if (!afterTimeLocal.HasValue)
                afterTimeLocal = DateTime.Now;

            if (startTime > afterTimeLocal)
                afterTimeLocal = startTime.AddTicks(-1);

            // Whole days since start, rounded, then cut down to a multiple of the week interval;
            // e.g. 17 days with a 2-week interval gives 14.
            long w = (long) Math.Round((afterTimeLocal.Value - startTime).TotalMilliseconds / TimeSpan.FromDays(1).TotalMilliseconds) / (weekInterval * 7) * weekInterval * 7;

            DateTime nextfireTime = startTime.AddDays(w);
            while (nextfireTime <= afterTimeLocal.Value || !IsSelectedDay(nextfireTime) || TimeZoneInfo.Local.IsInvalidTime(nextfireTime))
            {
                // After Sunday, jump over the weeks outside the cycle: back 7 days, forward the
                // full interval, then the day step below reaches Monday.
                if (nextfireTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    DateTime tmpDateTime = nextfireTime.AddDays(-7);
                    nextfireTime = tmpDateTime.AddDays(weekInterval * 7);
                }
                nextfireTime = nextfireTime.AddDays(1.0);

                // maxYear bounds the search, e.g. when no day bit is set; startTime signals no
                // more occurrences.
                if (nextfireTime.Year > maxYear) //give up!
                    return startTime;
            }

            return nextfireTime;
        }

        /// <summary>
        /// Tests the weekday against the bit mask, so any combination of days can be selected.
        /// </summary>
        private bool IsSelectedDay(DateTime nextTime)
        {
            if (nextTime.DayOfWeek == DayOfWeek.Monday)
                return (days & WeekDays.Monday) > 0;
            else if (nextTime.DayOfWeek == DayOfWeek.Tuesday)
                return (days & WeekDays.Tuesday) > 0;
            else if (nextTime.DayOfWeek == DayOfWeek.Wednesday)
                return (days & WeekDays.Wednesday) > 0;
            else if (nextTime.DayOfWeek == DayOfWeek.Thursday)
                return (days & WeekDays.Thursday) > 0;
            else if (nextTime.DayOfWeek == DayOfWeek.Friday)
                return (days & WeekDays.Friday) > 0;
            else if (nextTime.DayOfWeek == DayOfWeek.Saturday)
                return (days & WeekDays.Saturday) > 0;
            else if (nextTime.DayOfWeek == DayOfWeek.Sunday)
                return (days & WeekDays.Sunday) > 0;
            return false;
        }
    }
}
