/*
 * Implements Enable-RMBackupSetSchedule, the counterpart of the disable cmdlet. It finds the
 * backup set by ID, confirms at Medium impact and resumes the schedule by calling
 * SuspendSchedule(rmHost, false). It writes true on success, and false when the set is missing,
 * the user declines or the call fails. A piped BackupSet supplies the ID and extension type.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    [Cmdlet( "Enable", "RMBackupSetSchedule", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.Medium, DefaultParameterSetName = "GuidExt" )]
    class BackupSetScheduleEnable : ExtensionCommandBase
    {
        private BackupSet backupSet;

        [Parameter( HelpMessage = "The ID of the backup set of the schedule to resume.", Mandatory = true, Position = 1, ParameterSetName = "GuidExt" )]
        public Guid BackupSetID { get; set; }

        [Parameter( HelpMessage = "The extension type to connect to.", ParameterSetName = "GuidExt", Mandatory = false )]
        public override string ExtensionType
        {
            get { return base.ExtensionType; }
            set { base.ExtensionType = value; }
        }

        /// <summary>
        /// Copies the piped object's ID and extension type so both parameter sets reach the same
        /// lookup. A null value copies nothing.
        /// </summary>
        [Parameter( HelpMessage = "The ID of the backup set of the schedule to resume.", Mandatory = true, Position = 1, ParameterSetName = "BackupSet", ValueFromPipeline = true )]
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

        protected override void ProcessRecordInternal()
        {
            Dictionary<string, string> filter = new Dictionary<string, string>( 1 );
            filter.Add( "BackupID", BackupSetID.ToString() );

            List<RMBackupSet> sets = ReplayManagerAPI.Extension.RMBackupSet.GetBulk( rmHost, extensionType, filter, null );
            if ( sets.Count == 0 )
            {
                WriteErrorMessage( "NotFound", ErrorCategory.ObjectNotFound, BackupSetID, "Backup Set {0} was not found.", BackupSetID );
                WriteObject( false );
                return;
            }

            // At ConfirmImpact Medium, PowerShell prompts by default only when $ConfirmPreference
            // is Medium or lower. This differs from the High-impact disable and remove cmdlets,
            // which prompt under the default preference.
            if ( ShouldProcess( sets[0].BackupSubject, "remove backup set schedule" ) )
            {
                // Passing false resumes the schedule. Only the first matching set is resumed.
                if ( !sets[0].SuspendSchedule( rmHost, false ) )
                {
                    WriteErrorMessage( "ResumeFailed", ErrorCategory.InvalidResult, BackupSetID, "Error reenabling backup set schedule. {0}", ReplayManagerObject.ErrorMessage );
                    WriteObject( false );
                    return;
                }
                WriteObject( true );
            }
            else
                WriteObject( false );
        }
    }
}
