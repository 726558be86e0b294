/*
 * Checks when each schedule trigger fires next after a chosen local time, without a service. The
 * cases cover a start before the chosen day of the month, a start on an unselected weekday, and a
 * later time of day in the start month.
 */
using System;
using ReplayManagerRequestor.Scheduler;
using Xunit;

namespace ReplayManagerRequestor.Tests
{
    /// <summary>
    /// The schedule triggers' next fire time after a given local time, in this process (no service).
    /// 1 March 2030 is a Friday.
    /// </summary>
    public class SchedulerTests
    {
        /// <summary>
        /// The local time goes in as an offset, and the UTC answer is converted back to local so it
        /// compares with local literals; Value throws if the trigger never fires again.
        /// </summary>
        private static DateTime NextFireAfter(BaseTrigger trigger, DateTime afterLocal)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(trigger.GetFireTimeAfter(new DateTimeOffset(afterLocal)).Value.UtcDateTime, TimeZoneInfo.Local);
        }

        [Fact]
        public void MonthlyDay_StartBeforeTheDay_FiresOnTheDay()
        {
            // Start on the 5th at 10:00 with day 20; asked after the 1st at 09:00, it fires on the
            // 20th at 10:00 of that month.
            var trigger = new MonthlyDayOneTimeTrigger("t", "g", new DateTime(2030, 3, 5, 10, 0, 0), 20, 1);

            Assert.Equal(new DateTime(2030, 3, 20, 10, 0, 0), NextFireAfter(trigger, new DateTime(2030, 3, 1, 9, 0, 0)));
        }

        [Fact]
        public void MonthlyDayRepeating_StartBeforeTheDay_FiresOnTheDay()
        {
            // The repeating trigger fires at the first time given, 08:00, on the 20th.
            var trigger = new MonthlyDayRepeatingTrigger("t", "g", new DateTime(2030, 3, 5, 8, 0, 0), new DateTime(2030, 3, 5, 10, 0, 0), 20, 1, 60);

            Assert.Equal(new DateTime(2030, 3, 20, 8, 0, 0), NextFireAfter(trigger, new DateTime(2030, 3, 1, 9, 0, 0)));
        }

        [Fact]
        public void Weekly_StartOnAnUnselectedDay_FiresOnTheSelectedDay()
        {
            // The 1st is a Friday, so the start on the 5th is a Tuesday; the next selected Monday
            // is the 11th, at the start's 10:00.
            var trigger = new WeeklyOneTimeTrigger("t", "g", new DateTime(2030, 3, 5, 10, 0, 0), ReplayManagerAPI.WeekDays.Monday, 1);

            Assert.Equal(new DateTime(2030, 3, 11, 10, 0, 0), NextFireAfter(trigger, new DateTime(2030, 3, 1, 9, 0, 0)));
        }

        [Fact]
        public void MonthlyWeekDay_LaterTimeOfDayInTheStartMonth_FiresThisMonth()
        {
            // The last Friday of that month is the 29th; asked on the 2nd at noon, the 08:00 time
            // still falls in this month.
            var trigger = new MonthlyWeekDayOneTimeTrigger("t", "g", new DateTime(2030, 3, 1, 8, 0, 0), ReplayManagerAPI.WeekOfMonth.Last, ReplayManagerAPI.WeekDays.Friday, 1);

            Assert.Equal(new DateTime(2030, 3, 29, 8, 0, 0), NextFireAfter(trigger, new DateTime(2030, 3, 2, 12, 0, 0)));
        }
    }
}
