/*
 * Implements Set-RMRestorePoint, which changes the Keep flag and the notes of one restore point.
 * The Keep and Notes setters record that their parameter was bound, so ProcessRecordInternal can
 * tell an omitted parameter from one set to false or empty. The restore point is looked up by
 * snapshot set ID and changed only where needed. The changes are saved with ModifyObject, and the
 * restore point is then read back and output.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	 /// <summary>
	 /// Class to implement the Set-RMRestorePoint cmdlet.
	 /// </summary>
	 [Cmdlet(VerbsCommon.Set, "RMRestorePoint", SupportsShouldProcess = true)]
	 internal class RestorePointSet : RestorePointCommandBase
	 {
		  /// <summary>
		  /// Gets or sets the options generated from the list of snapshots to modify.
		  /// </summary>
		  [Parameter(ParameterSetName = "GuidExt", Mandatory = true, Position = 1,
			   HelpMessage = "Snapshot set ID to restore.")]
		  public string SnapshotSetID { get; set; }

		  /// <summary>
		  /// Gets or sets the value for the ExtensionType parameter.
		  /// </summary>
		  [Parameter(ParameterSetName = "GuidExt", Mandatory = false, HelpMessage = "The extension type to connect to.")]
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

		  private bool updateKeep;
		  private SwitchParameter _keep;

		  /// <summary>
		  /// Sets whether to keep the snapshot or not.  This will exclude the restore point from retention policy processing.
		  /// </summary>
		  [Parameter(HelpMessage = "Indicates the restore point should be excluded from retention policy processing.")]
		  public SwitchParameter Keep 
		  {
				private get
				{
					 return _keep;
				}
				// The setter runs only when PowerShell binds -Keep, so updateKeep separates
				// -Keep:$false from leaving Keep out.
				set
				{
					 _keep = value;
					 updateKeep = true;
				}
		  }

		  private string _notes;
		  private bool updateNotes;

		  [Parameter(HelpMessage = "Adds, updates, or clears the comments in the notes field of the restore point.")]                          
		  public string Notes
		  {
				private get
				{
					 return _notes;
				}
				// Any bound value, including an empty string or $null, marks the notes for update,
				// which is how the notes are cleared.
				set
				{
					 _notes = value;
					 updateNotes = true;
				}
		  }

		  protected override void ProcessRecordInternal()
		  {
				Guid snapshotSetGuid = Guid.Empty;
				// The parsed GUID is only a format check; the query receives SnapshotSetID as
				// typed.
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
				// first match is changed.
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

				bool doesRPNeedModification = false;
				RMRestorePoint restorePoint = restorePoints[0];

				// Keep counts as a change only when it differs from the stored value, while notes
				// are written whenever they were bound.
				if (updateKeep)
				{
					 if ((bool)Keep != restorePoint.Keep)
					 {
						  restorePoint.Keep = (bool)Keep;
						  doesRPNeedModification = true;
					 }
				}

				if (updateNotes)
				{
					 restorePoint.Notes = Notes;
					 doesRPNeedModification = true;
				}

				// ModifyObject is called only when at least one field changed, so a call with no
				// real change leaves the host untouched.
				if (doesRPNeedModification)
				{
					 restorePoint.ModifyObject(rmHost, extensionType, true);
				}

				// The restore point is read back whether or not it was modified, so the output
				// shows the host's values after any change.
				RMRestorePoint modRP = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, this.extensionType, restorePoint.SnapshotSetID);
				this.WriteObject(CreateRestorePoint(modRP));
		  }
	 }
}
