/*
 * Moves restore points from the current Replay Manager host to TargetComputer by copying each one
 * into a backup set on the target and then removing it from the source. PrepareMove runs all
 * checks and set-up once: the host type, version compatibility of both servers, lookup of each
 * source restore point, a single shared source backup set, transport blocks, absence on the
 * target, and finding or creating the target backup set. Only a fully successful PrepareMove sets
 * validToContinue. Piped restore points are gathered by ProcessRecordInternal and moved as one
 * batch from EndProcessing. One ProgressRecord is shared by both stages.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;

using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
	/// <summary>
	/// Validation and target backup set setup run once in BeginProcessing (or in EndProcessing for
	/// piped restore points); each restore point is then copied to the target and removed from the
	/// source in ProcessRecordInternal.
	/// </summary>
	[Cmdlet(VerbsCommon.Move, "RMRestorePoint",SupportsShouldProcess=true, ConfirmImpact=ConfirmImpact.Medium, DefaultParameterSetName="GuidExt")]
	internal class RestorePointMove : RestorePointCommandBase
	{
		public const string NotDefined = "Not Defined";

		/// <summary>
		/// Source restore points filled by PrepareMove and used by ProcessRecordInternal. When
		/// there is more than one, they all share one backup set ID.
		/// </summary>
		private List<ReplayManagerAPI.Extension.RMRestorePoint> restorePoints;
		private RMBackupSet sourceBS;
		/// <summary>
		/// Backup set on the target that receives every copy. PrepareMove finds it, takes it from
		/// TargetBackupsetSetID, or creates it.
		/// </summary>
		private RMBackupSet targetBS;
		/// <summary>
		/// Shared so the copy stage continues the bar from the percentage left by the checks.
		/// </summary>
		private ProgressRecord _progress;
		private Guid _targetBackupSetId = Guid.Empty;
		/// <summary>
		/// Extension used for every target lookup and copy, whatever the source restore point's
		/// extension is.
		/// </summary>
		private string targetExtension = "Volumes";
		/// <summary>
		/// Set only at the end of a fully successful PrepareMove. ProcessRecordInternal does
		/// nothing while it is false.
		/// </summary>
		private bool validToContinue;
		/// <summary>
		/// Non-null only while piped restore points are being collected. EndProcessing resets it to
		/// null before running the move.
		/// </summary>
		private List<RestorePoint> pipedRestorePoints;

		[Parameter(ParameterSetName="GuidExt", Mandatory=true, Position=1, HelpMessage="Snapshot set ID to restore.")]
		public string[] SnapshotSetID { get; set; }

		[Parameter(ParameterSetName="RestorePoint", Mandatory=true, Position=1, ValueFromPipeline=true, HelpMessage="Restore point to restore.")]
		public RestorePoint[] RMRestorePoint { get; set; }

		/// <summary>
		/// Guid.Empty, the default, makes PrepareMove reuse or create a target backup set itself.
		/// </summary>
		[Parameter(Mandatory = false, HelpMessage = "Backup Set Id on the target server to transport the restore point(s) to.")]
		public Guid TargetBackupsetSetID
		{
			get { return _targetBackupSetId; }
			set { _targetBackupSetId = value; }
		}

		[Parameter(Mandatory = true, HelpMessage = "The Replay Manager server that the restore point should be moved to.")]
		[Alias("TargetServer")]
		public string TargetComputer { get; set; }

		[Parameter(HelpMessage = "Force allows the user to skip the checks for blocking transport to incompatible Windows servers.")]
		public SwitchParameter Force { get; set; }


		protected override void BeginProcessing()
		{
			base.BeginProcessing();
			// Pipeline-bound parameters are still unbound in BeginProcessing. A null
			// RMRestorePoint in the RestorePoint set therefore means input will come from the
			// pipeline, and the move is deferred to EndProcessing.
			if (ParameterSetName == "RestorePoint" && RMRestorePoint == null)
			{
				pipedRestorePoints = new List<RestorePoint>();
				return;
			}
			PrepareMove();
		}

		private void PrepareMove()
		{
			// Every early return here leaves validToContinue false, so
			// ProcessRecordInternal does nothing.
			if (!IsValidServerType(ReplayManagerAPI.ReplayManagerServiceHostType.Windows))
			{
				WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Move is not supported on VMware.");
				WriteObject(false);
				return;
			}

			// Counts both arrays. The total drives the progress text and the share of the bar
			// given to each restore point.
			int restorePointCount = 0;
			if (RMRestorePoint != null)
				restorePointCount = restorePointCount + RMRestorePoint.Length;
			if (SnapshotSetID != null)
				restorePointCount = restorePointCount + SnapshotSetID.Length;

			int startProgress = 0;
			double prgresInc = 10;
			string progressTitle;
			string progressDescription;
			// A single restore point is named by its ID in the progress description; otherwise
			// only the count is shown.
			if (restorePointCount == 1)
			{
				Guid restorePointId;
				if (SnapshotSetID != null && SnapshotSetID.Length > 0)
				{
					restorePointId = new Guid(SnapshotSetID[0]);
				}
				else if (RMRestorePoint != null && RMRestorePoint.Length > 0)
				{
					restorePointId = RMRestorePoint[0].SnapshotSetID;
				}
				else
				{
					restorePointId = Guid.Empty;
				}
				progressTitle = string.Format("Moving 1 Restore Point to {0}", TargetComputer);
				progressDescription = string.Format("Moving restore point {0} from {1} to {2}", restorePointId, rmHost, TargetComputer);
			}
			else
			{
				progressTitle = string.Format("Moving {0} restore points to {1}", restorePointCount, TargetComputer);
				progressDescription = string.Format("Moving {0} restore points from {1} to {2}", restorePointCount, rmHost, TargetComputer);
			}

			_progress = new ProgressRecord(0, progressTitle, progressDescription);
			_progress.SecondsRemaining = -1;

			WriteProgress(_progress, 0, "Checking server operating system versions and Replay Manager versions for compatibility");

			RMVersion sourceVersion = RMVersion.Get(rmHost);
			RMVersion targetVersion = RMVersion.Get(TargetComputer);

			if (sourceVersion == null || targetVersion == null)
			{
				WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, "Could not check version compatibility");
				return;
			}

			if (sourceVersion.IsClientSupported() == false ||
				targetVersion.IsClientSupported() == false)
			{
				WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, "Source and destination versions are not compatibile");
				return;
			}

			string reason;
			if (sourceVersion.IsTransportSupported(targetVersion, out reason) == false)
			{
				WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, reason);
				return;
			}

			int step = 0;
			startProgress = _progress.PercentComplete;
			prgresInc = 10;

			restorePoints = new List<RMRestorePoint>(restorePointCount);

			if (SnapshotSetID != null && SnapshotSetID.Length > 0)
			{
				foreach (string snapshotId in SnapshotSetID)
				{
					// Each lookup spreads prgresInc over the restore points from the current base.
					// With base 0 and two IDs the lookups show 0 and 5, and the call after the
					// loops shows 10.
					double progress = startProgress + (prgresInc * step) / restorePointCount;
					WriteProgress(_progress, (int)progress, "Gathering source restore point{0} for transport", restorePointCount > 1 ? "s" : string.Empty);
					step++;
					// Restore points given by ID are looked up with an empty extension. Piped ones
					// use their own Extension.
					RMRestorePoint rp = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, string.Empty, new Guid(snapshotId));
					if (rp == null)
					{
						WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, string.Format("Could not locate source restore point for snapshot set id [{0}]", snapshotId));
						return;
					}
					restorePoints.Add(rp);
				}
			}

			if (RMRestorePoint != null && RMRestorePoint.Length > 0)
			{
				foreach (RestorePoint restorePoint in RMRestorePoint)
				{
					double progress = startProgress + (prgresInc * step) / restorePointCount;
					WriteProgress(_progress, (int)progress, "Gathering source restore point{0} for transport", restorePointCount > 1 ? "s" : string.Empty);
					step++;
					RMRestorePoint r = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, restorePoint.Extension, restorePoint.SnapshotSetID);
					if (r == null)
					{
						WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, string.Format("Could not locate source restore point for snapshot set id [{0}]", restorePoint.SnapshotSetID));
						return;
					}
					restorePoints.Add(r);
				}

			}
			WriteProgress(_progress, (int)(startProgress + prgresInc), "Validating transportability of restore point{0}", restorePointCount > 1 ? "s" : string.Empty);
			startProgress = _progress.PercentComplete;

			// A single command can only move restore points that share the first one's backup set,
			// because every copy goes into one target backup set.
			if (restorePoints.Count > 1)
			{
				Guid commonId = restorePoints[0].BackupSetID;
				if (restorePoints.TrueForAll(rp => rp.BackupSetID.Equals(commonId)) == false)
				{
					WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, "Can not migrate multiple restore points that are from different backupset in the same command.");
					return;
				}
			}
			foreach (RMRestorePoint rp in restorePoints)
			{
				string reasonForFailure;
				// Force bypasses only BlockTransportToServer. The version checks above still
				// apply.
				if (!Force && rp.BlockTransportToServer(sourceVersion, targetVersion, out reasonForFailure))
				{
					WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, reasonForFailure, string.Format("Transport to Server Blocked for snapshot set id [{0}]", rp.SnapshotSetID));
					return;
				}
			}
			step = 0;

			// The move stops if the target already has a restore point with the same snapshot set
			// ID.
			foreach (RMRestorePoint rp in restorePoints)
			{
				double progress = startProgress + (prgresInc * step) / restorePointCount;
				WriteProgress(_progress, (int)progress, "Validating transportability of restore point{0}", restorePointCount > 1 ? "s" : string.Empty);
				RMRestorePoint r = ReplayManagerAPI.Extension.RMRestorePoint.Get(TargetComputer, string.Empty, rp.SnapshotSetID);
				if (r != null)
				{
					WriteErrorMessage("MoveFailed", ErrorCategory.InvalidOperation, null, string.Format("Target server already has a restore point for snapshot set id [{0}]", rp.SnapshotSetID));
					return;
				}
			}
			WriteProgress(_progress, (int)(startProgress + prgresInc), "Finding or creating target backupset");
			startProgress = _progress.PercentComplete;

			// The first restore point's backup set stands for all of them, since they were checked
			// to share it.
			sourceBS = RMBackupSet.Get(rmHost, restorePoints[0].Extension, restorePoints[0].BackupSetID);
			if (sourceBS == null)
			{
				WriteErrorMessage("BackupSetNotFound", ErrorCategory.ObjectNotFound, null, "The backup set could not be found on the source server. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
				return;
			}
			// Without an explicit ID, a target backup set with the source's ID under the target
			// extension is reused. If none exists, a clone of the source set is created there
			// under a new ID.
			if (TargetBackupsetSetID == Guid.Empty)
			{
				this.targetBS = RMBackupSet.Get(TargetComputer, targetExtension, restorePoints[0].BackupSetID);
				Guid backupSetId;
				if (targetBS == null)
				{
					backupSetId = Guid.NewGuid();
					RMBackupSet target = (RMBackupSet)sourceBS.Clone();
					// The prefix is added only once, so moving an already transported set does not
					// stack it.
					if (target.BackupSubject.StartsWith("[Transported] - ") == false)
					{
						target.BackupSubject = "[Transported] - " + target.BackupSubject;
					}
					this.targetBS = RMBackupSet.CreateCopy(this.rmHost, TargetComputer, targetExtension, target, backupSetId);
					if (targetBS == null)
					{
						WriteErrorMessage("BackupSetNotFound", ErrorCategory.ObjectNotFound, null, "The backup set could not be found on the target server and creation failed. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
						return;
					}
				}
				else
				{
					backupSetId = targetBS.BackupSetID;
				}
			}
			else
			{
				targetBS = RMBackupSet.Get(TargetComputer, targetExtension, TargetBackupsetSetID);
				if (targetBS == null)
				{
					WriteErrorMessage("BackupSetNotFound", ErrorCategory.ObjectNotFound, null, "The backup set [{0}] could not be found on the target server. {1}", TargetBackupsetSetID, ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
					return;
				}
				// A given backup set is rejected unless it has exactly one saved component whose
				// Name or DisplayName is Transported Backupset (case-insensitive), or unless its
				// ID equals the source backup set's ID.
				if (!(targetBS.SavedComponentInfo.Count == 1 &&
					  (String.Compare("Transported Backupset", targetBS.SavedComponentInfo[0].Name, StringComparison.InvariantCultureIgnoreCase) == 0 ||
					   String.Compare("Transported Backupset", targetBS.SavedComponentInfo[0].DisplayName, StringComparison.InvariantCultureIgnoreCase) == 0)) &&
					targetBS.BackupSetID != sourceBS.BackupSetID)
				{
					WriteErrorMessage("InvalidBackupSet", ErrorCategory.InvalidData, null, "The backup set [{0}] is not a transported backup set on the target server.  Please pass a transported backup set id or run the command without the parameter to create a transported backup set", TargetBackupsetSetID);
					return;
				}
			}

			WriteProgress(_progress, (int)(startProgress + prgresInc), "Ready to move {0} restore point{1}", restorePoints.Count, restorePointCount > 1 ? "s" : string.Empty);
			validToContinue = true;
		}

		protected override void EndProcessing()
		{
			// The collected restore points become the parameter value, and the list is cleared so
			// ProcessRecordInternal moves them instead of collecting them again.
			if (pipedRestorePoints != null && pipedRestorePoints.Count > 0)
			{
				RMRestorePoint = pipedRestorePoints.ToArray();
				pipedRestorePoints = null;
				PrepareMove();
				ProcessRecordInternal();
			}
			base.EndProcessing();
		}

		protected override void ProcessRecordInternal()
		{
			// In collection mode each pipeline record is only added to the list.
			if (pipedRestorePoints != null)
			{
				if (RMRestorePoint != null)
					pipedRestorePoints.AddRange(RMRestorePoint);
				return;
			}
			if (!validToContinue)
				return;

			// The copy stage uses what remains up to 100. From 40 with 3 restore points, the
			// starts show 40, 60 and 80, and the halfway marks after each copy show 50, 70 and 90.
			int startProgress = _progress.PercentComplete;
			double progressInc = 100 - startProgress;

			int step = 0;
			foreach (RMRestorePoint rp in restorePoints)
			{
				double progress = startProgress + (progressInc * step) / restorePoints.Count;
				WriteProgress(_progress, (int)progress, "Moving restore point {0} of {1}", step + 1, restorePoints.Count);
				if (ShouldProcess(string.Format("{0} {1}", rp.BackupSubject, rp.Created), "move restore point"))
				{
					// The copy is made before the source entry is removed. A failed copy stops the
					// loop and leaves this and all later restore points on the source.
					RMRestorePoint targetRp = ReplayManagerAPI.Extension.RMRestorePoint.CreateCopy(this.rmHost, TargetComputer, targetExtension, rp, this.targetBS.BackupSetID);
					if (targetRp == null)
					{
						WriteErrorMessage("CreationError", ErrorCategory.InvalidResult, null, "Error creating the restore point on the destination. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
						return;
					}
					progress = startProgress + (progressInc * (step + 0.5)) / restorePoints.Count;
					WriteProgress(_progress, (int)progress, "Moving restore point {0} of {1}", step + 1, restorePoints.Count);

					// A failed removal only warns, because the copy already exists on the target
					// and is still written out.
					if (rp.RemoveEntry(this.rmHost, true) == false)
					{
						WriteWarning(string.Format("Error removing the restore point from the original system after having been created on the target. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage));
					}

					WriteObject(CreateRestorePoint(targetRp));
				}
				// The step advances even when ShouldProcess declines, so the progress still counts
				// that restore point.
				step++;
			}
		}
	}
}
