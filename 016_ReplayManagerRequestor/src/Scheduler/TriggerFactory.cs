/*
 * Maps an ExecutionSchedule onto one Quartz trigger: a one-shot schedule becomes a single-fire
 * SimpleTriggerImpl, while a recurring one is routed by its Daily, Weekly or Monthly flag and by
 * whether MinuteInterval asks for repeats within the day. GetTrigger can change the schedule it is
 * given (ScheduleStart, OccursEvery), so callers passing a live schedule see those edits; the
 * retry path in SchedulerEngine passes a clone. A null result means no trigger applies, and
 * SchedulerEngine then skips scheduling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quartz;
using Quartz.Impl.Triggers;
using ReplayManager.Data.Model;
using ReplayManagerAPI;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Creates the Quartz triggers used to schedule backups in Replay Manager.
    /// </summary>
    public static class TriggerFactory
    {
        /// <summary>
        /// Filled with seven three-letter day names, Monday first, by the static constructor.
        /// </summary>
        private static readonly List<string> validDayAbreviations;

        /// <summary>
        /// Initializes static members of the TriggerFactory class.
        /// </summary>
        static TriggerFactory()
        {
            validDayAbreviations = new List<string>(7);
            validDayAbreviations.Add("MON");
            validDayAbreviations.Add("TUE");
            validDayAbreviations.Add("WED");
            validDayAbreviations.Add("THU");
            validDayAbreviations.Add("FRI");
            validDayAbreviations.Add("SAT");
            validDayAbreviations.Add("SUN");
        }

        /// <summary>
        /// Returns a new Trigger instance based on the parameters of the given ExecutionSchedule.
        /// </summary>
        /// <param name="triggerName">The name used to identify the new trigger.</param>
        /// <param name="groupName">The Quartz job group to place the new trigger in.</param>
        /// <param name="schedule">The ExecutionSchedule used to determine which Quartz trigger to create.</param>
        /// <returns>A new Trigger instance, or null if none applies.</returns>
        public static AbstractTrigger GetTrigger(string triggerName, string groupName, ExecutionSchedule schedule)
        {
            // Stays null when a recurring schedule sets none of Daily, Weekly or Monthly, or when
            // a monthly one has neither a day number nor a week-day choice.
            AbstractTrigger trigger = null;

            if (!schedule.Recurring)
            {
                // A one-shot start already in the past yields no trigger at all.
                if (schedule.ScheduleStart < DateTime.Now)
                    return null;

                // A start inside a daylight-saving gap has no local instant, so its minutes are
                // dropped before the UTC conversion; for example, 02:30 becomes 02:00, with
                // seconds left as they were.
                if (TimeZoneInfo.Local.IsInvalidTime(schedule.ScheduleStart))
                {
                    DateTime dt = schedule.ScheduleStart;
                    schedule.ScheduleStart = dt.AddMinutes(-dt.Minute); //reset to the top of the hour!
                }
                // No end time, zero repeats and a zero interval make this fire once, at the UTC
                // start.
                trigger = new SimpleTriggerImpl(triggerName, groupName, schedule.ScheduleStart.ToUniversalTime(), null, 0, TimeSpan.Zero);
            }
            else
            {
                // Any positive minute interval picks the repeating variant of each recurring type.
                bool repeat = (schedule.MinuteInterval > 0);

                // A zero interval would stop the interval-based triggers from advancing, so it is
                // treated as every one.
                if (schedule.OccursEvery == 0)
                    schedule.OccursEvery = 1;

                if (schedule.Daily)
                {
                    // A mask naming specific weekdays uses the weekday triggers, which take no day
                    // interval; Invalid or EveryDay falls back to every-N-days.
                    if (schedule.OccurringDays != (int)WeekDays.Invalid && schedule.OccurringDays != (int)WeekDays.EveryDay)
                    {
                        if (repeat)
                            trigger = new DailyWeekDayRepeatingTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.ScheduleEnd, schedule.MinuteInterval);
                        else
                            trigger = new DailyWeekDayOneTimeTrigger(triggerName, groupName, schedule.ScheduleStart);
                    }
                    else
                    {
                        if (repeat)
                            trigger = new DailyRepeatingTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.ScheduleEnd, schedule.OccursEvery, schedule.MinuteInterval);
                        else
                            trigger = new DailyOneTimeTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.OccursEvery);
                    }
                }
                else if (schedule.Weekly)
                {
                    WeekDays occuringDays = (WeekDays)schedule.OccurringDays;
                    if (repeat)
                        trigger = new WeeklyRepeatingTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.ScheduleEnd, occuringDays, schedule.OccursEvery, schedule.MinuteInterval);
                    else
                        trigger = new WeeklyOneTimeTrigger(triggerName, groupName, schedule.ScheduleStart, occuringDays, schedule.OccursEvery);
                }
                else if (schedule.Monthly)
                {
                    // Catches negative intervals too, which the earlier check for zero lets
                    // through.
                    if (schedule.OccursEvery < 1)
                        schedule.OccursEvery = 1;

                    if (repeat)
                    {
                        if (schedule.DayNumber > 0)
                            trigger = new MonthlyDayRepeatingTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.ScheduleEnd, schedule.DayNumber, schedule.OccursEvery, schedule.MinuteInterval);
                        // Checked after the day number with no else, so when both are set the
                        // week-day trigger replaces the day-number trigger.
                        if (schedule.DayOccurrenceInMonth > 0 && schedule.OccurringDays > 0)
                        {
                            WeekDays day = (WeekDays)schedule.OccurringDays;
                            // DayOccurrenceInMonth is cast straight to WeekOfMonth, so its numeric
                            // values must follow that enum.
                            WeekOfMonth occurence = (WeekOfMonth)schedule.DayOccurrenceInMonth;

                            trigger = new MonthlyWeekDayRepeatingTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.ScheduleEnd, occurence, day, schedule.OccursEvery, schedule.MinuteInterval);
                        }
                    }
                    else
                    {
                        if (schedule.DayNumber > 0)
                            trigger = new MonthlyDayOneTimeTrigger(triggerName, groupName, schedule.ScheduleStart, schedule.DayNumber, schedule.OccursEvery);
                        // As in the repeating branch, this overrides any day-number trigger made
                        // just above.
                        if (schedule.DayOccurrenceInMonth > 0 && schedule.OccurringDays > 0)
                        {
                            WeekDays day = (WeekDays)schedule.OccurringDays;
                            WeekOfMonth occurence = (WeekOfMonth)schedule.DayOccurrenceInMonth;

                            trigger = new MonthlyWeekDayOneTimeTrigger(triggerName, groupName, schedule.ScheduleStart, occurence, day, schedule.OccursEvery);
                        }
                    }
                }
            }

            return trigger;
        }
    }
}
