/*
 * Runs the service's queued work in one endless loop. RunJob polls the shared JobQueue, runs a
 * queued task first and otherwise the next backup job, and sleeps for a second when both are
 * empty. For a backup job it checks the backup set's deletion state, asks the extension whether
 * its resources are on this node, runs the VSS backup and records run times. It then applies the
 * retention policy on success, starts a notification email, queues a retry after a failure and
 * deletes older failed restore points. Outcomes go through an IProgressReporter, and exceptions
 * inside a task or job are caught and logged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ReplayManagerAPI.Extension;
using System.Threading;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;
using ReplayManagerRequestor;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;
using System.IO.Pipes;
using ReplayManagerCommon.Utils;
using ReplayManager.Data.Model;
using Microsoft.Win32;
using System.ServiceProcess;
using ReplayManagerCommon.Cluster;
using ReplayManagerRequestor.Scheduler;
using ReplayManagerRequestor.Jobs;
using ReplayManagerRequestor.Communication;

namespace ReplayManagerService
{
    class SnapshotJobThread
    {
        /// <summary>
        /// Run job method.
        /// Processes queued tasks and backup jobs.
        /// </summary>
        public static void RunJob()
        {
            // Has no exit condition, so the thread that calls RunJob is occupied by this loop from
            // then on.
            for (; ; )
            {
                // The job queue is always precreated so that other threads can place jobs into it.
                JobQueue jobQueue = JobQueue.GetJobQueue();

                // if a task is waiting it will always take precedent over a backup job.
                if (jobQueue.CountTasks() > 0)
                {
                    TaskInfo task = jobQueue.GetNextTask();
                    // A null from GetNextTask is skipped, and the loop goes around again at once
                    // without sleeping.
                    if (task != null)
                    {
                        RunQueuedTask(task);
                    }
                }
                else if (jobQueue.CountBackupJobs() > 0)
                {
                    JobInfo job = jobQueue.GetNextBackupJob();
                    if (job != null)
                    {
                        RunQueuedBackupJob(job);
                    }
                }
                else
                {
                    // Nothing queued: wait one second before checking again.
                    Thread.Sleep(1000);
                }
            }

        }

        /// <summary>
        /// When the task asks for an item check and carries a progress reporter, the task is failed
        /// through that reporter instead of run if the backup set or restore point it names is
        /// missing or deleted. A Guid.Empty id means the task names none, and that check is
        /// skipped. Every exception, including one from Run, is logged and dropped, so RunJob keeps
        /// polling.
        /// </summary>
        private static void RunQueuedTask(TaskInfo task)
        {
            try
            {
                if (task.PerformItemCheck)
                {
                    if (task.Command.ProgressReport != null)
                    {
                        ServiceProgressReporter progressReporter = task.Command.ProgressReport;
                        // Both lookups run before the Guid.Empty tests, so they are made even for
                        // an id that the checks below then ignore.
                        BackupSet backupSet = BackupSet.GetBackupSet(progressReporter.BackupSetId);
                        RestorePoint restorePoint = RestorePoint.GetRestorePoint(progressReporter.RestorePointId);

                        if (!Guid.Empty.Equals(progressReporter.BackupSetId))
                        {
                            // Only the Deleted state fails here; a set that is PendingDeletion
                            // still lets the task run.
                            if (backupSet == null || backupSet.Deleted == DeletionStateEnum.Deleted)
                            {
                                progressReporter.ProcessFailed("The required backup set could not be found.  It may have been deleted.");
                                return;
                            }
                        }

                        if (!Guid.Empty.Equals(progressReporter.RestorePointId))
                        {
                            if (restorePoint == null || restorePoint.Deleted)
                            {
                                progressReporter.ProcessFailed("The required restore point could not be found.  It may have been deleted, transported, or imported on another node.");
                                return;
                            }
                        }
                    }
                }

                task.Command.Run();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught while executing a queued task: {0}", ex);
            }
        }

        /// <summary>
        /// Run queued backup job
        /// </summary>
        /// <param name="job"></param>
        private static void RunQueuedBackupJob(JobInfo job)
        {
            // Declared before the try so the catch can log its description when the lookup
            // succeeded.
            BackupSet backupSet = null;
            IProgressReporter progressReporter = job.ProgressReporter;
            try
            {
                backupSet = BackupSet.GetBackupSet(job.BackupSet.BackupSetID);
                if (progressReporter == null)
                {
                    // A job queued without a reporter gets a BackupSubmitProgressReporter, which
                    // also makes RunBackupsetRequest set the extension's ManualRun to true.
                    progressReporter = new BackupSubmitProgressReporter(8, "Executing task");
                    progressReporter.BackupSetId = job.BackupSet.BackupSetID;
                    progressReporter.Extension = job.BackupSet.ExtensionName;
                }

                // A missing set, or one in any state other than Active, is failed through the
                // reporter without throwing. The catch below therefore handles exceptions from the
                // lookup or from RunBackupsetRequest, including the "Extension not found"
                // exception.
                if (backupSet == null)
                {
                    progressReporter.ProcessFailed("Backup set could not be found.  Job can not be started.");
                }
                else
                {
                    switch (backupSet.Deleted)
                    {
                        case DeletionStateEnum.Active:
                            RunBackupsetRequest(backupSet, progressReporter);
                            break;
                        case DeletionStateEnum.Deleted:
                            progressReporter.ProcessFailed("Backup set has been deleted.  Job can not be started.");
                            break;
                        case DeletionStateEnum.PendingDeletion:
                            progressReporter.ProcessFailed("Backup set is pending deletion.  Job can not be started.");
                            break;
                        default:
                            progressReporter.ProcessFailed("Backup set is in an unknown deletion state.  Job can not be started.");
                            break;
                    }
                }

                return;

            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error running backup request '{0}' [{1}].\r\n\r\nError message:\r\n{2}", backupSet != null ? backupSet.Description : null, backupSet != null ? (object)backupSet.BackupSetID : null, ex);

                // Null only when the job had no reporter and GetBackupSet threw before one was
                // created.
                if (progressReporter != null)
                {
                    progressReporter.ProcessFailed("An unknown error occured while running the backup job.  Error Message: " + ex.Message);
                }
            }
            finally
            {
                // Runs after every job, whether the job ran, was refused or threw.
                VSSRequestor.ReplicateToCopyPath();
            }
        }

        /// <summary>
        /// Execute a queued task.
        /// </summary>
        /// <param name="backupSet">The BackupSet for which the request was made.</param>
        /// <param name="progressReporter"></param>
        private static void RunBackupsetRequest(BackupSet backupSet, IProgressReporter progressReporter)
        {
            progressReporter.IncrementProgress("Executing backup request.");

            Logger.WriteLog("Run backup set [{0}], plugin name [{1}]", backupSet.BackupSetID, backupSet.ExtensionName);

            RestorePoint restorePoint = null; 
            #region Check Services
            #region Check Backup Sets
            // Check that the extension's resources are available on this node
            Logger.WriteLog("Resources check for backup set [{0}], plugin name [{1}]", backupSet.BackupSetID, backupSet.ExtensionName);
            ReplayManagerExtension.NodeComponentAvailability nodeComponentAvailability;
            ReplayManagerExtension extension = ReplayManager.FindExtension(backupSet.ExtensionName);
            if (extension == null)
            {
                throw new Exception("Extension not found: " + backupSet.ExtensionName);
            }
            extension.ClearAdditionalReportLogs();
            // ClearAdditionalReportLogs above empties the extension's report logs, so messages
            // left from an earlier run are not copied into this restore point afterwards.
            extension.ManualRun = progressReporter is BackupSubmitProgressReporter;
            nodeComponentAvailability = extension.PreBackupCheckResources(backupSet);
            // Missing resources stop the job only on a cluster that has at least one node name; on
            // a standalone server a result of None does not prevent the backup.
            if ((ClusterUtil.IsClustered() && ClusterUtil.GetClusterNodeNames().Count > 0) && nodeComponentAvailability == ReplayManagerExtension.NodeComponentAvailability.None)
            {
                Logger.WriteLog(String.Format("No resources found on current Clustered Node for backup set [{0}], plugin name [{1}]", backupSet.BackupSetID, backupSet.ExtensionName));
                progressReporter.ProcessFailed("No resources found on current Clustered Node for backup set.");
                return;
            }
            #endregion
            #endregion Check Services

            VSSRequestor vssRequestor = new VSSRequestor(extension);

            // Taken before the backup starts, so LastRun records when the run began while
            // LastSuccess records when it finished.
            DateTime startTime = DateTime.Now;
            restorePoint = vssRequestor.RunVSSBackup(backupSet, extension, progressReporter);

            //AddExtensionLogsToReport
            AddExtensionLogsToReport(restorePoint, extension, "SnapshotJobThread.RunBackupsetRequest");

            // A null restore point counts as a failure, as does any state other than Successful.
            if (restorePoint != null && restorePoint.BackupState == BackupStatus.Successful)
            {
                string logMessage = string.Format("Creation of Backup set [{0}] request completed successfully", backupSet.BackupSetID);
                backupSet.AddToReportLog("Backup Service", logMessage);
                Logger.WriteEvent(logMessage);
                progressReporter.ProgressText = "Backup completed successfully, running retention policy...";

                // Refetch backupset since it may have changed during the run.
                backupSet = BackupSet.GetBackupSet(backupSet.BackupSetID);
                backupSet.LastRun = startTime;
                backupSet.LastSuccess = DateTime.Now;
                backupSet.Save();

                // Both branches save the refetched set and then notify the other nodes with its
                // new LastModified value.
                ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);
                
                // Retention runs only after a successful backup, and startTime is the reference
                // point for the Days cutoff.
                RunRetentionPolicy(backupSet, startTime);

                BackupSubmitProgressReporter vssProgressReporter = progressReporter as BackupSubmitProgressReporter;
                if (vssProgressReporter != null)
                {
                    vssProgressReporter.RestorePoint = restorePoint;
                }

                progressReporter.ProcessComplete();
            }
            else
            {
                string logMessage = string.Format("Backup set [{0}] request completed with error.", backupSet.BackupSetID);
                backupSet.AddToReportLog("Backup Service", logMessage);
                Logger.WriteEventError(logMessage);

                // Refetch backupset since it may have changed during the run.
                backupSet = BackupSet.GetBackupSet(backupSet.BackupSetID);
                backupSet.LastRun = startTime;
                backupSet.Save();
                ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);

                BackupSubmitProgressReporter vssProgressReporter = progressReporter as BackupSubmitProgressReporter;
                if (vssProgressReporter != null)
                {
                    vssProgressReporter.RestorePoint = restorePoint;
                }

                progressReporter.ProcessFailed("Backup completed with errors.");
            }

            // Send error email if necessary
            Thread emailThread = new Thread(new EmailService(backupSet, restorePoint).SendEmail) { IsBackground = true };
            emailThread.Start();

            /* Handling of the schedule retry */
            List<RestorePoint> restorePointList = new List<RestorePoint>();
            restorePointList.AddRange(backupSet.RestorePoints);
            restorePointList.RemoveAll(delegate(RestorePoint rp) { return rp == null; });
            /*Sorting restore point list */
            restorePointList.Sort(delegate(RestorePoint x, RestorePoint y)
            {
                if (x == null && y == null) return 0;
                else if (x == null) return -1;
                else if (y == null) return 1;
                else return y.CreateTimeStamp.CompareTo(x.CreateTimeStamp);
            });
            // Skipped if the set has no restore points. A retry is queued only while the count is
            // below the maximum; the count is not reset here.
            if (restorePointList.Count > 0 && restorePointList[0].BackupState == BackupStatus.Failed && backupSet.Schedule != null
                && backupSet.Schedule.RetryCount < backupSet.Schedule.MaximumRetryCount)
            {
                // Example: with MaximumRetryCount 3 and RetryCount 2, the count becomes 3 and one
                // more retry is queued; a later failure with RetryCount 3 queues none.
                backupSet.Schedule.RetryCount++;
                SchedulerEngine.RetryBackupJob(backupSet);
            }
            /*Delete previous failured backups*/
            for (int i = 1; i < restorePointList.Count; i++)
            {
                // The loop starts at 1, so the newest restore point is kept even when it failed,
                // and every older failed one is passed to DeleteSnapshotSet, whose result is not
                // checked here.
                if (restorePointList[i].BackupState == BackupStatus.Failed)
                {
                    DeleteSnapshotSet(backupSet, restorePointList[i]);
                }
            }
        }

        /// <summary>
        /// Copies each message the extension collected during the run into the restore point's
        /// report log, tagged with the caller's name. A null restore point or extension is logged
        /// and nothing is copied.
        /// </summary>
        private static void AddExtensionLogsToReport(RestorePoint restorePoint, ReplayManagerExtension extension, string method)
        {
            if (restorePoint == null)
            {
                Logger.WriteLog("RestorePoint is null");
                return;
            }
            if (extension == null)
            {
                Logger.WriteLog("extension is null");
                return;
            }
            //AddExtensionLogsToReport
            IList<string> logs = extension.GetAdditionalReportLogs();
            if (logs != null && logs.Count > 0)
            {
                foreach (string message in logs)
                {
                    restorePoint.AddToReportLog(method, message);
                }
            }
        }

        /// <summary>
        /// Run retention policy method.
        /// </summary>
        /// <param name="backupSet">BackupSet tag</param>
        /// <param name="executionTime">DateTime</param>
        private static void RunRetentionPolicy(BackupSet backupSet, DateTime executionTime)
        {
            // A RetentionCount of zero or less turns retention off. Restore points marked Keep are
            // left out of the list below, so they are never deleted here and do not count toward
            // the limit.
            if (backupSet.RetentionCount <= 0)
            {
                return;
            }

            List<RestorePoint> rpList = new List<RestorePoint>();
            foreach (RestorePoint restorePoint in backupSet.RestorePoints)
            {
                if (restorePoint != null && !restorePoint.Keep)
                {
                    rpList.Add(restorePoint);
                }
            }

            // Looping over this separate list lets RemoveRestorePoint change the set's own restore
            // points while the loops below run.
            IList<RestorePoint> restorePoints = rpList.AsReadOnly();
            if (backupSet.RetentionType == RetentionType.Days)
            {
                // Snapshots are kept based on number of days.
                DateTime cutOff = executionTime - TimeSpan.FromDays(backupSet.RetentionCount);
                foreach (RestorePoint restorePoint in restorePoints)
                {
                    if (restorePoint.CreateTimeStamp < cutOff)
                    {
                        if (DeleteSnapshotSet(backupSet, restorePoint))
                        {
                            backupSet.RemoveRestorePoint(restorePoint);
                        }
                    }
                }
            }
            else
            {
                // Snapshots are kept by count.
                int numToRemove = restorePoints.Count - backupSet.RetentionCount;
                if (numToRemove > 0)
                {
                    Logger.WriteLogDebug("Deleting [{0}] out of [{1}] Restore points", numToRemove, restorePoints.Count);
                    Dictionary<DateTime, RestorePoint> map = new Dictionary<DateTime, RestorePoint>(restorePoints.Count);
                    List<DateTime> keyList = new List<DateTime>(restorePoints.Count);

                    // We must manually sort the restore points, they are unsorted in memory.
                    foreach (RestorePoint restorePoint in restorePoints)
                    {
                        keyList.Add(restorePoint.CreateTimeStamp);
                        map.Add(restorePoint.CreateTimeStamp, restorePoint);
                    }

                    keyList.Sort();

                    int index = 0;
                    foreach (DateTime key in keyList)
                    {
                        // A restore point is removed from the set only if its snapshot deletion
                        // succeeded, but it still counts toward numToRemove, so a failed deletion
                        // is not made up by deleting a newer restore point.
                        if (DeleteSnapshotSet(backupSet, map[key]))
                        {
                            backupSet.RemoveRestorePoint(map[key]);
                        }

                        index++;

                        if (index >= numToRemove)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete snapshot set method.
        /// </summary>
        /// <param name="backupSet"></param>
        /// <param name="restorePoint"></param>
        private static bool DeleteSnapshotSet(BackupSet backupSet, RestorePoint restorePoint)
        {
            // Tries the direct delete first, and if that fails it imports the snapshot set and
            // deletes it through VSS, using a new VSSRequestor for each step. A warning is logged
            // when the import works but the delete fails, while a failed import returns false with
            // no log. True means one of the two paths deleted the set.
            if (new VSSRequestor().RunVssDeleteGalnoren(backupSet, restorePoint))
            {
                return true;
            }
            // Fall back to importing the snapshot set and deleting it through VSS.
            if (new VSSRequestor().RunVSSImport(backupSet, restorePoint))
            {
                if (new VSSRequestor().RunVSSDelete(backupSet, restorePoint))
                {
                    return true;
                }
                Logger.WriteEventWarning("Error deleting snapshot set. If this problem persists please contact support for assistance.");
            }
            return false;
        }
    }
}
