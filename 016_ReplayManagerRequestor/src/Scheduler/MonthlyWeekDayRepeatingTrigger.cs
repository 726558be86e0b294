using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerAPI;
using Quartz;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.Jobs;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Represents a recurring trigger that gets fired on a day of the week every X month(s).
    /// </summary>
    [Serializable]
    public class MonthlyWeekDayRepeatingTrigger : BaseRepeatingTrigger
    {
        /// <summary>
        /// The number of months to occur on.
        /// </summary>
        protected int occurEveryXMonths;
        /// <summary>
        /// The week of each month to fire the trigger in.
        /// </summary>
        protected WeekOfMonth occurenceOfDay;
        /// <summary>
        /// The day of the week to fire the trigger in.
        /// </summary>
        protected WeekDays day;

        /// <summary>
        /// Constructs a new instance of the MonthlyWeekDayRepeatingTrigger class.
        /// </summary>
        /// <param name="name">A name name used to identify this instance.</param>
        /// <param name="group">The group name the trigger is associated with.</param>
        /// <param name="startTime">The time to first fire the trigger.</param>
        /// <param name="endTime">The latest time to fire the trigger.</param>
        /// <param name="occurenceOfDay">The week of the month to fire on.</param>
        /// <param name="days">The day of the week to fire on.</param>
        /// <param name="occurEveryXMonths">The number of months between each occurance.</param>
        /// <param name="repeatsEveryXMinutes">The number of minutes between each occurance.</param>
        public MonthlyWeekDayRepeatingTrigger(string name, string group, DateTime startTime, DateTime endTime, 
            WeekOfMonth occurenceOfDay, WeekDays days, int occurEveryXMonths, int repeatsEveryXMinutes)
            : base(name, group, startTime, endTime, repeatsEveryXMinutes)
        {
            this.occurenceOfDay = occurenceOfDay;
            this.occurEveryXMonths = occurEveryXMonths;
            this.day = days;
        }

        /// <summary>
        /// Indicates the next time this instance will be fired.
        /// </summary>
        /// <param name="afterTimeLocal">The time this instance was last run.</param>
        /// <returns>The next time the trigger will be fired.  Or startTime if no more occurences.</returns>
        protected override DateTime NextFireTimeLocal(DateTime? afterTimeLocal)
        {
            if (!afterTimeLocal.HasValue) //This is a repeating schedule, lets start 'er up!
                afterTimeLocal = DateTime.Now;

            // A future start time becomes the reference point for the search.
            if (startTime > afterTimeLocal)
                afterTimeLocal = startTime;

            // Both are reduced to the first of their month so the loop compares whole months in
            // the interval cycle.
            DateTime lastFireOfMonth = startTime.Date.AddDays(-startTime.Day + 1);
            DateTime runTimeOfMonth = afterTimeLocal.Value.Date.AddDays(-afterTimeLocal.Value.Day + 1);

            while (lastFireOfMonth < runTimeOfMonth)
            {
                lastFireOfMonth = lastFireOfMonth.AddMonths(occurEveryXMonths);

                if (lastFireOfMonth.Year == maxYear) //give up!
                    return startTime;
            }

            DateTime testTime = lastFireOfMonth;
            int dayOfOccurence = GetDayOfOccurance(testTime.Year, testTime.Month, day, occurenceOfDay);
            if (dayOfOccurence > 0)
                testTime = testTime.AddDays(dayOfOccurence - 1);

            int mintuesOffsetFromMidnight = GetStartingOffset();
            // Date drops startTime's time of day; the first slot is the day plus the starting
            // offset in minutes.
            testTime = testTime.Date.AddMinutes(mintuesOffsetFromMidnight);
            DateTime? nextOccurence = testTime;

            // Walk the day's minute slots until one is after the last run and exists in local
            // time.
            while (nextOccurence.HasValue == false || nextOccurence.Value <= afterTimeLocal.Value || TimeZoneInfo.Local.IsInvalidTime(nextOccurence.Value))
            {
                nextOccurence = GetNextDailyOccurence(testTime);
                // The daily window is exhausted: move to the matching weekday in the next cycle
                // month.
                if (!nextOccurence.HasValue)
                {
                    testTime = testTime.AddDays(-testTime.Day + 1).Date.AddMonths(occurEveryXMonths);

                    dayOfOccurence = GetDayOfOccurance(testTime.Year, testTime.Month, day, occurenceOfDay);
                    // If that month has no such occurrence, the first of the month at midnight is
                    // returned as is, with no offset.
                    if (dayOfOccurence > 0)
                    {
                        testTime = testTime.AddDays(dayOfOccurence - 1);
                        testTime = testTime.AddMinutes(mintuesOffsetFromMidnight);
                    }
                    nextOccurence = testTime;
                    // The break returns this new slot without rechecking it against the last run
                    // or local time validity.
                    break;
                }
                testTime = nextOccurence.Value;
            }
            return nextOccurence.Value;
        }

        /// <summary>
        /// Lists day numbers in the month falling on the given weekday, in ascending order.
        /// </summary>
        private int[] GetWeekDayOccurances(int year, int month, WeekDays day)
        {
            List<int> weekDayOccurances = new List<int>(5);
            DateTime testTime = new DateTime(year, month, 1);
            do
            {
                if (IsMatchingDay(testTime.DayOfWeek, day))
                    weekDayOccurances.Add(testTime.Day);
                testTime = testTime.AddDays(1);
            } while (testTime.Month == month);

            return weekDayOccurances.ToArray();
        }

        private int GetDayOfOccurance(int year, int month, WeekDays day, WeekOfMonth occurenceOfDay)
        {
            int[] weekDayOccurances = GetWeekDayOccurances(year, month, day);

            // Any real weekday occurs at least four times, so fewer than three means no day
            // matched.
            if (weekDayOccurances.Length < 3) //must have at least 3 weeks in any given month!
                return 0;

            switch (occurenceOfDay)
            {
                case WeekOfMonth.First:
                    return weekDayOccurances[0];
                case WeekOfMonth.Second:
                    return weekDayOccurances[1];
                case WeekOfMonth.Third:
                    return weekDayOccurances[2];
                case WeekOfMonth.Fourth:
                    // Returns 0 when the month has no fourth occurrence, which the caller treats
                    // as skip.
                    if (weekDayOccurances.Length > 3)
                        return weekDayOccurances[3];
                    break;
                case WeekOfMonth.Last:
                    return weekDayOccurances[weekDayOccurances.Length - 1];
            }
            return 0;
        }

        private bool IsMatchingDay(DayOfWeek dayOfWeek, WeekDays weekDay)
        {
            if (dayOfWeek == DayOfWeek.Sunday)
            {
                if (weekDay == WeekDays.Sunday)
                    return true;
            }
            else if (dayOfWeek == DayOfWeek.Monday)
            {
                if (weekDay == WeekDays.Monday)
                    return true;
            }
            else if (dayOfWeek == DayOfWeek.Tuesday)
            {
                if (weekDay == WeekDays.Tuesday)
                    return true;
            }
            else if (dayOfWeek == DayOfWeek.Wednesday)
            {
                if (weekDay == WeekDays.Wednesday)
                    return true;
            }
            else if (dayOfWeek == DayOfWeek.Thursday)
            {
                if (weekDay == WeekDays.Thursday)
                    return true;
            }
            else if (dayOfWeek == DayOfWeek.Friday)
            {
                if (weekDay == WeekDays.Friday)
                    return true;
            }
            else if (dayOfWeek == DayOfWeek.Saturday)
            {
                if (weekDay == WeekDays.Saturday)
                    return true;
            }
            return false;
        }
    }
}
