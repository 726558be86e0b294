/*
 * Holds pending backup jobs in two first-in-first-out queues behind one lock. User-submitted jobs
 * go to a run-now queue that is always drained before the scheduled queue. Enqueue routes each
 * JobInfo by its backup set's submission type. It rejects jobs over the manual limit, and
 * scheduled duplicates, by reporting failure through the job's own progress reporter. Dequeue,
 * Peek and ToArray all follow the same run-now-first order, so positions numbered from ToArray
 * match the order in which jobs come out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.Jobs
{
    public class BackupQueue
    {
        /// <summary>
        /// Limit on run-now jobs, checked in Enqueue before a user-submitted job is added; JobQueue
        /// also checks it before building the JobInfo.
        /// </summary>
        public const int ManualMax = 100;

        /// <summary>
        /// Guards both queues; every member reads or changes them only while holding this lock.
        /// </summary>
        private readonly object queueLock;
        private readonly Queue<JobInfo> runNowQueue;
        private readonly Queue<JobInfo> scheduledQueue;

        public BackupQueue()
        {
            this.queueLock = new Object();

            this.runNowQueue = new Queue<JobInfo>();
            this.scheduledQueue = new Queue<JobInfo>();
        }

        public int Count
        {
            get
            {
                lock (this.queueLock)
                {
                    return this.runNowQueue.Count + this.scheduledQueue.Count;
                }
            }
        }

        public int ManualCount
        {
            get
            {
                lock (this.queueLock)
                {
                    return this.runNowQueue.Count;
                }
            }
        }

        public void Clear()
        {
            lock (this.queueLock)
            {
                this.runNowQueue.Clear();
                this.scheduledQueue.Clear();
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when both queues are empty, because the scheduled
        /// queue's Dequeue is then reached; callers check Count first.
        /// </summary>
        public JobInfo Dequeue()
        {
            lock (this.queueLock)
            {
                return this.runNowQueue.Count > 0 ? runNowQueue.Dequeue() : scheduledQueue.Dequeue();
            }
        }

        public void Enqueue(JobInfo item)
        {
            // Null jobs and jobs without a backup set are dropped silently, with no failure
            // reported. Submission types other than the two cases below are likewise ignored.
            if (item == null || item.BackupSet == null) return;

            switch (item.BackupSet.SubmissionType)
            {
                case BackupSubmission.UserAction:
                    lock (this.queueLock)
                    {
                        // The break here leaves the switch, so a rejected job is reported as
                        // failed and never enqueued.
                        if (this.runNowQueue.Count > ManualMax)
                        {
                            Logger.WriteEventWarning("The number of manually run backup jobs has exceeded the maximum of {0} jobs. Backup set [{1}] will not be added.", ManualMax, item.BackupSet.BackupSetID);
                            item.ProgressReporter.ProcessFailed(string.Format("The number of manually run backup jobs has exceeded the maximum of {0} jobs.", ManualMax));
                            break;
                        }

                        this.runNowQueue.Enqueue(item);
                    }

                    break;
                case BackupSubmission.Scheduled:
                    // Scheduled jobs are compared only by BackupSetID and only against other
                    // scheduled jobs, so the same set can sit in both queues at once.
                    lock (this.queueLock)
                    {
                        // Ensure the job has not already been added to the queue
                        if (this.scheduledQueue.All(ji => !ji.BackupSet.BackupSetID.Equals(item.BackupSet.BackupSetID)))
                        {
                            this.scheduledQueue.Enqueue(item);
                        }
                        else
                        {
                            Logger.WriteEventWarning("Backup set [{0}] is already in the queue and will not be added.", item.BackupSet.BackupSetID);
                            item.ProgressReporter.ProcessFailed(string.Format("Backup set [{0}] is already in the queue and will not be added.", item.BackupSet.BackupSetID));
                        }
                    }

                    break;
            }
        }

        public JobInfo Peek()
        {
            lock (this.queueLock)
            {
                return this.runNowQueue.Count > 0 ? runNowQueue.Peek() : scheduledQueue.Peek();
            }
        }

        public JobInfo[] ToArray()
        {
            lock (this.queueLock)
            {
                return this.runNowQueue.Concat(this.scheduledQueue).ToArray();
            }
        }
    }

    /// <summary>
    /// Pairs a backup set with the reporter through which its queue position and outcome are
    /// published.
    /// </summary>
    public class JobInfo
    {
        public JobInfo(BackupSet backupSet, ReplayManagerRequestor.Common.IProgressReporter progressReporter)
        {
            this.BackupSet = backupSet;
            this.ProgressReporter = progressReporter;
        }

        public BackupSet BackupSet { get; private set; }
        public IProgressReporter ProgressReporter { get; private set; }
    }
}
