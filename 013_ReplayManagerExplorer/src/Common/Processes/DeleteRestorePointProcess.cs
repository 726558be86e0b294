/*
 * Deletes a list of restore points one after another as a local progressive operation, one step
 * per point. IsValid rejects an empty list and asks the user to confirm. It asks a second time if
 * any selected point is flagged Keep. RunProcess starts each removal and waits for its end call,
 * stopping at the first failure. The error appears only as the subtitle, since GetResult always
 * returns empty.
 */
using System;
using System.Collections.Generic;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Common.Processes
{
	public class DeleteRestorePointProcess : ProgressiveLocalProcessBase
	{
		RMBackupSet backupSet;
		List<RMRestorePoint> restorePointList;
		bool result = false;

		public DeleteRestorePointProcess(string server, RMBackupSet backup_set, List<RMRestorePoint> restore_point)
		{
			ServerHostName = server;
			backupSet = backup_set;

			// The caller's list is copied, and a null list gives an empty one, so the count in the
			// title and steps stays fixed.
			this.restorePointList = new List<RMRestorePoint>();
			if (restore_point != null)
				this.restorePointList = new List<RMRestorePoint>(restore_point);
			MainTitle = String.Format("Deleting {0:d} restore point(s) from {1:s}", restorePointList.Count, backupSet.BackupSubject);

			// One step per point, so three points give TotalSteps 3, each advanced by
			// UpdateSubtitleAndIncrementCoutner.
			TotalSteps = restorePointList.Count;
		}

		public bool IsValid()
		{
			bool bResult = true;
			if (restorePointList.Count == 0)
				bResult = false;
			else if(XtraMessageBox.Show(String.Format("Are you sure you want to delete {0:d} restore point(s)?",restorePointList.Count), "Delete Restore Point", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation)==DialogResult.Cancel)
				bResult = false;
			else
			{
				bool bHasKeepRestorePoint = false;
				foreach(RMRestorePoint rp in restorePointList)
				{
					if(rp.Keep == true)
					{
						bHasKeepRestorePoint = true;
						break;
					}
				}
				// This second prompt appears only after the first confirmation, and only if at
				// least one point has Keep set.
				if (bHasKeepRestorePoint == true && XtraMessageBox.Show("At least one of the selected Restore Points is flagged to be kept. OK, will delete all of the selected Restore Points.", "Delete Restore Point", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
					bResult = false;
			}

			return bResult;

		}

		protected override void RunProcess()
		{
			AsyncProcess process = null;
			try
			{
				State = OperationState.Running;

				int deletedRestorePoints = 0;
				foreach (RMRestorePoint point in restorePointList)
				{
					deletedRestorePoints += 1;
					UpdateSubtitleAndIncrementCoutner(String.Format("Deleting {0:d} of {1:d} restore point(s)", deletedRestorePoints, restorePointList.Count));

					Logger.WriteLog("Deleting restore point. BackupSetID: {0}, SnapshotSetID: {1}",point.BackupSetID, point.SnapshotSetID);

					process = point.RemoveBegin(ServerHostName);
					if (process != null)
					{
						// Only the outcome of the last removal is kept in result. A failed removal or a
						// missing async process stops the loop, and the points before it are already deleted.
						result = RMRestorePoint.RemoveEnd(ServerHostName, process);
						if (!result)
							throw new ApplicationException(String.Format("Restore point removal did not complete successfully.  RMRestorePoint.ErrorMessage: {0}", ReplayManagerObject.ErrorMessage));
					}
					else
					{
						// A null async process from RemoveBegin is treated like a failed removal
						// and stops the loop.
						throw new ApplicationException(String.Format("Restore point RemoveBegin did not return an async process.  RMRestorePoint.ErrorMessage: {0}",ReplayManagerObject.ErrorMessage));
					}
				}
				State = ReplayManagerExplorer.Common.Processes.OperationState.Completed;
			}
			catch (Exception ex)
			{
				// The error text becomes the subtitle and advances the counter once more, so a
				// failure on the second of three points leaves it at 3.
				State = ReplayManagerExplorer.Common.Processes.OperationState.Failed;
				string errorMessage = String.Format("Delete operation failed.  {0:s}", ex.Message);
				UpdateSubtitleAndIncrementCoutner(errorMessage);
				Logger.WriteLog(errorMessage);
			}
			finally
			{
				OnOperationEnd();
			}
		}

		public override string GetResult()
		{
			return String.Empty;
		}

		public override bool WaitForCompletion()
		{
			// Blocks on process with Join and always returns true.
			process.Join();
			return true;
		}
	}
}
