/*
 * Runs a volume expose (mount) of a restore point on a server as a progressive asynchronous
 * operation. The constructor keeps the backup set, the restore point, a copy of the expose list
 * and the writable flag. BeginProcess passes these to MountBegin and stores the returned
 * AsyncProcess in Process. FinishProcess hands that Process to MountEnd; if ending fails, the API
 * error message is stored in result. In both cases the restore point's extension is then passed to
 * NotifyChange.
 */
using System;
using System.Collections.Generic;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
    public class ExposeProcess : BaseProgressiveAsyncProcess
    {
        RMBackupSet backupSet = null;
        RMRestorePoint restorePoint = null;
        IList<ExposeInfo> exposedInfo = null;
        bool makeWritable = true;

        public ExposeProcess(string server, RMBackupSet backup_set, RMRestorePoint restore_point, IList<ExposeInfo> exposed_info, bool make_writable)
            : base(server)
        {
            backupSet = backup_set;
            restorePoint = restore_point;
            // The caller's list is copied, so later changes to it do not alter what is mounted.
            // Passing a null list throws ArgumentNullException here.
            exposedInfo = new List<ExposeInfo>(exposed_info);
            makeWritable = make_writable;

            MainTitle = String.Format("Exposing volumes from {0} taken at {1}",
                backupSet.BackupSubject, restorePoint.Created);
        }

        #region Overrides
        public override bool BeginProcess()
        {
            AsyncProcess process = restorePoint.MountBegin(ServerHostName, exposedInfo, makeWritable);
            // On failure Process is left unset, and the API error message is only logged.
            if (process == null)
            {
                Logger.WriteLog(String.Format("RestorePoint MountBegin did not return an async process.  RMRestorePoint.ErrorMessage: {0}",
                    ReplayManagerObject.ErrorMessage));
                return false;
            }

            Process = process;
            return true;
        }
        public override void FinishProcess(bool success)
        {
            if (!RMRestorePoint.MountEnd(ServerHostName, Process))
            {
                result = ReplayManagerObject.ErrorMessage;
                Logger.WriteLog("MountEnd failed. Msg: {0}", result);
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
