using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	 /// <summary>
	 /// Class to implement the Unmount-RMRestorePoint cmdlet.
	 /// </summary>
	 [Cmdlet("Unmount", "RMRestorePoint", DefaultParameterSetName = "GuidExt", SupportsShouldProcess = true,
		  ConfirmImpact = ConfirmImpact.Medium)]
	 internal class RestorePointUnmount : RestorePointCommandBase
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
					 restorePoint = value;
					 if (value != null)
					 {
						  this.SnapshotSetID = value.SnapshotSetID.ToString();
						  this.ExtensionType = value.Extension;
					 }
				}
		  }


		  /// <summary>
		  /// Sets whether to keep the snapshot or not. This will exclude the restore point from retention policy processing.
		  /// </summary>
		  [Parameter(HelpMessage = "Indicates the restore point should be excluded from retention policy processing.")]
		  public SwitchParameter Keep { private get; set; }

		  /// <summary>
		  /// Unexposes the restore point, then sets Keep to the switch value if it was passed and
		  /// outputs the restore point as read back.
		  /// </summary>
		  protected override void ProcessRecordInternal()
		  {
				Guid snapshotSetGuid = Guid.Empty;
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

				if (ShouldProcess(string.Format("{0} {1}", restorePoint.BackupSubject, restorePoint.Created), "unexpose restore point"))
				{
					 if (!restorePoint.Unmount(rmHost))
					 {
						  WriteErrorMessage("UnmountFailed", ErrorCategory.InvalidResult, restorePoint.SnapshotSetID,
								"Error unexposing snapshot. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
						  return;
					 }

					 // Keep is written only when -Keep was passed, so omitting it leaves an existing
					 // keep flag alone.
					 if (MyInvocation.BoundParameters.ContainsKey("Keep") && (bool)Keep != restorePoint.Keep)
					 {
						  restorePoint.Keep = (bool)Keep;
						  // This is reached only after a successful unmount, because an unmount
						  // failure returns above.
						  restorePoint.ModifyObject(rmHost, extensionType);
					 }

					 RMRestorePoint rpUmount = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, this.extensionType, restorePoint.SnapshotSetID);
					 this.WriteObject(CreateRestorePoint(rpUmount));
				}
		  }
	 }
}
