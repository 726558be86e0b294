/*
 * Queues a manual backup of a set as an asynchronous public-API command. The backup itself runs
 * through the job queue, which receives the progress reporter. GetResult formats the created
 * restore point once the reporter holds one, and returns an error element otherwise.
 */
using System;
using System.Text;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.Jobs;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class BackupSetSubmitProcess : IAsyncCommand
    {
        #region Fields

        private BackupSet backupSet;
        private string applicationType;
        private StringBuilder result = new StringBuilder();

        #endregion

        #region Constructor

        public BackupSetSubmitProcess(BackupSet backupSet, string applicationType)
        {
            this.backupSet = backupSet;
            this.applicationType = applicationType;
            // An eight-step BackupSubmitProgressReporter is used because GetResult reads its
            // RestorePoint. Any other reporter type makes GetResult take the error branch.
            ProgressReport = new BackupSubmitProgressReporter(8);
            ProgressReport.ProgressText = "Backup set queued for execution.";
            ProgressReport.BackupSetId = backupSet.BackupSetID;
            ProgressReport.Extension = backupSet.ExtensionName;
            ProgressReport.LocksVSS = false;
        }

        #endregion

        #region IAsyncCommand Members

        public ServiceProgressReporter ProgressReport
        {
            get;
            private set;
        }

        public void Run()
        {
            // This returns once the backup is queued. The outcome arrives later through
            // ProgressReport.
            JobQueue.GetJobQueue().QueueManualBackup(backupSet, ProgressReport);
        }

        public string GetResult()
        {
            BackupSubmitProgressReporter report = ProgressReport as BackupSubmitProgressReporter;
            
            // && binds tighter than ||, so the error branch is taken when the reporter failed with
            // a message, or when no restore point is recorded, whatever the failure state. In the
            // latter case the element carries whatever ErrorMessage holds.
            if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage) || report == null || report.RestorePoint == null)
            {
                result.Remove(0, result.Length);
                result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
                return result.ToString();
            }

            return ResultFormatter.FormatRestorePoint(backupSet, report.RestorePoint, applicationType, null);
        }

        public CommandSource Source
        {
            get { return CommandSource.PublicAPI;  }
        }

        #endregion
    }
}
