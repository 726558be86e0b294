/*
 * Removes the exposure of a restore point's volumes on a server, in two forms.
 * UnexposeAsyncProcess starts the unmount with UnmountBegin and keeps the returned AsyncProcess.
 * It later closes that process with UnmountEnd and sends a change notification.
 * UnexposeNonAsyncProcess instead calls Unmount directly inside RunProcess as a single progress
 * step. It turns the outcome into State plus a result string that GetResult returns.
 */
using System;
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Processes
{
    public class UnexposeAsyncProcess : BaseProgressiveAsyncProcess
    {
        RMBackupSet backupSet;
        RMRestorePoint restorePoint;

        public UnexposeAsyncProcess(string server, RMBackupSet backup_set, RMRestorePoint restore_point) : base(server)
        {
            backupSet = backup_set;
            restorePoint = restore_point;

            MainTitle = string.Format("Unexposing volumes from {0} taken at {1}", backupSet.BackupSubject, restorePoint.Created);
        }

        protected override string ProcessAsyncResult(string asyncResult)
        {
            return FilterAsyncSuccessResult(asyncResult);
        }

        public override bool BeginProcess()
        {
            // Null means the unmount never started. The error is logged and false is returned,
            // with Process left unchanged.
            AsyncProcess asyncProcess = restorePoint.UnmountBegin(ServerHostName);
            if (asyncProcess != null)
            {
                this.Process = asyncProcess;
                return true;
            }
            else
            {
                Logger.WriteLog(string.Format("RestorePoint UnmountBegin did not return an async process.  RMRestorePoint.ErrorMessage: {0}", RMRestorePoint.ErrorMessage));

            }

            return false;
        }

        public override void FinishProcess(bool success)
        {
            // clean up the async process
            if (!RMRestorePoint.UnmountEnd(ServerHostName, Process))
            {
                result = RMRestorePoint.ErrorMessage;
                Logger.WriteLog("UnmountEnd failed. Msg: {0}", result);
            }


            // notify completion - ignore the result.

            NotifyChange(restorePoint.Extension, null);
        }
    }

    public class UnexposeNonAsyncProcess : ProgressiveLocalProcessBase
    {
        RMBackupSet backupSet;
        RMRestorePoint restorePoint;
        /// <summary>
        /// Text that GetResult returns: "Success", the error message from the server, or a
        /// description of an exception.
        /// </summary>
        string result;

        public UnexposeNonAsyncProcess(string server, RMBackupSet backup_set, RMRestorePoint restore_point)
        {
            backupSet = backup_set;
            restorePoint = restore_point;
            this.ServerHostName = server;

            // One step, matching the single subtitle update made before Unmount.
            TotalSteps = 1;

            MainTitle = string.Format("Unexposing volumes from {0} taken at {1}", backupSet.BackupSubject, restorePoint.Created);
        }

        protected override void RunProcess()
        {
            try
            {
                this.State = OperationState.Running;
                UpdateSubtitleAndIncrementCoutner("Starting unexpose process");
                bool resultPass = restorePoint.Unmount(ServerHostName);
                // Read right after Unmount so the static message belongs to this call. It is used
                // only when Unmount returns false.
                string error = RMRestorePoint.ErrorMessage;
                if (resultPass)
                {
                    this.State = OperationState.Completed;
                    result = "Success";
                }
                else
                {
                    this.State = OperationState.Failed;
                    result = error;
                }
            }
            catch(Exception ex)
            {
                this.State = OperationState.Failed;
                result = string.Format("Unhandled Exception.  {0}", ex.Message);
                Logger.WriteLog("Exception caught: {0}", ex.ToString());
            }
            finally
            {
                // Runs after success, failure and exceptions alike, so OnOperationEnd is reached
                // in every case.
                this.OnOperationEnd();
            }
        }

        public override string GetResult()
        {
            // A result that was never set, for example when GetResult is called before RunProcess
            // assigns it, comes back as an empty string instead of null.
            if (string.IsNullOrEmpty(result))
            {
                return "";
            }
            else
                return result;
        }

        public override bool WaitForCompletion()
        {
            // Waits on the base's process and returns true whatever State the run ended in.
            process.Join();
            return true;
        }
    }
}
