/*
 * Deletes a backup set through a server async process tracked by the base class poller.
 * BeginProcess starts the delete, and assigning Process starts polling. When the poller finishes,
 * FinishProcess completes the delete with DeleteEnd. It records any error text in result and
 * refreshes the data source's restore point and backup set lists for the set's extension.
 */
using System;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
	public class DeleteBackupSetProcess : BaseProgressiveAsyncProcess
	{
		RMBackupSet backupSet;

		public DeleteBackupSetProcess(string server, RMBackupSet backup_set) : base(server)
		{
			backupSet = backup_set;
			MainTitle = String.Format("Deleting backup set {0}", backupSet.BackupSubject);
		}

		public override bool BeginProcess()
		{
			AsyncProcess process = backupSet.DeleteBegin(ServerHostName);
			// A null process means the delete never started; returning false leaves Process unset,
			// so no polling thread starts.
			if (process == null)
			{
				Logger.WriteLog(String.Format("BackupSet DeleteBegin did not return an async process.  RMBackupSet.ErrorMessage: {0}",ReplayManagerObject.ErrorMessage));
				return false;
			}

			Process = process;

			return true;
		}

		public override void FinishProcess(bool success)
		{
			if (RMBackupSet.DeleteEnd(ServerHostName, Process) == false)
			{
				result = ReplayManagerObject.ErrorMessage;
				Logger.WriteLog("RemoveEnd failed. Msg: {0}", result);
			}

			NotifyChange(backupSet.Extension, backupSet.Extension);
		}

		protected override string ProcessAsyncResult(string asyncResult)
		{
			return BaseProgressiveAsyncProcess.FilterAsyncSuccessResult(asyncResult);
		}
	}

}
