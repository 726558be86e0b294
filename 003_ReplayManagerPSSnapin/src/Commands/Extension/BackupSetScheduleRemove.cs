/*
 * Removes the snapshot schedule from one backup set and writes true to the pipeline on success, or
 * false otherwise. The backup set is named either by ID or by a piped BackupSet object. The
 * BackupSet setter copies that object's ID and extension into the ID-based parameters, so one
 * lookup path serves both. ProcessRecordInternal looks the set up by ID, asks for confirmation,
 * then calls DeleteSchedule and reports the API's error text if that fails.
 */
using System;

using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerPSSnapin.Objects;
using System.Collections.Generic;
using ReplayManagerAPI.Extension;


namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// <para type="synopsis">This cmdlet removes the snapshot schedule from an existing backup set.</para> 
    /// <para type="Description">This cmdlet removes the snapshot schedule from an existing backup set.</para> 
    /// <para type="link">Remove-RMBackupSetSchedule</para> 
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "RMBackupSetSchedule", SupportsShouldProcess = true, ConfirmImpact = ConfirmImpact.High, DefaultParameterSetName = "GuidExt")]
    internal class BackupSetScheduleRemove : ExtensionCommandBase
    {
        [Parameter(HelpMessage = "The ID of the backup set of the schedule to delete.", ParameterSetName = "GuidExt", Mandatory = true, Position = 1)]
        public Guid BackupSetID { get; set; }

        [Parameter(HelpMessage = "The extension type to connect to.", ParameterSetName = "GuidExt", Mandatory = false)]
        public new string ExtensionType { get=> base.ExtensionType; set => base.ExtensionType = value; }

        private BackupSet backupSet;
        [Parameter(HelpMessage="The ID of the backup set of the schedule to delete.", ParameterSetName="BackupSet", Mandatory=true, Position=1, ValueFromPipeline=true)]
        public BackupSet RMBackupSet
        {
            get
            {
                return backupSet;
            }
            set
            {
                backupSet = value;
                // A null pipeline value leaves BackupSetID and ExtensionType as they were.
                if (value != null)
                {
                    BackupSetID = value.BackupSetID;
                    ExtensionType = value.Extension;
                }
            }
        }

        protected override void ProcessRecordInternal()  
        {
            Dictionary<string, string> props = new Dictionary<string, string>(1);
            props.Add("BackupID", BackupSetID.ToString());
            // The lookup filters on the backup set ID, and only the first returned set is used
            // below.
            List<RMBackupSet> backupSets = ReplayManagerAPI.Extension.RMBackupSet.GetBulk(rmHost, extensionType, props, null); 

            if (backupSets.Count == 0) 
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, BackupSetID, "Backup Set {0} was not found.", BackupSetID);
                WriteObject(false); 
                return; 
            }

            // Confirmation comes after the lookup so the prompt can show the set's subject; with
            // ConfirmImpact High, PowerShell prompts under the default confirm preference.
            if (!ShouldProcess(backupSets[0].BackupSubject, "remove backup set schedule")) 
            {
                    // not really an error, they just chose not to do it
                    WriteObject(false);
                    return;
            }

            if (!backupSets[0].DeleteSchedule(rmHost))
            {
                // The API's error text from ReplayManagerObject.ErrorMessage is appended so the
                // caller sees why deletion failed.
                WriteErrorMessage("DeletionFailed", ErrorCategory.InvalidResult, BackupSetID, "Error deleting backup set schedule. {0}", ReplayManagerObject.ErrorMessage);
                WriteObject(false);
                return; 
            }


            WriteObject(true);
        }
    }
} 
