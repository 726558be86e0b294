/*
 * Imports a device-based snapshot on a Windows Replay Manager host so it can be accessed. It
 * checks the server type and the snapshot set ID format, looks the restore point up by snapshot
 * set ID, and asks for confirmation before calling ImportBegin. With ReturnQueuedItem it writes
 * the raw async process at once. Otherwise it polls every 500 ms with a progress bar, finishes
 * with ImportEnd, then re-fetches the restore point and writes its updated state.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Threading;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Commands.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    ///  Attach a restore point (import a device based snpshot)
    /// </summary>
    [Cmdlet(VerbsData.Import, "RMRestorePoint", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Medium, DefaultParameterSetName = "GuidExt")]
    internal class RestorePointImport : RestorePointCommandBase
    {
        /// <summary>
        /// Holds the piped object so the getter can return it; the import uses only the ID and
        /// extension copied from it.
        /// </summary>
        private RestorePoint restorePoint;

        #region Properties

        /// <summary>
        /// SnapshotSetID of the RestorePoint to import (unblock access to the snapshot).
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ParameterSetName = "GuidExt",
            HelpMessage = "Snapshot set ID to restore.")]
        public string SnapshotSetID { get; set; }

        /// <summary>
        /// Extension Type - Overrides parent as not mandatory
        /// </summary>
        [Parameter(ParameterSetName = "GuidExt", Mandatory = false, HelpMessage = "The extension type to connect to.")]
        public new string ExtensionType
        {
            // Passes through to the inherited property used by the lookups at 924 and 1006.
            get => base.ExtensionType;
            set => base.ExtensionType = value;
        }

        /// <summary>
        /// RestorePoint object that is piped in
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ValueFromPipeline = true,
            ParameterSetName = "RestorePoint",
            HelpMessage = "Restore point to restore.")]
        public RestorePoint RMRestorePoint
        {
            get => restorePoint;
            set
            {
                restorePoint = value;

                if (value != null)
                {
                    // The GUID is stored as text so both parameter sets reach the same validation
                    // at 910.
                    SnapshotSetID = value.SnapshotSetID.ToString();
                    ExtensionType = value.Extension;
                }
            }
        }

        /// <summary>
        /// This causes the cmdlet to return an queued item that can then be used later to check the status of the process.
        /// </summary>
        [Parameter(
            HelpMessage = "This causes the cmdlet to return an queued item that can then be used later to check the status of the process."
        )]
        public SwitchParameter ReturnQueuedItem { get; set; }

        #endregion

        /// <summary>
        /// Processes the restore point for import
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // validate server type
            if (!IsValidServerType(ReplayManagerServiceHostType.Windows))
            {
                // Every non-Windows host is rejected, and false is written so scripts can test the
                // result.
                WriteErrorMessage("InvalidOperation", ErrorCategory.InvalidOperation, null, "Import is not supported on VMware.  Use Mount-RMRestorePoint");
                WriteObject(false);

                return;
            }

            // The Guid is built only as a format check; any exception, from a malformed or null
            // ID, is caught, and the error and false are written.
            try
            {
                //validate the string is a guid
                new Guid(SnapshotSetID);
            }
            catch
            {
                WriteErrorMessage("InvalidID", ErrorCategory.InvalidData, null, "The snapshot ID '{0}' is invalid.", SnapshotSetID);
                WriteObject(false);

                return;
            }

            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add("SnapshotSetId", SnapshotSetID);

            //get the restore point
            List<RMRestorePoint> points = ReplayManagerAPI.Extension.RMRestorePoint.GetBulk(rmHost, extensionType, filter);

            // Null means the query itself failed, while an empty list at 933 means no restore
            // point has that ID.
            if (points == null)
            {
                WriteErrorMessage("QueryError", ErrorCategory.InvalidArgument, null, "Error querying for restore point information. {0}", ReplayManagerObject.ErrorMessage);

                return;
            }

            if (points.Count == 0)
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, null,
                    "Restore point {0} for the '{1}' extension was not found on {2}.", SnapshotSetID, extensionType, rmHost);

                return;
            }

            // Only the first match is imported.
            RMRestorePoint rPoint = points[0];

            // The confirmation target combines the backup subject and creation time so the user
            // can tell the points apart.
            if (!ShouldProcess($"{rPoint.BackupSubject} {rPoint.Created}", "import restore point"))
            {
                return;
            }

            // A null task means the import never started; details are in the shared ErrorMessage.
            AsyncProcess importTask = rPoint.ImportBegin(rmHost);

            if (importTask == null)
            {
                WriteErrorMessage("ImportFailed", ErrorCategory.InvalidResult,
                    rPoint.SnapshotSetID, "Error importing snapshot. {0}", ReplayManagerObject.ErrorMessage);

                return;
            }

            if (ReturnQueuedItem)
            {
                // Writes the AsyncProcess itself, not a QueuedItem wrapper as Submit-RMBackupSet
                // does.
                WriteObject(importTask);

                return;
            }

            ProgressRecord progressRecord = new ProgressRecord(0, "Importing Snapshot", $"Performing import on {rmHost}") { SecondsRemaining = -1 };

            // Stops when the step count reaches the total, or when a re-query returns null, which
            // leads to the warning at 1003.
            while (importTask != null && importTask.CurrentStep < importTask.TotalSteps)
            {
                progressRecord.CurrentOperation = importTask.Status;

                // The cast to double avoids integer division; for example step 1 of 4 gives 25.
                progressRecord.PercentComplete = (int)(importTask.CurrentStep / (double)importTask.TotalSteps * 100);

                WriteProgress(progressRecord);

                Thread.Sleep(500);

                // Requery the process to update
                importTask = AsyncProcess.Get(rmHost, importTask.AsyncID);
            }

            // clean up progress bar
            if (importTask != null)
            {
                // One last update so the bar shows the final step before the import is finished.
                progressRecord.CurrentOperation = importTask.Status;

                progressRecord.PercentComplete = (int)(importTask.CurrentStep / (double)importTask.TotalSteps * 100);

                WriteProgress(progressRecord);

                //finish the process
                bool wasSuccessful = ReplayManagerAPI.Extension.RMRestorePoint.ImportEnd(rmHost, importTask);

                // A failed ImportEnd writes an error and stops here, so no restore point is
                // output.
                if (wasSuccessful == false)
                {
                    WriteErrorMessage("ImportFailed", ErrorCategory.InvalidResult,
                        rPoint.SnapshotSetID, "Error importing snapshot. {0}", ReplayManagerObject.ErrorMessage);

                    return;
                }
            }
            else
            {
                // After this warning the code still goes on to re-fetch and write the restore
                // point.
                WriteWarning($"Async process was null. {ReplayManagerObject.ErrorMessage}");
            }

            // Re-fetched so the output shows the state after the import rather than the copy read
            // before it.
            RMRestorePoint updated = ReplayManagerAPI.Extension.RMRestorePoint.Get(rmHost, extensionType, rPoint.SnapshotSetID);

            WriteObject(CreateRestorePoint(updated));

        }
    }
}
