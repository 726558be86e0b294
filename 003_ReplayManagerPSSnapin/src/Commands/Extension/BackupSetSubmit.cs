/*
 * Looks up one backup set by ID through the extension API, asks for confirmation, then submits it
 * in one of three ways. Without WaitForCompletion it either writes a true or false result, or with
 * ReturnQueuedItem writes a QueuedItem wrapper that can be checked later. With WaitForCompletion
 * it starts an async process, polls it every half second while showing progress, then calls
 * SubmitEnd and writes the new restore point. A piped BackupSet fills BackupSetID and
 * ExtensionType through its setter, so both parameter sets reach the same lookup. A false result
 * is written only when not waiting.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Threading;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Submits a backup set for execution
    /// </summary>
    [Cmdlet(VerbsLifecycle.Submit, "RMBackupSet", DefaultParameterSetName = "GuidExt")]
    internal class BackupSetSubmit : BackupSetBase
    {
        /// <summary>
        /// Holds the piped object so the getter can return it; the lookup itself uses only the ID
        /// and extension copied from it.
        /// </summary>
        private BackupSet backupSet;

        /// <summary>
        /// ID of the BackupSet to submit.
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ParameterSetName = "GuidExt",
            HelpMessage = "The ID of the backup set to submit.")]
        public Guid BackupSetID { get; set; }

        /// <summary>
        /// Extension Type - Overrides parent as not mandatory
        /// </summary>
        [Parameter(ParameterSetName = "GuidExt", Mandatory = false, HelpMessage = "The extension type to connect to.")]
        public new string ExtensionType
        {
            // Passes through to the inherited property, so the value ends up where the lookup's
            // extensionType reads it.
            get => base.ExtensionType;
            set => base.ExtensionType = value;
        }

        /// <summary>
        /// BackupSet object that is piped in
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ValueFromPipeline = true,
            ParameterSetName = "BackupSet",
            HelpMessage = "The ID of the backup set to submit.")]
        public BackupSet RMBackupSet
        {
            get => backupSet;
            set
            {
                backupSet = value;

                // A null pipeline value leaves any already bound BackupSetID and ExtensionType
                // untouched.
                if (value != null)
                {
                    BackupSetID = value.BackupSetID;
                    // Assigning through the property, not the field, keeps the inherited extension
                    // value in step with the piped object.
                    ExtensionType = value.Extension;
                }
            }
        }

        /// <summary>
        /// Whether to wait for the backup process to complete
        /// </summary>
        [Parameter(
            HelpMessage = "Whether to wait for the backup process to complete."
        )]
        public SwitchParameter WaitForCompletion { get; set; }

        /// <summary>
        /// This causes the cmdlet to return an queued item that can then be used later to check the status of the process.
        /// </summary>
        [Parameter(
            HelpMessage = "This causes the cmdlet to return an queued item that can then be used later to check the status of the process."
        )]
        public SwitchParameter ReturnQueuedItem { get; set; }

        /// <summary>
        /// Causes the cmdlet to check the job queue first to see if the backupset is already queued
        /// </summary>
        [Parameter(
            HelpMessage = "This causes the cmdlet to check the job queue first to see if the backupset is already queued to run"
        )]
        public SwitchParameter CheckJobQueue { get; set; }


        /// <summary>
        /// Submits the backup set for execution
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // Find back up set
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The filter is matched by key on the server; "BackupID" carries the GUID in its
            // default string form.
            filter.Add("BackupID", BackupSetID.ToString());
            List<RMBackupSet> rmset = ReplayManagerAPI.Extension.RMBackupSet.GetBulk(rmHost, extensionType, filter);

            // An empty list means not found; the error record is written, and the false result
            // follows only when not waiting.
            if (rmset.Count == 0)
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, BackupSetID,
                    "Backup Set {0} was not found.", BackupSetID);

                if (!WaitForCompletion)
                {
                    WriteObject(false);
                }

                return;
            }

            // Only the first match is used; any further matches are ignored.
            RMBackupSet bs = rmset[0];

            // Declining the confirmation ends the record silently, with no result written.
            if (!ShouldProcess(bs.BackupSubject, "submit backup set for execution"))
            {
                return;
            }

            if (!WaitForCompletion)
            {
                // If requested check the job queue
                if (CheckJobQueue)
                {
                    // The queue is queried by backup set ID; any entry means a run is already
                    // pending.
                    IList<AsyncProcess> list = AsyncProcess.GetBulkJobQueue(rmHost, BackupSetID);

                    if (list != null && list.Count > 0)
                    {
                        // Throwing stops this record instead of queuing a second run; the message
                        // reports the first entry's QueueOrder.
                        throw new Exception($"The backup set is already in the queue (at position [{list[0].QueueOrder}])");
                    }
                }

                if (ReturnQueuedItem)
                {
                    // Starts the run asynchronously and returns at once; a null result means the
                    // start failed, with details in the shared ErrorMessage.
                    AsyncProcess queueItem = bs.SubmitBegin(rmHost);

                    if (queueItem == null)
                    {
                        WriteErrorMessage("SubmitFailed", ErrorCategory.InvalidResult,
                            BackupSetID, "Error submitting backup set for execution. {0}", ReplayManagerObject.ErrorMessage);
                        WriteObject(false);

                        return;
                    }

                    WriteObject(new QueuedItem(queueItem, rmHost));

                    return;
                }

                // Execute non blocking
                bool status = bs.Submit(rmHost);

                if (!status)
                {
                    WriteErrorMessage("SubmitFailed", ErrorCategory.InvalidResult,
                        BackupSetID, "Error submitting backup set for execution. {0}", ReplayManagerObject.ErrorMessage);
                    WriteObject(false);

                    return;
                }

                WriteObject(true);

                return;
            }

            // The waiting path needs the AsyncProcess handle, because the final restore point is
            // collected from it by SubmitEnd.
            AsyncProcess process = bs.SubmitBegin(rmHost);

            if (process == null)
            {
                WriteErrorMessage("SubmitFailed", ErrorCategory.InvalidResult,
                    BackupSetID, "Error submitting backup set. {0}", ReplayManagerObject.ErrorMessage);
                return;
            }

            // A SecondsRemaining of -1 tells PowerShell the time left is unknown, so none is
            // shown.
            ProgressRecord record = new ProgressRecord(0, "Submitting Backup Set", $"Executing backup on {rmHost}") { SecondsRemaining = -1 };

            // The loop stops when the step count reaches the total, or when a re-query returns
            // null, which leads to the warning branch.
            while (process != null && process.CurrentStep < process.TotalSteps)
            {
                record.CurrentOperation = process.Status;

                // The cast to double keeps the division from truncating to 0; for example step 3
                // of 8 gives 3 / 8.0 * 100 = 37.5, stored as 37.
                record.PercentComplete = (int)(process.CurrentStep / (double)process.TotalSteps * 100);

                WriteProgress(record);

                // Polls every 500 ms; each pass costs one server call at 186.
                Thread.Sleep(500);

                // Re-fetches the process by its AsyncID to get the fresh step count and status
                // text.
                process = AsyncProcess.Get(rmHost, process.AsyncID);
            }

            // clean up progress bar
            if (process != null)
            {
                // One last update after the loop so the bar shows the final state, for example 8
                // of 8 as 100.
                record.CurrentOperation = process.Status;

                record.PercentComplete = (int)(process.CurrentStep / (double)process.TotalSteps * 100);

                WriteProgress(record);

                // SubmitEnd turns the finished process into the restore point it produced; null
                // signals failure, with details in ErrorMessage.
                RMRestorePoint rp = ReplayManagerAPI.Extension.RMBackupSet.SubmitEnd(rmHost, process);

                if (rp == null)
                {
                    WriteErrorMessage("BackupFailed", ErrorCategory.InvalidResult,
                        BackupSetID, "Error executing backup set. {0}", ReplayManagerObject.ErrorMessage);
                    return;
                }

                // Converts with the shared helper so the output has the same shape as
                // Get-RMRestorePoint results.
                RestorePoint restorePoint = RestorePointCommandBase.CreateRestorePoint(rp);

                WriteObject(restorePoint);
            }
            else
            {
                WriteWarning($"Async process was null. {ReplayManagerObject.ErrorMessage}");
            }
        }
    }
}
