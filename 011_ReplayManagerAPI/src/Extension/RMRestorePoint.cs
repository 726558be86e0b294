using System;
using System.Collections.Generic;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Server;

namespace ReplayManagerAPI.Extension
{
    /// <summary>
    /// Represents a restore point (backup set) created by a job.
    /// </summary>
    public class RMRestorePoint : RMExtensionBase
    {
        #region Attributes

        /// <summary>
        /// XML node name.
        /// </summary>
        public const string OBJECT_TYPE = "RESTOREPOINT";

        /// <summary>
        /// Attribute specifying the ID of the backup set.
        /// </summary>
        public const string ATTR_BackupID = "BackupID";

        /// <summary>
        /// Attribute specifying the subject of the backup.
        /// </summary>
        public const string ATTR_BackupSubject = "BackupSubject";

       
        /// <summary>
        /// Attribute specifying the createed date and time.
        /// </summary>
        public const string ATTR_Created = "Created";

        /// <summary>
        /// Attribute specifying the completed date and time.
        /// </summary>
        public const string ATTR_Completed = "Completed";

        /// <summary>
        /// Attribute specifying the id of the snapshot set.
        /// </summary>
        public const string ATTR_SnapshotSetId = "SnapshotSetId";

        /// <summary>
        /// Attribute specifying the type of the snapshot this job was designed to use.
        /// </summary>
        public const string ATTR_Type = "Type";

        /// <summary>
        /// Attribute specifying if the backup set of this job has been verified.
        /// </summary>
        public const string ATTR_Verified = "Verified";

        /// <summary>
        /// Attribute specifying the status of the job.
        /// </summary>
        public const string ATTR_Status = "Status";


        /// <summary>
        /// Attribute specifying the names of the selected components to include for the job.
        /// </summary>
        public const string ATTR_Components = "Components";


        /// <summary>
        /// Attribute specifying the name of the backup set type.
        /// </summary>
        public const string ATTR_BackupType = "BackupType";

        /// <summary>
        /// Attribute specifying the backup set is imported from another Replay Manager.
        /// </summary>
        public const string ATTR_Imported = "Imported";

        /// <summary>
        /// Attribute specifying if the backup set is exposed.
        /// </summary>
        public const string ATTR_Exposed = "Exposed";

        /// <summary>
        /// Attribute specifying if the corresponding backup set has been set to keep
        /// and ignore the delete schedule.
        /// </summary>
        public const string ATTR_Keep = "Keep";

        /// <summary>
        /// Attribute specifying the list of snapshots in a semicolon delimitted string.
        /// </summary>
        public const string ATTR_Snapshots = "Snapshots";

        /// <summary>
        /// Attribute specifying the date the backup set was verified.
        /// </summary>
        public const string ATTR_VerificationTime = "VerificationTime";


        /// <summary>
        /// Attribute specifing the state of the backup set.  Incomplete/Inconsistent/Successful
        /// </summary>
        public const string ATTR_BackupState = "BackupState";

        /// <summary>
        /// Holds the attribute that specifies whether the snapshot is mounted as
        /// write-able (true) or read-only (false).
        /// </summary>
        public const string ATTR_MakeWriteable = "MakeWriteable";
       
        
        /// <summary>
        /// Attribute holding the list of EP provided extension options.
        /// </summary>
        public const string ATTR_ExtensionOptions = "ExtensionOptions";

        /// <summary>
        /// Property specifying the id of the backup set to use (needed when targeting specific backup set in a job).
        /// </summary>
        public const string ATTR_RestorePointID = "RestorePointID";

        /// <summary>
        /// Holds the flag whether this backup set is marked for deletion.
        /// </summary>
        public const string ATTR_Deleted = "Deleted";

        /// <summary>
        /// Holds the last modified date time attribute name.
        /// </summary>
        public const string ATTR_LastModified = "LastModified";

        /// <summary>
        /// Holds the restore time attribute name.
        /// </summary>
        public const string ATTR_RestoreTime = "RestoreTime";

        /// <summary>
        /// Holds the notes attribute name.
        /// </summary>
        public const string ATTR_Notes = "Notes";

        public const string ATTR_LicenseType = "LicenseType";

        #endregion

        #region Enumerations


        public enum LicenseTypeEnum
        {
            NONE = 0,
            PARTIAL,
            FULL
        }

        #endregion

        #region Attribute Accessor Methods

        /// <summary>
        /// Gets the unique identifier of the backup set.
        /// </summary>
        public Guid BackupSetID
        {
            get
            {
                // A missing or empty attribute gives Guid.Empty. A non-empty value that is not a
                // valid GUID makes the Guid constructor throw.
                string id = GetAttributeString(ATTR_BackupID);
                if (string.IsNullOrEmpty(id))
                {
                    return Guid.Empty;
                }
                return new Guid(id);
            }
        }

        /// <summary>
        /// Gets the unique identifier of the snapshot set.
        /// </summary>
        public Guid SnapshotSetID
        {
            get
            {
                string id = GetAttributeString(ATTR_SnapshotSetId);
                if (string.IsNullOrEmpty(id))
                {
                    return Guid.Empty;
                }
                return new Guid(id);
            }
        }

        /// <summary>
        /// Gets the list of snapshots contained in the snapshot set.
        /// </summary>
        public List<RMSnapshot> Snapshots
        {
            get
            {
                return snapshots;
            }
        }

        /// <summary>
        /// Gets the host name for the 'primary' computer backed up.
        /// </summary>
        public string BackupSubject
        {
            get
            {
                return GetAttributeString(ATTR_BackupSubject);
            }
        }

        /// <summary>
        /// Gets the date and time the snapshot was created.
        /// </summary>
        public string Created
        {
            get
            {
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_Created));
            }
        }


        /// <summary>
        /// Gets the date and time the snapshot was completed.
        /// </summary>
        public string Completed
        {
            get
            {
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_Completed));
            }
        }

        /// <summary>
        /// Gets the type of snapshot that was created.
        /// </summary>
        public string SnapshotType
        {
            get
            {
                return GetAttributeString(ATTR_Type);
            }
        }

        /// <summary>
        /// Gets the verification state of the snapshot set.
        /// </summary>
        public VerificationState Verified
        {
            // A stored value that is not a defined VerificationState, including a missing
            // attribute that reads back as a non-member, is reported as Success rather than
            // failing.
            get
            {
                int result = GetAttributeInt(ATTR_Verified);
                VerificationState state = VerificationState.Success;
                if (Enum.IsDefined(typeof(VerificationState), result))
                {
                    state = (VerificationState)result;
                }
                return state;
            }
        }

        /// <summary>
        /// Gets the verification time of the snapshot set.
        /// </summary>
        public string VerificationTime
        {
            get
            {
                return TryToLocalizeDateTimeString(GetAttributeString(ATTR_VerificationTime));
            }
        }

        /// <summary>
        /// Gets the overall status of the snapshot set.
        /// </summary>
        public string Status
        {
            get
            {
                return GetAttributeString(ATTR_Status);
            }
        }

        /// <summary>
        /// Gets the list of backup component names included in the backup set.
        /// </summary>
        public string[] Components
        {
            get
            {
                // The component names are separated by '|'. An empty attribute yields one empty
                // string, not an empty array.
                return GetAttributeString(ATTR_Components).Split('|');
            }
        }

        /// <summary>
        /// Gets the list of saved component information of the backup set.
        /// </summary>
        public List<RMSavedComponentInfo> SavedComponents
        {
            get
            {
                return savedComponents;
            }
        }

        /// <summary>
        /// Gets the type of the backup set.
        /// </summary>
        public string BackupType
        {
            get
            {
                return GetAttributeString(ATTR_BackupType);
            }
            set
            {
                SetAttributeString(ATTR_BackupType, value);
            }
        }

        /// <summary>
        /// Gets or sets flag indicating whether this backup set should only be deleted manually.
        /// </summary>
        public bool Keep
        {
            get 
            {
                return GetAttributeBool(ATTR_Keep, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTR_Keep, value, 1, 0);
            }
        }

        /// <summary>
        /// Gets whether the backup set is exposed.
        /// </summary>
        public bool Exposed
        {
            get
            {
                return GetAttributeBool(ATTR_Exposed, 1, 0, false);
            }
        }

        /// <summary>
        /// Gets whether the backup set is imported.
        /// </summary>
        public bool Imported
        {
            get
            {
                return GetAttributeBool(ATTR_Imported, 1, 0, false);
            }
        }


        /// <summary>
        /// Gets the backup set state.
        /// </summary>
        public BackupState BackupState
        {
            // An undefined stored value is reported as Successful, the same way Verified falls
            // back to Success.
            get
            {
                int state = GetAttributeInt(ATTR_BackupState);
                BackupState backupState = BackupState.Successful;
                if (Enum.IsDefined(typeof(BackupState), state))
                {
                    backupState = (BackupState)state;
                }
                return backupState;
            }
        }

        /// <summary>
        /// Gets an extension provide list of options.
        /// </summary>
        public IList<string> ExtensionOptions
        {
            // Returns the '|'-separated options sorted and read-only. A missing attribute gives an
            // empty list, never null.
            get
            {
                List<string> extensionOptions = new List<string>();
                string result = GetAttributeString(ATTR_ExtensionOptions);
                if (string.IsNullOrEmpty(result)) return extensionOptions.AsReadOnly();

                string[] temp = result.Split('|');
                extensionOptions.AddRange(temp);
                extensionOptions.Sort();
                return extensionOptions.AsReadOnly();
            }
        }


        /// <summary>
        /// Gets whether this backup set is marked for deletion.
        /// </summary>
        public bool Deleted
        {
            get
            {
                return GetAttributeBool(ATTR_Deleted, 1, 0, false);
            }
        }
        /// <summary>
        /// Gets last modified date/time.
        /// </summary>
        public long LastModified
        {
            get
            {
                return GetAttributeLong(ATTR_LastModified);
            }
        }


        /// <summary>
        /// Gets or sets the stored notes for this backup set.
        /// </summary>
        public string Notes
        {
            get
            {
                return this.GetAttributeString(ATTR_Notes);
            }
            set
            {
                // A null value is stored as an empty string.
                this.SetAttributeString(ATTR_Notes, value ?? string.Empty);
            }
        }


        /// <summary>
        /// When the attribute is missing entirely, the license is treated as FULL. When it is
        /// present but holds an unknown number, it is treated as NONE. So absent and invalid values
        /// give opposite results.
        /// </summary>
        public LicenseTypeEnum LicenseType
        {
            get 
            {
                if (!this.attributes.ContainsKey(ATTR_LicenseType))
                    return LicenseTypeEnum.FULL;

                switch (this.GetAttributeInt(ATTR_LicenseType))
                {
                    case (int)LicenseTypeEnum.PARTIAL:
                        return LicenseTypeEnum.PARTIAL;
                    case (int)LicenseTypeEnum.FULL:
                        return LicenseTypeEnum.FULL;
                    case (int)LicenseTypeEnum.NONE:
                    default:
                        return LicenseTypeEnum.NONE;
                }
            }
            // Only the three enum values are ever stored. Any other value cast to LicenseTypeEnum
            // is written as NONE.
            set
            {
                switch (value)
                {
                    case LicenseTypeEnum.PARTIAL:
                        this.SetAttributeInt(ATTR_LicenseType, (int)LicenseTypeEnum.PARTIAL);
                        break;
                    case LicenseTypeEnum.FULL:
                        this.SetAttributeInt(ATTR_LicenseType, (int)LicenseTypeEnum.FULL);
                        break;
                    case LicenseTypeEnum.NONE:
                    default:
                        this.SetAttributeInt(ATTR_LicenseType, (int)LicenseTypeEnum.NONE);
                        break;
                }
            }
        }
        #endregion

        #region Member Fields

        private List<RMSavedComponentInfo> savedComponents = new List<RMSavedComponentInfo>();

        /// <summary>
        /// Holds the list of snapshots in the set.
        /// </summary>
        private List<RMSnapshot> snapshots = new List<RMSnapshot>();

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the restore point from its result XML formatted data.
        /// </summary>
        /// <param name="xmlNodes">The XML nodes of the restore point.</param>
        internal RMRestorePoint(System.Xml.XmlNodeList xmlNodes)
            : base(xmlNodes)
        {
            // Child nodes named SNAPSHOT and SAVEDCOMPONENTINFO are re-parsed from their own XML
            // to build the snapshot and saved-component lists. All other nodes are left to the
            // base class.
            foreach (System.Xml.XmlNode node in xmlNodes)
            {
                if (node.Name == "SNAPSHOT")
                {
                    // Create snapshot status object using its result XML formatted data.
                    foreach (System.Xml.XmlNodeList xmlNodeList in
                        CommandResult.GetAsyncResult(node.OuterXml).GetChildNodes("SNAPSHOT"))
                    {
                        snapshots.Add(new RMSnapshot(xmlNodeList));
                    }


                }

                if (node.Name == "SAVEDCOMPONENTINFO")
                {
                    List<System.Xml.XmlNodeList> nodes = CommandResult.GetAsyncResult(node.OuterXml).GetChildNodes("SAVEDCOMPONENTINFO");
                    for (int i = 1; i < nodes.Count; i++)
                    {
                        // BackupSetID is read from the attributes the base constructor has already
                        // loaded, so it must stay after the base call.
                        savedComponents.Add(new RMSavedComponentInfo(nodes[i], BackupSetID));
                    }
                }
            }
        }
        #endregion

        #region RMExtensionBase Implementation

        /// <summary>
        /// Gets the object type.
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Gets the list of key attributes for this object.
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetKeyAttributes()
        {
            // The snapshot set ID is the only key attribute. FormatKeyAttributes puts it in every
            // command this class sends.
            return new List<string>(1) { ATTR_SnapshotSetId };
        }

        #endregion

        /// <summary>
        /// Gets a snapshot set based on the provided ID.
        /// </summary>
        /// <param name="snapshotSetID">The ID of the snapshot set.</param>
        /// <returns>The snapshot snapshot or null if not found.</returns>
        public static RMRestorePoint Get(string hostName, string extension, Guid snapshotSetID)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTR_SnapshotSetId, snapshotSetID.ToString());
            List<RMRestorePoint> restorePoints = RMRestorePoint.GetBulk(hostName, extension, filter, null);
            if (restorePoints != null && restorePoints.Count > 0)
            {
                return restorePoints[0];
            }
            return null;
        }


        public static List<RMRestorePoint> GetBulk(string hostName, string @extension)
        {
            return GetBulk(hostName, extension, null, null);
        }

        public static List<RMRestorePoint> GetBulk(string hostName, string extension, Dictionary<string, string> filter)
        {
            return GetBulk(hostName, extension, filter, null);
        }

        /// <summary>
        /// Gets a list of all snapshot sets matching the attribute filters specified.
        /// </summary>
        /// <param name="filter">The attribute filters to the case insensitive keys
        /// and a list of values to match for all possible results.</param>
        /// <param name="attributes">The list of attributes to return.  Returns
        /// all if null is specified.</param>
        /// <returns>A list of job definitions or empty if none found.</returns>
        public static List<RMRestorePoint> GetBulk(string hostName, string @extension, Dictionary<string, string> filter, List<string> attributes)
        {
            CommandResult cmdResult = CommandResult.GetCommandResult(
                ReplayManagerService.GetService(hostName),
                extension, // id for the request
                OBJECT_TYPE, "GETBULK",  // Object Type, Method Name.
                filter, attributes);
            // A failed command gives null, not an empty list, and the message is kept in the
            // shared static errorMessage.
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }
            List<RMRestorePoint> list = new List<RMRestorePoint>();
            foreach (System.Xml.XmlNodeList nodeList in cmdResult.GetChildNodes(OBJECT_TYPE))
            {
                // Create object using its result XML formatted data.
                list.Add(new RMRestorePoint(nodeList));
            }
            return list;
        }



        #region BackupSet Transport Block

        /// <summary>
        /// Decides whether this restore point may not be copied from the source server to the
        /// destination server. It returns true when the copy is blocked, and errorMessage then
        /// holds the reason to show. The client-support checks come first, then the
        /// transport-version check, and only then the operating system checks. The first failing
        /// check returns at once with its own message.
        /// </summary>
        public bool BlockTransportToServer(RMVersion osSourceVersion, RMVersion osDestVersion, out string errorMessage)
        {           
            if (!osSourceVersion.IsClientSupported())
            {
                errorMessage = "The version of Replay Manager on the source server is not compatibile with the client.";
                return true;
            }
            if (!osDestVersion.IsClientSupported())
            {
                errorMessage = "The version of Replay Manager on the destination server is not compatibile with this client.";
                return true;
            }
            
            bool blocked = false;
            string version = string.Empty;
            // When IsTransportSupported fails, the string it hands back through the out parameter
            // becomes the error message as it stands.
            if (!osSourceVersion.IsTransportSupported(osDestVersion, out version))
            {
                errorMessage = version;
                return true;
            }

            // A server counts as Windows if either its host type says so or its "HostName" entry
            // contains "WINDOWS" in any letter case. Both sides must pass this test before the
            // Windows rules apply, and any other pairing is blocked.
            bool sourceIsWindows = osSourceVersion.HostType == ReplayManagerServiceHostType.Windows || osSourceVersion["HostName"].IndexOf("WINDOWS", StringComparison.InvariantCultureIgnoreCase) >= 0;
            bool destIsWindows = osDestVersion.HostType == ReplayManagerServiceHostType.Windows || osDestVersion["HostName"].IndexOf("WINDOWS", StringComparison.InvariantCultureIgnoreCase) >= 0;

            if (sourceIsWindows && destIsWindows)
            {
                blocked = BlockWindowsTransport(osSourceVersion, osDestVersion, out errorMessage);
            }
            else
            {
                errorMessage = "Transport is only supported between Microsoft Windows servers, not VMware.";
                
                blocked = true;
            }

            return blocked;
        }

        /// <summary>
        /// Applies the Windows operating system rules. It returns true when the copy is blocked and
        /// always sets errorMessage, to an empty string when allowed. When source and destination
        /// report the same Windows version, the copy is always allowed, whatever the host versions
        /// or file systems.
        /// </summary>
        private bool BlockWindowsTransport(RMVersion osSourceVersion, RMVersion osDestVersion, out string errorMessage)
        {
            Logger.WriteLog("Checking for Block condition for transport Source OS: {0} Destination OS: {1} ", 
                 osSourceVersion.HostOsVersionString, osDestVersion.HostOsVersionString);
            bool blocked = false;
            // File systems and volume attributes are gathered from every snapshot in this restore
            // point. One ReFS or deduplicated volume is enough to affect the whole set.
            List<RMVersion.WinFileSystemTypes> snapshotFileSystems = GetFileSystemAttributes();
            IList<string> snapshotVolumeAttributes = GetVolumeAttributes();
            RMVersion.WinOSVersionTypes srcVersion = osSourceVersion.GetWindowsVersion();
            RMVersion.WinOSVersionTypes destVersion = osDestVersion.GetWindowsVersion();

            if (srcVersion != destVersion)
            {
                switch (srcVersion)
                {
                    // Unless the versions match, copies from these source versions are always
                    // blocked, in either direction.
                    case RMVersion.WinOSVersionTypes.NotWindows:
                    case RMVersion.WinOSVersionTypes.Other:
                    case RMVersion.WinOSVersionTypes.Windows2003:
                    case RMVersion.WinOSVersionTypes.Windows2008:
                        blocked = true;
                        break;
                    case RMVersion.WinOSVersionTypes.Windows2008R2: // Do not allow a restore point to be copied from a server with a lower OS version for the same version line
                        // A Windows2008R2 source is blocked only when the destination's host
                        // version is lower, whatever file systems the snapshots use.
                        blocked = osDestVersion.HostVersion < osSourceVersion.HostVersion; 
                        break;
                    case RMVersion.WinOSVersionTypes.Windows2012:
                    case RMVersion.WinOSVersionTypes.Windows2016:
                        // For these sources, a lower destination host version alone does not block
                        // the copy. It is blocked only when some snapshot also uses ReFS, an
                        // unrecognised file system, or carries the "Dedup" volume attribute. A
                        // higher destination version is always allowed.
                        blocked = osDestVersion.HostVersion < osSourceVersion.HostVersion && // Do not allow a restore point to be copied from a server with a lower OS version for the same version line
                        (snapshotFileSystems.Contains(RMVersion.WinFileSystemTypes.ReFS)
                            || snapshotFileSystems.Contains(RMVersion.WinFileSystemTypes.Other)
                            || snapshotVolumeAttributes.Contains("Dedup")) ;
                        break;
                    case RMVersion.WinOSVersionTypes.Windows2012R2:
                        // Do not allow a restore point to be copied from 2012R2 with newer file subsystems to a lower OS version
                        blocked = osDestVersion.HostVersion < osSourceVersion.HostVersion &&
                            ((snapshotFileSystems.Contains(RMVersion.WinFileSystemTypes.ReFS) && destVersion != RMVersion.WinOSVersionTypes.Windows2012) // ReFS format is not-compatible prior to 2012R2
                            || snapshotFileSystems.Contains(RMVersion.WinFileSystemTypes.Other)
                            || snapshotVolumeAttributes.Contains("Dedup")); // Not compatible prior to 2012R2
                        break;
                }
            }

            if (blocked)
            {
                Logger.WriteLog("Windows transport blocked: Source OS: {0} Destination OS: {1} ",
                     osSourceVersion.HostOsVersionString, osDestVersion.HostOsVersionString);
                errorMessage = "This restore point cannot be transported to this destination server due to incompatibiliies between source and destination Operating Systems and/or File System features.";
            }
            else
            {
                Logger.WriteLog("Windows transport allowed.");
                errorMessage = string.Empty;

            }
                       

            return blocked;
        }

        /// <summary>
        /// Returns each distinct file system used by the snapshots, parsed case-insensitively into
        /// WinFileSystemTypes. Snapshots with an empty file system are skipped. A name that is
        /// neither empty nor a member of the enum makes Enum.Parse throw, so the transport check
        /// throws rather than returning.
        /// </summary>
        private List<RMVersion.WinFileSystemTypes> GetFileSystemAttributes()
        {
            List<RMVersion.WinFileSystemTypes> allFileSystems = new List<RMVersion.WinFileSystemTypes>();

            foreach (var snapshot in Snapshots)
            {
                if (string.Equals(string.Empty, snapshot.FileSystem)) continue;
                var osFs = (RMVersion.WinFileSystemTypes)Enum.Parse(typeof(RMVersion.WinFileSystemTypes), snapshot.FileSystem, true);
                if (!allFileSystems.Contains(osFs))
                {
                    allFileSystems.Add(osFs);
                }
            }

            return allFileSystems;
        }

        /// <summary>
        /// Concatenates the attributes of all snapshots, duplicates included. Callers only test
        /// membership with Contains, so duplicates do not matter.
        /// </summary>
        private IList<string> GetVolumeAttributes()
        {
            List<string> allAttributes = new List<string>();

            foreach (var snapshot in Snapshots)
            {
                allAttributes.AddRange(snapshot.Attributes);
            }

            return allAttributes;
        }

        private bool BlockVMwareTransport(RMVersion osSourceVersion, RMVersion osDestVersion)
        {
            return true;
        }

        #endregion

        #region Windows Misc. Action Methods

        /// <summary>
        /// Gets the report detailing the backup set.
        /// </summary>
        public string GetReportText(string rmHost)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            FormatKeyAttributes(filter);
            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(
                ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "GETREPORT", filter);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return cmdResult.ErrorMessage;
            }

            foreach (System.Xml.XmlNodeList nodeList in
                cmdResult.GetChildNodes(string.Format("{0}REPORT", OBJECT_TYPE)))
            {
                if (nodeList.Count > 0)
                {
                    return nodeList.Item(0).InnerText;
                }
            }
            RMRestorePoint.errorMessage = "Invalid result data.";
            return string.Empty;
        }

        /// <summary>
        /// Gets the backupcomponents document of the backupset.
        /// </summary>
        public string GetBackupComponentDoc(string rmHost)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            FormatKeyAttributes(filter);
            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(
                ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "GETBCD", filter);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return string.Empty;
            }

            foreach (System.Xml.XmlNodeList nodeList in
                cmdResult.GetChildNodes(string.Format("{0}BCD", OBJECT_TYPE)))
            {
                if (nodeList.Count > 0)
                {
                    return nodeList.Item(0).InnerText;
                }
            }
            RMRestorePoint.errorMessage = "Invalid result data.";
            return string.Empty;
        }


        /// <summary>
        /// Gets the Writer Metadata document of the backupset.
        /// </summary>
        public string GetWriterMetadataDoc(string rmHost)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            FormatKeyAttributes(filter);
            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(
                ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "GETWMD", filter);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return cmdResult.ErrorMessage; 
            }

            foreach (System.Xml.XmlNodeList nodeList in
                cmdResult.GetChildNodes(string.Format("{0}WMD", OBJECT_TYPE)))
            {
                if (nodeList.Count > 0)
                {
                    return nodeList.Item(0).InnerText;
                }
            }
            RMRestorePoint.errorMessage = "Invalid result data.";
            return string.Empty;
        }


        /// <summary>
        /// Restores the backup set.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <param name="excludedComponents">The list of component names to exclude.</param>
        /// <param name="restoreWithNoRecovery">Whether to keep the database in restoring mode.</param>
        /// <param name="restoreInfo">The database rename and relocate information.</param>
        /// <returns>Whether the restore operation was successful.</returns>
        public bool Restore(string rmHost, IList<string> excludedComponents, bool restoreWithNoRecovery, IDictionary<string, DatabaseRestoreInfo> restoreInfo)
        {
            AsyncProcess asyncProcess = this.RestoreBegin(rmHost, excludedComponents, restoreWithNoRecovery, restoreInfo);
            return RestoreEnd(rmHost, asyncProcess);
        }

        /// <summary>
        /// Starts restoring the backup set.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <param name="excludedComponents">The list of component names to exclude.</param>
        /// <param name="restoreWithNoRecovery">Whether to keep the database in restoring mode.</param>
        /// <param name="restoreInfo">The database rename and relocate information.</param>
        /// <returns>The started asynchronous process, or null on failure.</returns>
        public AsyncProcess RestoreBegin(string rmHost, IList<string> excludedComponents, bool restoreWithNoRecovery, IDictionary<string, DatabaseRestoreInfo> restoreInfo)
        {
            string exclusions = string.Empty;

            // Excluded component names are joined with ';'. An empty list sends no "Exclude"
            // property. A null list throws.
            if (excludedComponents.Count > 0)
            {
                string[] temp = new string[excludedComponents.Count];
                for (int i = 0; i < excludedComponents.Count; i++)
                {
                    temp[i] = excludedComponents[i];
                }
                exclusions = string.Join(";", temp);
            }

            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            if (!string.IsNullOrEmpty(exclusions))
                properties.Add("Exclude", exclusions);
            properties.Add("RestoreWithNoRecovery", restoreWithNoRecovery.ToString());
            if (restoreInfo != null && restoreInfo.Count > 0)
            {
                string[] temp = new string[restoreInfo.Count];
                int i = 0;
                foreach (string key in restoreInfo.Keys)
                {
                    // Each database is encoded as "name?restoreName", followed by "|path?newPath"
                    // for each relocated path. For database "db" renamed to "db2" with one path
                    // "p" moved to "q", this gives "db?db2|p?q". Databases are then joined with
                    // "^^^".
                    temp[i] = string.Format("{0}?{1}", key, restoreInfo[key].RestoreName);
                    foreach (string rmpk in restoreInfo[key].RestorePaths.Keys)
                    {
                        temp[i] += "|" + string.Format("{0}?{1}", rmpk, restoreInfo[key].RestorePaths[rmpk]);
                    }
                    i++;
                }
                properties.Add("RestoreInfo", string.Join("^^^", temp)); // Using this delimiter since on a single item when restoring.
            }

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension, GetObjectType(), "RESTORE", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            // The Begin methods return the first ASYNC node as a process to wait on. A reply
            // without one gives null even though the command succeeded.
            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }

        /// <summary>
        /// Waits for the process and then reads its result XML. It returns false when the wait
        /// fails, when the result is empty, or when the result reports an error. The Remove, Mount,
        /// Unmount, Import, Mask and Resync End methods follow the same steps.
        /// </summary>
        public static bool RestoreEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }

        public bool RemoveEntry(string rmHost, bool forMove)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            // For a move, the "Move" flag is sent with an empty value together with this restore
            // point's BackupSetID.
            if (forMove)
            {
                properties.Add("Move", string.Empty);
                properties.Add("BackupSetId", BackupSetID.ToString());
            }

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "REMOVEENTRY", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes the backupset; this by passes the normal task invocation.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>True operation succeeded, false otherwise.</returns>
        public bool Remove(string rmHost)
        {
            return RemoveEnd(rmHost, RemoveBegin(rmHost));
        }

        public AsyncProcess RemoveBegin(string rmHost)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "REMOVE", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }

        public static bool RemoveEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Mounts a database backup for browsing.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <param name="exposeInfo">The exposed mount point info.</param>
        /// <param name="makeWriteable">Mount as read and write when true.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        public bool Mount(string rmHost, IList<ExposeInfo> exposeInfo, bool makeWriteable)
        {
            AsyncProcess asyncProcess = this.MountBegin(rmHost, exposeInfo, makeWriteable);
            return MountEnd(rmHost, asyncProcess);
        }
        /// <summary>
        /// Starts mounting a database backup for browsing.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <param name="exposeInfo">The exposed mount point info.</param>
        /// <param name="makeWriteable">Mount as read and write when true.</param>
        /// <returns>The started asynchronous process, or null on failure.</returns>
        public AsyncProcess MountBegin(string rmHost, IList<ExposeInfo> exposeInfo, bool makeWriteable)
        {
            string exposeInfoString = string.Empty;

            // With no mount points, nothing is sent and null is returned, so Mount then passes
            // null to MountEnd.
            if (exposeInfo.Count == 0)
            {
                return null;
            }

            string[] temp = new string[exposeInfo.Count];
            for (int i = 0; i < exposeInfo.Count; i++)
            {
                temp[i] = exposeInfo[i].ToString();
            }
            // Mount point entries are joined with ";|;", the same separator used for snapshots in
            // CreateCopy.
            exposeInfoString = string.Join(";|;", temp);
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);
            properties.Add("ExposeInfo", exposeInfoString);
            properties.Add(ATTR_MakeWriteable, makeWriteable.ToString());

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                GetObjectType(), "EXPOSE", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }




        /// <summary>
        /// Waits for a mount to finish.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <param name="asyncProcess">The asynchronous mount process.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        public static bool MountEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Unmounts a database backup exposed.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        public bool Unmount(string rmHost)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "UNEXPOSE", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return false;
            }

            // When the reply has no ASYNC node, the unmount counts as finished and succeeded.
            // Otherwise it waits for the process here.
            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                AsyncProcess asyncProcess = new AsyncProcess(asyncNodes[0]);
                return UnmountEnd(rmHost, asyncProcess);
            }
            return true;
        }

        /// <summary>
        /// Starts unmounting a database backup exposed.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>The started asynchronous process, or null if none.</returns>
        public AsyncProcess UnmountBegin(string rmHost)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "UNEXPOSE", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }

        public static bool UnmountEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Imports this back into replay manager.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        public bool Import(string rmHost)
        {
            return ImportEnd(rmHost, ImportBegin(rmHost));
        }

        /// <summary>
        /// Starts importing this back into replay manager.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>The started asynchronous process, or null on failure.</returns>
        public AsyncProcess ImportBegin(string rmHost)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                GetObjectType(), "IMPORT", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }

        public static bool ImportEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Masks this backup set.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        public bool Mask(string rmHost)
        {
            return MaskEnd(rmHost, MaskBegin(rmHost));
        }

        /// <summary>
        /// Starts masking this backup set.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>The started asynchronous process, or null on failure.</returns>
        public AsyncProcess MaskBegin(string rmHost)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);

            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                OBJECT_TYPE, "MASK", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }


        public static bool MaskEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resyncs this back into replay manager.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <returns>True if operation succeeded, false otherwise.</returns>
        public bool Resync(string rmHost)
        {
            // A plain resync always runs with recovery, because resyncWithNoRecovery is false.
            return ResyncEnd(rmHost, ResyncBegin(rmHost, false));
        }

        /// <summary>
        /// Starts resyncing this back into replay manager.
        /// </summary>
        /// <param name="rmHost">The name of the host computer.</param>
        /// <param name="resyncWithNoRecovery">Whether to resync without recovery.</param>
        /// <returns>The started asynchronous process, or null on failure.</returns>
        public AsyncProcess ResyncBegin(string rmHost, bool resyncWithNoRecovery)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FormatKeyAttributes(properties);
            properties.Add("ResyncWithNoRecovery", resyncWithNoRecovery.ToString());
            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(rmHost), Extension,
                GetObjectType(), "RESYNC", properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            List<System.Xml.XmlNodeList> asyncNodes = cmdResult.GetChildNodes("ASYNC");
            if (asyncNodes.Count > 0)
            {
                return new AsyncProcess(asyncNodes[0]);
            }
            return null;
        }

        public static bool ResyncEnd(string rmHost, AsyncProcess asyncProcess)
        {
            if (!AsyncProcess.WaitForCompletion(rmHost, asyncProcess))
            {
                return false;
            }

            // Get the result.
            string xmlResult = AsyncProcess.GetResult(rmHost, asyncProcess.AsyncID);
            if (string.IsNullOrEmpty(xmlResult))
            {
                RMRestorePoint.errorMessage = RMRestorePoint.ErrorMessage;
                return false;
            }
            else
            {
                // Initialize the command result.
                CommandResult cmdResult = CommandResult.GetAsyncResult(xmlResult);

                // If error, return the error message.
                if (cmdResult.IsErrored)
                {
                    RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                    return false;
                }
            }
            return true;
        }

        #endregion


        /// <summary>
        /// Creates a copy of the backup set.
        /// </summary>
        /// <param name="sourceHost">The name of the source host computer.</param>
        /// <param name="targetHost">The name of the target host computer.</param>
        /// <param name="targetExtension">The name of the target extension.</param>
        /// <param name="restorePoint">The restore point to copy.</param>
        /// <param name="backupSetID">The identifier of the backup set to copy.</param>
        /// <returns>The created copy, or null on failure.</returns>
        public static RMRestorePoint CreateCopy(string sourceHost, string targetHost, string targetExtension, RMRestorePoint restorePoint, Guid backupSetID)
        {
            // Attributes to copy.
            Dictionary<string, string> properties = new Dictionary<string, string>(14);
            properties.Add(ATTR_BackupID, backupSetID.ToString());
            properties.Add(ATTR_SnapshotSetId, restorePoint.SnapshotSetID.ToString());
            properties.Add(ATTR_BackupSubject, restorePoint.BackupSubject.ToString());
            properties.Add(ATTR_BackupType, restorePoint.BackupType);
            // The raw attribute strings are copied rather than the Created and Completed
            // properties. Those properties return localized text, which would not round-trip.
            properties.Add(ATTR_Completed, restorePoint[ATTR_Completed]);
            properties.Add(ATTR_Created, restorePoint[ATTR_Created]);
            properties.Add(ATTR_Keep, restorePoint.Keep.ToString());
            // The literal numbers must stay equal to the LicenseTypeEnum values (PARTIAL = 1, FULL
            // = 2, NONE = 0), because the target server reads them back through the same
            // attribute.
            switch (restorePoint.LicenseType)
            {
                case RMRestorePoint.LicenseTypeEnum.PARTIAL:
                    properties.Add(ATTR_LicenseType, (1).ToString());
                    break;
                case RMRestorePoint.LicenseTypeEnum.FULL:
                    properties.Add(ATTR_LicenseType, (2).ToString());
                    break;
                case RMRestorePoint.LicenseTypeEnum.NONE:
                default:
                    properties.Add(ATTR_LicenseType, (0).ToString());
                    break;
            }
            if (restorePoint.ExtensionOptions.Count > 0)
                properties.Add(ATTR_ExtensionOptions, restorePoint.GetAttributeString(ATTR_ExtensionOptions));
            properties.Add(ATTR_Deleted, restorePoint.Deleted ? "1" : "0");
            properties.Add(ATTR_LastModified, restorePoint.LastModified.ToString());
            // Verification data is sent only for a Success state. Any other state leaves Verified
            // and VerificationTime off the copy.
            if (restorePoint.Verified == VerificationState.Success)
            {
                properties.Add(ATTR_Verified, ((int)restorePoint.Verified).ToString("d"));
                properties.Add(ATTR_VerificationTime, restorePoint[ATTR_VerificationTime]);
            }
            if (!string.IsNullOrEmpty(restorePoint.Notes))
            {
                properties.Add(ATTR_Notes, restorePoint.Notes);
            }
            // The report, writer metadata and backup components documents are read from the source
            // server before the copy is requested. An empty result is left out, not sent as an
            // empty property. GetReportText and GetWriterMetadataDoc return the error message text
            // on a command error, so in that case the error text is what gets sent.
            string reportText = restorePoint.GetReportText(sourceHost);
            if (!string.IsNullOrEmpty(reportText))
                properties.Add("ReportText", reportText);
            string wmd = restorePoint.GetWriterMetadataDoc(sourceHost);
            if (!string.IsNullOrEmpty(wmd))
                properties.Add("WMD", wmd);
            string bcd = restorePoint.GetBackupComponentDoc(sourceHost);
            if (!string.IsNullOrEmpty(bcd))
                properties.Add("BCD", bcd);
            List<string> snapshotAttr = new List<string>(restorePoint.Snapshots.Count);

            foreach (RMSnapshot snap in restorePoint.Snapshots)
            {
                // Each snapshot is encoded as "id`originalMountPoint", and the entries are joined
                // with ";|;". For two snapshots that gives "A`C:\;|;B`D:\".
                snapshotAttr.Add(string.Format("{0}`{1}", snap.SnapshotID, snap.OriginalMountPoint));
            }
            properties.Add(ATTR_Snapshots, string.Join(";|;", snapshotAttr.ToArray()));
            // Create the snapshot set with the configured options.
            CommandResult cmdResult = CommandResult.ExecuteCommandMethod(
                ReplayManagerService.GetService(targetHost), targetExtension,
                OBJECT_TYPE, "CREATECOPY",
                properties);
            if (cmdResult.IsErrored)
            {
                RMRestorePoint.errorMessage = cmdResult.ErrorMessage;
                return null;
            }

            // Get the backupset node.
            foreach (System.Xml.XmlNodeList nodeList in cmdResult.GetChildNodes(OBJECT_TYPE))
            {
                return new RMRestorePoint(nodeList);
            }
            RMRestorePoint.errorMessage = "Unknown error occurred creating backup set.";
            return null;
        }
        /// <summary>
        /// Have to check to see there are SMB shares to be exposed
        /// </summary>
        /// <returns></returns>
        public bool HasSMBShares()
        {
            foreach (RMSnapshot temp in Snapshots)
            {
                if (!string.IsNullOrEmpty(temp.ExposedMountPoint))
                {
                    if (temp.ExposedMountPoint.Length >= 3)
                    {
                        // A UNC name always starts with 2 backslashes (\\).
                        if (temp.ExposedMountPoint.StartsWith("\\\\"))
                        {
                            // If is has ? after the UNC path, mostly like to be a Volume and not a SMB share.
                            // If it doesn't has ? after the UNC path, it's most like be a SMB shares. 
                            if (temp.ExposedMountPoint[2] != '?')
                            {
                                return true;
                            }
                        }

                    }

                }
            }

            return false;
        }
    }
}
