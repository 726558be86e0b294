// Stand-in for DevExpress XtraScheduler (outside library, not served): expands a recurring series into its
// occurrences.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraScheduler
{
    public class OccurrenceCalculator
    {
        readonly RecurrenceInfo info;

        protected OccurrenceCalculator(RecurrenceInfo info)
        {
            this.info = info;
        }

        public static OccurrenceCalculator CreateInstance(RecurrenceInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            return new OccurrenceCalculator(info);
        }

        /// <summary>The occurrences of the pattern that share some time with the interval, in order.</summary>
        public AppointmentBaseCollection CalcOccurrences(TimeInterval interval, Appointment pattern)
        {
            AppointmentBaseCollection result = new AppointmentBaseCollection();
            foreach (DateTime date in OccurrenceDates())
            {
                Appointment occurrence = pattern.CreateOccurrence(date);
                if (occurrence.Start > interval.End)
                    break;
                if (occurrence.Interval.IntersectsWith(interval))
                    result.Add(occurrence);
            }
            return result;
        }

        /// <summary>The index in the series of the occurrence on the given date, or -1 when none falls on it.</summary>
        public int FindOccurrenceIndex(DateTime date, Appointment pattern)
        {
            int index = 0;
            foreach (DateTime day in OccurrenceDates())
            {
                if (day == date.Date)
                    return index;
                if (day > date.Date)
                    break;
                index++;
            }
            return -1;
        }

        /// <summary>The dates of the series in order, from Start, within its range.</summary>
        internal IEnumerable<DateTime> OccurrenceDates()
        {
            int count = 0;
            foreach (DateTime date in UnboundedDates())
            {
                if (info.Range == RecurrenceRange.EndByDate && date > info.End.Date)
                    yield break;
                if (info.Range == RecurrenceRange.OccurrenceCount && count >= info.OccurrenceCount)
                    yield break;
                count++;
                yield return date;
            }
        }

        IEnumerable<DateTime> UnboundedDates()
        {
            DateTime first = info.Start.Date;
            int every = Math.Max(1, info.Periodicity);
            DateTime last = DateTime.MaxValue.Date.AddYears(-1);
            switch (info.Type)
            {
                case RecurrenceType.Daily:
                    if (info.WeekDays == WeekDays.WorkDays)
                    {
                        for (DateTime d = first; d < last; d = d.AddDays(1))
                            if (RecurrenceInfo.HasDay(info.WeekDays, d.DayOfWeek))
                                yield return d;
                    }
                    else
                    {
                        for (DateTime d = first; d < last; d = d.AddDays(every))
                            yield return d;
                    }
                    break;
                case RecurrenceType.Weekly:
                    if ((info.WeekDays & WeekDays.EveryDay) == 0)
                        yield break;
                    // weeks run Sunday to Saturday; every'th week counted from the week holding Start
                    for (DateTime week = first.AddDays(-(int)first.DayOfWeek); week < last; week = week.AddDays(7 * every))
                        for (int i = 0; i < 7; i++)
                        {
                            DateTime d = week.AddDays(i);
                            if (d >= first && RecurrenceInfo.HasDay(info.WeekDays, d.DayOfWeek))
                                yield return d;
                        }
                    break;
                case RecurrenceType.Monthly:
                    if (info.WeekOfMonth != WeekOfMonth.None && (info.WeekDays & WeekDays.EveryDay) == 0)
                        yield break;
                    for (DateTime month = new DateTime(first.Year, first.Month, 1); month < last; month = month.AddMonths(every))
                    {
                        DateTime d = DayInMonth(month);
                        if (d >= first)
                            yield return d;
                    }
                    break;
                default:
                    throw new ArgumentException("Unknown recurrence type " + info.Type);
            }
        }

        /// <summary>
        /// Day DayNumber of the month (the last day for a shorter month), or with WeekOfMonth the first ..
        /// fourth or last day of the month that is one of WeekDays.
        /// </summary>
        DateTime DayInMonth(DateTime month)
        {
            int daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
            if (info.WeekOfMonth == WeekOfMonth.None)
                return month.AddDays(Math.Min(Math.Max(1, info.DayNumber), daysInMonth) - 1);
            List<DateTime> matching = new List<DateTime>();
            for (int i = 0; i < daysInMonth; i++)
            {
                DateTime d = month.AddDays(i);
                if (RecurrenceInfo.HasDay(info.WeekDays, d.DayOfWeek))
                    matching.Add(d);
            }
            if (info.WeekOfMonth == WeekOfMonth.Last)
                return matching[matching.Count - 1];
            return matching[Math.Min((int)info.WeekOfMonth, matching.Count) - 1];
        }
    }
}
