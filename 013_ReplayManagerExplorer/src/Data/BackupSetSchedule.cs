/*
 * Holds a backup set's schedule as plain properties that move between the UI and an RMBackupSet.
 * GetSchedule copies the set's fields in and parses its start and end strings. SetSchedule writes
 * them back: it deletes the server schedule for NotScheduled, or else turns RecurrenceType into
 * flags and the dates into strings. The parameterless, copy and Clone paths begin from a
 * NotScheduled default. The (now, minutes) constructor builds a one-time schedule at a whole
 * minute. ToString produces a readable summary that falls back to a fixed message when formatting
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Data
{
    /// <summary>
    /// Used to represent the schedule for a backup.
    /// </summary>
    public class BackupSetSchedule : ICloneable
    {
        #region Constructors

        public BackupSetSchedule()
        {
            this.SetDefaults();
        }

        /// <summary>
        /// Runs the default constructor first, then replaces NotScheduled with a one-time schedule
        /// at the rounded time.
        /// </summary>
        public BackupSetSchedule(DateTime now, int minutesFromNow) : this()
        {
            ScheduleType = ScheduleType.OneTime;
            RecurrenceType = RecurrenceType.OneTime;
            DateTime schedTime = GetDateTimeFromNow(now, minutesFromNow);

            ScheduleStart = schedTime;
        }

        /// <summary>
        /// Rounds to the nearest minute: 30 seconds or more adds a minute, then the value is
        /// rebuilt with seconds zeroed, which also drops milliseconds and leaves Kind Unspecified.
        /// Example: now 10:00:40 plus 15 gives 10:15:40, bumped to 10:16:40, returned as 10:16:00;
        /// 10:00:29 plus 15 gives 10:15:00.
        /// </summary>
        public static DateTime GetDateTimeFromNow(DateTime now, int minutesFromNow)
        {
            DateTime schedTime = now.AddMinutes(minutesFromNow);
            if (schedTime.Second >= 30)
            {
                schedTime = schedTime.AddMinutes(1);
            }
            schedTime = new DateTime(schedTime.Year, schedTime.Month, schedTime.Day, schedTime.Hour, schedTime.Minute, 0);
            return schedTime;
        }

        /// <summary>
        /// Does not chain to the default constructor; GetSchedule sets ScheduleType and every other
        /// property instead.
        /// </summary>
        public BackupSetSchedule(RMBackupSet backupset)
        {
            this.GetSchedule(backupset);
        }

        /// <summary>
        /// A null source leaves the NotScheduled default from the chained constructor. Clone uses
        /// this to produce an independent copy.
        /// </summary>
        public BackupSetSchedule(BackupSetSchedule other)
            : this()
        {
            if (other != null)
            {
                this.OccursEvery = other.OccursEvery;
                this.DayOccurrenceInMonth = other.DayOccurrenceInMonth;
                this.OccurringDays = other.OccurringDays;
                this.DayNumber = other.DayNumber;
                this.MinuteInterval = other.MinuteInterval;
                this.RecurrenceType = other.RecurrenceType;
                this.RetryInterval = other.RetryInterval;
                this.MaximumRetryCount = other.MaximumRetryCount;
                this.ScheduleEnd = other.ScheduleEnd;
                this.ScheduleStart = other.ScheduleStart;
                this.ScheduleState = other.ScheduleState;
                this.ScheduleType = other.ScheduleType;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the default values (when schedule is first created).
        /// </summary>
        protected void SetDefaults()
        {
            this.ScheduleType = ScheduleType.NotScheduled; 
        }

        /// <summary>
        /// Saves the schedule to the backup set.
        /// </summary>
        public bool SetSchedule(string server, RMBackupSet backupSet)
        {
            if (string.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException("server");
            }
            if (backupSet == null)
            {
                throw new ArgumentNullException("backupSet");
            }

            // A NotScheduled schedule is saved by deleting the schedule on the server, and that
            // call's result is returned.
            if (this.ScheduleType == ScheduleType.NotScheduled)
            {
                return backupSet.DeleteSchedule(server);
            }
            else
            {
                string startDate = string.Empty;
                string startTime = string.Empty;

                // Only one-time schedules send a start date; recurring ones send an empty date and
                // rely on the time of day.
                if (this.RecurrenceType == RecurrenceType.OneTime)
                {
                    // ScheduleStart must have a value for any scheduled type, or Value throws
                    // InvalidOperationException here or on the next step.
                    startDate = RMBackupSet.ConvertDateTimeToStartDate(ScheduleStart.Value); // Just date
                }

                // TimeSpan.ToString gives the time of day as hh:mm:ss, e.g. "10:16:00".
                startTime = ScheduleStart.Value.TimeOfDay.ToString();
                // The TimeSpan constructor normalises minutes, so a MinuteInterval of 90 becomes
                // 01:30:00.
                TimeSpan minutes = new TimeSpan(0, this.MinuteInterval, 0);

                // The four flags are recurring, daily, weekly and monthly, each derived from
                // RecurrenceType. The end is sent as a time of day only, or an empty string when
                // there is none.
                return backupSet.SetSchedule(server,
                    this.RecurrenceType != RecurrenceType.OneTime,
                    this.RecurrenceType == RecurrenceType.Daily,
                    this.RecurrenceType == RecurrenceType.Weekly,
                    this.RecurrenceType == RecurrenceType.Monthly,
                    this.OccurringDays, this.DayOccurrenceInMonth, this.DayNumber,
                    this.OccursEvery, startDate, startTime,
                    this.ScheduleEnd.HasValue ? ScheduleEnd.Value.TimeOfDay.ToString() : "",
                    minutes, this.RetryInterval, this.MaximumRetryCount);
            }
        }

        /// <summary>
        /// Gets the schedule from the backup set.
        /// </summary>
        public void GetSchedule(RMBackupSet backupSet)
        {
            if (backupSet == null)
            {
                throw new ArgumentNullException("backupSet");
            }

            this.OccursEvery = backupSet.OccursEvery;
            this.DayOccurrenceInMonth = backupSet.DayOccurrenceInMonth;
            this.OccurringDays = backupSet.OccurringDays;
            this.DayNumber = backupSet.DayNumber;
            this.MinuteInterval = backupSet.MinuteInterval;
            this.RecurrenceType = backupSet.RecurrenceType;
            this.RetryInterval = backupSet.RetryInterval;
            this.MaximumRetryCount = backupSet.MaximumRetryCount;
            // An empty end string maps to null; a non-empty one is parsed with the current
            // culture, and DateTime.Parse throws FormatException on text it cannot read.
            if (string.IsNullOrEmpty(backupSet.ScheduleEnd))
            {
                this.ScheduleEnd = null;
            }
            else
            {
                this.ScheduleEnd = DateTime.Parse(backupSet.ScheduleEnd);
            }
            if (string.IsNullOrEmpty(backupSet.ScheduleStart))
            {
                this.ScheduleStart = null;
            }
            else
            {
                this.ScheduleStart = DateTime.Parse(backupSet.ScheduleStart);
            }
            this.ScheduleState = backupSet.ScheduleState;
            this.ScheduleType = backupSet.ScheduleType;
        }

        #endregion

        #region Properties

        public ScheduleState ScheduleState { get; set; }
        public ScheduleType ScheduleType { get; set; }

        public DateTime? ScheduleStart { get; set; }
        public DateTime? ScheduleEnd { get; set; }

        /// <summary>
        /// Gets or sets the type of recurrence for this schedule.
        /// </summary>
        public RecurrenceType RecurrenceType { get; set; }

        public int OccursEvery { get; set; }

        public int MinuteInterval { get; set; }
        public WeekDays OccurringDays { get; set; }
        public int DayNumber { get; set; }
        public WeekOfMonth DayOccurrenceInMonth { get; set; }

        public int RetryInterval { get; set; }
        public int MaximumRetryCount { get; set; }

        /// <summary>
        /// Gets the schedule summary.
        /// </summary>
        public string ScheduleSummary
        {
            get
            {
                // Exposes the same summary text as ToString through a property.
                return this.ToString();
            }
        }

        /// <summary>
        /// Gets the schedule summary.
        /// </summary>
        public override string ToString()
        {
          
            string Tmp = "";

            try
            {
                // Start and end are formatted with the current culture's default DateTime format,
                // or passed as empty strings when unset.
                Tmp = ApiUtil.ScheduleToString(
                    ScheduleType,
                    ScheduleStart.HasValue ? ScheduleStart.Value.ToString() : "",
                    ScheduleEnd.HasValue ? ScheduleEnd.Value.ToString() : "",
                    OccursEvery,
                    RecurrenceType,
                    MinuteInterval,
                    OccurringDays,
                    DayOccurrenceInMonth,
                    DayNumber,
                    RetryInterval,
                    MaximumRetryCount);
            }
            catch (Exception exception)
            {
                // Any exception from ApiUtil.ScheduleToString is logged at debug level and
                // replaced by a fixed message, so a formatting failure is not passed on to the
                // caller.
                Logger.WriteLogDebug("Error creating string for schedule. Msg: {0}. Stack trace: {1}", exception.Message, exception.StackTrace);
                return "There was an error creating the text for the schedule.";
            }

            return Tmp;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new BackupSetSchedule(this);
        }

        #endregion
    }
}
