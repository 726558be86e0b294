/*
 * Lists restore points for one extension. It builds a string filter from every parameter holding a
 * non-empty value, queries the API in bulk, and writes only the restore points whose backup state
 * is in progress or successful. Passing a BackupSet object fills BackupSetID and ExtensionType
 * through its setter, so it filters the same way as the ID parameter set. Verified is tracked with
 * a separate flag, because a bool has no unset value to tell "not given" from false.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Commands.Extension;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Execute a Bulk Get request for Restore Points
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMRestorePoint", DefaultParameterSetName = "NoGuid")]
    internal class RestorePointGet : RestorePointCommandBase
    {
        /// <summary>
        /// Parameters used to filter returned Restore Points
        /// </summary>
        string component = String.Empty,
            backupSetId = string.Empty,
            snapshotSetId = String.Empty,
            name = String.Empty,
            created = String.Empty,
            type = String.Empty,
            status = String.Empty;

        /// <summary>
        /// Set only by the Verified setter, so the filter carries "Verified" only when the
        /// parameter was bound, whether to true or false.
        /// </summary>
        private bool filterVerified;
        private bool verified;
        private Objects.BackupSet rmBackupSet;

        /// <summary>
        /// Backup set object filter
        /// </summary>
        [Parameter(Mandatory = true,
            Position = 1,
            ParameterSetName = "BSObj",
            HelpMessage = "Backup set to filter by.")]
        public Objects.BackupSet RMBackupSet
        {
            // Returns the stored object; filtering uses only the ID and extension copied from it.
            get => rmBackupSet;
            set
            {
                rmBackupSet = value;

                if (value != null)
                {
                    // The GUID is stored as text because the filter dictionary takes string
                    // values.
                    BackupSetID = value.BackupSetID.ToString();
                    // Assigning through the property keeps the inherited extension value in step
                    // with the backup set.
                    ExtensionType = value.Extension;
                }
            }
        }

        /// <summary>
        /// BackupSetID parameter to filter by
        /// </summary>
        [Parameter(Mandatory = true,
            ParameterSetName = "BSGuid",
            HelpMessage = "Backup set ID to filter by.")]
        public string BackupSetID
        {
            // String.Empty is the unset value; BuildFilter skips empty strings.
            get => backupSetId;
            set => backupSetId = value;
        }

        /// <summary>
        /// SnapshotSetID parameter to filter by
        /// </summary>
        [Parameter(Mandatory = false,
            ParameterSetName = "BSGuid",
            HelpMessage = "Snapshot set ID to filter by.")]
        [Parameter(Mandatory = false,
            ParameterSetName = "BSObj")]
        public string SnapshotSetID
        {
            // Accepted in both backup set parameter sets, so a snapshot set can be narrowed within
            // a given backup set.
            get => snapshotSetId;
            set => snapshotSetId = value;
        }

        /// <summary>
        /// Extension Type - Overrides parent as not mandatory
        /// </summary>
        [Parameter(Mandatory = false,
            ParameterSetName = "BSGuid",
            HelpMessage = "The extension type to connect to.")]
        [Parameter(Mandatory = true,
             ParameterSetName = "NoGuid")]
        public new string ExtensionType
        {
            // Optional with BSGuid and mandatory in NoGuid, the default set; in BSObj it comes
            // from the backup set object.
            get { return base.ExtensionType; }
            set { base.ExtensionType = value; }
        }

        /// <summary>
        /// Component parameter to filter by
        /// </summary>
        [Parameter(
            Position = 1,
            HelpMessage = "Component name to filter by."
         )]
        public string Component
        {
            // Sent to the server under the key "Components".
            get => component;
            set => component = value;
        }

        /// <summary>
        /// Backup set parameter to filter by
        /// </summary>
        [Parameter(
            HelpMessage = "Backup set name to filter by."
        )]
        public string BackupSetName
        {
            // Backed by the field name, which is sent under the key "BackupSubject".
            get => name;
            set => name = value;
        }

        /// <summary>
        /// Creation time parameter to filter by
        /// </summary>
        [Parameter(
            HelpMessage = "Creation time to filter by."
        )]
        public string Created
        {
            get => created;
            set => created = value;
        }

        /// <summary>
        /// Snapshot type parameter to filter by
        /// </summary>
        [Parameter(
            HelpMessage = "Snapshot type to filter by."
        )]
        public string SnapshotType
        {
            get => type;
            set => type = value;
        }

        /// <summary>
        /// Status parameter to filter by
        /// </summary>
        [Parameter(
            HelpMessage = "Backup status to filter by."
        )]
        public string Status
        {
            get => status;
            set => status = value;
        }

        /// <summary>
        /// Verification status parameter to filter by
        /// </summary>
        [Parameter(
            HelpMessage = "Verification status to filter by."
        )]
        public bool Verified
        {
            get => verified;
            set
            {
                // Storing false still sets the flag, so -Verified $false filters for unverified
                // points.
                verified = value;
                filterVerified = true;
            }
        }

        /// <summary>
        /// Handler for object records
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // Build filter from parameters
            Dictionary<string, string> filter = BuildFilter();

            // A null result means the query failed, while an empty list means nothing matched.
            List<RMRestorePoint> restorePoints = RMRestorePoint.GetBulk(rmHost, extensionType, filter);

            if (restorePoints == null)
            {
                WriteErrorMessage("QueryError", ErrorCategory.InvalidResult, null, "Error querying for restore point information. {0}", ReplayManagerObject.ErrorMessage);

                return;
            }

            // Write out objects
            foreach (RMRestorePoint restorePoint in restorePoints)
            {
                // Only in-progress and successful points are written; Invalid, Failed and any
                // other state are dropped without a message.
                switch (restorePoint.BackupState)
                {
                    case ReplayManagerAPI.Extension.BackupState.BackupInProgress:
                    case ReplayManagerAPI.Extension.BackupState.Successful:
                        RestorePoint rp = CreateRestorePoint(restorePoint);

                        WriteObject(rp);

                        break;
                    case ReplayManagerAPI.Extension.BackupState.Invalid:
                        break;
                    case ReplayManagerAPI.Extension.BackupState.Failed:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the parameter filter for passing to the service
        /// </summary>
        /// <returns>Dictionary object containing the values to filter by</returns>
        private Dictionary<string, string> BuildFilter()
        {
            // The capacity of 3 is only a starting size; the dictionary grows if more filters are
            // set.
            Dictionary<string, string> paramList = new Dictionary<string, string>(3);

            if (!string.IsNullOrEmpty(component))
            {
                paramList.Add("Components", component);
            }

            if (!string.IsNullOrEmpty(backupSetId))
            {
                paramList.Add("BackupID", backupSetId);
            }

            if (!string.IsNullOrEmpty(snapshotSetId))
            {
                paramList.Add("SnapshotSetId", snapshotSetId);
            }

            if (!string.IsNullOrEmpty(name))
            {
                paramList.Add("BackupSubject", name);
            }

            if (!string.IsNullOrEmpty(created))
            {
                paramList.Add("Created", created);
            }

            if (!string.IsNullOrEmpty(type))
            {
                paramList.Add("Type", type);
            }

            if (!string.IsNullOrEmpty(status))
            {
                paramList.Add("Status", status);
            }

            if (filterVerified)
            {
                // The bool is sent as text, for example -Verified $true becomes "1".
                paramList.Add("Verified", verified ? "1" : "0");
            }

            return paramList;
        }
    }
}
