/*
 * Implements Resync-RMRestorePoint, the quick recovery of a restore point. After validating the
 * snapshot set ID and looking up the restore point on rmHost, it warns about clustered volumes,
 * asks for confirmation and starts the resync with the NoRecovery switch. With ReturnQueuedItem
 * the queued process is output. Otherwise the process is polled every half second until ResyncEnd
 * runs. The restore point is then read again from the host and output through CreateRestorePoint,
 * so the caller sees its state after the resync.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	 /// <summary>
	 /// Class to implement the Resync-RMRestorePoint cmdlet.
	 /// </summary>
	 [Cmdlet("Resync", "RMRestorePoint", DefaultParameterSetName = "GuidExt", SupportsShouldProcess = true,
		  ConfirmImpact = ConfirmImpact.High)]
	 internal class RestorePointResync : RestorePointCommandBase
	 {
		  /// <summary>
		  /// Gets or sets the options generated from the list of snapshots to restore.
		  /// </summary>
		  [Parameter(ParameterSetName = "GuidExt", Mandatory = true, Position = 1,
			   HelpMessage = "Snapshot set ID to restore.")]
		  public string SnapshotSetID { get; set; }

		  /// <summary>
		  /// Gets or sets the value for the ExtensionType parameter.
		  /// </summary>
		  [Parameter(ParameterSetName = "GuidExt", Mandatory = false,
			   HelpMessage = "The extension type to connect to.")]
		  public new string ExtensionType
		  {
				// Redeclared only to attach the GuidExt parameter-set attributes; both accessors
				// forward to the base property.
				get
				{
					 return base.ExtensionType;
				}
				set
				{
					 base.ExtensionType = value;
				}
		  }

		  private ReplayManagerPSSnapin.Objects.RestorePoint restorePoint;

		  /// <summary>
		  /// Gets or sets the Restore Point to restore.
		  /// </summary>
		  [Parameter(ParameterSetName = "RestorePoint", Mandatory = true, Position = 1,
			   ValueFromPipeline = true, HelpMessage = "Restore point to restore.")]
		  public ReplayManagerPSSnapin.Objects.RestorePoint RMRestorePoint
		  {
				get
				{
					 return restorePoint;
				}
				set
				{
					 // A piped restore point supplies SnapshotSetID and ExtensionType, so both
					 // parameter sets share the lookup below.
					 restorePoint = value;
					 if (value != null)
					 {
						  this.SnapshotSetID = value.SnapshotSetID.ToString();
						  this.ExtensionType = value.Extension;
					 }
				}
		  }

		  /// <summary>
		  /// Gets or sets the NoRecovery parameter.
		  /// </summary>
		  [Parameter(Mandatory = false, HelpMessage = "Resync databases with no recovery.")]
		  public SwitchParameter NoRecovery { get; set; }

		  /// <summary>
		  /// Gets or sets a value indicating whether the method should return an AsyncProcess
		  /// or if it should loop and wait for the method to complete.
		  /// </summary>
		  [Parameter(HelpMessage = "This causes the cmdlet to return an queued item that can then be used " +
			   "later to check the status of the process.")]
		  public SwitchParameter ReturnQueuedItem { get; set; }

		  protected override void ProcessRecordInternal()
		  {
				Guid snapshotSetGuid = Guid.Empty;
				// The parsed GUID serves only as a format check; the query below receives
				// SnapshotSetID as typed.
				try
				{
					 snapshotSetGuid = new Guid(SnapshotSetID);
				}
				catch
				{
					 WriteErrorMessage("InvalidID", ErrorCategory.InvalidData, null,
						  "The snapshot ID '{0}' is invalid.", SnapshotSetID);
					 WriteObject(false);
					 return;
				}

				Dictionary<string, string> options = new Dictionary<string, string>(1);
				options.Add("SnapshotSetId", SnapshotSetID);

				List<RMRestorePoint> restorePoints = ReplayManagerAPI.Extension.RMRestorePoint.GetBulk(rmHost, extensionType, options);
				// A null list means the query failed and an empty list means no match; only the
				// first match is resynced.
				if (restorePoints == null)
				{
					 WriteErrorMessage("QueryError", ErrorCategory.InvalidArgument, null,
						  "Error querying for restore point information. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
					 return;
				}
				else if (restorePoints.Count == 0)
				{
					 WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, null,
						  "Restore point {0} for the '{1}' extension was not found on {2}.",
						  SnapshotSetID, extensionType, rmHost);
					 return;
				}

				RMRestorePoint restorePoint = restorePoints[0];

				// This warning is written for every restore point before the prompt, whether or
				// not the restore point holds a clustered volume.
				this.WriteWarning("If this restore point contains a clustered volume, quick recovery is not recommended.");

				// ConfirmImpact High prompts by default, and -WhatIf skips the resync; the target
				// text is the backup subject and creation time.
				if (ShouldProcess(string.Format("{0} {1}", restorePoint.BackupSubject, restorePoint.Created), "quick recover restore point"))
				{
					 // Start the resync.
					 ReplayManagerAPI.AsyncProcess ap = restorePoint.ResyncBegin(rmHost, NoRecovery);

					 // A null process means the resync never started; this path writes an error
					 // and outputs nothing. With ReturnQueuedItem, ResyncEnd is left to whoever
					 // polls the returned process.
					 if (ap == null)
					 {
						  WriteErrorMessage("ResyncFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
								"Error resyncing restore point. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
						  return;
					 }
					 else if (ReturnQueuedItem)
					 {
						  WriteObject(ap);
						  return;
					 }

					 //Not returning, so watch progress.
					 ProgressRecord progress = new ProgressRecord(0, "Recovering Snapshot",
						  string.Format("Performing quick recovery on {0}", rmHost));
					 progress.SecondsRemaining = -1;
					 while (ap != null && ap.CurrentStep < ap.TotalSteps)
					 {
						  progress.CurrentOperation = ap.Status;
						  // Casting to double keeps the fraction: step 1 of 4 gives 1.0 / 4 * 100
						  // = 25.
						  progress.PercentComplete = (int)((double)ap.CurrentStep / ap.TotalSteps * 100);
						  this.WriteProgress(progress);
						  System.Threading.Thread.Sleep(500); //Sleep 1/2 second.
						  // The process is re-read by AsyncID until CurrentStep reaches TotalSteps
						  // or the read returns null.
						  ap = ReplayManagerAPI.AsyncProcess.Get(rmHost, ap.AsyncID);
					 }

					 if (ap != null)
					 {
						  progress.CurrentOperation = ap.Status;
						  progress.PercentComplete = (int)((double)ap.CurrentStep / ap.TotalSteps * 100);
						  this.WriteProgress(progress);

						  // ResyncEnd runs after the final progress update and decides success; a
						  // failure writes an error and outputs nothing.
						  if (!ReplayManagerAPI.Extension.RMRestorePoint.ResyncEnd(rmHost, ap))
						  {
								WriteErrorMessage("ResyncFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
									 "Error recovering snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
								return;
						  }
					 }
					 else
					 {
						  // A null read skips ResyncEnd and writes only a warning; the restore
						  // point is still read back and output below.
						  WriteWarning(string.Format("Async process was null. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage));
					 }

					 // The restore point is fetched again by SnapshotSetID so the output reflects
					 // the host's state after the resync, converted by CreateRestorePoint.
					 RMRestorePoint rp = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, this.extensionType, restorePoint.SnapshotSetID);
					 this.WriteObject(CreateRestorePoint(rp));
				}
		  }
	 }
}
