/*
 * Implements Get-RMRestorePointReport. The snapshot set ID, typed or taken from a piped restore
 * point, is validated as a GUID, and the matching restore point is looked up on rmHost for the
 * extension. The report text fetched for it is written as a single string. Lookup failures write
 * an error and output nothing.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	 /// <summary>
	 /// Class to implement the Get-RMRestorePointReport cmdlet.
	 /// </summary>
	 [Cmdlet(VerbsCommon.Get, "RMRestorePointReport", DefaultParameterSetName = "GuidExt")]
	 internal class RestorePointReportGet : ExtensionCommandBase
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
					 // parameter sets reach the same lookup below.
					 restorePoint = value;
					 if (value != null)
					 {
						  this.SnapshotSetID = value.SnapshotSetID.ToString();
						  this.ExtensionType = value.Extension;
					 }
				}
		  }

		  protected override void ProcessRecordInternal()
		  {
				Guid snapshotSetGuid = Guid.Empty;
				// The parsed GUID serves only as a format check; the query below receives
				// SnapshotSetID exactly as typed.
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
				// Null means the query failed and an empty list means no match; when several
				// match, only the first is reported.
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

				// GetReportText fetches the report from rmHost; the command only reads, so it has
				// no confirmation step.
				string outputText = restorePoint.GetReportText(rmHost);
				if (string.IsNullOrEmpty(outputText))
				{
					 //An empty report is written as <null>.
					 outputText = "<null>";
				}
				this.WriteObject(outputText);
		  }
	 }
}
