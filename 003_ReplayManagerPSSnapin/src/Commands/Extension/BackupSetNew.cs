/*
 * Implements New-RMBackupSet. It builds the component name list from either plain strings or
 * ComponentInfo objects, then calls RMBackupSet.Create with the chosen backup, snapshot and
 * retention settings. The created set is converted by BuildBackupSet and written; a failed create
 * writes an error instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    [Cmdlet( "New", "RMBackupSet", DefaultParameterSetName="RMComponents" )]
    class BackupSetNew : BackupSetBase
    {
        /// <summary>
        /// Defaults used when the matching parameter is not supplied: a Full backup, a
        /// Transportable snapshot, and retention by 3 sets, because a retentionDays of 0 selects
        /// retention by sets.
        /// </summary>
        private String backupType = "Full";
        private String snapshotType = "Transportable";
        private UInt32 retentionDays = 0;
        private UInt32 retentionSets = 3;
        private Collection<String> components = new Collection<string>();
        private Collection<ComponentInfo> componentObjects = new Collection<ComponentInfo>();

        [Parameter( HelpMessage = "The extension type to connect to.", ParameterSetName = "Components", Mandatory = true )]
        [Parameter( Mandatory = true, ParameterSetName = "RMComponents" )]
        public override string ExtensionType
        {
            get { return base.ExtensionType; }
            set { base.ExtensionType = value; }
        }

        [Parameter( HelpMessage = "The backup set name.", Position = 1, Mandatory = true )]
        public String Name { get; set; }

        [Parameter( HelpMessage = "The type of backup to perform." )]
        [ValidateSet( "Full", "Copy" )]
        public String BackupType
        {
            get { return backupType; }
            set { backupType = value; }
        }

        [Parameter( HelpMessage = "The type of snapshot to take." )]
        [ValidateSet( "Transportable", "Non-Transportable" )]
        public String SnapshotType
        {            
            get { return snapshotType; }
            set { snapshotType = value; }
        }

        [Parameter( HelpMessage = "The number of days to retain a backup." )]
        public UInt32 RetentionDays
        {
            get { return retentionDays; }
            set { retentionDays = value; }
        }

        [Parameter( HelpMessage = "The number of snapshot sets to retain." )]
        public UInt32 RetentionSets
        {
            get { return retentionSets; }
            set { retentionSets = value; }
        }
        /// <summary>
        /// The Components set takes names as strings and passes them to the API unchanged. The
        /// RMComponents set takes ComponentInfo objects, which can come from the pipeline and are
        /// formatted according to the extension type.
        /// </summary>
        [Parameter( HelpMessage = "The components to be backed up.", ParameterSetName = "Components", Mandatory = true )]
        public Collection<String> Components
        {
            set { components = value; }
        }
        [Parameter( HelpMessage = "The components to be backed up.",
            ValueFromPipeline = true, ParameterSetName = "RMComponents", Mandatory = true)]
        public Collection<ComponentInfo> RMComponents
        {
            get { return componentObjects; }
            set { componentObjects = value; }
        }

        [Parameter( HelpMessage = "Options to be used during the backup." )]
        public Collection<String> Options { get; set; }

        protected override void ProcessRecordInternal()
        {
            List<string> componentList;

            // In the RMComponents set, FormatComponents turns each object into the
            // server-qualified name for the current extension. Otherwise the strings are copied as
            // given.
            if ( ParameterSetName.Equals( "RMComponents" ) )
                componentList = FormatComponents( componentObjects ).ToList();
            else
                componentList = components.ToList();

            // Retention is by days or by sets. A RetentionDays above zero selects "Days" with that
            // count and ignores RetentionSets; otherwise "Sets" is used. Example: -RetentionDays
            // 14 gives ("Days", 14), and no retention parameters give ("Sets", 3). Options stays
            // null when it is not supplied.
            RMBackupSet backupSet = RMBackupSet.Create( rmHost, extensionType, Name,
                componentList, backupType, snapshotType,
                retentionDays > 0 ? "Days" : "Sets",
                retentionDays > 0 ? retentionDays : retentionSets, Options );

            if ( backupSet == null )
            {
                String extra = "";
                // When plain names were used and the API reports multiple virtual machines, the
                // error message gets a hint to retry with the RMComponents parameter.
                if ( ParameterSetName.Equals( "Components" ) && ReplayManagerObject.ErrorMessage.Contains( "There were multiple virtual machines" ) )
                    extra = " Try again using RMComponents parameter.";
                WriteErrorMessage( "CreateError", ErrorCategory.InvalidResult, null, "Error creating backup set information. {0}{1}", ReplayManagerObject.ErrorMessage, extra );
                return;
            }
            
            BackupSet returnItem = BuildBackupSet( backupSet );
            WriteObject( returnItem );
        }
    }
}
