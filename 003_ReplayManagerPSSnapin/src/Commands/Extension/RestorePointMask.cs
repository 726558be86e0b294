/*
 * Masks an imported, transportable restore point on a Windows Replay Manager host. The restore
 * point is given either as a snapshot set ID string or as a piped RestorePoint, whose setter
 * copies its ID and extension into the same properties. ProcessRecordInternal first checks the
 * host type and the ID. It then queries the restore point, checks its type and import state, and
 * starts the mask with MaskBegin. With -ReturnQueuedItem the started process is written out;
 * otherwise the method polls until the process finishes, calls MaskEnd and writes the re-read
 * restore point.
 */
using System;
using System.Management.Automation;

using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	[Cmdlet("Mask", "RMRestorePoint", ConfirmImpact = ConfirmImpact.Medium, DefaultParameterSetName = "GuidExt")]
	internal class RestorePointMask : RestorePointCommandBase
	{
		private RestorePoint restorePoint;


		[Parameter(ParameterSetName="GuidExt", Mandatory=true, Position=1, HelpMessage="Snapshot set ID to restore.")]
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

		[Parameter(ParameterSetName="RestorePoint", Mandatory=true, Position=1, ValueFromPipeline=true, HelpMessage="Restore point to restore.")]
		public RestorePoint RMRestorePoint
		{
			get { return restorePoint; }
			// Copying the ID and extension here lets ProcessRecordInternal read SnapshotSetID
			// whichever parameter set was bound. A null value only clears the field and leaves the
			// earlier values in place.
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

		[Parameter(HelpMessage = "This causes the cmdlet to return an queued item that can then be used later to check the status of the process.")]
		public SwitchParameter ReturnQueuedItem { get; set; }


		protected override void ProcessRecordInternal()
		{
			if (!IsValidServerType(ReplayManagerAPI.ReplayManagerServiceHostType.Windows))
			{
				WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Mask is not supported on VMware.  Use Unmount-RMRestorePoint");
				WriteObject(false);
				return;
			}


			// The parse only checks the string. Any exception from the Guid constructor is
			// reported as InvalidID, and false is written.
			Guid snapshotId = Guid.Empty;
			try
			{
				snapshotId = new Guid(SnapshotSetID);
			}
			catch
			{
				WriteErrorMessage("InvalidID", ErrorCategory.InvalidData, null, "The snapshot ID '{0}' is invalid.", SnapshotSetID);
				WriteObject(false);
				return;
			}

			var criteria = new System.Collections.Generic.Dictionary<string, string>(2);
			criteria.Add("SnapshotSetId", SnapshotSetID);

			// A null list means the query failed, and the static ErrorMessage carries the reason.
			// An empty list means there was no match. Only the first entry is used.
			System.Collections.Generic.List<ReplayManagerAPI.Extension.RMRestorePoint> results = ReplayManagerAPI.Extension.RMRestorePoint.GetBulk(rmHost, extensionType, criteria);

			if (results == null)
			{
				WriteErrorMessage("QueryError", ErrorCategory.InvalidArgument, null, "Error querying for restore point information. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
				return;
			}
			if (results.Count == 0)
			{
				WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, null, "Restore point {0} for the '{1}' extension was not found on {2}.", SnapshotSetID, extensionType, rmHost);
				return;
			}

			ReplayManagerAPI.Extension.RMRestorePoint restorePoint = results[0];

			// string.Equals is ordinal and case-sensitive, so only the exact value Transportable
			// passes.
			if (!string.Equals(restorePoint.SnapshotType, "Transportable"))
			{
				WriteErrorMessage("NonTransportable", ErrorCategory.InvalidOperation, null, "Restore point {0} is a legacy non-transportable type.  Cannot be masked.", SnapshotSetID);
				return;
			}
			if (restorePoint.Imported == false)
			{
				WriteErrorMessage("NotImported", ErrorCategory.InvalidOperation, null, "Restore point {0} was not imported.  Cannot be masked.", SnapshotSetID);
				return;
			}

			if (ShouldProcess(string.Format("{0} {1}", restorePoint.BackupSubject, restorePoint.Created), "mask restore point"))
			{
				// A null process means the mask never started, so no polling is attempted.
				ReplayManagerAPI.AsyncProcess asyncProcess = restorePoint.MaskBegin(rmHost);
				if (asyncProcess == null)
				{
					WriteErrorMessage("ImportFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID, "Error masking snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
					return;
				}
				// The caller gets the process to track. MaskEnd is not called on this path, and no
				// restore point is written.
				if (ReturnQueuedItem == true)
				{
					WriteObject(asyncProcess);
				}
				else
				{
					ProgressRecord progress = new ProgressRecord(0, "Masking Snapshot", string.Format("Performing mask on {0}", rmHost));
					progress.SecondsRemaining = -1;

					// Polls every 500 ms by AsyncID until CurrentStep reaches TotalSteps or Get
					// returns null. At step 3 of 4 the bar shows (int)(0.75 * 100) = 75.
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

						if (ReplayManagerAPI.Extension.RMRestorePoint.MaskEnd(rmHost, asyncProcess) == false)
						{
							WriteErrorMessage("MaskFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID, "Error masking snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
							return;
						}
					}
					else
					{
						// A lost process only warns, so the restore point is still re-read and
						// written below.
						WriteWarning(string.Format("Async process was null. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage));
					}

					// Re-reading makes the output show the state after masking, not the object
					// queried above.
					var newRestorePoint = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, extensionType, restorePoint.SnapshotSetID);
					WriteObject(CreateRestorePoint(newRestorePoint));

				}
			}
		}
	}
}
