using System;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Base for triggers that fire every minuteInterval minutes inside a daily window given by the
    /// time-of-day parts of startTime and endTime.
    /// </summary>
    public abstract class BaseRepeatingTrigger : BaseTrigger
    {
        protected DateTime endTime;
        protected int minuteInterval;
        protected bool invertTimingWindow;
        protected TimeSpan startingTimeOffset;
        protected TimeSpan endingTimeOffset;

        public BaseRepeatingTrigger(string name, string group, DateTime startTime, DateTime endTime, int minuteInterval)
            : base(name, group, startTime)
        {
            this.endTime = endTime;
            this.minuteInterval = minuteInterval;

            // A start later than the end means the window wraps midnight, e.g. 22:00 to 02:00.
            this.invertTimingWindow = startTime.TimeOfDay > endTime.TimeOfDay;

            // Only the time of day is kept, so the window can be laid on any date.
            this.startingTimeOffset = startTime - startTime.Date;
            this.endingTimeOffset = endTime - endTime.Date;
        }

        /// <summary>
        /// Returns -1 when nextTime is before the window (or in the gap of a wrapped window), 1
        /// when it is after, and 0 when it is inside; the edges count as inside.
        /// </summary>
        protected int IsInOccuranceWindow(DateTime nextTime)
        {
            DateTime startTimeToCompare = nextTime.Date.Add(this.startingTimeOffset);
            DateTime endTimeToCompare = nextTime.Date.Add(this.endingTimeOffset);

            if (this.invertTimingWindow)
            {
                //we want to reset if the next time is between the ending and the starting
                if (nextTime > endTimeToCompare && nextTime < startTimeToCompare)
                {
                    // A wrapped window has no "after" on the same date; the gap between end and
                    // start is the only time outside it.
                    return -1;
                }
                return 0;
            }
            else
            {
                //if were are before the window
                if (nextTime < startTimeToCompare)
                {
                    return -1;
                }

                //if we are after the window
                if (nextTime > endTimeToCompare)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Steps minuteInterval minutes from fromTime and returns the first in-window time on the
        /// same calendar day, or null once the day ends or the window is passed.
        /// </summary>
        protected DateTime? GetNextDailyOccurence(DateTime fromTime)
        {
            var workingTime = fromTime;
            var originalDay = fromTime.Day;
            while (workingTime.Day == originalDay)
            {
                //we need to handle the date time stuff ourselves since bad things will happen if we try to add this directly to the time since we are looking at only the date
                workingTime = workingTime.AddMinutes(this.minuteInterval);

                //see if we've gone too far
                if (workingTime.Day != originalDay)
                {
                    // Crossing midnight ends the search; the caller moves on to the next repeat
                    // day.
                    return null;
                }

                //skip times that do not exist locally (DST spring forward)
                if (!TimeZoneInfo.Local.IsInvalidTime(workingTime))
                {
                    //check to see if we are within our window yet
                    var inWindowStatus = this.IsInOccuranceWindow(workingTime);
                    // Times before the window (-1) are stepped over, which also covers the gap of
                    // a wrapped window.
                    if (inWindowStatus > 0)
                    {
                        //we've gone past the end...
                        return null;
                    }
                    else if (inWindowStatus == 0)
                    {
                        return workingTime;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Minute of the day for the first fire. For a wrapped window it is the earliest slot after
        /// midnight that stays on the interval grid, e.g. start 22:00 (1320) with a 60-minute
        /// interval gives 0, and with 50 gives 20.
        /// </summary>
        protected int GetStartingOffset()
        {
            if (!this.invertTimingWindow)
            {
                return (int)this.startingTimeOffset.TotalMinutes;
            }

            int baseMinutes = (int)this.startingTimeOffset.TotalMinutes;
            // A non-positive minuteInterval never leaves this loop.
            while (baseMinutes >= 0)
            {
                baseMinutes -= this.minuteInterval;
            }
            baseMinutes += this.minuteInterval;
            return baseMinutes;
        }
    }
}
