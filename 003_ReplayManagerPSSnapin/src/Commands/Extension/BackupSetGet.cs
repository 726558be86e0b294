/*
 * Implements Get-RMBackupSet. Each filter parameter the user supplies is recorded together with a
 * flag, and BuildFilter turns the flagged ones into a dictionary keyed by the API's field names.
 * ProcessRecordInternal passes that dictionary to RMBackupSet.GetBulk and writes one BackupSet
 * object per returned record. Filter values are sent as text, and the two retention counts are
 * converted with ToString. The filter parameters have setters only, so they serve just to feed the
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerPSSnapin.Objects;
using ReplayManagerAPI.Extension;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// The GuidExt set requires BackupSetID and makes ExtensionType optional. The default NoGuid
    /// set requires ExtensionType instead.
    /// </summary>
    [Cmdlet( "Get", "RMBackupSet", DefaultParameterSetName="NoGuid" )]
    class BackupSetGet : BackupSetBase
    {
        /// <summary>
        /// Filter values; each one is meaningful only when its matching flag below is set.
        /// </summary>
        private string backupSetId = string.Empty;
        private string name = string.Empty;
        private string snapshotType = string.Empty;
        private string backupType = string.Empty;
        private int days = 0;
        private int sets = 0;
        private string created = string.Empty;
        private string lastRun = string.Empty;
        private string lastSuccess = string.Empty;
        private string schedule = string.Empty;
        private string component = string.Empty;

        /// <summary>
        /// The flags record which parameters were bound. A value equal to the default, such as
        /// RetentionDays 0 or an empty string, still becomes a filter entry when its flag is set.
        /// </summary>
        private bool filterSetId = false;
        private bool filterName = false;
        private bool filterSnapshotType = false;
        private bool filterBackupType = false;
        private bool filterDays = false;
        private bool filterSets = false;
        private bool filterCreated = false;
        private bool filterLastRun = false;
        private bool filterLastSuccess = false;
        private bool filterSchedule = false;
        private bool filterComponent = false;
        

        [Parameter( HelpMessage = "Backup set ID to filter by.", ParameterSetName = "GuidExt", Mandatory = true )]
        public String BackupSetID
        {
            set
            {
                backupSetId = value; 
                filterSetId = true;
            }
        }

        /// <summary>
        /// The two attributes place this property in both parameter sets with different Mandatory
        /// settings. The value itself is kept by the base class.
        /// </summary>
        [Parameter( HelpMessage = "The extension type to connect to.", ParameterSetName = "GuidExt", Mandatory = false )]
        [Parameter( ParameterSetName = "NoGuid", Mandatory = true )]
        public override string ExtensionType
        {
            get { return base.ExtensionType; }
            set { base.ExtensionType = value; }
        }

        [Parameter( HelpMessage = "Backup set name to filter by." )]
        public String BackupSet
        { 
            set 
            { 
                name = value;
                filterName = true;
            }
        }

        [Parameter( HelpMessage = "Filter based on the type of snapshot." )]
        public String SnapshotType
        {
            set
            {
                snapshotType = value;
                filterSnapshotType = true;
            }
        }

        [Parameter( HelpMessage = "Filter based on the type of backup." )]
        public String BackupType
        {
            set
            {
                backupType = value;
                filterBackupType = true;
            }
        }

        [Parameter( HelpMessage = "Filter based on the number of days to retain." )]
        public int RetentionDays
        {
            set
            {
                days = value;
                filterDays = true;
            }
        }

        [Parameter( HelpMessage = "Filter based on the number of sets to retain." )]
        public int RetentionSets
        {
            set
            {
                sets = value;
                filterSets = true;
            }
        }

        [Parameter( HelpMessage = "Creation time to filter by." )]
        public String Created
        {
            set
            {
                created = value;
                filterCreated = true;
            }
        }

        [Parameter( HelpMessage = "Last run time to filter by." )]
        public String LastRun
        {
            set
            {
                lastRun = value;
                filterLastRun = true;
            }
        }

        [Parameter( HelpMessage = "Last successful run time to filter by." )]
        public String LastSuccess
        {
            set
            {
                lastSuccess = value;
                filterLastSuccess = true;
            }
        }

        [Parameter( HelpMessage = "The schedule description to filter by." )]
        public String Schedule
        {
            set
            {
                schedule = value;
                filterSchedule = true;
            }
        }

        [Parameter( HelpMessage = "Component name to filter by." )]
        public String Component
        {
            set
            {
                component = value;
                filterComponent = true;
            }
        }

        protected override void ProcessRecordInternal()
        {
            Dictionary<string, string> filter = BuildFilter();

            // A null result means the query failed, and the API's static ErrorMessage holds the
            // reason. An empty list is not treated as an error and simply writes nothing.
            List<RMBackupSet> backupSetList = ReplayManagerAPI.Extension.RMBackupSet.GetBulk( rmHost, extensionType, filter, null );
            if ( backupSetList == null )
            {
                WriteErrorMessage( "QueryError", ErrorCategory.InvalidResult, null, "Error querying for backup set information. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage );
                return;
            }
            
            // Each record is converted and written inside the loop, so objects reach the pipeline
            // one by one.
            foreach ( RMBackupSet backupSet in backupSetList )
            {
                BackupSet resultSet = BuildBackupSet(backupSet);
                WriteObject( resultSet );
            }
        }

        /// <summary>
        /// Maps each flagged parameter to the API field it filters, for example BackupSet to
        /// BackupSubject, SnapshotType to SnapType, Created to TimeCreated, LastSuccess to
        /// LastSuccessfulRun, Schedule to ScheduleSummary and BackupSetID to BackupID. Each flag is
        /// checked once, so Dictionary.Add never meets a duplicate key.
        /// </summary>
        private Dictionary<string, string> BuildFilter()
        {
            Dictionary<string, string> output = new Dictionary<string, string>();

            if ( filterSetId )
                output.Add( "BackupID", backupSetId );
            if ( filterName )
                output.Add( "BackupSubject", name );
            if ( filterSnapshotType )
                output.Add( "SnapType", snapshotType );
            if ( filterBackupType )
                output.Add( "BackupType", backupType );
            // Example: -RetentionDays 7 adds the entry RetentionDays = "7".
            if ( filterDays )
                output.Add( "RetentionDays", days.ToString() );
            if ( filterSets )
                output.Add( "RetentionSets", sets.ToString() );
            if ( filterCreated )
                output.Add( "TimeCreated", created );
            if ( filterLastRun )
                output.Add( "LastRun", lastRun );
            if ( filterLastSuccess )
                output.Add( "LastSuccessfulRun", lastSuccess );
            if ( filterSchedule )
                output.Add( "ScheduleSummary", schedule );
            if ( filterComponent )
                output.Add( "Components", component );

            return output;
        }
    }
}
