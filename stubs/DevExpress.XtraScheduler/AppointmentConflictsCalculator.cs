// Stand-in for DevExpress XtraScheduler (outside library, not served): finds entries that take the same time.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraScheduler.Native
{
    /// <summary>
    /// Two entries conflict when their times overlap and they belong to the same resource (an entry with no
    /// resource belongs to every resource). A pattern's time is that of its occurrences.
    /// </summary>
    public class AppointmentConflictsCalculator
    {
        // two open-ended series are compared over this span from the later start
        static readonly TimeSpan openEndedSpan = TimeSpan.FromDays(5 * 366);

        readonly AppointmentBaseCollection appointments;

        public AppointmentConflictsCalculator(AppointmentBaseCollection appointments)
        {
            this.appointments = appointments;
        }

        public AppointmentBaseCollection Appointments { get { return appointments; } }

        public virtual bool AreIntersecting(Appointment apt1, Appointment apt2)
        {
            if (!SameResource(apt1.ResourceId, apt2.ResourceId))
                return false;
            bool pattern1 = apt1.Type == AppointmentType.Pattern;
            bool pattern2 = apt2.Type == AppointmentType.Pattern;
            if (!pattern1 && !pattern2)
                return apt1.Interval.IntersectsWith(apt2.Interval);
            if (!pattern2)
                return GetPatternOccurrences(apt1, apt2.Interval).Count > 0;
            if (!pattern1)
                return GetPatternOccurrences(apt2, apt1.Interval).Count > 0;

            DateTime from = apt1.RecurrenceInfo.Start.Date > apt2.RecurrenceInfo.Start.Date ? apt1.RecurrenceInfo.Start.Date : apt2.RecurrenceInfo.Start.Date;
            DateTime to = Min(SeriesEnd(apt1), SeriesEnd(apt2));
            if (to == DateTime.MaxValue)
                to = from + openEndedSpan;
            if (to <= from)
                return false;
            TimeInterval span = new TimeInterval(from, to - from);
            AppointmentBaseCollection list1 = GetPatternOccurrences(apt1, span);
            AppointmentBaseCollection list2 = GetPatternOccurrences(apt2, span);
            // both lists are in start order: walk them together
            int i = 0, j = 0;
            while (i < list1.Count && j < list2.Count)
            {
                if (list1[i].Interval.IntersectsWith(list2[j].Interval))
                    return true;
                if (list1[i].End <= list2[j].End)
                    i++;
                else
                    j++;
            }
            return false;
        }

        /// <summary>The occurrences of the pattern that share some time with the interval.</summary>
        public AppointmentBaseCollection GetPatternOccurrences(Appointment pattern, TimeInterval interval)
        {
            return OccurrenceCalculator.CreateInstance(pattern.RecurrenceInfo).CalcOccurrences(interval, pattern);
        }

        static bool SameResource(object id1, object id2)
        {
            string s1 = Convert.ToString(id1);
            string s2 = Convert.ToString(id2);
            return string.IsNullOrEmpty(s1) || string.IsNullOrEmpty(s2) || string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The end of the last occurrence of a bounded series; DateTime.MaxValue for an open-ended one.</summary>
        static DateTime SeriesEnd(Appointment pattern)
        {
            RecurrenceInfo info = pattern.RecurrenceInfo;
            if (info.Range == RecurrenceRange.EndByDate)
                return info.End.Date.AddDays(1) + pattern.Duration;
            if (info.Range == RecurrenceRange.OccurrenceCount)
            {
                DateTime last = DateTime.MinValue;
                foreach (DateTime date in OccurrenceCalculator.CreateInstance(info).OccurrenceDates())
                    last = date;
                return last == DateTime.MinValue ? DateTime.MinValue : pattern.CreateOccurrence(last).End;
            }
            return DateTime.MaxValue;
        }

        static DateTime Min(DateTime a, DateTime b)
        {
            return a < b ? a : b;
        }
    }
}
