using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerAPI;
using Quartz;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Represents a one time trigger that gets fired on a day of the week, on a particular week of the month for each occur X month(s).
    /// </summary>
    [Serializable]
    public class MonthlyWeekDayOneTimeTrigger : BaseTrigger
    {
        /// <summary>
        /// The day of the week to fire the trigger in.
        /// </summary>
        protected WeekDays day;
        /// <summary>
        /// The week of each month to fire the trigger in.
        /// </summary>
        protected WeekOfMonth occurenceOfDay;
        /// <summary>
        /// The number of months to occur on.
        /// </summary>
        protected int occurEveryXMonths;

        /// <summary>
        /// Constructs a new instance of the MonthlyWeekDayOneTimeTrigger class.
        /// </summary>
        /// <param name="name">A name name used to identify this instance.</param>
        /// <param name="group">The group name the trigger is associated with.</param>
        /// <param name="startTime">The time to first fire the trigger.</param>
        /// <param name="occurenceOfDay">The week of the month to fire on.</param>
        /// <param name="day">The day of the week to fire on.</param>
        /// <param name="occurEveryXMonths">The number of months between each occurance.</param>
        public MonthlyWeekDayOneTimeTrigger(string name, string group, DateTime startTime, WeekOfMonth occurenceOfDay, WeekDays day, int occurEveryXMonths)
            : base(name, group, startTime)
        {
            this.occurenceOfDay = occurenceOfDay;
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
            DateTime nextFireTime = DateTime.Now;

            if (!afterTimeLocal.HasValue)
                afterTimeLocal = DateTime.Now;

            // A future start time becomes the reference point, so the first fire is the matching
            // weekday after it.
            if (startTime > afterTimeLocal)
                afterTimeLocal = startTime;

            // Reduce both to the first of their month and step from the start month by the
            // interval until reaching the run month.
            DateTime lastFiredOfMonth = startTime.AddDays(-startTime.Day + 1);
            DateTime runTimeOfMonth = afterTimeLocal.Value.AddDays(-afterTimeLocal.Value.Day + 1);

            while (lastFiredOfMonth.Date < runTimeOfMonth.Date)
            {
                lastFiredOfMonth = lastFiredOfMonth.AddMonths(occurEveryXMonths);

                if (lastFiredOfMonth.Year == maxYear) //give up!
                    return startTime;
            }

            // The time of day of startTime is kept because lastFiredOfMonth is not reduced to a
            // date.
            DateTime testTime = lastFiredOfMonth;
            int[] weekDayOccurrences = GetWeekDayOccurances(testTime.Year, testTime.Month, day);
            int dayOfOccurence = GetDayOfOccurance(weekDayOccurrences, occurenceOfDay);
            if (dayOfOccurence > 0)
                testTime = testTime.AddDays(dayOfOccurence - 1);

            // A zero day means the month has no such occurrence (for example no fourth match), so
            // move on a whole interval.
            while (dayOfOccurence < 1 || testTime <= afterTimeLocal.Value || TimeZoneInfo.Local.IsInvalidTime(testTime))
            {
                // Back to the first of the month before adding months, so the weekday lookup
                // always starts from day one.
                testTime = testTime.AddDays(-testTime.Day + 1).AddMonths(occurEveryXMonths);
                weekDayOccurrences = GetWeekDayOccurances(testTime.Year, testTime.Month, day);
                dayOfOccurence = GetDayOfOccurance(weekDayOccurrences, occurenceOfDay);
                if (dayOfOccurence > 0)
                    testTime = testTime.AddDays(dayOfOccurence - 1);
            }

            nextFireTime = testTime;

            return nextFireTime;
        }

        /// <summary>
        /// Returns the day numbers in the month that fall on the given weekday, in order; usually 4
        /// or 5 entries.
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

        private int GetDayOfOccurance(int[] weekDayOccurances, WeekOfMonth occurenceOfDay)
        {
            // Every weekday occurs at least four times in a month, so this guard only rejects an
            // empty or odd WeekDays value.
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
                    // Fourth needs a fourth entry; otherwise falls through to 0 meaning no
                    // occurrence this month.
                    if (weekDayOccurances.Length > 3)
                        return weekDayOccurances[3];
                    break;
                case WeekOfMonth.Last:
                    // Last is the final entry, which is the fourth or fifth occurrence depending
                    // on the month.
                    return weekDayOccurances[weekDayOccurances.Length - 1];
            }
            return 0;
        }

        /// <summary>
        /// Compares one weekday to a WeekDays value by equality, so a value with several days set
        /// never matches.
        /// </summary>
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
