/*
 * Updates the properties of one existing backup set and writes the reloaded set to the pipeline.
 * Each settable property has a flag that its setter raises, so only parameters the user actually
 * passed are copied onto the fetched RMBackupSet. Unflagged properties keep the server's values.
 * The set is identified by ID or by a piped BackupSet, whose setter supplies the ID and extension.
 * After ModifyObject the set is read again by ID and converted with BuildBackupSet, so the output
 * reflects what the server holds.
 */
using System;

using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerPSSnapin.Objects;
using System.Collections.ObjectModel;
using System.Linq;
using ReplayManagerAPI.Extension;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// <para type="synopsis">This cmdlet modifies a new backup set.</para> 
    /// <para type="Description">This cmdlet modifies a new backup set.</para> 
    /// <para type="link">Set-RMBackupSet</para> 
    /// </summary>
    [Cmdlet("Set", "RMBackupSet", DefaultParameterSetName = "GuidNoComps")]
    internal class BackupSetSet : BackupSetBase
    {
        /// <summary>
        /// The ID of the backup set to modify.
        /// </summary>
        [Parameter(HelpMessage = "The ID of the backup set to modify.", Mandatory = true, Position = 1, ParameterSetName = "GuidCompObj")]
        [Parameter(HelpMessage = "The ID of the backup set to modify.", Mandatory = true, Position = 1, ParameterSetName = "GuidComps")]
        [Parameter(HelpMessage = "The ID of the backup set to modify.", Mandatory = true, Position = 1, ParameterSetName = "GuidNoComps")]
        public Guid BackupSetID { get; set; }

        /// <summary>
        /// The extension type to connect to.
        /// </summary>
        [Parameter(HelpMessage = "The extension type to connect to.", ParameterSetName = "GuidCompObj", Mandatory = false)]
        [Parameter(ParameterSetName = "GuidComps", Mandatory = false)]
        [Parameter(ParameterSetName = "GuidNoComps", Mandatory = false)]
        public new string ExtensionType { get => base.ExtensionType; set => base.ExtensionType = value; }

        private BackupSet backupSet;
        /// <summary>
        /// The backup set object to modify.
        /// </summary> 
        [Parameter(HelpMessage="The backup set object to modify.", Mandatory=true, Position=1, ParameterSetName="BSCompObj", ValueFromPipeline=true)]
        [Parameter(HelpMessage="The backup set object to modify.", Mandatory=true, Position=1, ParameterSetName="BSComps", ValueFromPipeline=true)]
        [Parameter(HelpMessage="The backup set object to modify.", Mandatory=true, Position=1, ParameterSetName="BSNoComps", ValueFromPipeline=true)]
        public BackupSet RMBackupSet
        {
            get
            {
                return backupSet;
            }
            set
            {
                backupSet = value;
                // Copying the ID and extension lets the ID-based Get serve the BS* parameter sets;
                // a null value leaves both unchanged.
                if (value != null)
                {
                    BackupSetID = value.BackupSetID;
                    ExtensionType = value.Extension;
                }
            }
        }

        /// <summary>
        /// The set* flags let an explicit empty string or zero be applied, which a check on the
        /// value alone could not tell apart from an omitted parameter. Example: -RetentionSets 0
        /// still sets RetentionSets to 0.
        /// </summary>
        private bool setName = false; 
        private string newName = string.Empty;
        
        /// <summary>
        /// The new name for the backup set.
        /// </summary>
        [Parameter(HelpMessage = "The new name for the backup set.")]
        public string Name { 
            get
            {
                return newName;
            }
            set
            {
                newName = value;
                setName = true;
            }
        }

        private bool setSnapshotType = false; 
        private string newSnapshotType = string.Empty;
        
        /// <summary>
        /// The type of snapshot to take.
        /// </summary>
        [Parameter(HelpMessage = "The type of snapshot to take.")]
        [ValidateSet("Transportable", "Non-Transportable")]
        public string SnapshotType
        {
            get
            {
                return newSnapshotType;
            }
            set
            {
                newSnapshotType = value;
                setSnapshotType = true;
            }
        }

        private bool setBackupType = false; 
        private string newBackupType = string.Empty;
        
        /// <summary>
        /// The type of backup to perform.
        /// </summary>
        [Parameter(HelpMessage = "The type of backup to perform.")]
        [ValidateSet("Full", "Copy")]
        public string BackupType
        {
            get
            {
                return newBackupType;
            }
            set
            {
                newBackupType = value;
                setBackupType = true;
            }
        }

        private bool setRetentionDays = false; 
        private int newRetentionDays = 0;
        
        /// <summary>
        /// The number of days to retain a backup.
        /// </summary>
        [Parameter(HelpMessage = "The number of days to retain a backup.")]
        public UInt32 RetentionDays
        {
            get
            {
                return (UInt32)newRetentionDays;
            }
            set
            {
                newRetentionDays = (int)value;
                setRetentionDays = true;
            }
        }
            
        private bool setRetentionSets = false; 
        private int newRetentionSets = 0;
        
        /// <summary>
        /// The number of snapshot sets to retain.
        /// </summary>
        [Parameter(HelpMessage = "The number of snapshot sets to retain.")]
        public UInt32 RetentionSets 
        {
            get
            {
               return (UInt32)newRetentionSets;
            }
            set
            {
                newRetentionSets = (int)value;
                setRetentionSets = true;                
            }
        }

        /// <summary>
        /// When given, Options replaces the whole option list rather than adding to it.
        /// </summary>
        private bool setOptions = false;
        private Collection<string> newOptions = null;
        
        /// <summary>
        /// The options to use at backup time
        /// </summary>
        [Parameter(HelpMessage = "The options to use at backup time")]
        public Collection<string> Options
        {
            get => newOptions;
            set
            {
                newOptions = value;
                setOptions = true;
            }
        }
       
        /// <summary>
        /// Components and RMComponents belong to different parameter sets, so at most one of the
        /// two flags is raised in a call; the NoComps sets leave components untouched.
        /// </summary>
        private bool setComponents = false;
        private Collection<string> newComponents = null;
        
        /// <summary>
        /// The components to be backed up. 
        /// </summary>
        [Parameter(HelpMessage = "The components to be backed up.", ParameterSetName = "GuidComps", Mandatory = true)]
        [Parameter(ParameterSetName = "BSComps", Mandatory = true)]
        public Collection<string> Components
        {
            get
            {
                return newComponents;
            }
            set
            {
                newComponents = value;
                setComponents = true;
            }
        }

        private bool setComponentObjects = false;
        private Collection<ComponentInfo> newComponentObjects = null;
        
        /// <summary>
        /// The components to be backed up.
        /// </summary>
        [Parameter(HelpMessage="The components to be backed up.", ParameterSetName="GuidCompObj", Mandatory=true)]
        [Parameter(ParameterSetName="BSCompObj", Mandatory=true)]
        public Collection<ComponentInfo> RMComponents
        {
            get
            {
                return newComponentObjects;
            }
            set
            {
                newComponentObjects = value;
                setComponentObjects = true;
            }
        }
        
        protected override void ProcessRecordInternal()  
        {
            // Days and sets are alternative retention policies, so asking for both is rejected
            // before any server call.
            if (setRetentionSets == true && setRetentionDays == true)
            {
                WriteErrorMessage("RetentionConflict", ErrorCategory.InvalidArgument, BackupSetID, "Retention policy can be number of days or number of sets. Unable to apply both settings.");
                return;
            }

            // Fetching the current state first means unchanged properties are sent back as they
            // are.
            RMBackupSet set = ReplayManagerAPI.Extension.RMBackupSet.Get(rmHost, extensionType, BackupSetID);

            if (set == null)
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, BackupSetID, "Backup Set {0} was not found.", BackupSetID);
                WriteObject(false); 
                return; 
            }

            if (setName == true)
            {
                set.BackupSubject = newName;
            }
            
            if (setSnapshotType == true)
            {
                set.SnapshotType = newSnapshotType;
            }

            if (setBackupType == true)
            {
                set.BackupType = newBackupType;
            }
        
            if (setRetentionDays == true)
            {
                set.RetentionDays = newRetentionDays;
            }
            
            if (setRetentionSets == true)
            {
                set.RetentionSets = newRetentionSets;
            }
            
            // Every existing option is unset before the new ones are set, so the result is exactly
            // the given list; an empty or null collection clears all options.
            if (setOptions == true)
            {
                // first clear out all the options
                foreach (string option in set.ExtensionOptions)
                {
                    set.UnsetOption(option);
                }

                // now set the new ones
                if (newOptions != null && newOptions.Count > 0)
                {
                    foreach (string option in newOptions)
                    {
                        set.SetOption(option);
                    }
                }
            }

            // Plain component names are copied into an array; component objects go through
            // FormatComponents into the same string-array form.
            if (setComponents == true)
            {
                set.Components = newComponents.ToArray();
            }
            else if (setComponentObjects == true)
            {
                set.Components = FormatComponents(newComponentObjects).ToArray();
            }
                
            // commit the changes
            if (!set.ModifyObject(rmHost, extensionType))
            {
                string warn_msg = "";
                // The hint to use RMComponents is added only for the name-based component sets,
                // and only when the API error text contains the multiple-virtual-machines message.
                if (this.ParameterSetName.Equals("GuidComps") || this.ParameterSetName.Equals("BSComps"))
                {
                    if (ReplayManagerObject.ErrorMessage.Contains("There were multiple virtual machines"))
                    {
                        warn_msg = ". Try again using RMComponents parameter";
                    }
                }

                WriteErrorMessage("UpdateError", ErrorCategory.InvalidResult, set, "Error updating backup set information. {0}{1}", ReplayManagerObject.ErrorMessage, warn_msg);   
            }

            // reload to verify changes
            set = ReplayManagerAPI.Extension.RMBackupSet.Get(rmHost, extensionType, BackupSetID);

            // If the reload returns null, false is written instead of a backup set object.
            if (set == null)
            {
                WriteErrorMessage("NotFound", ErrorCategory.ObjectNotFound, null, "Backup Set {0} was not found after modification.", BackupSetID);
                WriteObject(false);
                return;
            }

            // The reloaded set is converted with BuildBackupSet and written, so the output shows
            // the values as they stand after modification.
            WriteObject(BuildBackupSet(set));
           
        }
    }
}
