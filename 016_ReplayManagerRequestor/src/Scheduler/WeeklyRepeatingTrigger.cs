/*
 * Schedules firings on chosen weekdays every N weeks, counting weeks from the trigger's start date
 * and treating Sunday as the last day of a week. NextFireTimeLocal first walks day by day from the
 * start of the current week period to the first selected day on or after the requested time. It
 * then steps through that day's repeats with the base class's GetStartingOffset and
 * GetNextDailyOccurence, skipping times that are not after the request or that do not exist in
 * local time. IsSelectedDay maps the weekday to the WeekDays flag set.
 */
using System;
using ReplayManagerAPI;

namespace ReplayManagerRequestor.Scheduler
{
    public class WeeklyRepeatingTrigger : BaseRepeatingTrigger
    {
        /// <summary>
        /// days is a WeekDays bit set tested with a bitwise AND; weekInterval is the number of
        /// weeks from one active week to the next.
        /// </summary>
        protected WeekDays days;
        protected int weekInterval;

        public WeeklyRepeatingTrigger(string name, string group, DateTime startTime, DateTime endTime, WeekDays days, int occursEveryXWeeks, int repeatsEveryXMinutes): base(name, group, startTime, endTime, repeatsEveryXMinutes)
        {
            this.days = days;
            weekInterval = occursEveryXWeeks;
        }

        /// <summary>
        /// A null afterTimeLocal means the current local time; any time before startTime searches
        /// from startTime itself.
        /// </summary>
        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            if (!afterTimeLocal.HasValue)
            {
                afterTimeLocal = DateTime.Now;
            }
            // Moving back one tick puts the request just before startTime, so a firing exactly at
            // startTime still passes the strictly-after test in the second loop.
            if (this.startTime > afterTimeLocal)
            {
                afterTimeLocal = this.startTime.AddTicks(-1);
            }
            // Counts whole week periods since startTime. With a 2-week interval and a request 20
            // days after the start, 20 / 14 truncates to 1, so the search starts 14 days after the
            // start, at midnight.
            long interval = (long)((long)((afterTimeLocal.Value - this.startTime).TotalMilliseconds) /
                (TimeSpan.FromDays(7).TotalMilliseconds * weekInterval));
            DateTime lastWeekStart = this.startTime.AddMilliseconds(interval * TimeSpan.FromDays(7 * weekInterval).TotalMilliseconds);
            lastWeekStart = lastWeekStart.Date;
            // Get the last selected day
            DateTime lastSelectedDay = afterTimeLocal.Value.Date;
            // Find a valid trigger date
            while (lastWeekStart < lastSelectedDay || (!IsSelectedDay(lastWeekStart)))
            {
                // On a Sunday the jump skips the weeks that are not active. The day becomes Sunday
                // − 7 + 7·weekInterval, then the next line adds one day. With an interval of 2
                // this lands on Monday eight days later; with an interval of 1 it is simply the
                // next day.
                if ((int)lastWeekStart.DayOfWeek == 0)
                {
                    DateTime previousWeek = lastWeekStart.AddDays(-7);
                    lastWeekStart = previousWeek.AddDays(weekInterval * 7);
                }
                lastWeekStart = lastWeekStart.AddDays(1);
                // Check to see if we are out of range
                if (lastWeekStart.Year > maxYear)
                {
                    return this.startTime;
                }
            }
            int offset = this.GetStartingOffset();
            lastSelectedDay = lastWeekStart.Date;
            lastWeekStart = lastSelectedDay.AddMinutes(offset);
            DateTime? dt = lastWeekStart;

            // Starts at the day's first offset and keeps advancing until the time is on a selected
            // day, strictly after the request, and valid in local time, which skips times inside a
            // daylight-saving gap.
            while (!dt.HasValue || (!IsSelectedDay(lastWeekStart)) || 
                (dt.Value <= afterTimeLocal.Value) || TimeZoneInfo.Local.IsInvalidTime(dt.Value))
            {
                dt = GetNextDailyOccurence(lastWeekStart);
                // A null result means the day has no more repeats, so the search moves to the next
                // day at the starting offset, with the same Sunday jump over inactive weeks as
                // above.
                if (!dt.HasValue)
                {
                    if ((int)lastWeekStart.DayOfWeek == 0)
                    {
                        lastSelectedDay = lastWeekStart.AddDays(-7);
                        lastWeekStart = lastSelectedDay.AddDays(weekInterval * 7);
                    }
                    lastSelectedDay = lastWeekStart.AddDays(1);
                    lastSelectedDay = lastSelectedDay.Date;
                    lastWeekStart = lastSelectedDay.AddMinutes(offset);
                    dt = lastWeekStart;
                }
                else
                {
                    lastWeekStart = dt.Value;
                }
            }
            return dt.Value;
        }

        /// <summary>
        /// Checks the one WeekDays flag that matches the date's day of week. Sunday is matched by
        /// its DayOfWeek value 0. An empty flag set never matches.
        /// </summary>
        private bool IsSelectedDay(DateTime nextTime)
        {
            if (nextTime.DayOfWeek == DayOfWeek.Monday && ((int)days & (int)WeekDays.Monday) > 0)
            {
                return true;
            }
            else if (nextTime.DayOfWeek == DayOfWeek.Tuesday && ((int)days & (int)WeekDays.Tuesday) > 0)
            {
                return true;
            }
            else if (nextTime.DayOfWeek == DayOfWeek.Wednesday && ((int)days & (int)WeekDays.Wednesday) > 0)
            {
                return true;
            }
            else if (nextTime.DayOfWeek == DayOfWeek.Thursday && ((int)days & (int)WeekDays.Thursday) > 0)
            {
                return true;
            }
            else if (nextTime.DayOfWeek == DayOfWeek.Friday && ((int)days & (int)WeekDays.Friday) > 0)
            {
                return true;
            }
            else if (nextTime.DayOfWeek == DayOfWeek.Saturday && ((int)days & (int)WeekDays.Saturday) > 0)
            {
                return true;
            }
            else if ((int)nextTime.DayOfWeek == 0 && ((int)days & (int)WeekDays.Sunday) > 0)
            {
                return true;
            }
            return false;
        }

    }
}
