using ReplayManager.Data.Model;
using System.Threading.Tasks;
using Quartz;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.Jobs;

namespace ReplayManagerRequestor.Scheduler
{
    /// <summary>
    /// Implimentation of Quartz IJob for execution of backup set schedules.
    /// </summary>
    internal class ScheduledBackupExecutor : IJob
    {
        /// <summary>
        /// Contains the logic for executing a scheduled job.
        /// </summary>
        /// <param name="context">The runtime context in which the job was started.</param>
        public Task Execute(IJobExecutionContext context)
        {
            // The job name is the backup set ID as a string, set when the job is scheduled.
            BackupSet backupSet = BackupSet.GetBackupSet(context.JobDetail.Key.Name);

            if (backupSet == null)
            {
                Logger.WriteLog("Unable to find backup set {0}", context.JobDetail.Key.Name);
                return Task.CompletedTask;
            }

            if (backupSet.Schedule == null)
            {
                Logger.WriteLog("Attempting to execute a job based on a schedule without a schedule... BS.Id=[{0}]", backupSet.BackupSetID);
                return Task.CompletedTask;
            }

            // The schedule is read fresh at fire time, so disabling or deleting it stops runs
            // without removing the trigger.
            if (backupSet.Schedule.Enabled && !backupSet.Schedule.Deleted)
            {
                Logger.WriteLog("Backup set {0} schedule executing...", context.JobDetail.Key.Name);
                JobQueue.GetJobQueue().QueueScheduledBackup(backupSet);
            }
            return Task.CompletedTask;
        }
    }
}
