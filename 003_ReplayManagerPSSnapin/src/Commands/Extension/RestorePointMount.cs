/*
 * Exposes each snapshot of a restore point at the access path given for it in SnapshotDetails.
 * With -MakeWritable or -Unmanage the restore point is also removed from the Replay Manager
 * database. ProcessRecordInternal validates the ID and the paths, then queries the restore point.
 * It builds one ExposeInfo per snapshot by matching SnapshotID and starts the mount with
 * MountBegin. Without -ReturnQueuedItem it polls the process, calls MountEnd, updates Keep if
 * asked, and writes the re-read restore point unless the restore point was removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;

using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	[Cmdlet(VerbsData.Mount, "RMRestorePoint", SupportsShouldProcess=true, ConfirmImpact= ConfirmImpact.Medium, DefaultParameterSetName = "GuidExt")]
	internal class RestorePointMount : RestorePointCommandBase 
	{
		private RestorePoint restorePoint;


		[Parameter(ParameterSetName = "GuidExt", Mandatory = true, Position = 1, HelpMessage = "Snapshot set ID to restore.")]
		public string SnapshotSetID { get; set; }

		/// <summary>
		/// Hides the base property so it can be a GuidExt parameter, while the value is still
		/// stored in base.ExtensionType.
		/// </summary>
		[Parameter(ParameterSetName="GuidExt", Mandatory=false, HelpMessage="The extension type to connect to.")]
		public new string ExtensionType
		{
			get { return base.ExtensionType; }
			set { base.ExtensionType = value; }
		}

		[Parameter(ParameterSetName = "RestorePoint", Mandatory = true, Position = 1, ValueFromPipeline = true, HelpMessage = "Restore point to restore.")]
		public RestorePoint RMRestorePoint
		{
			get { return restorePoint; }
			// Copies the piped restore point's ID and extension so the rest of the method reads
			// SnapshotSetID whichever parameter set was bound.
			set
			{
				restorePoint = value;
				if (value != null)
				{
					SnapshotSetID = value.SnapshotSetID.ToString();
					ExtensionType = value.Extension;
				}
			}
		}

		/// <summary>
		/// Mandatory in both parameter sets. Each detail needs an ExposedAccessPath and a
		/// SnapshotID matching a snapshot of the restore point.
		/// </summary>
		[Parameter(ValueFromPipeline = true, Mandatory = true, HelpMessage = "The individual snapshot details with the requested mount points set.")]
		public Collection<SnapshotDetail> SnapshotDetails { get; set; }

		[Parameter(HelpMessage = "Indicates the restore point should be excluded from retention policy processing.")]
		public SwitchParameter Keep { get; set; }

		[Parameter(HelpMessage = "Indicates the restore point should be made writable and removed from Replay Manager database.  This parameter is only available in Windows.")]
		public SwitchParameter MakeWritable { get; set; }

		[Parameter(HelpMessage = "Indicates the restore point should be unmanaged by Replay Manager and removed from Replay Manager database.  This parameter is only available in VMware.")]
		public SwitchParameter Unmanage { get; set; }

		[Parameter(HelpMessage = "This causes the cmdlet to return an queued item that can then be used later to check the status of the process.")]
		public SwitchParameter ReturnQueuedItem { get; set; }


		protected override void ProcessRecordInternal()
		{

			Guid snapshotId = Guid.Empty;
			// Either switch tells MountBegin to remove the restore point afterwards, which also
			// skips the Keep update and the final output.
			bool removeRestorePoint = Unmanage == true || MakeWritable == true;
			try
			{
				// Any exception from the Guid constructor is reported as InvalidID, and false is
				// written.
				snapshotId = new Guid(SnapshotSetID);
			}
			catch
			{
				WriteErrorMessage("InvalidID", ErrorCategory.InvalidData, null, "The snapshot ID '{0}' is invalid.", SnapshotSetID);
				WriteObject(false);
				return;
			}

			// The first detail without an exposed path stops the command before any server query.
			foreach (SnapshotDetail detail in SnapshotDetails)
			{
				if (string.IsNullOrEmpty(detail.ExposedAccessPath))
				{
					WriteErrorMessage("InvalidMountPath", ErrorCategory.InvalidArgument, detail, "Access path for expose must be set on snapshot detail {0}", detail.SnapshotID);
					return;
				}
				WriteDebug(string.Format("Exposing snapshot for {0} to {1}", detail.OriginalAccessPath, detail.ExposedAccessPath));
			}

			var criteria = new System.Collections.Generic.Dictionary<string, string>(1);
			criteria.Add("SnapshotSetId", SnapshotSetID);

			System.Collections.Generic.List<ReplayManagerAPI.Extension.RMRestorePoint> results = ReplayManagerAPI.Extension.RMRestorePoint.GetBulk(rmHost, extensionType, criteria);

			// A null list means the query failed, with the reason in the static ErrorMessage. An
			// empty list means there was no match, and only the first entry is used.
			if (results == null)
			{
				WriteErrorMessage("QueryError", ErrorCategory.InvalidArgument, null, "Error querying for restore point information. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
				return;
			}
			if (results.Count == 0)
			{
				WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, null, "Restore point {0} for the '{1}' extension was not found on {2}.", SnapshotSetID, extensionType, this.rmHost);
				return;
			}

			ReplayManagerAPI.Extension.RMRestorePoint mountRestorePoint = results[0];

			if (MakeWritable == true)
			{
				// The SMB check runs only for the SqlServer and HyperV extensions, and these names
				// are compared case-sensitively.
				if (extensionType == "SqlServer" ||
					extensionType == "HyperV")
				{
					if (mountRestorePoint.HasSMBShares())
					{
						WriteErrorMessage("InvalidArgument", ErrorCategory.InvalidArgument, null, "Restore points that contain SMB shares cannot be made writable.");
						return;
					}
				}
			}

			// Every snapshot of the restore point needs a detail. For snapshots A and B with a
			// detail only for A, A gets an ExposeInfo and B stops the command. The first matching
			// detail wins, and details that match no snapshot are ignored.
			List<ReplayManagerAPI.Extension.ExposeInfo> exposures = new List<ReplayManagerAPI.Extension.ExposeInfo>(mountRestorePoint.Snapshots.Count);

			foreach (ReplayManagerAPI.Extension.RMSnapshot snapshot in mountRestorePoint.Snapshots)
			{
				bool found = false;

				foreach (SnapshotDetail detail in SnapshotDetails)
				{
					if (detail.SnapshotID == snapshot.SnapshotID)
					{
						exposures.Add(new ReplayManagerAPI.Extension.ExposeInfo() { SnapshotID = snapshot.SnapshotID, ExposePath = detail.ExposedAccessPath });
						found = true;
						break;
					}
				}

				if (found == false)
				{
					WriteErrorMessage("MissingArgument", ErrorCategory.ObjectNotFound, null, "Missing expose access path for snapshot {0}.", snapshot.SnapshotID);
					return;
				}
			}


			if (ShouldProcess(string.Format("{0} {1}", mountRestorePoint.BackupSubject, mountRestorePoint.Created), "expose restore point"))
			{
				ReplayManagerAPI.AsyncProcess asyncProcess = mountRestorePoint.MountBegin(rmHost, exposures, removeRestorePoint);

				// A null process means the expose did not start.
				if (asyncProcess == null)
				{
					WriteErrorMessage("MountFailed", ErrorCategory.InvalidResult, mountRestorePoint.SnapshotSetID, "Error exposing restore point. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
					return;
				}
				// Returns the process without waiting. MountEnd, the Keep update and the restore
				// point output are all left out on this path.
				if (ReturnQueuedItem == true)
				{
					WriteObject(asyncProcess);
				}
				else
				{
					ProgressRecord progress = new ProgressRecord(0, "Mounting Snapshot", string.Format("Performing expose on {0}", rmHost));
					progress.SecondsRemaining = -1;

					// Polls every 500 ms until CurrentStep reaches TotalSteps or the process can
					// no longer be fetched. Step 1 of 4 shows 25 percent.
					while (asyncProcess != null && asyncProcess.CurrentStep < asyncProcess.TotalSteps)
					{
						progress.CurrentOperation = asyncProcess.Status;
						progress.PercentComplete = (int)(((double)asyncProcess.CurrentStep / (double)asyncProcess.TotalSteps) * 100);
						WriteProgress(progress);

						System.Threading.Thread.Sleep(500);
						asyncProcess = ReplayManagerAPI.AsyncProcess.Get(rmHost, asyncProcess.AsyncID);
					}
					if (asyncProcess != null)
					{
						progress.CurrentOperation = asyncProcess.Status;
						progress.PercentComplete = (int)(((double)asyncProcess.CurrentStep / (double)asyncProcess.TotalSteps) * 100);
						WriteProgress(progress);

						// MountEnd finishes the expose. On failure the Keep update and the output
						// are skipped.
						if (ReplayManagerAPI.Extension.RMRestorePoint.MountEnd(rmHost, asyncProcess) == false)
						{
							WriteErrorMessage("MountFailed", ErrorCategory.InvalidResult, mountRestorePoint.SnapshotSetID, "Error exposing snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
							return;
						}

						// A restore point that was removed from the database has no entry left to
						// modify.
						if (removeRestorePoint == false)
						{
							// Keep is written only when -Keep was passed and differs from the stored
							// value, which avoids a needless modify call. Leaving out -Keep leaves an
							// existing Keep flag alone.
							if (MyInvocation.BoundParameters.ContainsKey("Keep") && Keep.ToBool() != mountRestorePoint.Keep)
							{
								mountRestorePoint.Keep = Keep.ToBool();
								mountRestorePoint.ModifyObject(rmHost, extensionType);
							}
						}
					}
					else
					{
						// A lost process only warns, so a kept restore point is still re-read and
						// written below.
						WriteWarning(string.Format("Async process was null. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage));
					}


					// The re-read output reflects the mount and any new Keep value.
					if (removeRestorePoint == false)
					{
						var newRestorePoint = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, extensionType, mountRestorePoint.SnapshotSetID);
						WriteObject(CreateRestorePoint(newRestorePoint));
					}
				}
			}
		}


	}
}
