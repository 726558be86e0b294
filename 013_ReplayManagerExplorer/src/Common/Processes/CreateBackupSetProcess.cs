/*
 * Creates a backup set on a server as a local progressive operation of three steps. RunProcess
 * turns the retention settings into a truncation type and count and builds the component names.
 * After RMBackupSet.Create, it sets the schedule, submits an immediate backup exposed through
 * RunNowProcess, or does nothing for scripted runs. Error text kept in result is returned by
 * GetResult, and OnOperationEnd is raised from finally.
 */
using System;
using System.Collections.Generic;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Dialogs;
using System.Windows.Forms;
using ReplayManagerExplorer.Data;
using Galnoren.Common.Logging;
using System.Linq;

namespace ReplayManagerExplorer.Common.Processes
{
	public class CreateBackupSetProcess : ProgressiveLocalProcessBase
	{
		private string hostName;
		private BackupSetInfo backupSet;
		private BackupRunType runType;
		private string result = null;
		public CreateBackupSetProcess(string hostName, BackupSetInfo backupSet, BackupRunType runType)
			: base()
		{
			this.runType = runType;
			this.hostName = hostName;
			this.backupSet = backupSet;
			TotalSteps = 3;
			MainTitle = String.Format("Create backup set: [{0}] for [{1}]", backupSet.Extension, backupSet.Subject);
		}

		protected override void RunProcess()
		{
			try
			{
				State = OperationState.Running;

				UpdateSubtitleAndIncrementCoutner("Initializing...");

				RMBackupSet set = null;

				string truncationType;
				UInt32 truncationNumber;

				// Days are used only when days > 0 and sets <= 0. Sets win when only sets > 0 and
				// also when both are positive, so 7 days and 5 sets gives "Sets", 5. Both <= 0
				// gives an empty type and 0.
				if (backupSet.RetentionDays > 0 && backupSet.RetentionSets <= 0)
				{
					truncationType = "Days";
					truncationNumber = (UInt32) backupSet.RetentionDays;
				}
				else if (backupSet.RetentionDays <= 0 && backupSet.RetentionSets > 0)
				{
					truncationType = "Sets";
					truncationNumber = (UInt32) backupSet.RetentionSets;
				}
				else if(backupSet.RetentionDays <= 0 && backupSet.RetentionSets <= 0)
				{
					truncationType = "";
					truncationNumber = 0;
				}
				else
				{
					truncationType = "Sets";
					truncationNumber = (UInt32) backupSet.RetentionSets;
				}

				UpdateSubtitleAndIncrementCoutner(String.Format("Creating backup set on [{0}]", hostName));
				string errMsg = null;

				List<string> componentNames;
				// For the VMwareVM extension, compared without case, each component is sent as
				// "Name\Path", so name "vm1" with path "ds1" becomes "vm1\ds1".
				if (backupSet.Extension.Equals("VMwareVM", StringComparison.InvariantCultureIgnoreCase))
				{
					componentNames = backupSet.ComponentsWithPaths.Select(c => String.Format("{0}\\{1}", c.Name, c.Path)).ToList();
				}
				else
				{
					componentNames = backupSet.ComponentNames.Select(c => c.ToString()).ToList();
				}

				set = RMBackupSet.Create(
					hostName, backupSet.Extension, backupSet.Subject, componentNames, backupSet.BackupType.ToString(),
					backupSet.SnapshotType.ToString(), truncationType, truncationNumber,
					backupSet.ExtensionOptions);

				// A null set means creation failed. The reason comes from the API's static
				// ErrorMessage and is kept in result for GetResult.
				if (set == null)
				{
					errMsg = ReplayManagerObject.ErrorMessage;
					Logger.WriteLog("Error Creating backup set on server '{0}'.  Error Message: {1}", hostName, errMsg);
					result = String.Format("There was an error creating the backupset.\r\n\r\n\tError Message:\r\n{0}", errMsg);
					State = OperationState.Failed;
				}
				else
				{
					BackupSetSchedule schedule = backupSet.Schedule;
					switch (runType)
					{
						case BackupRunType.Scheduled:
							UpdateSubtitleAndIncrementCoutner("Setting schedule");
							schedule.SetSchedule(hostName, set);
							break;
						case BackupRunType.RunImmediately:
							UpdateSubtitleAndIncrementCoutner("Submitting backup set (starting the snapshot process)");
							RunNowProcess = set.SubmitBegin(hostName);
							break;
						case BackupRunType.Scripted:
							break;
					}

					// Completed is set once creation succeeded and the run-type step returned
					// without throwing.
					State = OperationState.Completed;
				}
			}
			catch (Exception ex)
			{
				State = OperationState.Failed;
				result = String.Format("Unhandled Exception.  {0}", ex.Message);
				Logger.WriteLog("Exception caught: {0}", ex.ToString());
			}
			finally
			{
				OnOperationEnd();
			}
		}

		public AsyncProcess RunNowProcess
		{
			get;
			private set;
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

		/// <summary>
		/// Blocks on process with Join and always returns true.
		/// </summary>
		public override bool WaitForCompletion()
		{
			process.Join();
			return true;
		}
	}
}
