/*
 * Masks the volumes of a single restore point as an asynchronous operation. BeginProcess starts
 * the mask on the server and stores the returned AsyncProcess in Process. FinishProcess depends on
 * that stored process: it closes it with MaskEnd and then sends a change notification for the
 * restore point's extension. The backup set is used only to build the title.
 */
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Common.Processes;

namespace ReplayManagerExplorer.Processes
{
    public class MaskProcess : BaseProgressiveAsyncProcess
    {
        RMBackupSet backupSet;
        RMRestorePoint restorePoint;

        public MaskProcess(string serverHostName, RMBackupSet backup_set, RMRestorePoint restore_point)
            : base(serverHostName)
        {
            backupSet = backup_set;
            restorePoint = restore_point;

            MainTitle = string.Format("Masking volumes from {0} taken at {1}", backupSet.BackupSubject, restorePoint.Created);
        }

        protected override string ProcessAsyncResult(string asyncResult)
        {
            return FilterAsyncSuccessResult(asyncResult);
        }

        public override bool BeginProcess()
        {
            // A null return means the mask never started. The reason is read from the static
            // RMRestorePoint.ErrorMessage and logged, and false reports that no process was
            // stored.
            AsyncProcess asyncProcess = restorePoint.MaskBegin(ServerHostName);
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
            if (!RMRestorePoint.MaskEnd(ServerHostName, Process))
            {
                result = RMRestorePoint.ErrorMessage;
                Logger.WriteLog("MaskEnd failed. Msg: {0}", result);
            }
            // notify completion - ignore the result.

            NotifyChange(restorePoint.Extension, null);
        }
    }
}
