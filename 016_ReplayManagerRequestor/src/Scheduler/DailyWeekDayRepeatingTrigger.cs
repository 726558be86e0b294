/*
 * Runs DailyRepeatingTrigger's daily window every day but steps past weekends. Any Saturday or
 * Sunday result is fed back as the new after time, so the next in-window slot is tried until a
 * weekday one comes up.
 */
using System;

namespace ReplayManagerRequestor.Scheduler
{
    [Serializable]
    public class DailyWeekDayRepeatingTrigger : DailyRepeatingTrigger
    {
        public DailyWeekDayRepeatingTrigger(string name, string group, DateTime startTime, DateTime endTime, int repeatsEveryXMinutes)
            : base(name, group, startTime, endTime, 1, repeatsEveryXMinutes)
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
