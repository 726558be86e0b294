using System;
using System.Linq;
using System.Text;
using DevExpress.XtraScheduler;
using System.Data;
using Galnoren.Common.Logging;
using System.Runtime.Serialization;

namespace ReplayManagerLib.Scheduler
{
    /// <summary>
    /// Holds the information relating to a specific backup job's schedule.
    /// </summary>
    [Serializable]
    public class ScheduleSummaryClass : ISerializable
    {
        #region Instance Variables

        private bool isEnabled = true; // Indicator to determine if the backup schedule is enabled.
        private bool isOneTime = true; // Indicator to determine whether a schedule is one time or a recurring schedule.

        /// <summary>
        /// Seconds are dropped before adding 15 minutes, so at 10:07:42 the default is 10:22:00 on
        /// the same day.
        /// </summary>
        private DateTime oneTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0) + TimeSpan.FromMinutes(15); // Holds the one-time schedule date/time.

        /// <summary>
        /// RecurrenceInfo is not serialized directly; its fields are written out one by one in
        /// GetObjectData and rebuilt in the serialization constructor.
        /// </summary>
        [NonSerialized()]
        private RecurrenceInfo reccurInfo = new RecurrenceInfo(); // Holds the recurrence information for jobs running more than once.

        private bool isDailyOnce = true; // Inidicator to determine whether or not a recurring backup occurs multiple times per day.
        private DateTime dailyOnce = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0) + TimeSpan.FromMinutes(15); // Holds the daily schedule time for daily once occurrences.
        private int dailyFrequency; // Holds the number of times between scheduled backups for a backup job that occurs more than daily once.
        /// <summary>
        /// Only the time of day of DailyStart and DailyEnd is used, so the 2008 date part carries
        /// no meaning.
        /// </summary>
        private DateTime dailyStart = new DateTime(2008, 1, 1, 0, 0, 0); // Holds the recurring daily start time (for jobs running multiple times between recurring daily start and end schedule times).
        private DateTime dailyEnd = new DateTime(2008, 1, 1, 23, 59, 59); // Holds the recurring daily stop time.



        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ScheduleSummaryClass()
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="sumClass"></param>
        public ScheduleSummaryClass(ScheduleSummaryClass sumClass)
        {
            this.isEnabled = sumClass.IsEnabled;
            this.isOneTime = sumClass.IsOneTime;
            this.oneTime = sumClass.OneTime;
            // The recurrence object is copied so changes through either instance stay separate.
            this.reccurInfo = CopyRecurrence(sumClass.Recurrence);
            this.isDailyOnce = sumClass.IsDailyOnce;
            this.dailyOnce = sumClass.DailyOnce;
            this.dailyFrequency = sumClass.DailyFrequency;
            this.dailyStart = sumClass.DailyStart;
            this.dailyEnd = sumClass.DailyEnd;
        }

        private static RecurrenceInfo CopyRecurrence(RecurrenceInfo src)
        {
            if (src == null)
                return null;
            RecurrenceInfo copy = new RecurrenceInfo();
            copy.AllDay = src.AllDay;
            copy.DayNumber = src.DayNumber;
            copy.Start = src.Start;
            copy.End = src.End;
            copy.Month = src.Month;
            copy.OccurrenceCount = src.OccurrenceCount;
            copy.Periodicity = src.Periodicity;
            copy.Range = src.Range;
            copy.Type = src.Type;
            copy.WeekDays = src.WeekDays;
            copy.WeekOfMonth = src.WeekOfMonth;
            copy.Duration = src.Duration;
            return copy;
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Enables a backup job's schedule.  When serialized, this information is always transmitted regardless of the IsSerialized annotation.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>
        /// Indicates whether or not a backup job is scheduled to occur once or if it recurs.
        /// </summary>
        public bool IsOneTime
        {
            get { return isOneTime; }
            set { isOneTime = value; }
        }

        /// <summary>
        /// Indicates whether or not a recurring backup job occurs multiple times per day.
        /// </summary>
        public bool IsDailyOnce
        {
            get { return isDailyOnce; }
            set { isDailyOnce = value; }
        }
        /// <summary>
        /// Holds the date and time of a one-time backup.
        /// </summary>
        public DateTime OneTime
        {
            get { return oneTime; }
            set { oneTime = value; }
        }

        /// <summary>
        /// Holds the recurrence information for a backup that runs more than once.
        /// </summary>
        public RecurrenceInfo Recurrence
        {
            get { return reccurInfo; }
            set { reccurInfo = value; }
        }

        /// <summary>
        /// Holds the time of day for the daily one-time backup times.
        /// </summary>
        public DateTime DailyOnce
        {
            get { return dailyOnce; }
            set { dailyOnce = value; }
        }

        /// <summary>
        /// Holds the daily frequency in minutes.
        /// </summary>
        public int DailyFrequency
        {
            get { return dailyFrequency; }
            set { dailyFrequency = value; }
        }

        /// <summary>
        /// The start time for the daily multiple backups starting point.
        /// </summary>
        public DateTime DailyStart
        {
            get { return dailyStart; }
            set { dailyStart = value; }
        }

        /// <summary>
        /// The stop time for the daily multiple backups ending point.
        /// </summary>
        public DateTime DailyEnd
        {
            get { return dailyEnd; }
            set { dailyEnd = value; }
        }
        #endregion Public Properties

        /// <summary>
        /// Returns the largest number of backups that fall within a period of the given number of days
        /// </summary>
        /// <param name="numberOfDaysRetain"></param>
        /// <returns></returns>
        public double HitsPerPeriod(int numberOfDaysRetain)
        {
            // One-time schedules return 1 * 1 = 1.
            double hours = 1;
            double maxCount = 1;
            if (!IsOneTime)
            {
                if (!IsDailyOnce)
                {
                    // Figure out how many times a day we hit the time
                    TimeSpan ts = new TimeSpan(0, 0, 0); // We start at the beginning of the day
                    DateTime day = DateTime.Now;
                    DateTime firstDay = new DateTime(day.Year, day.Month, day.Day);
                    hours = 0; // Zero out the counter
                    // Counts slots from midnight stepping by DailyFrequency minutes that fall
                    // inside the daily window, both ends included. With 60 minutes and 08:00 to
                    // 17:00 that gives 10 hits. A DailyFrequency of zero or less never moves ts,
                    // so the loop is skipped and no hits are counted.
                    while (ts.TotalHours < 24 && this.DailyFrequency > 0) // Start hour hour
                    {
                        DateTime startIteration = firstDay + ts;
                        if (startIteration.TimeOfDay < this.DailyStart.TimeOfDay || startIteration.TimeOfDay > this.DailyEnd.TimeOfDay)
                            ts = ts.Add(new TimeSpan(0, this.DailyFrequency, 0));
                        else
                        {
                            hours++;  // We pass inside the time range
                            ts = ts.Add(new TimeSpan(0, this.DailyFrequency, 0));
                        }
                    }
                }

                // Get the current date info
                DateTime dt = System.DateTime.Today;

                using (Appointment app = new Appointment(AppointmentType.Pattern))
                {
                    app.Start = dt;
                    app.RecurrenceInfo.Start = dt;
                    app.RecurrenceInfo.Duration = TimeSpan.FromMinutes(15);

                    app.RecurrenceInfo.Type = Recurrence.Type;
                    app.RecurrenceInfo.Periodicity = Recurrence.Periodicity;
                    app.RecurrenceInfo.WeekDays = Recurrence.WeekDays;
                    app.RecurrenceInfo.Range = RecurrenceRange.NoEndDate;

                    // Slides a window of numberOfDaysRetain days across the next
                    // numberOfDaysRetain start days and keeps the largest count of recurrence days
                    // found in any window. For a weekly Monday-only pattern and 10 days, a window
                    // holds at most 2.
                    for (int i = 0; i < numberOfDaysRetain; i++)
                    {
                        double largerNum = 0;
                        for (int j = 0; j < numberOfDaysRetain; j++)
                        {
                            // A non-negative index means dt is an occurrence day of the pattern.
                            int recurrenceIndex = OccurrenceCalculator.CreateInstance(app.RecurrenceInfo).
                                FindOccurrenceIndex(dt, app);

                            if (recurrenceIndex >= 0)
                                largerNum++;
                            dt = dt.AddDays(1);
                        }
                        // maxCount starts at 1, so a pattern with no hits in the period still
                        // reports at least one day.
                        if (largerNum > maxCount) maxCount = largerNum;
                        dt = System.DateTime.Today;
                        dt = dt.AddDays(i + 1);

                    }
                }
            }
            // Days with a hit times hits per day, for example 2 days * 10 slots = 20 backups.
            double dailyCount = maxCount * hours;

            return dailyCount;
        }

        /// <summary>
        /// Method to return a printable string for schedule information.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string dailyInformation = "";
            string recurrenceInformation = "";
            string prunedString = "";
            
            if (IsOneTime)
            {
                prunedString = String.Format("Occurs on {0} at {1}", oneTime.ToString("d"), oneTime.ToString("T"));
            }
            else
            {
                // A null recurrence is replaced with a default one so the description can still be
                // built; this changes the instance's state.
                if (reccurInfo == null)
                {
                    Logger.WriteLog("ScheduleSummaryClass reccurInfo was NULL!!!");
                    reccurInfo = new RecurrenceInfo();
                }

                Appointment app = new Appointment(AppointmentType.Pattern);
                app.RecurrenceInfo.Type = reccurInfo.Type;
                app.RecurrenceInfo.Month = reccurInfo.Month;
                app.RecurrenceInfo.WeekDays = reccurInfo.WeekDays;
                app.RecurrenceInfo.DayNumber = reccurInfo.DayNumber;
                app.RecurrenceInfo.Periodicity = reccurInfo.Periodicity;
                app.RecurrenceInfo.WeekOfMonth = reccurInfo.WeekOfMonth;
                
                // Do we run once per day or multiple times?
                if (IsDailyOnce)
                    dailyInformation = string.Format("at {0}", dailyOnce.ToString("T"));
                else
                    dailyInformation = string.Format("every {0} minutes between {1} and {2}", this.dailyFrequency, this.dailyStart.ToString("T"),
                        this.dailyEnd.ToString("T"));

                try
                {
                    // A failure leaves recurrenceInformation empty, so the text becomes "Occurs
                    // at ..." rather than throwing.
                    recurrenceInformation = RecurrenceInfo.GetDescription(app, DayOfWeek.Monday); ;
                    // Keeps only the text before "from" to drop the start-date part of the
                    // library's description. If "from" is missing, IndexOf returns -1 and
                    // Substring throws, which the catch swallows.
                    recurrenceInformation = recurrenceInformation.Substring(0, recurrenceInformation.IndexOf("from"));
                } catch { } // Purposeful empty - we don't care if this fails
                prunedString = String.Format("Occurs {0} {1}", recurrenceInformation, dailyInformation);
            }

            return prunedString;
        }

        /// <summary>
        /// Constructor used for serializing information from one cluster node to another
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ScheduleSummaryClass(SerializationInfo info, StreamingContext context)
        {
            // Keys and types must match GetObjectData exactly. On any failure the rest of the
            // fields keep their initializer defaults, a warning is logged, and no exception
            // reaches the caller.
            try
            {
                Logger.WriteLog("Deserializing schedule");

                this.isEnabled = info.GetBoolean("IsEnabled");

                this.isOneTime = info.GetBoolean("IsOneTime");
                this.oneTime = info.GetDateTime("OneTime");

                this.isDailyOnce = info.GetBoolean("IsDailyOnce");
                this.dailyOnce = info.GetDateTime("DailyOnce");
                this.dailyFrequency = info.GetInt32("DailyFrequency");
                this.dailyStart = info.GetDateTime("DailyStart");
                this.dailyEnd = info.GetDateTime("DailyEnd");

                // Rebuilt field by field because the RecurrenceInfo field is excluded from
                // serialization.
                reccurInfo = new RecurrenceInfo();
                reccurInfo.AllDay = info.GetBoolean("RecurAllDay");
                reccurInfo.DayNumber = info.GetInt32("RecurDayNumber");
                reccurInfo.Start = info.GetDateTime("RecurStart");
                reccurInfo.End = info.GetDateTime("RecurEnd");
                reccurInfo.Month = info.GetInt32("RecurMonth");
                reccurInfo.OccurrenceCount = info.GetInt32("RecurOccurCount");
                reccurInfo.Periodicity = info.GetInt32("RecurPeriodicity");
                reccurInfo.Range = (RecurrenceRange)info.GetInt32("RecurRange");
                reccurInfo.Type = (RecurrenceType)info.GetInt32("RecurType");
                reccurInfo.WeekDays = (WeekDays)info.GetInt32("RecurWeekDays");
                reccurInfo.WeekOfMonth = (WeekOfMonth)info.GetInt32("RecurWeekOfMonth");

                TimeSpan parsedTime = new TimeSpan();
                // Duration travels as TimeSpan text; if it cannot be parsed, the new
                // RecurrenceInfo's own duration stays.
                if (TimeSpan.TryParse(info.GetString("RecurDuration"), out parsedTime))
                    reccurInfo.Duration = parsedTime;
            } catch (Exception ex)
            {
               Logger.WriteEventWarning("Error in schedule information sent from another cluster node. Please review the backup schedule.");
               Logger.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// Serialization method of this class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Logger.WriteLog("Serializing schedule");

            info.AddValue("IsEnabled", this.isEnabled);

            info.AddValue("IsOneTime", this.isOneTime);
            info.AddValue("OneTime", this.oneTime);

            info.AddValue("IsDailyOnce", this.isDailyOnce);
            info.AddValue("DailyOnce", this.dailyOnce);
            info.AddValue("DailyFrequency", this.dailyFrequency);
            info.AddValue("DailyStart", this.dailyStart);
            info.AddValue("DailyEnd", this.dailyEnd);

            // Throws if reccurInfo is null, which can happen when Recurrence was set to null.
            info.AddValue("RecurAllDay", this.reccurInfo.AllDay);
            info.AddValue("RecurDayNumber", this.reccurInfo.DayNumber);
            info.AddValue("RecurDuration", this.reccurInfo.Duration.ToString());
            info.AddValue("RecurMonth", this.reccurInfo.Month);
            info.AddValue("RecurOccurCount", this.reccurInfo.OccurrenceCount);
            info.AddValue("RecurPeriodicity", this.reccurInfo.Periodicity);
            info.AddValue("RecurRange", (int)this.reccurInfo.Range);
            info.AddValue("RecurStart", this.reccurInfo.Start);
            info.AddValue("RecurEnd", this.reccurInfo.End);
            info.AddValue("RecurType", (int)this.reccurInfo.Type);
            info.AddValue("RecurWeekDays", (int)this.reccurInfo.WeekDays);
            info.AddValue("RecurWeekOfMonth", (int)this.Recurrence.WeekOfMonth);
        }
    }


    /// <summary>
    /// Is a short class that holds time range information. Used as
    /// a temporary object for the schedule summary panel.
    /// </summary>
    public class ScheduleDayRange
    {
        private bool rangeSet = false;

        private DateTime timeRange1 = DateTime.Now;
        private DateTime timeRange2 = DateTime.Now;

        /// <summary>
        /// Determines if the range among points has already been set.
        /// </summary>
        public bool RangeSet
        {
            get { return rangeSet; }
            set { rangeSet = value; }
        }

        /// <summary>
        /// First time in range
        /// </summary>
        public DateTime TimeRange1
        {
            get { return timeRange1; }
            set { timeRange1 = value; }
        }

        /// <summary>
        /// Second time in range
        /// </summary>
        public DateTime TimeRange2
        {
            get { return timeRange2; }
            set { timeRange2 = value; }
        }
    }
}
