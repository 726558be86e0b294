using System;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Fires once at the start time of day every repeatEveryXDays days.
    /// </summary>
    [Serializable]
    public class DailyOneTimeTrigger : BaseTrigger
    {
        protected int repeatEveryXDays;

        public DailyOneTimeTrigger(string name, string group, DateTime startTime, int repeatEveryXDays)
            : base(name, group, startTime)
        {
            this.repeatEveryXDays = repeatEveryXDays;
        }

        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            if (!afterTimeLocal.HasValue)
            {
                afterTimeLocal = DateTime.Now;
            }

            //if we have yet to hit the start time, the start time is the next fire time
            if (this.startTime > afterTimeLocal)
            {
                return this.startTime;
            }

            //get the rounded day count from the start
            var dayCountFromStart = (long)Math.Round((afterTimeLocal.Value - this.startTime).TotalMilliseconds / TimeSpan.FromDays(1).TotalMilliseconds);
            //truncate it down to the nearest repeatEveryXDays
            dayCountFromStart = (dayCountFromStart / this.repeatEveryXDays) * this.repeatEveryXDays;
            var nextTime = this.startTime.AddDays(dayCountFromStart);

            //if the nextTime isn't acceptable
            while (nextTime <= afterTimeLocal.Value || TimeZoneInfo.Local.IsInvalidTime(nextTime))
            {
                nextTime = nextTime.AddDays(this.repeatEveryXDays);
            }

            return nextTime;
        }
    }
}
