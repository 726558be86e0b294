/*
 * Creates or replaces the snapshot schedule of one backup set through a family of parameter sets:
 * one-time, daily, weekly or monthly, each reachable by backup set ID or by a piped BackupSet.
 * ProcessRecordInternal first fills omitted values through MakeSureAllParametersProvided, then
 * looks the set up by ID. It turns the Days strings into a WeekDays value and DayOfMonth into a
 * WeekOfMonth, checks the daily combination, and normalizes the times and start date. After
 * confirmation it fills the retry values and passes everything to SetSchedule, writing true on
 * success and false on any failure or declined confirmation.
 */
using System;

using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerPSSnapin.Objects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// <para type="synopsis">This cmdlet creates a snapshot schedule on an existing backup set.</para> 
    /// <para type="Description">This cmdlet creates a snapshot schedule on an existing backup set.</para> 
    /// <para type="link">Set-RMBackupSetSchedule</para> 
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "RMBackupSetSchedule", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Low, DefaultParameterSetName = "GuidOneTime")]
    internal class BackupSetScheduleSet : ExtensionCommandBase
    {
        [Parameter(HelpMessage = "The extension type to connect to.", ParameterSetName = "GuidOneTime", Mandatory = true)]
        [Parameter(ParameterSetName = "GuidDaily", Mandatory = true)]
        [Parameter(ParameterSetName = "GuidWeekly", Mandatory = true)]
        [Parameter(ParameterSetName = "GuidMonthly", Mandatory = true)]
        [Parameter(ParameterSetName = "BackupSetOneTime", Mandatory = true)]
        [Parameter(ParameterSetName = "BackupSetDaily", Mandatory = true)]
        [Parameter(ParameterSetName = "BackupSetWeekly", Mandatory = true)]
        [Parameter(ParameterSetName = "BackupSetMonthly", Mandatory = true)]
        public new string ExtensionType { get => base.ExtensionType; set => base.ExtensionType = value; }

        [Parameter(HelpMessage = "The ID of the backup set of the schedule to set.", Mandatory = true, Position = 1, ParameterSetName = "GuidOneTime")]
        [Parameter(Mandatory = true, Position = 1, ParameterSetName = "GuidDaily")]
        [Parameter(Mandatory = true, Position = 1, ParameterSetName = "GuidWeekly")]
        [Parameter(Mandatory = true, Position = 1, ParameterSetName = "GuidMonthly")]
        public Guid BackupSetID { get; set; }

        private BackupSet backupSet;
        [Parameter(HelpMessage="The ID of the backup set of the schedule to set.", Mandatory=true, Position=1, ParameterSetName="BackupSetOneTime", ValueFromPipeline=true)]
        [Parameter(Mandatory=true, Position=1, ParameterSetName="BackupSetDaily", ValueFromPipeline=true)]
        [Parameter(Mandatory=true, Position=1, ParameterSetName="BackupSetWeekly", ValueFromPipeline=true)]
        [Parameter(Mandatory=true, Position=1, ParameterSetName="BackupSetMonthly", ValueFromPipeline=true)]
        public BackupSet RMBackupSet
        {
            get
            {
                return backupSet;
            }
            set
            {
                backupSet = value;
                // Copying the ID and extension from the piped object lets the ID-based lookup
                // serve the BackupSet parameter sets too; a null value leaves both unchanged.
                if (value != null)
                {
                    BackupSetID = value.BackupSetID;
                    ExtensionType = value.Extension; 
                }
            }
        }



        private bool oneTime = false;
        /// <summary>
        /// If this is a one time schedule
        /// </summary>
        [Parameter(HelpMessage = "If this is a one time schedule.", Mandatory=true, ParameterSetName = "GuidOneTime")]
		[Parameter(Mandatory=true, ParameterSetName = "BackupSetOneTime")]
        public SwitchParameter OneTime
        {
            get
            {
                return oneTime;
            }
            set
            {
                oneTime = value;
            }
        }

        /// <summary>
        /// The attribute without a parameter set makes Recurring accepted in every set, while the
        /// others make it mandatory in the daily, weekly and monthly sets.
        /// </summary>
        private bool recurring = false;
        /// <summary>
        /// If this is a recurring schedule. 
        /// </summary>
        [Parameter(HelpMessage = "If this is a recurring schedule.")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidDaily")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidWeekly")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidMonthly")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetDaily")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetWeekly")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetMonthly")]
        public SwitchParameter Recurring
        {
            get
            {
                return recurring;
            }
            set
            {
                recurring = value;
            }
        }


        /// <summary>
        /// Like Weekly and Monthly, this switch selects the parameter set, and
        /// MakeSureAllParametersProvided picks which defaults to fill from that set name's suffix.
        /// </summary>
        private bool daily = false;
        /// <summary>
        /// If this reoccurs daily.
        /// </summary>
        [Parameter(HelpMessage = "If this recurs daily.")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidDaily")] 
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetDaily")] 
        public SwitchParameter Daily
        {
            get
            {
                return daily;
            }
            set
            {
                daily = value;
            }
        }
 
        private bool weekly = false;
        /// <summary>
        /// If this reoccurs weekly.
        /// </summary>
        [Parameter(HelpMessage = "If this recurs weekly.")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidWeekly")] 
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetWeekly")] 
        public SwitchParameter Weekly
        {
            get
            {
                return weekly;
            }
            set
            {
                weekly = value;
            }
        }


        private bool monthly = false;
        /// <summary>
        /// If this reoccurs monthly.
        /// </summary>
        [Parameter(HelpMessage = "If this recurs monthly.")]
        [Parameter(Mandatory=true, ParameterSetName = "GuidMonthly")] 
        [Parameter(Mandatory=true, ParameterSetName = "BackupSetMonthly")] 
        public SwitchParameter Monthly
        {
            get
            {
                return monthly;
            }
            set
            {
                monthly = value;
            }
        }

        /// <summary>
        /// Starts empty, so an empty Days means no day was named; the parsing loop in
        /// ProcessRecordInternal combines single days, while WorkDays, WeekendDays and EveryDay
        /// replace the result.
        /// </summary>
        private Collection<string> days = new Collection<string>();
        /// <summary>
        /// The days the schedule occurs.
        /// </summary>
        [Parameter(HelpMessage = "The days the schedule occurs.")]
        [ValidateSet("Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday", "WorkDays", "WeekendDays", "EveryDay")]
        public Collection<string> Days
        {
            get
            {
               return days;
            }
            set
            {
                days = value;
            }        
        }


        /// <summary>
        /// The day of the month the schedule occurs.
        /// </summary>
        [Parameter(HelpMessage = "The day of the month the schedule occurs.")]
        [ValidateSet("First", "Second", "Third", "Fourth", "Last")]
        public string DayOfMonth { get; set; }

        /// <summary>
        /// The days of the month the schedule occurs.
        /// </summary>
        [Parameter(HelpMessage = "The days of the month the schedule occurs.")]
        public int MonthDay { get; set; }             
        
        /// <summary>
        /// Kept as a TimeSpan because SetSchedule takes one; it stays TimeSpan.Zero when the
        /// parameter is not given, which makes MinuteInterval read 0. Example: 90 becomes 1 hour 30
        /// minutes and reads back as 90.
        /// </summary>
        private TimeSpan minuteInterval;
        /// <summary>
        /// The frequency in minutes the schedule occurs. Must be in 15 minute increments.
        /// </summary>
        [Parameter(HelpMessage = "The frequency in minutes the schedule occurs. Must be in 15 minute increments.")]
        [ValidateSet("15", "30", "45", "60", "75", "90", "105", "120", "135", "150", "165", "180", "195", "210", "225", "240", "255", "270", "285", "300", "315", "330", "345", "360", "375", "390", "405", "420", "435", "450", "465", "480", "495", "510", "525", "540", "555", "570", "585", "600", "615", "630", "645", "660", "675", "690", "705", "720")]
        public int MinuteInterval
        {
            get
            {
                return (int)minuteInterval.TotalMinutes;
            }
            set
            {
                minuteInterval = new TimeSpan(0, value, 0);
            }
        }
        
        /// <summary>
        /// The starting date of the schedule.
        /// </summary>
        [Parameter(HelpMessage = "The starting date of the schedule.", Mandatory = true, ParameterSetName = "GuidOneTime")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetOneTime")]
        public string StartDate { get; set; }
        
        /// <summary>
        /// The starting time of the schedule.
        /// </summary>
        [Parameter(HelpMessage = "The starting time of the schedule.")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidOneTime")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetOneTime")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidDaily")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidWeekly")]
        [Parameter(Mandatory = true, ParameterSetName = "GuidMonthly")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetDaily")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetWeekly")]
        [Parameter(Mandatory = true, ParameterSetName = "BackupSetMonthly")]
        public string StartTime { get; set; }

        /// <summary>
        /// The end time of the schedule.
        /// </summary>
        [Parameter(HelpMessage = "The end time of the schedule.")]
        public string EndTime { get; set; }

        private bool invertWindow = false;
        /// <summary>
        /// Whether to invert the start and end times so backups only occur outside this window.
        /// </summary>
        [Parameter(HelpMessage = "Whether to invert the start and end times so backups only occur outside this window.")] 
        public SwitchParameter InvertTimingWindow
        {
            get
            {
                return invertWindow;
            }
            set
            {
                invertWindow = value;
            }
        }

        /// <summary>
        /// How often the schedule occurs. For example, '-Daily -OccursEvery 5' would mean this will execute every 5 days.
        /// </summary>
        [Parameter(HelpMessage = "How often the schedule occurs. For example, '-Daily -OccursEvery 5' would mean this will execute every 5 days.")]
        public int OccursEvery { get; set; }
        /// <summary>
        /// Retry values start at 0, and the set* flags record whether the user supplied them;
        /// unsupplied values are later taken from the existing backup set.
        /// </summary>
        private int retryCount = 0;
        private int retryInterval = 0;

        private bool setRetryCount = false;
        private bool setRetryInterval = false;


        /// <summary>
        /// How many times (0-3) to retry a failed backup set. 
        /// </summary>
        [Parameter(HelpMessage="How many times (0-3) to retry a failed backup set.  The parameter is not supported by the CITV(RMSV) service.")]
        public int RetryCount
        {
            get
            {
                return retryCount;
            }
            set
            {
                retryCount = value;
                // The flag is set even for an out-of-range value; clamping to 0–3 happens in
                // ProcessRecordInternal.
                setRetryCount = true;
            }

        }  

        /// <summary>
        /// How long to wait (1-120 minutes) to retry a failed backup set
        /// </summary>
        [Parameter(HelpMessage = "How long to wait (1-120 minutes) to retry a failed backup set.  The parameter is not supported by the CITV(RMSV) service.")]
        public int RetryInterval
        {
            get
            {
                return retryInterval;
            }
            set
            {
                retryInterval = value;
                // As with RetryCount, the range of 1–120 is enforced later, not here.
                setRetryInterval = true; 
            }
        }   
     
        protected override void ProcessRecordInternal()
        {
            // Defaults must be filled before anything below reads Days, OccursEvery, MonthDay,
            // DayOfMonth or EndTime.
            MakeSureAllParametersProvided(); 

            Dictionary<string, string> props = new Dictionary<string, string>(1);
            props.Add("BackupID", BackupSetID.ToString());
            // Filters on the backup set ID; only the first returned set is scheduled.
            List<RMBackupSet> backupSets = ReplayManagerAPI.Extension.RMBackupSet.GetBulk(rmHost, extensionType, props, null);

            if (backupSets.Count == 0)
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, BackupSetID, "Backup Set {0} was not found.", BackupSetID);
                WriteObject(false); 
                return; 
            }

            // Starts as WeekDays.Invalid and stays so when Days is empty. Single day names are
            // OR-ed together, compared case-insensitively. A group name replaces whatever was
            // collected and ends the loop. Example: Monday, Friday gives Monday|Friday. Monday,
            // WorkDays gives WorkDays. WorkDays, Monday also gives WorkDays, because the loop
            // stops at WorkDays.
            WeekDays wdays = WeekDays.Invalid;
            foreach (string s in days)
            {
                if (string.Compare(s, "Sunday", true) == 0)
                {
                    wdays |= WeekDays.Sunday;
                }
                else if (string.Compare(s, "Monday", true) == 0)
                {
                    wdays |= WeekDays.Monday;
                }
                else if (string.Compare(s, "Tuesday", true) == 0)
                {
                    wdays |= WeekDays.Tuesday;
                }
                else if (string.Compare(s, "Wednesday", true) == 0)
                {
                    wdays |= WeekDays.Wednesday;
                }
                else if (string.Compare(s, "Thursday", true) == 0)
                {
                    wdays |= WeekDays.Thursday;
                }
                else if (string.Compare(s, "Friday", true) == 0)
                {
                    wdays |= WeekDays.Friday;
                }
                else if (string.Compare(s, "Saturday", true) == 0)
                {
                    wdays |= WeekDays.Saturday;
                }
                else if (string.Compare(s, "WorkDays", true) == 0)
                {
                    wdays = WeekDays.WorkDays;
                    break;
                }
                else if (string.Compare(s, "WeekendDays", true) == 0)
                {
                    wdays = WeekDays.WeekendDays;
                    break;
                }
                else if (string.Compare(s, "EveryDay", true) == 0)
                {
                    wdays = WeekDays.EveryDay;
                    break;
                }

            }

            // Matches DayOfMonth case-insensitively against the enum names; a null or unmatched
            // value leaves WeekOfMonth.None, since string.Compare of null against a name never
            // returns 0.
            WeekOfMonth wmonth = WeekOfMonth.None;
            foreach (string s in Enum.GetNames(typeof(WeekOfMonth)))
            {
                if (string.Compare(DayOfMonth, s, true) == 0)
                {
                    wmonth = (WeekOfMonth)Enum.Parse(typeof(WeekOfMonth), s);
                }
            }

            // A daily recurring schedule accepts only EveryDay, WorkDays or no days at all.
            // Example: -Daily -Recurring -Days Monday is rejected here, and so is WeekendDays.
            if (daily && recurring && wdays != WeekDays.EveryDay && wdays != WeekDays.WorkDays && wdays != WeekDays.Invalid)
            {
               WriteErrorMessage("InvalidCombination", ErrorCategory.InvalidArgument, null, "Daily recurrence -Days parameter can only be EveryDay or WorkDays.");
               WriteObject(false);
               return; 
            }

            string startTime = StartTime;
            string endTime = EndTime;
            // With InvertTimingWindow the window is swapped so backups run from EndTime to
            // StartTime; without an EndTime nothing is swapped. Example: 08:00–18:00 inverted
            // becomes start 18:00, end 08:00. In that case a parse error reported below as Start
            // Time concerns the value given as EndTime.
            if (invertWindow && !String.IsNullOrEmpty(EndTime))
            {
                startTime = EndTime;
                endTime = StartTime; 
            }


            try
            {
                if (!string.IsNullOrEmpty(startTime))
                {
                    // Normalizes to 24-hour HH:mm:ss; any exception thrown while parsing becomes a
                    // FormatException error record and a false result.
                    startTime = ReplayManagerAPI.Extension.RMBackupSet.ParseStartTime(startTime).ToString("HH:mm:ss");
                }
            }
            catch
            {
                WriteErrorMessage("FormatException", ErrorCategory.InvalidData, null, "Start Time - The time is in an invalid format.  Please specify in either the format of the current culture or in HH:mm:ss format.");
                WriteObject(false);
                return; 
            }

            try
            {
                if (!string.IsNullOrEmpty(endTime))
                {
                    // The end time goes through the same parser and the same HH:mm:ss output as
                    // the start time.
                    endTime = ReplayManagerAPI.Extension.RMBackupSet.ParseStartTime(endTime).ToString("HH:mm:ss");
                }

            }
            catch
            {
                WriteErrorMessage("FormatException", ErrorCategory.InvalidData, null, "End Time - The time is in an invalid format.  Please specify in either the format of the current culture or in HH:mm:ss format.");
                WriteObject(false);
                return; 
            }

            // Stays null when no StartDate is given, and SetSchedule then receives null.
            string rmSoapStartDate = null; 
            if (!string.IsNullOrEmpty(this.StartDate))
            {
                DateTime startDateTime = DateTime.MinValue;
                try
                {
                    // A parse exception is logged and folded into DateTime.MinValue, so a throw
                    // and a MinValue result both end in the same error below.
                    startDateTime = ReplayManagerAPI.Extension.RMBackupSet.ParseStartTime(this.StartDate);
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error parsing startdate of ['{0}']: {1}", this.StartDate, ex.Message);
                    startDateTime = DateTime.MinValue;
                }
                if (startDateTime == DateTime.MinValue)
                {
                    WriteErrorMessage("FormatException", ErrorCategory.InvalidData, null, "Start Date - The date is in an invalid format.  Please specify in either the  format of the current culture or in YYYY/MM/DD format.");
                    WriteObject(false);
                    return;
                }

                // Converts the parsed date to the string form SetSchedule takes; the debug log
                // records input and result side by side.
                rmSoapStartDate = ReplayManagerAPI.Extension.RMBackupSet.ConvertDateTimeToStartDate(startDateTime); 
                Logger.WriteLogDebug("StartDate Parsing: [{0}] --> [{1}]", this.StartDate, rmSoapStartDate);
            }

            // Confirmation comes only after the lookup and all input checks, so the prompt is not
            // shown for input already rejected above.
            if (!ShouldProcess(backupSets[0].BackupSubject, "set schedule"))
            {
                // not really an error, they just chose not to do it
                WriteObject(false);
                return;
            }

            RMBackupSet set = backupSets[0];

            // defaults
            if (setRetryCount)
            {
                // Clamps to 0–3. Example: 5 becomes 3, and -1 becomes 0.
                RetryCount = RetryCount < 0 ? 0 : RetryCount > 3 ? 3 : RetryCount;
            }
            else
            {
                // Without -RetryCount the existing set's value is sent back; writing the field
                // directly leaves setRetryCount false.
                retryCount = set.MaximumRetryCount; 
            }

            if (setRetryInterval)
            {
                // Clamps to 1–120 minutes. Example: 0 becomes 1, and 200 becomes 120.
                RetryInterval = RetryInterval < 1 ? 1 : RetryInterval > 120 ? 120 : RetryInterval;
            }
            else
            {
                // Without -RetryInterval the existing set's retry interval is sent back as it is.
                retryInterval = set.RetryInterval; 
            }

            // minuteInterval goes in as the TimeSpan, zero when no interval was given; the
            // switches, WeekDays and WeekOfMonth go through as computed above.
            if (!set.SetSchedule(rmHost, recurring, daily, weekly, monthly, wdays, wmonth, MonthDay, OccursEvery, rmSoapStartDate, startTime, endTime, minuteInterval, RetryInterval, RetryCount))
            {
                WriteErrorMessage("SetFailed", ErrorCategory.InvalidResult, BackupSetID, "Error updating backup set schedule. {0}", ReplayManagerObject.ErrorMessage);
                WriteObject(false);
                return; 
            }

            WriteObject(true);
        }

        /// <summary>
        /// Fills in values the user left out, chosen by the suffix of the parameter set name; the
        /// one-time sets match no branch and are left as given. It only changes properties, so it
        /// must run before ProcessRecordInternal reads them.
        /// </summary>
        private void MakeSureAllParametersProvided()
        {
            if (base.ParameterSetName.EndsWith("Daily") == true)
            {
                // No frequency at all: without Days the schedule runs every day. Example: -Daily
                // -Recurring -StartTime 08:00 ends with OccursEvery 1.
                if (OccursEvery == 0 && MinuteInterval == 0)
                {
                    if (Days == null || Days.Count == 0)
                    {
                        OccursEvery = 1;
                    }
                    return;
                }

                // An interval without OccursEvery: if an EndTime bounds the window, run every day;
                // otherwise name EveryDay as the days. Example: -MinuteInterval 30 with no EndTime
                // and no Days adds EveryDay and leaves OccursEvery 0.
                if (OccursEvery == 0)
                {
                    // MinuteInterval not 0

                    if (Days == null || Days.Count == 0)
                    {
                        if (!String.IsNullOrEmpty(EndTime))
                        {
                            OccursEvery = 1;
                        }
                        else
                        {
                            if (Days == null)
                            {
                                Days = new System.Collections.ObjectModel.Collection<string>();
                            }
                            Days.Add("EveryDay");
                        }
                    }

                    return;
                }

                if (OccursEvery == 0 && MinuteInterval == 0)
                {
                    return;
                }

                if (MinuteInterval == 0)
                {
                    return;
                }
            }
            else if (base.ParameterSetName.EndsWith("Weekly") == true)
            {
                // Weekly defaults to every week and, without Days, to today's weekday;
                // DayOfWeek.ToString gives English names such as Tuesday, which the Days loop in
                // ProcessRecordInternal matches.
                if (OccursEvery == 0)
                {
                    OccursEvery = 1;
                }

                if (Days == null || Days.Count == 0)
                {
                    // No days given for a weekly schedule means today's weekday name.
                    Days.Add(System.DateTime.Now.DayOfWeek.ToString());
                }
            }
            else if (base.ParameterSetName.EndsWith("Monthly") == true)
            {
                // Monthly defaults to every month.
                if (OccursEvery == 0)
                {
                    OccursEvery = 1;
                }

                // With an interval, an open-ended window ends at 23:59:59 today. The value is
                // formatted with the current culture's long time pattern and later goes through
                // the same end-time parsing as a user value.
                if (MinuteInterval != 0)
                {
                    if (string.IsNullOrEmpty(EndTime))
                    {
                        EndTime = DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59).ToString("T");
                    }

                    // An explicit MonthDay is enough. Otherwise, with no DayOfMonth, today's day
                    // of the month is used. Example: on the 17th, MonthDay becomes 17.
                    if (MonthDay != 0)
                    {
                        return; // we're done
                    }

                    // if they don't tell us a month day, then we need to take their day of month
                    if (string.IsNullOrEmpty(DayOfMonth))
                    {
                        MonthDay = DateTime.Now.Day;
                        return;
                    }

                    // DayOfMonth given but no Days: today's weekday completes the week-of-month
                    // pattern.
                    if (Days == null || Days.Count == 0)
                    {
                        Days.Add(System.DateTime.Now.DayOfWeek.ToString());
                        return;
                    }
                }

                // Without an interval and with no day chosen in any form, the schedule falls back
                // to today's day of the month.
                if (MonthDay == 0 && (Days == null || Days.Count == 0) && string.IsNullOrEmpty(DayOfMonth))
                {
                    MonthDay = DateTime.Now.Day;
                    return;
                }

                // When MonthDay is given without an interval, Days here and DayOfMonth below are
                // still filled from today, so SetSchedule receives both forms.
                if (Days == null || Days.Count == 0)
                {
                    Days.Add(System.DateTime.Now.DayOfWeek.ToString());
                }

                // The week of the month comes from today's date in 7-day blocks: days 1–7 First,
                // 8–14 Second, 15–21 Third, 22–28 Fourth, 29–31 Last. Example: the 17th gives
                // Third.
                if (string.IsNullOrEmpty(DayOfMonth))
                {
                    int startDay = DateTime.Now.Day;
                    if (startDay <= 7)
                    {
                        DayOfMonth = "First";
                    }
                    else if (startDay <= 14)
                    {
                        DayOfMonth = "Second";
                    }
                    else if (startDay <= 21)
                    {
                        DayOfMonth = "Third";
                    }
                    else if (startDay <= 28)
                    {
                        DayOfMonth = "Fourth";
                    }
                    else
                    {
                        DayOfMonth = "Last";
                    }
                }

                // An end time is dropped when there is no minute interval, so only interval
                // schedules carry a window end.
                if (!string.IsNullOrEmpty(EndTime) && minuteInterval == TimeSpan.Zero)
                {
                    EndTime = null;
                }
            }
        }
    }
} 
