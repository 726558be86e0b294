/*
 * Declares weekday flags, week-of-month positions, service host kinds and process queue kinds for
 * use across the API.
 */
using System;

namespace ReplayManagerAPI
{
    /// <summary>
    /// Each day is one bit, so combined values are ORs: WorkDays 0x3E is Monday 0x2 through Friday
    /// 0x20, and WeekendDays 0x41 is Sunday plus Saturday.
    /// </summary>
    [Flags]
    public enum WeekDays
    {
        Invalid = 0,
        Sunday = 0x1,
        Monday = 0x2,
        Tuesday = 0x4,
        Wednesday = 0x8,
        Thursday = 0x10,
        Friday = 0x20,
        WorkDays = 0x3E,
        Saturday = 0x40,
        WeekendDays = 0x41,
        EveryDay = 0x7F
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

    public enum ReplayManagerServiceHostType
    {
        Unknown,
        Windows,
        VMware
    }

    public enum ProcessQueueType
    {
        Undefined = 0,
        None = 1,
        Tasks = 2,
        BackupJobs = 3,
        Other = 4
    }
}
