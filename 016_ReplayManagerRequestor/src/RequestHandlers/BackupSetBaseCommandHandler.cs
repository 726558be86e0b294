/*
 * Implements the backup-set commands that a subclass dispatches to: creating, changing, reading,
 * deleting and running backup sets, and setting, removing, resuming or suspending their schedules.
 * Each command reads the request's arguments through GetArguments, usually loads the BackupSet
 * named by the BackupID GUID, and throws an Exception with a readable message when input is
 * missing or the set is not found. Long-running work goes to the AsyncCommandProcessor singleton
 * as a process object. Schedule changes instead save the set, update SchedulerEngine and then tell
 * the cluster through ClusterSync. Create and Set hand the subclass's FillInSelectedComponents and
 * the overridable InitializeBackupSet to their process objects as callbacks.
 */
namespace ReplayManagerRequestor.RequestHandlers
{
    #region Using Statements
    using Async;
    using Common;
    using Galnoren.Common.Logging;
    using ReplayManager.Data.Model;
    using ReplayManagerAPI;
    using ReplayManagerAPI.Extension;
    using ReplayManagerAPI.Server;
    using Scheduler;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;
    #endregion

    /// <summary>
    /// Subclasses must supply FillInSelectedComponents plus the CommandHandler abstracts, and they
    /// decide which of these virtual commands an action reaches.
    /// </summary>
    public abstract class BackupSetBaseCommandHandler : CommandHandler
    {
        public BackupSetBaseCommandHandler(System.Xml.XmlDocument request)
            : base(request)
        {
        }

        /// <summary>
        /// Matches the occurrence case-insensitively, so "Third" or "THIRD" gives WeekOfMonth.Third
        /// as an int; any other text, including null, falls through to WeekOfMonth.None.
        /// </summary>
        public static int GetWeekOfMonth(string occurrence)
        {
            WeekOfMonth ret = WeekOfMonth.None;
            if (0 == string.Compare(occurrence, "first", true))
                ret = WeekOfMonth.First;
            else if (0 == string.Compare(occurrence, "second", true))
                ret = WeekOfMonth.Second;
            else if (0 == string.Compare(occurrence, "third", true))
                ret = WeekOfMonth.Third;
            else if (0 == string.Compare(occurrence, "fourth", true))
                ret = WeekOfMonth.Fourth;
            else if (0 == string.Compare(occurrence, "last", true))
                ret = WeekOfMonth.Last;
            return (int)ret;
        }

        /// <summary>
        /// Builds a WeekDays flag value by substring search on the upper-cased text, so "Mon,Wed"
        /// or "monday wednesday" both give Monday|Wednesday; a null argument throws at ToUpper.
        /// </summary>
        public static int GetDaysValue(string days)
        {
            WeekDays ret = WeekDays.Invalid;
            days = days.ToUpper();
            if (days.Contains("MON"))
                ret |= WeekDays.Monday;
            if (days.Contains("TUE"))
                ret |= WeekDays.Tuesday;
            if (days.Contains("WED"))
                ret |= WeekDays.Wednesday;
            if (days.Contains("THU"))
                ret |= WeekDays.Thursday;
            if (days.Contains("FRI"))
                ret |= WeekDays.Friday;
            if (days.Contains("SAT"))
                ret |= WeekDays.Saturday;
            if (days.Contains("SUN"))
                ret |= WeekDays.Sunday;
            return (int)ret;
        }

        /// <summary>
        /// Needs BackupSubject and Components; BackupType defaults to Full and SnapType to
        /// Transportable, and any other text for either turns that flag off.
        /// </summary>
        protected virtual string Create()
        {
            string description = string.Empty;
            string backupType = "Full";
            string snapshotType = "Transportable";
            uint retentionDays = 0;
            uint retentionSets = 0;
            string components = string.Empty;
            string extensionOptions = string.Empty;
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("BackupSubject"))
                throw new Exception("BackupSet name is required.");

            if (!arguments.ContainsKey("Components"))
                throw new Exception("Components to backup are required.");

            description = arguments["BackupSubject"];
            components = arguments["Components"];

            if (arguments.ContainsKey("BackupType"))
                backupType = arguments["BackupType"];

            if (arguments.ContainsKey("SnapType"))
                snapshotType = arguments["SnapType"];

            // A missing or unparseable retention value leaves 0, because TryParse writes 0 to its
            // out argument on failure.
            if (arguments.ContainsKey("RetentionSets"))
                uint.TryParse(arguments["RetentionSets"], out retentionSets);

            if (arguments.ContainsKey("RetentionDays"))
                uint.TryParse(arguments["RetentionDays"], out retentionDays);

            if (arguments.ContainsKey("ExtensionOptions"))
                extensionOptions = arguments["ExtensionOptions"];

            Guid backupID = Guid.NewGuid();
            // A supplied BackupID must be GUID text or the Guid constructor throws; without one a
            // new GUID is used.
            if (arguments.ContainsKey("BackupID"))
                backupID = new Guid(arguments["BackupID"]);

            BackupSet backupSet = new BackupSet
            {
                BackupSetID = backupID,
                Description = description,
                Transportable = 0 == string.Compare(snapshotType, "Transportable", true),
                FullBackup = 0 == string.Compare(backupType, "Full", true),
                AppID = extension.ApplicationID,
                ExtensionName = extension.ApplicationName,
                ExtensionOptions = extensionOptions
            };

            // Days win whenever positive: RetentionDays=7 with RetentionSets=3 gives Days/7, while
            // RetentionDays=0 with RetentionSets=3 gives Sets/3.
            if (retentionDays > 0)
            {
                backupSet.RetentionType = RetentionType.Days;
                backupSet.RetentionCount = (int)retentionDays;
            }
            else
            {
                backupSet.RetentionType = RetentionType.Sets;
                backupSet.RetentionCount = (int)retentionSets;
            }

            if (arguments.ContainsKey("TimeCreated"))
            {
                DateTime temp = backupSet.CreateTimeStamp;
                // On a failed parse TryParse overwrites temp with DateTime.MinValue, so
                // unparseable text sets the timestamp to MinValue instead of keeping the original.
                DateTime.TryParse(arguments["TimeCreated"], out temp);
                backupSet.CreateTimeStamp = temp;
            }

            // For a copy, Components holds SAVEDCOMPONENTINFO XML rather than plain names, and
            // each entry is turned into a selected component on the new set; any failure here is
            // only logged and creation goes on.
            if (arguments.ContainsKey("Copy"))
            {
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    // The dummy root lets several sibling SAVEDCOMPONENTINFO fragments load, since
                    // LoadXml accepts only one root element.
                    doc.LoadXml(string.Format("<{0}>{1}</{0}>", "JUSTFILLSPACE", components));

                    System.Xml.XmlNodeList componentNodeList = doc.GetElementsByTagName("SAVEDCOMPONENTINFO");

                    // Testing reflection
                    Type theType = typeof(ReplayManagerAPI.Server.RMSavedComponentInfo);

                    // The XmlNodeList constructor is not public, so it is found by reflection; if
                    // none matches, ci is null and each Invoke below throws and is logged per
                    // node.
                    ConstructorInfo ci = theType.GetConstructor(
                        BindingFlags.Instance | // Get instance constructors
                        BindingFlags.NonPublic, // Get non-public constructors
                        null, // Use default binder
                        new Type[] { typeof(System.Xml.XmlNodeList) }, // set type for (XmlNodeList) constructor
                        null); // no modifiers

                    foreach (System.Xml.XmlNode node in componentNodeList)
                    {
                        // A failure on one node is logged and skipped, so the other components are
                        // still copied.
                        try
                        {
                            RMSavedComponentInfo obj = ci.Invoke(new object[] { node.ChildNodes }) as RMSavedComponentInfo;
                            if (obj == null)
                            {
                                Logger.WriteLog("Could not generate a RMSavedComponentInfo class from xml: {0}", node.InnerXml);
                                continue;
                            }
                            IList<BackupSetComponentInfo> myList = backupSet.SelectedComponents;
                            BackupSetComponentInfo componentInfo = new BackupSetComponentInfo()
                            {
                                BackupSetID = backupSet.BackupSetID
                            };
                            // Only these five fields are copied from the reflected object; the
                            // BackupSetID ties the entry to the new set.
                            ComponentInfo baseInfo = componentInfo;
                            baseInfo.Caption = obj.Caption;
                            baseInfo.DisplayName = obj.DisplayName;
                            baseInfo.LogicalPath = obj.LogicalPath;
                            baseInfo.Name = obj.Name;
                            baseInfo.ServerInstance = obj.ServerInstance;
                            myList.Add(componentInfo);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog("Exception caught while reflecting saved component info: {0}", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Exception caught while getting constructor or parsing xml: {0}", ex);
                }
            }

            // The raw Components text is split on '|' without trimming, so "A|B|" gives "A", "B"
            // and an empty last entry for the callback to see.
            BackupSetCreateProcess process = new BackupSetCreateProcess(
                backupSet,
                components.Split(new char[] { '|' }),
                arguments.ContainsKey("Copy"),
                InitializeBackupSet,
                this.FillInSelectedComponents);

            // Clients declaring CmdApi 3 or higher get the async submission response right away
            // and follow progress themselves.
            if (IsApiVersionSupported(3))
                return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);

            AsyncCommandProcessor processor = AsyncCommandProcessor.GetInstance();

            // Older clients block here: the report is polled every 250 ms until it is Complete or
            // Failed or is no longer returned, and then the process result is returned.
            ulong processId = processor.SubmitNewProcessInternal(process);

            ServiceProgressReporter report = processor.GetProgressReport(processId);
            while (null != report && (!report.Complete && !report.Failed))
            {
                System.Threading.Thread.Sleep(250);
                report = processor.GetProgressReport(processId);
            }
            return processor.GetResult(processId);
        }

        protected abstract void FillInSelectedComponents(
           BackupSet backupSet,
           string[] components,
           bool isCopy);

        /// <summary>
        /// Queues deletion of the named set and returns the processor's submission response; the
        /// deletion state is not checked here.
        /// </summary>
        protected virtual string Delete()
        {
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            BackupSetDeleteProcess process =
                new BackupSetDeleteProcess(backupSet, this.extension.ApplicationName);

            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(process);
        }

        /// <summary>
        /// Applies only the arguments present to an existing set; absent keys leave the stored
        /// values as they are.
        /// </summary>
        protected virtual string Set()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            if (arguments.ContainsKey("BackupType"))
                backupSet.FullBackup = 0 == string.Compare(arguments["BackupType"], "Full", true);

            if (arguments.ContainsKey("SnapType"))
                backupSet.Transportable = 0 == string.Compare(arguments["SnapType"], "Transportable", true);

            if (arguments.ContainsKey("ExtensionOptions"))
                backupSet.ExtensionOptions = arguments["ExtensionOptions"];

            // Traced cases when both keys parse: 0 and 0 give Sets with count -1; days 0 and sets
            // 5 give Sets/5; days 7 and sets 0 give Days/7; 7 and 5 log a message and then the
            // Days branch below sets Days/7.
            if (arguments.ContainsKey("RetentionSets") || arguments.ContainsKey("RetentionDays"))
            {
                int days = -1, sets = -1;
                bool hasDays = arguments.ContainsKey("RetentionDays") ?
                    int.TryParse(arguments["RetentionDays"], out days) :
                    false;
                bool hasSets = arguments.ContainsKey("RetentionSets") ?
                    int.TryParse(arguments["RetentionSets"], out sets) :
                    false;

                if (hasDays && hasSets)
                {
                    if (days <= 0 && sets <= 0)
                    {
                        backupSet.RetentionType = RetentionType.Sets;
                        backupSet.RetentionCount = -1;
                        hasSets = hasDays = false;
                    }
                    else if (days <= 0)
                        hasDays = false;
                    else if (sets <= 0)
                        hasSets = false;
                    else
                        Logger.WriteLog(
                            "Both RetentionSets [{0}] and RetentionDays [{1}] were passed in with values." +
                            "  Ignoring both values.", sets, days);
                }

                // A single key that parses is applied as given, even if zero or negative, since
                // the sign checks above run only when both parse.
                if (hasDays)
                {
                    backupSet.RetentionType = RetentionType.Days;
                    backupSet.RetentionCount = days;
                }
                else if (hasSets)
                {
                    backupSet.RetentionType = RetentionType.Sets;
                    backupSet.RetentionCount = sets;
                }
            }

            // Without Components an empty array is passed on and the current selection is left
            // alone; with it the selection is cleared first and a trailing '|' is trimmed, so
            // "A|B|" gives "A" and "B".
            string[] components = new string[0];
            if (arguments.ContainsKey("Components"))
            {
                if (null != backupSet.SelectedComponents)
                    backupSet.SelectedComponents.Clear();

                components = arguments["Components"].TrimEnd(new char[] { '|' }).Split(new char[] { '|' });
            }

            bool asyncResponse = false;

            // Only a value that parses to exactly 1 selects the async path; anything else,
            // including "true", runs synchronously.
            if (arguments.ContainsKey("AsyncResponse"))
            {
                int asyncFlag = 0;
                if (int.TryParse(arguments["AsyncResponse"], out asyncFlag) &&
                    1 == asyncFlag)
                    asyncResponse = true;
            }

            if (arguments.ContainsKey("BackupSubject"))
                backupSet.Description = arguments["BackupSubject"];

            // Set never takes the copy path, so the isCopy argument is always false here.
            BackupSetSetProcess setBS = new BackupSetSetProcess(
                backupSet,
                components,
                false,
                InitializeBackupSet,
                this.FillInSelectedComponents);

            // The synchronous path runs the process on the request thread and returns its result
            // directly.
            if (asyncResponse)
                return AsyncCommandProcessor.GetInstance().SubmitNewProcess(setBS);

            Logger.WriteLog("Older client, waiting for async process to complete.");

            setBS.Run();

            return setBS.GetResult();
        }

        /// <summary>
        /// Writes one set and its SelectedComponents as XML through ResultFormatter; a missing or
        /// unknown BackupID throws.
        /// </summary>
        protected virtual string Get()
        {
            StringBuilder resultXml = new StringBuilder();
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            BackupSetComponentInfo.GetComponentsByBackupSetID(backupSet.BackupSetID);

            ResultFormatter.FormatBackupSet(resultXml, backupSet, backupSet.SelectedComponents);
            return resultXml.ToString();
        }

        /// <summary>
        /// Appends one formatted block per set owned by this extension's ApplicationID, each with
        /// its components loaded by set ID; with no sets the result is an empty string.
        /// </summary>
        protected virtual string GetBulk()
        {
            StringBuilder resultXml = new StringBuilder();
            foreach (BackupSet backupSet in BackupSet.GetBackupSetsByAppID(this.extension.ApplicationID))
            {
                IList<BackupSetComponentInfo> comps = BackupSetComponentInfo.GetComponentsByBackupSetID(backupSet.BackupSetID);
                ResultFormatter.FormatBackupSet(resultXml, backupSet, comps);
            }

            return resultXml.ToString();
        }

        /// <summary>
        /// Only an Active set may be run; ResultFormatter.SuccessResult is appended unless the
        /// process's progress report already shows Failed.
        /// </summary>
        protected virtual string SubmitBackup()
        {
            Dictionary<string, string> arguments = GetArguments();
            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            if (backupSet.Deleted != DeletionStateEnum.Active)
                throw new Exception("Backup Set cannot be run if it has been deleted or is pending deletion.");

            BackupSetSubmitProcess process = new BackupSetSubmitProcess(backupSet, extension.ApplicationName);
            string response = AsyncCommandProcessor.GetInstance().SubmitNewUserProcess(process);

            if (process.ProgressReport.Failed)
                return response;

            return response + ResultFormatter.SuccessResult;
        }

        /// <summary>
        /// Works even when the set has no schedule: the job is still removed from SchedulerEngine
        /// and the cluster is still notified.
        /// </summary>
        protected virtual string RemoveSchedule()
        {
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            ExecutionSchedule schedule = ExecutionSchedule.GetExecutionSchedule(backupSet.BackupSetID);
            if (null != schedule)
                backupSet.RemoveSchedule(schedule);

            SchedulerEngine.RemoveBackupJob(backupSet);

            //#ClusterChanges Notify all nodes in the SAN that the BackupSet has changed
            ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);

            return ResultFormatter.SuccessResult;
        }

        /// <summary>
        /// Builds a brand-new ExecutionSchedule from the arguments and replaces any existing one;
        /// SchedType and SchedStart are required, and the set must be Active.
        /// </summary>
        protected virtual string SetSchedule()
        {
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            if (backupSet.Deleted != DeletionStateEnum.Active)
                throw new Exception("Schedule cannot be applied to a Backup Set that has been deleted or is pending deletion.");

            if (!arguments.ContainsKey("SchedType") || string.IsNullOrEmpty(arguments["SchedType"]))
                throw new Exception("Schedule recurrence type must be provided and be Recurring or OneTime.");

            if (!arguments.ContainsKey("SchedStart") || string.IsNullOrEmpty(arguments["SchedStart"]))
                throw new Exception("Schedule start time must be provided.");

            ExecutionSchedule schedule = new ExecutionSchedule();

            // Set schedule state
            if (!arguments.ContainsKey("ScheduleState") || string.IsNullOrEmpty(arguments["ScheduleState"]))
                schedule.Enabled = true;

            // Set schedule start time & recurring/onetime status
            if (0 == string.Compare(arguments["SchedType"], "Recurring", true))
            {
                // Only the time of day of SchedStart is kept, moved onto today's date, so a start
                // of 09:30 on any date becomes today at 09:30.
                schedule.Recurring = true;
                schedule.ScheduleStart = RMBackupSet.ParseStartTime(arguments["SchedStart"]);

                DateTime now = DateTime.Now.Date;
                schedule.ScheduleStart = now.Add(schedule.ScheduleStart.TimeOfDay);

                // MinuteInterval and SchedEnd apply only as a pair, and the end time is rebased
                // onto today in the same way; bad numbers or dates throw from Parse.
                if (arguments.ContainsKey("MinuteInterval") && arguments.ContainsKey("SchedEnd"))
                {
                    schedule.MinuteInterval = int.Parse(arguments["MinuteInterval"]);
                    schedule.ScheduleEnd = DateTime.Parse(arguments["SchedEnd"]);
                    schedule.ScheduleEnd = now.Add(schedule.ScheduleEnd.TimeOfDay);
                }

                RecurrenceType type = RecurrenceType.OneTime;
                // RecurType is required here, and Enum.IsDefined on a string matches member names
                // case-sensitively; an unknown name stays OneTime, no case below matches and
                // Daily, Weekly and Monthly keep their defaults.
                if (Enum.IsDefined(typeof(RecurrenceType), arguments["RecurType"]))
                    type = (RecurrenceType)Enum.Parse(typeof(RecurrenceType), arguments["RecurType"]);

                if (arguments.ContainsKey("OcursEvery"))
                    schedule.OccursEvery = int.Parse(arguments["OcursEvery"]);

                switch (type)
                {
                    case RecurrenceType.Daily:
                        schedule.Daily = true;
                        schedule.Weekly = false;
                        schedule.Monthly = false;
                        if (arguments.ContainsKey("OccurDays"))
                            schedule.OccurringDays = int.Parse(arguments["OccurDays"]);
                        break;

                    // Weekly needs a non-zero OccurDays; a missing key and a zero value raise the
                    // same error.
                    case RecurrenceType.Weekly:
                        schedule.Daily = false;
                        schedule.Weekly = true;
                        schedule.Monthly = false;
                        if (arguments.ContainsKey("OccurDays"))
                        {
                            schedule.OccurringDays = int.Parse(arguments["OccurDays"]);
                            if (0 == schedule.OccurringDays)
                                throw new Exception("A day of the week must be provided for a weekly schedule.");
                        }
                        else
                        {
                            throw new Exception("A day of the week must be provided for a weekly schedule.");
                        }
                        break;

                    case RecurrenceType.Monthly:
                        schedule.Daily = false;
                        schedule.Weekly = false;
                        schedule.Monthly = true;

                        // With DayOccurrenceInMonth present, OccurDays must also be present or the
                        // lookup throws; otherwise DayNumber is required and OccurringDays is
                        // zeroed.
                        if (arguments.ContainsKey("DayOccurrenceInMonth"))
                        {
                            schedule.OccurringDays = int.Parse(arguments["OccurDays"]);
                            schedule.DayOccurrenceInMonth = int.Parse(arguments["DayOccurrenceInMonth"]);
                        }
                        else
                        {
                            schedule.OccurringDays = 0;
                            schedule.DayNumber = int.Parse(arguments["DayNumber"]);
                        }
                        break;
                }

                if (arguments.ContainsKey("MaximumRetryCount"))
                    schedule.MaximumRetryCount = int.Parse(arguments["MaximumRetryCount"]);

                schedule.RetryCount = 0;
            }
            else
            {
                // A one-time schedule keeps the full start date and time, but rejects local times
                // that do not exist, such as ones skipped by a daylight-saving jump, and times
                // already past.
                schedule.Recurring = false;
                schedule.ScheduleStart = RMBackupSet.ParseStartTime(arguments["SchedStart"]);

                if (TimeZoneInfo.Local.IsInvalidTime(schedule.ScheduleStart))
                    throw new Exception("Scheduled start time is invalid.");

                if (schedule.ScheduleStart < DateTime.Now)
                    throw new Exception("Scheduled start time is earlier than current server time.");

                schedule.MaximumRetryCount = 0;
                schedule.RetryCount = 0;
            }

            // RetryInterval applies to both recurring and one-time schedules.
            if (arguments.ContainsKey("RetryInterval"))
                schedule.RetryInterval = int.Parse(arguments["RetryInterval"]);

            // Make the changes
            if (null != schedule)
            {
                // The old job is removed before the new schedule is saved and registered, so the
                // scheduler never holds the set with its previous schedule.
                SchedulerEngine.RemoveBackupJob(backupSet);
                backupSet.Schedule = schedule;
                backupSet.Save();
                SchedulerEngine.ScheduleBackupJob(backupSet);
            }

            //#ClusterChanges Notify all nodes in the SAN that the BackupSet has changed
            ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);

            return ResultFormatter.SuccessResult;
        }

        /// <summary>
        /// Requires an existing schedule and an Active set; the set is saved with Enabled set
        /// before the job is registered again.
        /// </summary>
        protected virtual string ResumeSchedule()
        {
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            if (null == backupSet.Schedule)
                throw new InvalidOperationException("Backup set is not scheduled.");

            if (backupSet.Deleted != DeletionStateEnum.Active)
                throw new Exception("Schedule cannot resume on a Backup Set that has been deleted or is pending deletion.");

            backupSet.Schedule.Enabled = true;
            backupSet.Save();

            SchedulerEngine.ScheduleBackupJob(backupSet);

            //#ClusterChanges Notify all nodes in the SAN that the BackupSet has changed
            ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);

            return ResultFormatter.SuccessResult;
        }

        /// <summary>
        /// Unlike resume, suspending does not check the deletion state; it saves Enabled=false,
        /// then removes the job.
        /// </summary>
        protected virtual string SuspendSchedule()
        {
            Dictionary<string, string> arguments = GetArguments();

            if (!arguments.ContainsKey("BackupID"))
                throw new Exception("BackupSet ID is required.");

            BackupSet backupSet = BackupSet.GetBackupSet(new Guid(arguments["BackupID"]));
            if (null == backupSet)
                throw new Exception("Requested backup set was not found.");

            if (null == backupSet.Schedule)
                throw new InvalidOperationException("Backup set is not scheduled.");

            backupSet.Schedule.Enabled = false;
            backupSet.Save();

            SchedulerEngine.RemoveBackupJob(backupSet);

            //#ClusterChanges Notify all nodes in the SAN that the BackupSet has changed
            ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);

            return ResultFormatter.SuccessResult;
        }

        /// <summary>
        /// Empty hook passed as a callback to the create and set processes; subclasses may override
        /// it to prepare a set.
        /// </summary>
        protected virtual void InitializeBackupSet(BackupSet backupSet)
        {
        }
    }
}
