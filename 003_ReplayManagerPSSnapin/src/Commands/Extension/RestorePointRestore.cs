/*
 * Implements Restore-RMRestorePoint. It refuses the Volumes extension, validates the snapshot set
 * ID and looks up the restore point. It then checks ComponentOptions before asking for
 * confirmation. Those options become two inputs to RestoreBegin, both keyed by
 * \instance\component: a list of excluded components and a map of SQL Server databases to restore
 * under a new name and new file paths. The restore then either returns its queued process or is
 * polled every half second until RestoreEnd confirms the outcome, and true or false is output.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Management.Automation;
using System.Linq;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;
using ReplayManagerAPI;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	 /// <summary>
	 /// Class to implement the Restore-RMRestorePoint cmdlet.
	 /// </summary>
	 [Cmdlet(VerbsData.Restore, "RMRestorePoint", DefaultParameterSetName = "GuidExt", SupportsShouldProcess = true,
		  ConfirmImpact = ConfirmImpact.High)]
	 internal class RestorePointRestore : ExtensionCommandBase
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

		  /// <summary>
		  /// Gets or sets the NoRecovery parameter.
		  /// </summary>
		  [Parameter(Mandatory = false, HelpMessage = "Restore databases with no recovery.")]
		  public SwitchParameter NoRecovery { get; set; }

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
		  /// Gets or sets a value indicating whether the method should return an AsyncProcess
		  /// or if it should loop and wait for the method to complete.
		  /// </summary>
		  [Parameter(HelpMessage = "This causes the cmdlet to return an queued item that can then be used " +
			   "later to check the status of the process.")]
		  public SwitchParameter ReturnQueuedItem { get; set; }

		  /// <summary>
		  /// Gets or sets the ComponentOptions collection.
		  /// </summary>
		  [Parameter(Mandatory = false,
				HelpMessage = "Component related options to use at restore time.  This includes which components to " +
				"exclude")]
		  public Collection<ComponentRestoreOptions> ComponentOptions { get; set; }

		  protected override void ProcessRecordInternal()
		  {
				// The extension name is compared ignoring case, so "Volumes" and "VOLUMES" are
				// both refused before any host query is made.
				if (string.Compare(this.extensionType, "volumes", true) == 0)
				{
					 WriteErrorMessage("RestoreNotSupported", ErrorCategory.InvalidOperation, null,
						  "Restore operations are not supported with the Volumes extension. " +
						  "Mount the restore point to access the backed up files.");
					 WriteObject(false);
					 return;
				}

				Guid snapshotSetGuid = Guid.Empty;
				List<string> excludedComponents = new List<string>();
				// Both collections stay empty when no ComponentOptions are given, and they are
				// passed to RestoreBegin in that state.
				Dictionary<string, DatabaseRestoreInfo> componentsToRename = new Dictionary<string, DatabaseRestoreInfo>();


				try
				{
					 // The Guid constructor throws on null or malformed text; any exception
					 // becomes an InvalidID error and a false output.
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
				// The GUID's string form is sent, so braces or upper-case letters in the input do
				// not reach the query.
				options.Add("SnapshotSetId", snapshotSetGuid.ToString());

				List<RMRestorePoint> restorePoints = ReplayManagerAPI.Extension.RMRestorePoint.GetBulk(rmHost, extensionType, options);
				// A null list means the query failed and an empty list means no match; neither
				// outputs a value, and only the first match is used.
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

				#region verify all clone names are known components and excluded components wasn't attempted
				// A missing collection makes the null-conditional yield null > 0, which is false,
				// so validation is skipped. Failures in this block throw rather than write an
				// error, which ends the record before any confirmation prompt, so -WhatIf also
				// reports them.
				if (this.ComponentOptions?.Count > 0)
				{
					 HashSet<string> checkForDuplicatesDuringLoop = new HashSet<string>();
					 foreach (ComponentRestoreOptions option in this.ComponentOptions)
					 {
						  bool isExcluded = false;

						  // The key joins instance and component: InstanceName SQL01 and
						  // ComponentName Sales give \SQL01\Sales. The same key is used for both
						  // exclusions and renames.
						  string cloneOptionComponentKey = $@"\{option.InstanceName}\{option.ComponentName}";
						  // HashSet.Add returns false for a key already seen, so two options for
						  // the same instance and component are rejected.
						  if (!checkForDuplicatesDuringLoop.Add(cloneOptionComponentKey))
						  {
								throw new Exception($@"Multiple ComponentOption items exist for the same ComponentName ('{cloneOptionComponentKey}')");
						  }

						  // Only the component name is checked against the restore point's
						  // components, not the instance name.
						  if (!restorePoint.Components.Contains(option.ComponentName))
						  {
								throw new Exception(string.Format("The item '{0}' in ComponentOptions could not be found in " +
									 "the components listed in the restore point.", option.ComponentName));
						  }

						  if (option.ExcludeComponent)
						  {
								excludedComponents.Add(cloneOptionComponentKey);
								isExcluded = true;
						  }

						  //do this after ExcludeComponentCheck so we can throw exception if necessary
						  if (!string.IsNullOrEmpty(option.NewName))
						  {
								// A rename is accepted only when the restore point's extension is
								// SqlServer, compared ignoring case, and only on a component that
								// is not excluded; that is why the exclusion is recorded first.
								if (!string.Equals(restorePoint.Extension, "SqlServer", StringComparison.OrdinalIgnoreCase))
								{
									 throw new Exception("Restore with Rename only works with the SQL Server Extension.");
								}

								if (isExcluded)
								{
									 throw new Exception("Cannot perform Restore with Rename on a component that is excluded");
								}

								// Maps each original file group path to its new path. Every entry
								// must have a NewPath, and a repeated OriginalPath makes
								// Dictionary.Add throw ArgumentException.
								Dictionary<string, string> restorePathsPerDatabaseFileGroup = new Dictionary<string, string>();
								foreach (var path in option.FileGroupPaths)
								{
									 if (string.IsNullOrEmpty(path.NewPath))
									 {
										  throw new Exception(string.Format(@"NewPath not set for ""{0}""", path.OriginalPath));
									 }

									restorePathsPerDatabaseFileGroup.Add(path.OriginalPath, path.NewPath);
								}

								// The indexer assigns rather than adds, but the duplicate check
								// above already keeps each key unique.
								componentsToRename[cloneOptionComponentKey] = new DatabaseRestoreInfo
								{
									RestoreName = option.NewName,
									RestorePaths = restorePathsPerDatabaseFileGroup
								};
						  }
					 }

					 // Only counts are compared: with 3 components and 3 excluded options, the
					 // restore is refused as having nothing left.
					 if (excludedComponents.Count() >= restorePoint.Components.Count())
					 {
						  throw new Exception("All components are excluded.  Nothing to restore.");
					 }
				}
				#endregion

				// Confirmation comes only after all validation has passed; ConfirmImpact High
				// prompts by default and -WhatIf skips the restore.
				if (ShouldProcess(string.Format("{0} {1}", restorePoint.BackupSubject, restorePoint.Created), "restore from restore point"))
				{
					 // Start the restore.
					 ReplayManagerAPI.AsyncProcess ap = restorePoint.RestoreBegin(rmHost, excludedComponents, (bool)NoRecovery, componentsToRename);

					 // A null process means the restore never started. With ReturnQueuedItem the
					 // process is output and RestoreEnd is left to whoever polls it.
					 if (ap == null)
					 {
						  WriteErrorMessage("RestoreFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
								"Error restoring from snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
						  WriteObject(false);
						  return;
					 }
					 else if (ReturnQueuedItem)
					 {
						  WriteObject(ap);
						  return;
					 }

					 //Not returning, so watch progress.
					 ProgressRecord progress = new ProgressRecord(0, "Restoring From Snapshot",
						  string.Format("Performing restore on {0}", rmHost));
					 // -1 marks the time remaining as unknown in the progress display.
					 progress.SecondsRemaining = -1;
					 while (ap != null && ap.CurrentStep < ap.TotalSteps)
					 {
						  progress.CurrentOperation = ap.Status;
						  // Dividing as double keeps the fraction: step 2 of 5 gives 2.0 / 5 * 100
						  // = 40.
						  progress.PercentComplete = (int)((double)ap.CurrentStep / ap.TotalSteps * 100);
						  this.WriteProgress(progress);
						  System.Threading.Thread.Sleep(500); //Sleep 1/2 second.
						  // The process is fetched again by AsyncID every half second until
						  // CurrentStep reaches TotalSteps or the fetch returns null.
						  ap = ReplayManagerAPI.AsyncProcess.Get(rmHost, ap.AsyncID);
					 }

					 if (ap != null)
					 {
						  // The final progress update shows the finished state before RestoreEnd
						  // decides whether the restore succeeded.
						  progress.CurrentOperation = ap.Status;
						  progress.PercentComplete = (int)((double)ap.CurrentStep / ap.TotalSteps * 100);
						  this.WriteProgress(progress);

						  if (!ReplayManagerAPI.Extension.RMRestorePoint.RestoreEnd(rmHost, ap))
						  {
								WriteErrorMessage("RestoreFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
									 "Error restoring from snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
								WriteObject(false);
								return;
						  }
					 }
					 else
					 {
						  // If the fetch returned null, RestoreEnd is skipped, a warning is
						  // written, and true is still output below.
						  WriteWarning(string.Format("Async process was null. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage));
					 }

					 this.WriteObject(true);
				}
		  }
	 }
}
