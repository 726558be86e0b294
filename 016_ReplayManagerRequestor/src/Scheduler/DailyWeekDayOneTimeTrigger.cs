/*
 * Keeps DailyOneTimeTrigger's daily fire time but skips Saturdays and Sundays by asking the base
 * for the occurrence after each weekend result. The base returns a time strictly later than its
 * argument, so each pass moves forward one day.
 */
using System;

namespace ReplayManagerRequestor.Scheduler
{
    [Serializable]
    public class DailyWeekDayOneTimeTrigger : DailyOneTimeTrigger
    {
        public DailyWeekDayOneTimeTrigger(string name, string group, DateTime startTime)
            : base(name, group, startTime, 1)
        {
            
        }

        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            var nextTime = base.NextFireTimeLocal(afterTimeLocal);
            while (nextTime.DayOfWeek == DayOfWeek.Saturday || nextTime.DayOfWeek == DayOfWeek.Sunday)
            {
                nextTime = base.NextFireTimeLocal(nextTime);
            }

            return nextTime;
        }
    }
}
