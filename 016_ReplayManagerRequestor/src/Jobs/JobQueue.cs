using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerAPI;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers.Async;

namespace ReplayManagerRequestor.Jobs
{
    /// <summary>
    /// Process-wide singleton holding the backup job queue and the VSS-locking task queue, all
    /// guarded by lockObj.
    /// </summary>
    public class JobQueue
    {
        private static readonly object lockObj = new object();

        private static JobQueue jobQueueInstance;
        private readonly BackupQueue backupQueue = new BackupQueue();
        private readonly Queue<TaskInfo> taskQueue = new Queue<TaskInfo>();

        protected JobQueue() { }

        /// <summary>
        /// Double-checked locking on lockObj means only one instance is ever created.
        /// </summary>
        public static JobQueue GetJobQueue()
        {
            if (jobQueueInstance == null)
            {
                lock (lockObj)
                {
                    if (jobQueueInstance == null)
                    {
                        jobQueueInstance = new JobQueue();
                    }
                }
            }
            return jobQueueInstance;
        }

        #region Backup Job Management

        /// <summary>
        /// lockObj is reentrant, so calling this while holding the lock, as GetNextBackupJob does,
        /// does not block.
        /// </summary>
        public int CountBackupJobs()
        {
            lock (lockObj)
            {
                return backupQueue.Count;
            }
        }

        public JobInfo GetNextBackupJob()
        {
            try
            {
                lock (lockObj)
                {
                    if (CountBackupJobs() > 0)
                    {
                        JobInfo job = backupQueue.Dequeue();    // Dequeue the job before it is selected for processing to avoid deadlocks

                        ((ServiceProgressReporter)job.ProgressReporter).QueueOrder = 0;
                        UpdateQueueOrderValues();   // Update queue numbers behind processing job and clear the one waiting for processing (see QueueBackup() below)

                        return job;
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.WriteLog("Error getting next job. Count was greater than zero but attempt to dequeue failed: {0}", ex);
            }

            return null;
        }

        public void QueueScheduledBackup(BackupSet backupSet)
        {
            // Scheduled submission sends the job to the scheduled queue, where a set already
            // waiting is rejected.
            backupSet.SubmissionType = BackupSubmission.Scheduled;
            // Eight steps are given for a scheduled backup run.
            ServiceProgressReporter progressReporter = new ServiceProgressReporter("Scheduled backup task", 8, "Executing task");
            progressReporter.SetGuidsAndExtension(backupSet);

            // Add an async task to track this backup during the queue wait phase
            AsyncCommandProcessor.GetInstance().AddNewAsyncTask(new BackupSetScheduledProcess(progressReporter));

            QueueBackup(backupSet, progressReporter);
        }

        public void QueueManualBackup(BackupSet backupSet, ServiceProgressReporter progressReporter)
        {
            backupSet.SubmissionType = BackupSubmission.UserAction;
            QueueBackup(backupSet, progressReporter);
        }

        private void QueueBackup(BackupSet backupSet, ServiceProgressReporter progressReporter)
        {
            lock (lockObj)
            {
                backupSet.ArrivedToQueue = DateTime.Now;
                backupSet.AddToReportLog("Backup Service", "Received backup set [{0}] request", backupSet.BackupSetID);

                // Don't add a job if there are now too many run now jobs in the queue
                if (backupSet.SubmissionType == BackupSubmission.UserAction && backupQueue.ManualCount > BackupQueue.ManualMax)
                {
                    progressReporter.ProcessFailed(string.Format("The number of manually run backup jobs has exceeded the maximum of {0} jobs.", BackupQueue.ManualMax));
                    return;
                }

                // Enqueue the job and update the display with "Waiting For Proc..."
                backupQueue.Enqueue(new JobInfo(backupSet, progressReporter));
                // ParentQueue is set even when Enqueue refused the job, for example a duplicate
                // scheduled set.
                progressReporter.ParentQueue = ProcessQueueType.BackupJobs;
                UpdateQueueOrderValues();   // Update the queue numbers. When the job moves to the front of the queue, the CommandProcessor will update the queue numbers to remove the "waiting" job from the count (see GetNextBackupJob() above)
            }
        }

        #endregion Backup Job Management

        #region Task Management

        public int CountTasks()
        {
            lock (lockObj)
            {
                return taskQueue.Count;
            }
        }

        public TaskInfo GetNextTask()
        {
            try
            {
                lock (lockObj)
                {
                    if (CountTasks() > 0)
                    {
                        TaskInfo task = taskQueue.Dequeue();    // Dequeue the task before it is selected for processing to avoid deadlocks

                        // Zero marks the running task; later waiting tasks are renumbered from 1.
                        task.Command.ProgressReport.QueueOrder = 0;
                        UpdateQueueOrderValues();   // Update queue numbers behind processing task and clear the one waiting for processing (see QueueTask() below)

                        return task;
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                Logger.WriteLog("Error getting next task. Count was greater than zero but attempt to dequeue failed: {0}", ex);
            }

            return null;
        }

        /// <summary>
        /// PerformItemCheck is only stored on the TaskInfo here; this file does not read it.
        /// </summary>
        public void QueueTask(IAsyncCommand cmd, bool performItemCheck = true)
        {
            QueueTask(new TaskInfo(cmd, performItemCheck));
        }

        private void QueueTask(TaskInfo task)
        {
            if (task == null || task.Command == null)
            {
                Logger.WriteLog("A null task or null task command was NOT added to the queue.");
                return;
            }

            // When the task doesn't lock VSS it can be run immediately
            if (!task.Command.ProgressReport.LocksVSS)
            {
                task.Command.ProgressReport.ParentQueue = ProcessQueueType.None;
                task.Command.ProgressReport.QueueOrder = -1;

                Thread thr = new Thread(new ThreadStart(task.Command.Run));
                thr.Start();
            }
            else
            {   // A queued task locks VSS so it must wait for a current VSS task to finish
                lock (lockObj)
                {
                    taskQueue.Enqueue(task);    // Enqueue the task and update the display with "Waiting For Proc..."
                    task.Command.ProgressReport.ParentQueue = ProcessQueueType.Tasks;

                    UpdateQueueOrderValues();   // Update the queue numbers. When the job moves to the front of the queue, the CommandProcessor will update the queue numbers to remove the "waiting" job from the count (see GetNextTask() above)
                }
            }
        }

        #endregion Task Management

        public void Clear()
        {
            lock (lockObj)
            {
                backupQueue.Clear();
                taskQueue.Clear();
            }
        }

        /// <summary>
        /// Update the queue number on everything that's waiting in the queue
        /// </summary>
        private void UpdateQueueOrderValues()
        {
            lock (lockObj)
            {
                StringBuilder sb = new StringBuilder();

                // Update the queue numbers on the tasks
                int n = 0;
                // Both queues are numbered separately from 1, so a task and a backup job can both
                // show position 1.
                TaskInfo[] tasks = taskQueue.ToArray();     // snapshot the tasks to fix a bug where the tasks are processed and removed from the queue during the numbering process
                foreach (TaskInfo task in tasks)
                {
                    n++;
                    // A failure on one item is collected and logged once at debug level, so
                    // numbering goes on for the others.
                    try
                    {
                        task.Command.ProgressReport.QueueOrder = n;
                    }
                    catch (Exception e)
                    {
                        if (sb.Length > 0) sb.AppendLine();
                        sb.AppendFormat("\tError on task in position [{0}]: {1}", n, e.Message);
                    }
                }

                // Update the queue numbers on the backup jobs
                n = 0;
                // The cast assumes every job's reporter is a ServiceProgressReporter; any other
                // type throws here and is logged as a numbering error.
                JobInfo[] jobs = backupQueue.ToArray();     // snapshot the jobs to fix a bug where the jobs are processed and removed from the queue during the numbering process
                foreach (JobInfo job in jobs)
                {
                    n++;
                    try
                    {
                        ((ServiceProgressReporter)job.ProgressReporter).QueueOrder = n;
                    }
                    catch (Exception e)
                    {
                        if (sb.Length > 0) sb.AppendLine();
                        sb.AppendFormat("\tError on job in position [{0}]: {1}", n, e.Message);
                    }
                }

                if (sb.Length > 0)
                    Logger.WriteLogDebug("There were exceptions during the position numbering:\r\n{0}", sb.ToString().Trim('\n', '\r'));
            }
        }
    }
}
