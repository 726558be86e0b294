// Stand-in for DevExpress XtraScheduler (outside library, not served): the enumerations of its scheduling model.
using System;

namespace DevExpress.XtraScheduler
{
    /// <summary>Normal: one single entry; Pattern: a recurring series; Occurrence: one entry computed from a pattern.</summary>
    public enum AppointmentType
    {
        Normal = 0,
        Pattern = 1,
        Occurrence = 2
    }

    public enum RecurrenceType
    {
        Daily = 0,
        Weekly = 1,
        Monthly = 2
    }

    /// <summary>How a series ends: never, after OccurrenceCount entries, or on the End date.</summary>
    public enum RecurrenceRange
    {
        NoEndDate = 0,
        OccurrenceCount = 1,
        EndByDate = 2
    }

    [Flags]
    public enum WeekDays
    {
        Sunday = 0x1,
        Monday = 0x2,
        Tuesday = 0x4,
        Wednesday = 0x8,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40,
        WeekendDays = Sunday | Saturday,
        WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday,
        EveryDay = WeekendDays | WorkDays
    }

    public enum WeekOfMonth
    {
        None = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }
}
