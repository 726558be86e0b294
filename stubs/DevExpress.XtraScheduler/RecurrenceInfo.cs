// Stand-in for DevExpress XtraScheduler (outside library, not served): the rule of a recurring series.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.XtraScheduler
{
    public class RecurrenceInfo
    {
        public RecurrenceInfo()
        {
            Type = RecurrenceType.Daily;
            Start = DateTime.Today;
            End = DateTime.Today;
            Periodicity = 1;
            Range = RecurrenceRange.NoEndDate;
            WeekDays = WeekDays.EveryDay;
            WeekOfMonth = WeekOfMonth.None;
            DayNumber = 1;
            Month = 1;
            OccurrenceCount = 1;
        }

        public RecurrenceType Type { get; set; }
        /// <summary>The series runs from this date.</summary>
        public DateTime Start { get; set; }
        /// <summary>Last date of the series when Range is EndByDate.</summary>
        public DateTime End { get; set; }
        public TimeSpan Duration { get; set; }
        /// <summary>Every how many days, weeks or months.</summary>
        public int Periodicity { get; set; }
        public RecurrenceRange Range { get; set; }
        public WeekDays WeekDays { get; set; }
        public WeekOfMonth WeekOfMonth { get; set; }
        /// <summary>Day of the month for a monthly series with WeekOfMonth None.</summary>
        public int DayNumber { get; set; }
        public int Month { get; set; }
        public int OccurrenceCount { get; set; }
        public bool AllDay { get; set; }

        /// <summary>
        /// English text of the pattern's rule, e.g. "every 2 days from 1/5/2008" or
        /// "the first weekday of every month from 1/5/2008 until 6/30/2008".
        /// </summary>
        public static string GetDescription(Appointment pattern, DayOfWeek firstDayOfWeek)
        {
            RecurrenceInfo info = pattern.RecurrenceInfo;
            int every = Math.Max(1, info.Periodicity);
            string text;
            switch (info.Type)
            {
                case RecurrenceType.Daily:
                    if (info.WeekDays == WeekDays.WorkDays)
                        text = "every weekday";
                    else
                        text = every == 1 ? "every day" : string.Format("every {0} days", every);
                    break;
                case RecurrenceType.Weekly:
                    text = string.Format("{0} on {1}", every == 1 ? "every week" : string.Format("every {0} weeks", every), DayList(info.WeekDays, firstDayOfWeek));
                    break;
                case RecurrenceType.Monthly:
                    string months = every == 1 ? "every month" : string.Format("every {0} months", every);
                    if (info.WeekOfMonth == WeekOfMonth.None)
                        text = string.Format("day {0} of {1}", info.DayNumber, months);
                    else
                        text = string.Format("the {0} {1} of {2}", info.WeekOfMonth.ToString().ToLowerInvariant(), DayKind(info.WeekDays, firstDayOfWeek), months);
                    break;
                default:
                    throw new ArgumentException("Unknown recurrence type " + info.Type);
            }
            text += string.Format(" from {0}", info.Start.ToString("d"));
            if (info.Range == RecurrenceRange.EndByDate)
                text += string.Format(" until {0}", info.End.ToString("d"));
            else if (info.Range == RecurrenceRange.OccurrenceCount)
                text += string.Format(" for {0} occurrences", info.OccurrenceCount);
            return text;
        }

        internal static bool HasDay(WeekDays days, DayOfWeek day)
        {
            return ((int)days & (1 << (int)day)) != 0;
        }

        static string DayKind(WeekDays days, DayOfWeek firstDayOfWeek)
        {
            switch (days)
            {
                case WeekDays.EveryDay: return "day";
                case WeekDays.WorkDays: return "weekday";
                case WeekDays.WeekendDays: return "weekend day";
                default: return DayList(days, firstDayOfWeek);
            }
        }

        static string DayList(WeekDays days, DayOfWeek firstDayOfWeek)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < 7; i++)
            {
                DayOfWeek day = (DayOfWeek)(((int)firstDayOfWeek + i) % 7);
                if (HasDay(days, day))
                    names.Add(CultureInfo.InvariantCulture.DateTimeFormat.GetDayName(day));
            }
            if (names.Count < 2)
                return string.Join("", names.ToArray());
            return string.Join(", ", names.GetRange(0, names.Count - 1).ToArray()) + " and " + names[names.Count - 1];
        }
    }
}
