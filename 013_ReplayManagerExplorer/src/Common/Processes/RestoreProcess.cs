/*
 * Runs a restore of a restore point on a server as a progressive asynchronous operation. The
 * constructor keeps the backup set, the restore point, a copy of the excluded component names, the
 * no-recovery flag and the per-database restore info. BeginProcess passes these to RestoreBegin
 * and stores the returned AsyncProcess in Process. FinishProcess ends that process with RestoreEnd
 * and records the API error message in result if ending fails. In both cases it passes the restore
 * point's extension to NotifyChange.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
    public class RestoreProcess : BaseProgressiveAsyncProcess
    {
        RMBackupSet backupSet = null;
        RMRestorePoint restorePoint = null;
        IList<String> excludedComponents = null;
        bool restoreWithNoRecovery = true;
        private IDictionary<string, DatabaseRestoreInfo> restoreInfo = null;

        public RestoreProcess(string server, RMBackupSet backup_set, RMRestorePoint restore_point, IList<String> excluded,
            bool restore_WithNoRecovery, IDictionary<string, DatabaseRestoreInfo> restore_Info)
            : base(server)
        {
            backupSet = backup_set;
            restorePoint = restore_point;
            // The excluded list is copied and so must not be null. restoreInfo is kept by
            // reference, so caller changes made before BeginProcess reach RestoreBegin.
            excludedComponents = new List<string>(excluded);
            restoreWithNoRecovery = restore_WithNoRecovery;
            restoreInfo = restore_Info;

            MainTitle = String.Format("Restoring {0} taken at {1}", backupSet.BackupSubject, restorePoint.Created);
        }

        #region Overrides
        public override bool BeginProcess()
        {
            AsyncProcess process = restorePoint.RestoreBegin(ServerHostName, excludedComponents, restoreWithNoRecovery, restoreInfo);
            if (process == null)
            {
                // Returning false leaves Process unset, and the API error message is only logged.
                Logger.WriteLog(String.Format("RestorePoint RestoreBegin did not return an async process.  RMRestorePoint.ErrorMessage: {0}",
                    ReplayManagerObject.ErrorMessage));
                return false;
            }

            Process = process;
            return true;
        }
        public override void FinishProcess(bool success)
        {
            if (!RMRestorePoint.RestoreEnd(ServerHostName, Process))
            {
                result = ReplayManagerObject.ErrorMessage;
                Logger.WriteLog("RestoreEnd failed. Msg: {0}", result);
            }

            NotifyChange(restorePoint.Extension, null);
        }

        protected override string ProcessAsyncResult(string asyncResult)
        {
            return FilterAsyncSuccessResult(asyncResult);
        }
        #endregion
    }
}
