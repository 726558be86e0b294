/*
 * Runs a fast-recovery resync of a restore point as a progressive asynchronous operation.
 * BeginProcess calls ResyncBegin with the server and the no-recovery flag and keeps the returned
 * AsyncProcess in Process. FinishProcess passes that process to ResyncEnd and, if ending fails,
 * stores the API error message in result. Unlike the restore and expose processes, it sends no
 * change notification when it finishes.
 */
using System;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
    public class ResyncProcess : BaseProgressiveAsyncProcess
    {
        RMBackupSet backupSet = null;
        RMRestorePoint restorePoint = null;
        /// <summary>
        /// The default is replaced by the constructor argument.
        /// </summary>
        bool resyncWithNoRecovery = true;

        public ResyncProcess(string server, RMBackupSet backup_set, RMRestorePoint restore_point, bool resync_WithNoRecovery)
            : base(server)
        {
            backupSet = backup_set;
            restorePoint = restore_point;
            resyncWithNoRecovery = resync_WithNoRecovery;

            MainTitle = String.Format("Fast Recovery {0} taken at {1}", backupSet.BackupSubject, restorePoint.Created);
        }

        #region Overrides
        public override bool BeginProcess()
        {
            AsyncProcess process = restorePoint.ResyncBegin(ServerHostName, resyncWithNoRecovery);
            // A null result means the resync did not start; the reason is only logged.
            if (process == null)
            {
                Logger.WriteLog(String.Format("RestorePoint ResyncBegin did not return an async process.  RMRestorePoint.ErrorMessage: {0}",
                    ReplayManagerObject.ErrorMessage));
                return false;
            }

            Process = process;
            return true;
        }
        public override void FinishProcess(bool success)
        {
            if (!RMRestorePoint.ResyncEnd(ServerHostName, Process))
            {
                result = ReplayManagerObject.ErrorMessage;
                Logger.WriteLog("ResyncEnd failed. Msg: {0}", result);
            }
        }

        protected override string ProcessAsyncResult(string asyncResult)
        {
            return FilterAsyncSuccessResult(asyncResult);
        }
        #endregion
    }
}
