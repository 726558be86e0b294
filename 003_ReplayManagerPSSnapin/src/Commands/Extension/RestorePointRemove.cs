/*
 * Implements Remove-RMRestorePoint. The snapshot set ID, typed or taken from a piped restore
 * point, is checked as a GUID, and the matching restore point is looked up on rmHost for the
 * extension. After confirmation, its removal is started as an asynchronous process. With
 * ReturnQueuedItem that process object is output at once. Otherwise the command polls it every
 * half second, shows progress, completes the removal with RemoveEnd and outputs true or false.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	 /// <summary>
	 /// Class to implement the Remove-RMRestorePoint cmdlet.
	 /// </summary>
	 [Cmdlet(VerbsCommon.Remove, "RMRestorePoint", DefaultParameterSetName = "GuidExt", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High)]
	 internal class RestorePointRemove : ExtensionCommandBase
	 {
		  /// <summary>
		  /// Gets or sets the options generated from the list of snapshots to remove.
		  /// </summary>
		  [Parameter(ParameterSetName = "GuidExt", Mandatory = true, Position = 1,
			   HelpMessage = "Snapshot set ID to remove.")]
		  public string SnapshotSetID { get; set; }

		  /// <summary>
		  /// Gets or sets the value for the ExtensionType parameter.
		  /// </summary>
		  [Parameter(ParameterSetName = "GuidExt", Mandatory = false,
			   HelpMessage = "The extension type to connect to.")]
		  public new string ExtensionType
		  {
				// Redeclared only to place ExtensionType in the GuidExt parameter set; both
				// accessors forward to the base property.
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
		  /// Gets or sets the Restore Point to remove.
		  /// </summary>
		  [Parameter(ParameterSetName = "RestorePoint", Mandatory = true, Position = 1,
			   ValueFromPipeline = true, HelpMessage = "Remove point to remove.")]
		  public ReplayManagerPSSnapin.Objects.RestorePoint RMRestorePoint
		  {
				get
				{
					 return restorePoint;
				}
				set
				{
					 // Piping a restore point fills SnapshotSetID and ExtensionType from it, so
					 // ProcessRecordInternal handles both parameter sets through the same ID
					 // lookup; a null value leaves them untouched.
					 restorePoint = value;
					 if (value != null)
					 {
						  this.SnapshotSetID = value.SnapshotSetID.ToString();
						  this.ExtensionType = value.Extension;
					 }
				}
		  }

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
					// The Guid constructor throws for null or malformed text; any exception is
					// reported as InvalidID and false is output.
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
					// The query uses the parsed GUID's string form, so input written with braces
					// or upper-case letters is sent in hyphenated lower-case form.
					options.Add("SnapshotSetId", snapshotSetGuid.ToString());

					List<RMRestorePoint> restorePoints = ReplayManagerAPI.Extension.RMRestorePoint.GetBulk(rmHost, extensionType, options);
					// A null list is treated as a failed query and an empty list as no match;
					// neither case outputs a value. When several restore points match, only the
					// first is used.
					if (restorePoints == null)
					{
						 WriteErrorMessage("QueryError", ErrorCategory.InvalidResult, null,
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

					// With ConfirmImpact High the user is prompted by default, and -WhatIf skips
					// the block without removing anything; the target text shown is the backup
					// subject and creation time.
					if (ShouldProcess(string.Format("{0} {1}", restorePoint.BackupSubject, restorePoint.Created), "remove restore point"))
					{
						 // Start the remove.
						 ReplayManagerAPI.AsyncProcess ap = restorePoint.RemoveBegin(rmHost);
						 // RemoveBegin returning null means the removal never started. With
						 // ReturnQueuedItem the process is output and RemoveEnd is not called
						 // here, so completion is left to whoever polls that process.
						 if (ap == null)
						 {
							  WriteErrorMessage("RemoveFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
									"Error removing snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
							  WriteObject(false);
							  return;
						 }
						 else if (ReturnQueuedItem)
						 {
							  WriteObject(ap);
							  return;
						 }

						 //Not returning, so watch progress.
						 ProgressRecord progress = new ProgressRecord(0, "Removing Snapshot",
							  string.Format("Performing remove on {0}", rmHost));
						 // -1 marks the time remaining as unknown in the progress display.
						 progress.SecondsRemaining = -1;
						 while (ap != null && ap.CurrentStep < ap.TotalSteps)
						 {
							  progress.CurrentOperation = ap.Status;
							  // The double cast avoids integer division: step 3 of 8 gives 3.0 / 8
							  // * 100 = 37.5, truncated to 37.
							  progress.PercentComplete = (int)((double)ap.CurrentStep / ap.TotalSteps * 100);
							  this.WriteProgress(progress);
							  System.Threading.Thread.Sleep(500); //Sleep 1/2 second.
							  // The process is re-read by AsyncID on each pass; the loop ends once
							  // CurrentStep reaches TotalSteps or the lookup returns null.
							  ap = ReplayManagerAPI.AsyncProcess.Get(rmHost, ap.AsyncID);
						 }

						 if (ap != null)
						 {
							  // A final progress update shows the finished state before RemoveEnd
							  // decides whether the removal succeeded.
							  progress.CurrentOperation = ap.Status;
							  progress.PercentComplete = (int)((double)ap.CurrentStep / ap.TotalSteps * 100);
							  this.WriteProgress(progress);

							  if (!ReplayManagerAPI.Extension.RMRestorePoint.RemoveEnd(rmHost, ap))
							  {
									WriteErrorMessage("RemoveFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
										 "Error removing snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
									WriteObject(false);
									return;
							  }
						 }
						 else
						 {
							  // When the lookup returned null, RemoveEnd is skipped, only a
							  // warning is written, and true is still output below.
							  WriteWarning(string.Format("Async process was null. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage));
						 }

						 this.WriteObject(true);
					}
		  }
	 }
}
