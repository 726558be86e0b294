/*
 * Moves transportable restore points from one server to another. IsValid checks the selection,
 * lets the user pick a target in a dialog, then pings and authenticates to it. It also checks
 * version compatibility and per-point transport blocks, showing a message box for each reason.
 * RunProcess re-checks each point and confirms it is absent on the target. It then copies the
 * backup set and each point to the target under one shared operation id, removing each original
 * right after its copy. The first error stops the move and its text is returned by GetResult.
 */
using System;
using System.Collections.Generic;
using ReplayManagerAPI;
using ReplayManagerExplorer.Data;
using ReplayManagerAPI.Extension;
using Galnoren.Common.Logging;
using ReplayManagerExplorer.Extensions.Common;
using DevExpress.XtraEditors;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerExplorer.UI;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.UI;
using System.Windows.Forms;

namespace ReplayManagerExplorer.Common.Processes
{
	public class MoveRestorePointProcess : ProgressiveLocalProcessBase
	{
		string sourceHost;
		string targetHost;
		RMVersion rmVers;
		List<RMRestorePoint> restorePointList;
		RMBackupSet backupSet;
		string result = null;

		/// <summary>
		/// Passed as the truncation setup to both the backup set copy and every restore point copy.
		/// </summary>
		private const string truncateSetup = "Volumes";

		public MoveRestorePointProcess(string sourceServer, RMVersion version, List<RMRestorePoint> restorePointList, RMBackupSet set)
			: base()
		{
			sourceHost = sourceServer;
			this.rmVers = version;
			this.restorePointList = new List<RMRestorePoint>();
			if (restorePointList != null)
				this.restorePointList = new List<RMRestorePoint>(restorePointList);
			backupSet = set;
			MainTitle = String.Format("Moving {0:d} restore point(s) from {1:s} on {2:s}", this.restorePointList.Count, backupSet.BackupSubject, sourceHost);
		}

		public bool IsValid()
		{
			bool bResult = true;
			bool bOkForTransport = true;
			if (restorePointList.Count == 0)
				bResult = false;
			else
			{

				//Can only move transportable 
				for (int i = 0; i < restorePointList.Count; i++)
				{
					RMRestorePoint rp = restorePointList[i];
					// A point qualifies only if its snapshot type equals "Transportable", ignoring
					// case, and it is neither imported nor exposed. One point that does not
					// qualify rejects the whole move and marks the operation Failed.
					if (string.Compare(rp.SnapshotType, "Transportable", true) != 0 || rp.Imported == true || rp.Exposed == true)
					{
						bOkForTransport = false;
						break;
					}
				}
				if (bOkForTransport == false)
				{
					State = OperationState.Failed;
					XtraMessageBox.Show("Only transportable restore points that have not been imported or exposed can be moved to another system.");
					bResult = false;
				}
				else
				{
					// The connection store root is captured before the dialog and connection
					// attempts and passed back to XmlConnectionStore.Reset once they are done.
					XmlConnectionFolder root = ReplayManagerCommon.UI.XmlConnectionStore.Root;

							using (SelectServerDialog dlg = new SelectServerDialog(sourceHost, this.rmVers, restorePointList))
							{
								// Cancel and Abort both reject the move; any other result takes
								// the selected server name as the target.
								DialogResult dlgResult = dlg.ShowDialog();
								if (dlgResult == DialogResult.Cancel)
									bResult = false;
								else if (dlgResult == DialogResult.Abort)
									bResult = false;
								else
									targetHost = dlg.SelectedServerName;
							}

							if (bResult == true)
							{
								if (RMServiceHost.Ping(targetHost, ReplayManagerServiceHostType.Windows) == true)
								{
									if (!ExplorerMainRibbon.ConnectToServerPromptForCredentials(targetHost))
									{
										XtraMessageBox.Show(String.Format("Unable to authenticate to the target server [{0}].", targetHost));
										bResult = false;
									}
									else
									{
										// The source version comes from the data source, falling
										// back to a query of the source host. If both are null,
										// the server-level check is skipped, but the per-point
										// check still runs.
										RMVersion sVers = RMGlobalDataSource.GetInstance().RmsVersionInfo;
										RMVersion tVers = RMVersion.Get(targetHost);

										if (sVers == null)
										{
											sVers = RMVersion.Get(sourceHost);
										}

										string message;

										if (sVers != null && !sVers.IsTransportSupported(tVers, out message))
										{
											XtraMessageBox.Show(message, "Transport to Server Blocked");
											bResult = false;
										}

										if (bResult == true)
										{
											// Every blocked point shows its own message; the loop
											// does not stop at the first one.
											foreach (RMRestorePoint rp in restorePointList)
											{
												string reason;

												if (rp.BlockTransportToServer(sVers, tVers, out reason))
												{
													XtraMessageBox.Show(reason, "Transport to Server Blocked");
													bResult = false;
												}
											}
										}
									}
								}
								else
								{
									XtraMessageBox.Show(String.Format("Unable to reach the target server [{0}].  Please check to make sure the network and the Replay Manager Service are available at the target server.", targetHost));
									bResult = false;
								}
							}
						XmlConnectionStore.Reset(root);
				}
			}
			return bResult;
		}

		protected override void RunProcess()
		{
			try
			{
				State = OperationState.Running;

				MainTitle = String.Format("Moving {0:d} restore point(s) from {1:s} on {2:s} to {3:s}", restorePointList.Count, backupSet.BackupSubject, sourceHost, targetHost);

				//Make sure restore point doesn't already exist on target server.
				for (int rpindex = 0; rpindex < restorePointList.Count; rpindex++)
				{
					RMRestorePoint rp = restorePointList[rpindex];
					// The same eligibility rule as IsValid is applied again before anything is
					// copied.
					if (string.Compare(rp.SnapshotType, "Transportable", true) != 0 || rp.Imported == true || rp.Exposed == true)
						throw new ApplicationException("Error creating the restore point on the destination. Restore point is not valid for move.");

					// A point with the same SnapshotSetID under the set's extension on the target
					// aborts the whole move before any copy is made.
					RMRestorePoint rpExisting = RMRestorePoint.Get(targetHost, backupSet.Extension, rp.SnapshotSetID);
					if (rpExisting != null)
						throw new ApplicationException(string.Format("The Restore Point at time {0} already exists on {1}.  Unable to Transport to Server.", rp.Created, targetHost));

				}


				RMBackupSet set = (RMBackupSet) backupSet.Clone();
				
				Guid operationId = Guid.NewGuid();
				// The prefix is added only when missing, so a set that was transported before
				// keeps a single "[Transported] - ".
				if (!set.BackupSubject.StartsWith("[Transported] - "))
					set.BackupSubject = "[Transported] - " + set.BackupSubject;

				UpdateSubtitle(String.Format("Creating a copy of the backupset on {0}", targetHost));
				// The backup set copy must succeed before any restore point is sent; a null return
				// aborts with the API's error message.
				if(RMBackupSet.CreateCopy(sourceHost, targetHost, truncateSetup, set, operationId)== null)
					throw new ApplicationException(String.Format("The backup set could not be found on the target server and creation failed. {0}", ReplayManagerObject.ErrorMessage));

				int count = restorePointList.Count;
				for (int i = 0; i < count; i++)
				{
					RMRestorePoint rp = restorePointList[i];

					// Each point advances the counter twice, before the copy and before the
					// removal. The text uses the zero-based i, so the first of three points reads
					// "0 of 3".
					UpdateSubtitleAndIncrementCoutner(String.Format("{0:d} of {1:d} Sending a copy of the restore point to {2:s}", i, count, targetHost));
					if (RMRestorePoint.CreateCopy(sourceHost, targetHost, truncateSetup, rp, operationId) == null)
						throw new ApplicationException(String.Format("Error creating the restore point on the destination. {0}", ReplayManagerObject.ErrorMessage));

					UpdateSubtitleAndIncrementCoutner(String.Format("{0:d} of {1:d} Removing original restore point from {2}", i, count, sourceHost));
					// An original is removed only after its copy succeeded. On a later failure,
					// earlier points are already moved and the remaining ones are untouched.
					if (rp.RemoveEntry(sourceHost, true) == false)
						throw new ApplicationException(String.Format("Error removing the restore point from the original system after having been created on the target. {0}", ReplayManagerObject.ErrorMessage));
				}

				State = OperationState.Completed;
			}
			catch (Exception ex)
			{
				State = OperationState.Failed;
				result = String.Format("Exception.  {0}", ex.Message);
				Logger.WriteLog("Exception caught: {0}", ex.ToString());
			}
			finally
			{
				OnOperationEnd();
			}
		}

		/// <summary>
		/// Returns an empty string when no error text was recorded.
		/// </summary>
		public override string GetResult()
		{
			if (String.IsNullOrEmpty(result))
				return "";

			return result;
		}

		public override bool WaitForCompletion()
		{
			// Blocks on process with Join and always returns true.
			process.Join();
			return true;
		}
	}
}
