using System;
using System.Linq;
using System.Collections.Specialized;
using System.IO;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Triggers;
using ReplayManager.Data.Model;
using Galnoren.Common.Logging.NetCommonAdapter;
using Galnoren.Common.Logging;
using Common.Logging;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Provides access to the scheduling engine for Replay Manager.  NOTE:  Uses Quartz.NET see http://quartznet.sourceforge.net/tutorial/index.html
    /// </summary>
    public static class SchedulerEngine
    {
        private const string BACKUP_GROUP_NAME = "BackupSetSchedule";

        private static IScheduler schedule;

        /// <summary>
        /// Initializes static members of the SchedulerEngine class.
        /// </summary>
        static SchedulerEngine()
        {
            //Set up logging for Quartz!
            try
            {
                NameValueCollection properties = new NameValueCollection();
                // Debug logging turns on only when that directory exists on the machine.
                properties["Debug"] = Directory.Exists(@"C:\Work\Temp\Debug") ? "True" : "False";
                properties["AppName"] = "Galnoren Replay Manager";
                properties["LogFile"] = @"C:\Work\Temp\ReplayManagerService.log";
                LogManager.Adapter = new GalnorenLoggingFactoryAdapter(properties);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error initializing logger settings for scheduler engine: {0}", ex);
            }
        }

        /// <summary>
        /// Starts the scheduler.  If running this will restart the scheduler.
        /// </summary>
        public static void StartScheduler()
        {
            // A running scheduler is shut down first so only one instance holds the jobs.
            if ((schedule != null) && schedule.IsStarted)
                StopScheduler();

            schedule = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
            schedule.Start().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Shuts down the scheduler without waiting for running jobs to complete.
        /// </summary>
        public static void StopScheduler()
        {
            if (schedule != null)
            {
                // false means running jobs are not waited for; the reference is cleared so a later
                // schedule call throws until restarted.
                schedule.Shutdown(false).GetAwaiter().GetResult();
                schedule = null;
            }
        }

        /// <summary>
        /// Creates a new scheduled job based on the provided backupSet and adds it to the scheduler.
        /// </summary>
        /// <param name="backupSet">The backupSet used to create and schedule the job.</param>
        public static void ScheduleBackupJob(BackupSet backupSet)
        {
            if (schedule == null)
                throw new InvalidOperationException("Scheduler has not been initialized.");

            if (backupSet.Schedule == null)
                throw new ArgumentException("Backup set schedule not defined.");

            if (backupSet.Schedule.Enabled == false || backupSet.Schedule.Deleted)
                return;

            // A one-off schedule in the past is skipped rather than creating a trigger that would
            // never fire.
            if (backupSet.Schedule.Recurring == false && backupSet.Schedule.ScheduleStart < DateTime.Now)
                return;

            // Rescheduling resets the retry counter on the in-memory schedule.
            backupSet.Schedule.RetryCount = 0;

            // The job is keyed by backup set ID in a fixed group; ScheduledBackupExecutor looks
            // the set up by this name.
            JobDetailImpl job = new JobDetailImpl(backupSet.BackupSetID.ToString(), BACKUP_GROUP_NAME,  typeof(ScheduledBackupExecutor));
            AbstractTrigger trigger = null;
            string triggerName = string.Format("{0}Trigger", backupSet.BackupSetID);
            string retryTriggerName = string.Format("{0}RetryTrigger", backupSet.BackupSetID);

            // Both the main and any pending retry trigger are removed first so the new job does
            // not clash with existing ones.
            RemoveBackupJob(triggerName);
            RemoveBackupJob(retryTriggerName);

            try
            {
                trigger = TriggerFactory.GetTrigger(triggerName,
                    BACKUP_GROUP_NAME, backupSet.Schedule);
            }
            catch (Exception ex)
            {
                Logger.WriteEventError("Error creating scheduling trigger for backup set '{0}'.\r\n\r\nError message:\r\n{1}", backupSet.Description, ex.Message);
                Logger.WriteLog("Full exception: {0}", ex);
            }

            // A schedule that matches no trigger type, or failed to build one, is left
            // unscheduled.
            if (trigger == null)
                return;

            try
            {
                schedule.ScheduleJob(job, trigger).GetAwaiter().GetResult();

                // GetNextFireTimeUtc is read as a value, so a trigger with no next fire time
                // throws and is logged as a submit error.
                Logger.WriteLog("Backup set {0} scheduled for execution at {1}.", backupSet.BackupSetID, trigger.GetNextFireTimeUtc().Value.ToLocalTime());
            }
            catch (Exception ex)
            {
                Logger.WriteEventError("Error submitting backup schedule for backup set '{0}'.\r\n\r\nError message:\r\n{1}", backupSet.Description, ex.Message);
                Logger.WriteLog("Full exception: {0}", ex);
            }
        }

        /// <summary>
        /// Schedules a retry of a failed backup job for the given backup set.
        /// </summary>
        /// <param name="backupSet">The backup set to schedule a retry for.</param>
        public static void RetryBackupJob(BackupSet backupSet)
        {
            DateTime scheduleStart = DateTime.Now;
            scheduleStart = scheduleStart.AddMinutes(backupSet.Schedule.RetryInterval);

            // Reuses the job stored by ScheduleBackupJob; the retry trigger is attached to it by
            // name and group.
            IJobDetail job = schedule.GetJobDetail(new JobKey(backupSet.BackupSetID.ToString(), BACKUP_GROUP_NAME)).GetAwaiter().GetResult();
            AbstractTrigger trigger = null;
            string triggerName = string.Format("{0}RetryTrigger", backupSet.BackupSetID);

            RemoveBackupJob(triggerName);

            // A copy is changed so the set's own schedule stays recurring; the retry is one-off at
            // now plus RetryInterval minutes.
            ExecutionSchedule sched = backupSet.Schedule.Clone() as ExecutionSchedule;
            sched.Recurring = false;
            sched.ScheduleStart = scheduleStart;

            try
            {
                trigger = TriggerFactory.GetTrigger(triggerName, BACKUP_GROUP_NAME, sched);
            }
            catch (Exception ex)
            {
                Logger.WriteEventError("Error creating retry trigger for backup set '{0}'.\r\n\r\nError message:\r\n{1}", backupSet.Description, ex.Message);
                Logger.WriteLog("Full exception: {0}", ex);
            }

            if (trigger == null)
                return;

            try
            {
                trigger.JobName = job.Key.Name;
                trigger.JobGroup = job.Key.Group;

                // ScheduleJob with only a trigger requires the job to already exist in the
                // scheduler.
                schedule.ScheduleJob(trigger).GetAwaiter().GetResult();

                Logger.WriteLog("Backup set {0} scheduled to retry at {1}.", backupSet.BackupSetID, trigger.GetNextFireTimeUtc().Value.ToLocalTime());
            }
            catch (Exception ex)
            {
                Logger.WriteEventError("Error submitting backup schedule for backup set '{0}'.\r\n\r\nError message:\r\n{1}", backupSet.Description, ex.Message);
                Logger.WriteLog("Full exception: {0}", ex);
            }
        }

        /// <summary>
        /// Removes the main scheduled trigger for a given backup set.
        /// </summary>
        /// <param name="backupSet">The backup set to remove jobs for.</param>
        public static void RemoveBackupJob(BackupSet backupSet)
        {
            // Only the main trigger is removed; a pending retry trigger stays.
            RemoveBackupJob(string.Format("{0}Trigger", backupSet.BackupSetID));
        }

        /// <summary>
        /// Removes the scheduled job for the given trigger name from the scheduler.
        /// </summary>
        /// <param name="triggerName">The name of the trigger/job to be removed from the scheduler.</param>
        private static void RemoveBackupJob(string triggerName)
        {
            schedule.UnscheduleJob(new TriggerKey(triggerName, BACKUP_GROUP_NAME)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Adds a new ICalendar to the scheduling engine.
        /// </summary>
        /// <param name="calendar">The schedule to be added.</param>
        /// <param name="calendarName">The name to identify the calendar.</param>
        internal static void AddCalendar(ICalendar calendar, string calendarName)
        {
            // Names are compared case-insensitively; an existing calendar with the same name is
            // kept and the new one ignored.
            foreach (string name in schedule.GetCalendarNames().GetAwaiter().GetResult())
            {
                if (string.Compare(name, calendarName, true) == 0)
                    return;
            }
            schedule.AddCalendar(calendarName, calendar, true, true).GetAwaiter().GetResult();
        }
    }
}
