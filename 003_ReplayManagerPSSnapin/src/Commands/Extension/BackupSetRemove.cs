/*
 * Implements Remove-RMBackupSet. It looks up the backup set by ID, asks for confirmation through
 * ShouldProcess and starts an asynchronous deletion with DeleteBegin. It then either returns the
 * queued AsyncProcess, or polls it with progress output until it finishes and completes it with
 * DeleteEnd. The ID and extension type come from parameters or from a piped BackupSet object.
 * Except when the queued item is returned, the result is a boolean: true when the removal goes
 * through, false when the set is missing, the user declines or a step fails.
 */
using System;
using System.Collections.Generic;
using ReplayManagerAPI;
using ReplayManagerPSSnapin.Objects;
using ReplayManagerAPI.Extension;
using System.Management.Automation;
using System.Threading;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    [Cmdlet( "Remove", "RMBackupSet", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, DefaultParameterSetName = "GuidExt" )]
    class BackupSetRemove : ExtensionCommandBase
    {
        private BackupSet backupSet;

        [Parameter( HelpMessage = "The ID of the backup set to delete.", Mandatory = true, Position = 1, ParameterSetName = "GuidExt" )]
        public Guid BackupSetID { get; set; }

        [Parameter( HelpMessage = "The extension type to connect to.", ParameterSetName = "GuidExt", Mandatory = false )]
        public override string ExtensionType
        {
            get { return base.ExtensionType; }
            set { base.ExtensionType = value; }
        }

        /// <summary>
        /// Setting a piped BackupSet copies its ID and extension type into BackupSetID and
        /// ExtensionType, so both parameter sets go through the same lookup. A null value copies
        /// nothing.
        /// </summary>
        [Parameter( HelpMessage = "The ID of the backup set to delete.", Mandatory = true, Position = 1, ParameterSetName = "BackupSet", ValueFromPipeline = true )]
        public BackupSet RMBackupSet
        {
            get { return backupSet; }
            set 
            { 
                backupSet = value;
                if ( value != null )
                {
                    BackupSetID = value.BackupSetID;
                    ExtensionType = value.Extension;
                }
            }
        }

        [Parameter( HelpMessage = "This causes the cmdlet to return an queued item that can then be used later to check the status of the process." )]
        public SwitchParameter ReturnQueuedItem { get; set; }

        protected override void ProcessRecordInternal()
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The lookup by BackupID confirms the set exists and also supplies the RMBackupSet
            // object that DeleteBegin needs. Only the first match is used.
            filter.Add( "BackupID", BackupSetID.ToString() );

            List<RMBackupSet> sets = ReplayManagerAPI.Extension.RMBackupSet.GetBulk( rmHost, extensionType, filter, null );
            if ( sets.Count == 0 )
            {
                WriteErrorMessage( "NotFound", ErrorCategory.ObjectNotFound, BackupSetID, "Backup Set {0} was not found.", BackupSetID );
                WriteObject( false );
                return;
            }

            if ( ShouldProcess( sets[0].BackupSubject, "remove backup set" ) )
            {
                AsyncProcess deletionTask = sets[0].DeleteBegin( rmHost );
                if ( deletionTask == null )
                {
                    WriteErrorMessage( "DeletionFailed", ErrorCategory.InvalidResult, BackupSetID, "Error deleting backup set. {0}", ReplayManagerObject.ErrorMessage );
                    WriteObject( false );
                    return;
                }

                // With -ReturnQueuedItem the cmdlet stops after starting the deletion and writes
                // the AsyncProcess so the caller can check its status later. DeleteEnd is not
                // called on this path.
                if ( ReturnQueuedItem )
                {
                    WriteObject( deletionTask );
                    return;
                }

                ProgressRecord pr = new ProgressRecord( 0, "Deleting Backup Set", string.Format( "Performing deletion on {0}", rmHost ) );
                // A value of -1 marks the remaining time as unknown in PowerShell's progress
                // display.
                pr.SecondsRemaining = -1;
                // Polls every 500 ms, fetching a fresh AsyncProcess by its AsyncID each time,
                // until CurrentStep reaches TotalSteps or the fetch returns null. Percent example:
                // step 3 of 4 gives 75.
                while ( deletionTask != null && deletionTask.CurrentStep < deletionTask.TotalSteps )
                {
                    pr.CurrentOperation = deletionTask.Status;
                    pr.PercentComplete = (int)((double)deletionTask.CurrentStep / (double)deletionTask.TotalSteps * 100d);
                    WriteProgress( pr );
                    Thread.Sleep( 500 );
                    deletionTask = AsyncProcess.Get( rmHost, deletionTask.AsyncID );
                }

                if ( deletionTask != null )
                {
                    pr.CurrentOperation = deletionTask.Status;
                    pr.PercentComplete = (int)((double)deletionTask.CurrentStep / (double)deletionTask.TotalSteps * 100d);
                    WriteProgress( pr );

                    // DeleteEnd is called on the finished task to complete the deletion, and a
                    // false result from it is reported as a failure.
                    if ( !ReplayManagerAPI.Extension.RMBackupSet.DeleteEnd( rmHost, deletionTask ) )
                    {
                        WriteErrorMessage( "DeletionFailed", ErrorCategory.InvalidResult, BackupSetID, "Error deleting backup set. {0}", ReplayManagerObject.ErrorMessage );
                        WriteObject( false );
                        return;
                    }
                }
                else
                {
                    // If polling lost the task, only a warning is written and the cmdlet still
                    // writes true.
                    WriteWarning( string.Format("Async process was null. {0}", ReplayManagerObject.ErrorMessage) );
                }
                WriteObject( true );
            }
            else
                WriteObject( false );
        }
    }
}
