/*
 * Acts as the SQL Server extension for Replay Manager. It reports which writer names and
 * components it handles, checks whether selected databases are present on this node before a
 * backup, and validates and prepares restores. During a restore, InitRestoreCheck and
 * OnBeforePreRestore both read the per-component rename and relocation entries in RestoreInfo, and
 * PostRestoreCheck then empties it. Creating the plugin sets the static instance, registers the
 * request handler factory when running inside the service process, and starts a license check on a
 * thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Galnoren.Common.Logging;
using ReplayManager.Data;
using ReplayManager.Data.Model;
using ReplayManagerAPI;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Licensing;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.VSS;
using ReplayManagerRequestor;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;
using RMSSqlServer.RequestHandlers;
using RMSSqlServer.SqlObjects;

namespace RMSSqlServer
{
    /// <summary>
    /// Galnoren Replay Manager service provider for the SQL Server application
    /// </summary>
    public class RMSSqlServerPlugin : ReplayManagerExtension
    {
        #region Constants
        /// <summary>
        /// Service name and writer names used by this plugin; SqlWriterName is the writer
        /// OnBeforePreRestore looks for, and WriterServiceName falls back to MsdeWriterName.
        /// </summary>
        internal const string ReplayManagerServiceName = "ReplayManager";
        internal const string MsdeWriterName = "MSDEWriter";
        internal const string SqlWriterName = "SqlServerWriter";
        internal const string SqlWriterServiceName = "SQLWriter";

        /// <summary>
        /// Licensing identifiers passed to XmlConfig, LicenseChecker and LicenseServiceHelper by
        /// IsLicensed; ProductDescription doubles as the stored try-record value and the plugin
        /// Description.
        /// </summary>
        internal const string ProductType = "CVSQ5";
        internal const string BaseProductType = "CVSSP";
        internal const string ProductDescription = "Replay Manager Extension for SQL Server";

        /// <summary>
        /// Returned by ApplicationName and ApplicationID, and used as the key under which the
        /// handler factory is registered in the constructor.
        /// </summary>
        internal const string applicationName = "SqlServer";
        internal const int applicationId = 2;

        #region methods

        /// <summary>
        /// Set once WriterServiceName has probed the SQL writer service, so the probe and any start
        /// attempt happen at most once per process.
        /// </summary>
        private static bool serviceChecked = false;
        #endregion

        #endregion

        #region static methods
        /// <summary>
        /// Set to the most recently constructed plugin by the constructor.
        /// </summary>
        internal static RMSSqlServerPlugin instance = null;

        /// <summary>
        /// Holds the result of the WriterServiceName probe; it keeps SqlWriterName unless that
        /// probe throws.
        /// </summary>
        private static string serviceName = SqlWriterName;
        /// <summary>
        /// Lazily decides which writer name to report: on first access it opens the SQLWriter
        /// service and starts it if it is not running; any exception from opening, querying or
        /// starting it switches the result to MsdeWriterName, and the choice is cached after that.
        /// </summary>
        public static string WriterServiceName
        {
            get
            {
                if (!serviceChecked)
                {
                    try
                    {
                        // The controller is disposed right after the status check, so only the
                        // start request persists; the code does not wait for the service to reach
                        // the running state.
                        using (var sqlServiceController = new System.ServiceProcess.ServiceController(SqlWriterServiceName))
                        {
                            if (sqlServiceController.Status != System.ServiceProcess.ServiceControllerStatus.Running)
                            {
                                sqlServiceController.Start();
                            }
                        }
                    }
                    catch
                    {
                        serviceName = MsdeWriterName;
                    }
                    // Set after both the success and failure paths, so a failed probe is never
                    // retried and the MSDE name stays in effect.
                    serviceChecked = true;
                }
                return serviceName;
            }
        }

        #endregion

        /// <summary>
        /// Rename and relocation choices keyed by a component's full path; OnBeforePreRestore and
        /// InitRestoreCheck look entries up by that path, and PostRestoreCheck clears them after a
        /// restore.
        /// </summary>
        public Dictionary<string, DatabaseRestoreInfo> RestoreInfo = new Dictionary<string, DatabaseRestoreInfo>();

        /// <summary>
        /// Runs on a thread-pool thread queued by the constructor, and the objectState argument is
        /// not read. It registers this extension under the base product when the base product is
        /// licensed and the stored try record is missing or holds a different description.
        /// </summary>
        public static void IsLicensed(object objectState)
        {
            string triedProductDescription = XmlConfig.GetLicenseTryRecord(ProductType);


            // An empty try record takes this branch; when the base license check fails, a try
            // record is still written, but with the assembly location instead of the description.
            if (triedProductDescription == "")
            {
                //the following checks the master list record
                var tryLicense = new LicenseInfo(ProductDescription, ProductType);
                if (LicenseChecker.CheckLicense(BaseProductType))
                {
                    // Removing before creating keeps one try record per product type rather than
                    // adding a second one.
                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(tryLicense, ProductDescription);
                    LicenseServiceHelper.RegisterNewExtension(BaseProductType, ProductType);
                    return;
                }

                // Reached only when the base product is unlicensed, so a later call finds a
                // non-empty record that differs from ProductDescription and checks the base
                // license again.
                XmlConfig.CreateLicenseTryRecord(tryLicense, System.Reflection.Assembly.GetExecutingAssembly().Location);
            }
            else if (triedProductDescription != ProductDescription)
            {
                // A record that already equals ProductDescription skips both branches, so an
                // extension that is already registered is not registered again.
                if (LicenseChecker.CheckLicense(BaseProductType))
                {
                    var tryLicense = new LicenseInfo(ProductDescription, ProductType);
                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(tryLicense, ProductDescription);
                    LicenseServiceHelper.RegisterNewExtension(BaseProductType, ProductType);

                }
            }
        }

        #region Constructor
        /// <summary>
        /// The handler factory is registered only when the app domain's friendly name is the
        /// service executable, so loading the plugin in any other process skips command handling.
        /// </summary>
        public RMSSqlServerPlugin()
        {
            var dom = AppDomain.CurrentDomain;
            if (dom.FriendlyName == "ReplayManagerService.exe")
            {
                CommandProcessor.RegisterHandlerFactory(applicationName, typeof(HandlerFactory));
            }

            instance = this;
            // The license check runs in the background, so the constructor returns before
            // registration finishes and any exception happens on the pool thread.
            ThreadPool.QueueUserWorkItem(IsLicensed);
        }

        #endregion

        #region Properties

        public override string Name
        {
            get { return "SQL Server"; }
        }

        public override string ApplicationName
        {
            get { return applicationName; }
        }

        public override int ApplicationID
        {
            get { return applicationId; }
        }

        public override string LegacyApplicationName
        {
            get { return "SQL2005"; }
        }

        public override string Description
        {
            get { return ProductDescription; }
        }

        /// <summary>
        /// InitSqlInfo returning null counts as not installed; an empty, non-null list still
        /// reports the plugin as available.
        /// </summary>
        public override bool IsPluginAvailable()
        {
            var available = SqlServerInfo.InitSqlInfo();
            if (available == null)
            {
                Logger.WriteLog("SQL Server Plugin is not installed");
                return false;
            }
            Logger.WriteLog("SQL Server Plugin is installed");
            return true;

        }

        #endregion

        #region Setup Methods

        /// <summary>
        /// Only acts when the converted record has no server instance: a non-empty LogicalPath is
        /// moved into ServerInstance and then cleared, so the instance name ends up in one field
        /// only.
        /// </summary>
        public override void FixUpgradedComponentInfo(ReplayManagerLib.Common.ComponentInfo origInfo,
            ReplayManager.Data.Model.ComponentInfo convertedInfo)
        {
            if (string.IsNullOrEmpty(convertedInfo.ServerInstance))
            {
                if (!string.IsNullOrEmpty(convertedInfo.LogicalPath))
                {
                    convertedInfo.ServerInstance = convertedInfo.LogicalPath;
                    convertedInfo.LogicalPath = null;
                }
            }
        }

        /// <summary>
        /// Returns a new list on each call, with the SQL Server writer listed before the MSDE
        /// writer.
        /// </summary>
        public override IList<string> WriterNames
        {
            get
            {
                return new List<string>(2)
			    { 
			        SqlWriterName,
			        MsdeWriterName,
			    };
            }

        }
        /// <summary>
        /// When true, OnBeforePreRestore asks VSS to expect additional restores for every component
        /// that is not excluded.
        /// </summary>
        public bool RestoreWithNoRecovery { get; set; }

        /// <summary>
        /// Counts how many selected components can be backed up on this node and maps the count to
        /// Everything, Something or None. On a cluster, each component whose instance is a local
        /// cluster resource counts at once; the others, and on a standalone server all components,
        /// are checked against the databases found locally. Example: 3 selected, 2 local cluster
        /// resources, and 1 rechecked and found locally gives 3 of 3, Everything; with 1 available
        /// it is Something.
        /// </summary>
        public override NodeComponentAvailability PreBackupCheckResources(BackupSet backupSet)
        {
            var invalidResourceList = new List<BackupSetComponentInfo>();

            List<SqlServerInfo> localSqlList;
            var availableCount = 0;
            var availability = NodeComponentAvailability.Everything;
            if (backupSet.SelectedComponents != null)
            {
                if (ClusterUtil.IsClustered())
                {
                    foreach (var component in backupSet.SelectedComponents)
                    {
                        if (!ClusterUtil.IsSQLResourceLocal(component.ServerInstance))
                        {
                            invalidResourceList.Add(component);
                            Logger.WriteLog("Warning: Clustered SQL server resource [{0}] is not available on this node.", component.DisplayName);
                        }
                        else
                        {
                            availableCount++;
                        }
                    }
                }
                else
                {
                    // Without clustering, every selected component goes through the slower
                    // database lookup below, because no cluster resource check applies.
                    invalidResourceList.AddRange(backupSet.SelectedComponents);
                }

                if (invalidResourceList.Count > 0)
                {
                    // SQL instance information is collected only when at least one component needs
                    // the fallback lookup.
                    localSqlList = SqlServerInfo.InitSqlInfo();
                    foreach (var component in invalidResourceList)
                    {
                        if (!IsSqlDbLocal(localSqlList, component))
                        {
                            Logger.WriteLog("Error: The SQL component resource [{0}] is not available on this node.", component.DisplayName);
                        }
                        else
                        {
                            availableCount++;
                        }
                    }
                }

            }

            // A null list counts as empty. An empty list has a count of 0, which matches
            // availableCount 0 and yields Everything.
            int selectedCount = backupSet.SelectedComponents == null ? 0 : backupSet.SelectedComponents.Count;
            // The equality test comes before the zero test, so zero selected and zero available
            // reports Everything rather than None.
            if (selectedCount == availableCount)
            {
                availability = NodeComponentAvailability.Everything;
            }
            else if (availableCount == 0)
            {
                availability = NodeComponentAvailability.None;
            }
            else
            {
                availability = NodeComponentAvailability.Something;
            }
            // Arguments are placed by index, so the message reads, for example, "Found Something
            // [1] of [3] Resources".
            Logger.WriteLog("Found {2} [{0}] of [{1}] Resources", availableCount, selectedCount, availability.ToString());
            return availability;
        }

        /// <summary>
        /// Returns true when any listed instance whose name equals the component's ServerInstance
        /// holds a database named like the component, compared case-insensitively with the
        /// invariant culture; the break leaves only the inner loop, but the result stays true once
        /// set.
        /// </summary>
        public static bool IsSqlDbLocal(List<SqlServerInfo> sqlServerInfoList, ReplayManager.Data.Model.BackupSetComponentInfo info)
        {
            var foundDb = false;
            foreach (var sqlServer in sqlServerInfoList)
            {
                if (String.Compare(sqlServer.Name, info.ServerInstance, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    foreach (var sqlDb in sqlServer.Databases)
                    {
                        if (String.Compare(sqlDb.Name, info.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            foundDb = true;
                            break;
                        }
                    }
                }
            }

            return foundDb;
        }
        #endregion

        #region Restore Methods

        public override bool PreRestoreCheck(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, bool isResync, bool diskSign, Dictionary<Guid, string> pathDictionary, IProgressReporter progress)
        {
            return base.PreRestoreCheck(restorePoint, componentExcludeList, isResync, diskSign, pathDictionary, progress);
        }

        /// <summary>
        /// Only the instance is checked: a component counts as missing when no local SQL Server
        /// instance has the same name, case-insensitively, whatever databases that instance holds.
        /// </summary>
        public override List<ReplayManager.Data.Model.ComponentInfo> CheckForMissingComponents(List<ReplayManager.Data.Model.ComponentInfo> neededComponents, ServiceProgressReporter progress, bool offlineIsOk)
        {
            Logger.WriteLogDebug("Begin Checking for needed Components [{0}] components  ", neededComponents.Count);

            var missingComponents = new List<ReplayManager.Data.Model.ComponentInfo>();
            var sqlServerInfoList = SqlServerInfo.InitSqlInfo();

            foreach (var neededComponent in neededComponents)
            {
                Logger.WriteLogDebug("Searching for component: {0}\\{1}", neededComponent.ServerInstance, neededComponent.Name);
                var found = sqlServerInfoList.Find(sqlServer => string.Equals(sqlServer.Name, neededComponent.ServerInstance, StringComparison.InvariantCultureIgnoreCase));
                if (found == null)
                {
                    Logger.WriteLog("SQL Server instance {0} was not found.", neededComponent.ServerInstance);
                    missingComponents.Add(neededComponent);

                }
            }
            Logger.WriteLogDebug("Missing {0} of {1} Components", missingComponents.Count, neededComponents.Count);
            return missingComponents;
        }


        /// <summary>
        /// Copies the component into a BackupSetComponentInfo with ServerInstance and LogicalPath
        /// exchanged, and leaves the matching itself to the base class.
        /// </summary>
        public override bool IsMatchingComponent(VssWriter writer, ComponentInfo componentInfo, VssComponent component)
        {
            Logger.WriteLogDebug("Entering SQL Method");

            var bsci = new BackupSetComponentInfo
            {
                Caption = componentInfo.Caption,
                DisplayName = componentInfo.DisplayName,
                LogicalPath = componentInfo.ServerInstance,
                Name = componentInfo.Name,
                Persisted = componentInfo.Persisted,
                ServerInstance = componentInfo.LogicalPath
            };


            #region pattern match for writer
            var result = base.IsMatchingComponent(writer, bsci, component);
            #endregion

            return result;
        }


        /// <summary>
        /// Returns the first restore component whose FullPath equals the given component's FullPath
        /// with an ordinal, case-sensitive comparison, or null when none matches.
        /// </summary>
        public override VssComponent FindMatchingComponentForRestoreUpdateFilePaths(IList<VssComponent> resComponents, VssComponent component)
        {
            VssComponent changeComponent = null;


            #region pattern match for writer
            foreach (var resComponent in resComponents)
            {
                if (resComponent.FullPath == component.FullPath)
                {
                    changeComponent = resComponent;
                    break;
                }
            }
            #endregion

            return changeComponent;
        }

        /// <summary>
        /// Called before and perform work before the restore pre-check and after the Select Restore Components dialog is made. 
        /// This allows plugin specific options that were selected to be saved by the Replay Manager Extension service.
        /// </summary>
        /// <param name="pBackupComponents">The IVssBackupComponents interface constructed with the .xml file from the backup.</param>
        /// <param name="restorePoint">The restore point object represening the database system state during backup.</param>
        /// <param name="writerRestoreList">The list of the application free form writers (Example: sqlwriter, msdewriter, vmwriter) that were used during backup.</param>
        /// <param name="setNewLocations">Set to true to force user to be presented with the Set New Restore Locations dialog. Set to false to a prompt will be given.</param>
        public override void OnBeforePreRestore(MsStorLib.VSS.Interfaces.IVssBackupComponents pBackupComponents, RestorePoint restorePoint, List<VssWriter> writerRestoreList, out bool setNewLocations)
        {
            Logger.WriteLog("OnBeforePreRestore called");
            setNewLocations = false;
            // Defaults to the first writer, so the list must hold at least one entry or indexing
            // throws; the loop below prefers the SQL Server writer when it is present.
            var writer = writerRestoreList[0];

            // process sql components and additional restores
            #region pattern match for writer
            foreach (var vssWriter in writerRestoreList)
            {
                if (vssWriter.Name.Equals(SqlWriterName))
                {
                    writer = vssWriter;
                    break;
                }
            }

            // Existing database names are gathered only when there are rename entries, since they
            // are needed only for name validation.
            List<String> databasenames = null;
            if (RestoreInfo != null && RestoreInfo.Count > 0)
            {
                //Cache Var
                databasenames = GetDatabaseNames();
            }

            // Each VSS call returns an HRESULT; any nonzero value throws at once, so later
            // components are not processed.
            uint hr = 0; //tracking returned error.
            for (int i = 0; i < writer.Components.Count; i++)
            {
                VssComponent security = writer.Components[i];

                // Excluded components get neither additional-restore marking nor renaming.
                if (security.IsExcluded)
                {
                    continue;
                }

                if (RestoreWithNoRecovery)
                {
                    hr = pBackupComponents.SetAdditionalRestores(writer.ID, security.ComponentType, security.LogicalPath, security.Name, true);
                    if (hr != 0)
                    {
                        throw new ApplicationException(string.Format("Error calling SetAdditionalRestores.  HResult [{0:x}]", hr));
                    }
                }

                // A component is renamed only when it has an entry under its FullPath with a
                // non-empty RestoreName; other entries leave the component restoring to its
                // original location and name.
                if (RestoreInfo != null)
                {
                    if (RestoreInfo.ContainsKey(security.FullPath))
                    {
                        if (string.IsNullOrEmpty(RestoreInfo[security.FullPath].RestoreName) == false)
                        {

                            // Validation looks at this rename against the existing database names
                            // and the other entries in RestoreInfo; anything but Valid ends in the
                            // exception thrown below.
                            SqlNameValidator.DBNameResultType col = SqlNameValidator.Validate(security.FullPath, RestoreInfo, databasenames);

                            if (col == SqlNameValidator.DBNameResultType.Valid)
                            {
                                foreach (var file in security.Descriptors)
                                {
                                    // The relocation map is keyed by the descriptor's original
                                    // path, so every descriptor needs an entry there or the
                                    // dictionary indexer throws KeyNotFoundException.
                                    file.RestorePath = RestoreInfo[security.FullPath].RestorePaths[file.Path];

                                    // The target folder is created before AddNewTarget so that the
                                    // new location exists on disk; CreateDirectory does nothing if
                                    // it already exists.
                                    Directory.CreateDirectory(file.RestorePath);
                                    hr = pBackupComponents.AddNewTarget(writer.ID, security.ComponentType, security.LogicalPath, security.Name, file.Path, file.Filespec, file.IsRecursive, file.RestorePath);
                                    if (hr != 0)
                                    {
                                        throw new ApplicationException(
                                                                                string.Format("Error calling AddNewTarget - {0}.  HResult [0x{1:x}]", VssVdsErrorCode.GetErrorString(hr), hr));
                                    }
                                }
                                Logger.WriteLog(
                                    string.Format("\"New Component Name\"=\"{0}\"",
                                                  RestoreInfo[security.FullPath].RestoreName));

                                // The new database name is passed to the writer as a restore
                                // option in the form "New Component Name"="Sales" for a
                                // RestoreName of Sales.
                                hr = pBackupComponents.SetRestoreOptions(writer.ID, security.ComponentType, security.LogicalPath, security.Name, string.Format(string.Format("\"New Component Name\"=\"{0}\"", RestoreInfo[security.FullPath].RestoreName)));
                                if (hr != 0)
                                {
                                    throw new ApplicationException(
                                        string.Format("Error calling SetRestoreOptions - {0}.  HResult [0x{1:x}]", VssVdsErrorCode.GetErrorString(hr), hr));
                                }
                            }
                            else //  Invalid Name error processing
                            {
                                // Existing-name and duplicate-rename conflicts get their own
                                // messages; any other non-valid result gets the generic
                                // invalid-name message, and the restore is stopped by the
                                // exception.
                                string rlt;

                                switch (col)
                                {
                                    case SqlNameValidator.DBNameResultType.Conflict_ExistingDatabase:
                                        rlt =
                                            string.Format(
                                                "The new name for database {0} is the name of an existing database.  Please enter another name.",
                                                security.Name);
                                        break;
                                    case SqlNameValidator.DBNameResultType.Conflict_DuplicateDatabase:
                                        rlt =
                                            string.Format(
                                                "The new name for database {0} is a duplicate of another database being renamed. Please enter another name.",
                                                security.Name);
                                        break;
                                    default:
                                        rlt =
                                            string.Format(
                                                "The new name for database {0} is invalid.  Please enter another name.",
                                                security.Name);
                                        break;
                                }
                                throw new ApplicationException(rlt);
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Called after the any additional plugin operations have been completed.
        /// </summary>
        /// <param name="restorePoint">The restore point object represening the database system state during backup.</param>
        /// <returns><c>true</c> for success, <c>false</c> for failure.</returns>
        public override bool PostRestoreCheck(RestorePoint restorePoint)
        {
            // Clearing the rename entries here keeps choices made for this restore from being
            // applied to the next one.
            RestoreInfo.Clear();
            return true;
        }

        /// <summary>
        /// Collects the database names of every local instance into one flat list, without the
        /// instance name, so a name found on two instances appears twice.
        /// </summary>
        private List<string> GetDatabaseNames()
        {
            List<string> rlt = new List<string>();

            foreach (SqlServerInfo serverInfo in SqlServerInfo.InitSqlInfo())
            {
                foreach (SqlDatabaseInfo dbInfo in serverInfo.Databases)
                {
                    rlt.Add(dbInfo.Name);
                }
            }

            return rlt;
        }
        #endregion

        #region validate restores

        /// <summary>
        /// Runs three checks before a restore and stops at the first failure, setting
        /// progress.FailureReason and calling ProcessFailed. Databases in an availability group are
        /// refused, resyncs that touch system databases or their disks are refused, and existing
        /// destination files must be writable; after that the base check decides.
        /// </summary>
        public override bool InitRestoreCheck(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, List<VssWriter> writerRestoreList,
                                              bool isResync, bool diskSign, Dictionary<Guid, string> pathDictionary, IProgressReporter progress)
        {
            #region check if databases in these backups are in an AG
            // All components recorded for the restore point are loaded, and excluded ones are
            // skipped below.
            var rpcis = ReplayManager.Data.Model.RestorePointComponentInfo.GetComponentsByRestorePointID(restorePoint.RestorePointID);
            var dbComponents = rpcis.Cast<ComponentInfo>().ToList();

            // Assemble dictionary of db name to VSS writer metadata component for resync checks

            var matchingVssComponents = new Dictionary<ComponentInfo, VssComponent>();

            // Each selected component is paired with the first writer component that
            // IsMatchingComponent accepts, across all writers in list order; components with no
            // match are left out of the later checks.
            foreach (var restorePointComponent in dbComponents)
            {
                // Excluded components are components that are not selected for restore
                if (componentExcludeList != null && componentExcludeList.Any(
                        c =>
                        String.Compare(c.Caption, restorePointComponent.Caption, true) == 0 &&
                        String.Compare(c.Name, restorePointComponent.Name, true) == 0 &&
                        String.Compare(c.ServerInstance, restorePointComponent.ServerInstance, true) == 0))
                    continue;

                // check if any component(s) are renamed that would make the restore invalid.
                if (!RestoreInfo.ContainsKey(string.Format(@"\{0}\{1}",
                                                restorePointComponent.ServerInstance,
                                                restorePointComponent.Name)))
                {   // Ignore selections that have renamed database checks
                    // if the component is already selected for rename, it is already sufficiently checked.
                    // This is the first pass for validating the restore is possible.
                    var sqlInfo = SqlServerInfo.InitSqlInfo();
                    // The check matches on database name alone against every local instance, so a
                    // database of the same name in an availability group on any instance fails the
                    // restore.
                    if (sqlInfo.Any(
                            i =>
                            i.Databases.Any(
                                d =>
                                (string.Compare(restorePointComponent.Name, d.Name, true) == 0) &&
                                d.InAvailabilityGroup)))
                    {
                        // fail the restore as the database is in an availability group.
                        progress.FailureReason = "One or more databases in this restore point are in an AlwaysOn Availability Group and must be removed from the availability group to be restored.";
                        progress.ProcessFailed("Failed the initialize restore check.");
                        return false;
                    }
                }

                // Determine whether there is a matching component in the VSS Writer metadata
                VssComponent matchingVssComponent = null;
                foreach (var writer in writerRestoreList)
                {
                    foreach (var writerComponent in writer.Components)
                    {
                        if (IsMatchingComponent(writer, restorePointComponent, writerComponent))
                        {
                            matchingVssComponent = writerComponent;
                            break;
                        }
                    }

                    if (matchingVssComponent != null)
                        break;
                }

                if (matchingVssComponent != null)
                    matchingVssComponents.Add(restorePointComponent, matchingVssComponent);
            }

            // End of AG Checks
            #endregion

            #region check for system dbs for resyncs
            if (isResync && matchingVssComponents.Count > 0)
            {
                // Resync checks run only when at least one selected component matched a writer
                // component.
                var sqlInfo = SqlServerInfo.InitSqlInfo();

                IEnumerable<DiskInfoClass> dbSystemDisks = null;
                var systemDbNames = new List<string> { "master", "model", "msdb", "tempdb" };

                // The name test uses List.Contains, so it is case-sensitive: "msdb" is caught,
                // "MSDB" is not.
                if (matchingVssComponents.Keys.Any(ci => systemDbNames.Contains(ci.Name)))
                {
                    progress.FailureReason = string.Format("The restore point {0} contains a SQL Server system database and cannot be resynced.", restorePoint.RestorePointID.ToString("B"));
                    progress.ProcessFailed("Cannot resync restore points containing SQL Server system databases.");
                    return false;
                }
                // The disk overlap check is skipped when no SQL instance information is found, and
                // the check continues to the file checks.
                if (sqlInfo != null && sqlInfo.Count > 0)
                {
                    VolumeUtilEx volUtilEx;
                    try
                    {
                        volUtilEx = VolumeUtilEx.CreateVolumeInfo();
                    }
                    catch (Exception ex)
                    {
                        progress.FailureReason = ex.ToString();
                        progress.ProcessFailed("Unable to process volume info.");
                        return false;
                    }
                    if (volUtilEx == null)
                    {
                        progress.FailureReason = "No volumes returned to check against SQL Server system databases.";
                        progress.ProcessFailed("Unable to process volume info.");
                        return false;
                    }
                    // Gathers the distinct disks under the volumes that hold files of the system
                    // databases on every local instance.
                    dbSystemDisks = (from server in sqlInfo
                                     from file in server.Databases.Where(db => systemDbNames.Contains(db.Name))
                                     let volumes = SqlServerInfo.GetAffectedVolumes(file)
                                     from volume in volumes
                                     from disk in volume.VolumeDisks
                                     select disk).Distinct();

                    // Gathers the disks under every volume affected by the matched components,
                    // resolving each volume name through the volume information loaded above.
                    var restoreDisks = from volName in matchingVssComponents.Values.SelectMany(vc => vc.AffectedVolumes)
                                       let volume = volUtilEx.GetVolumeByName(volName)
                                       from disk in volume.VolumeDisks
                                       select disk;

                    // Select all disks in the restore that are also system disks
                    var conflictDisks = from disk in restoreDisks.Distinct()
                                        from sysDisk in dbSystemDisks.Where(sysDisk => string.Compare(disk.DiskDeviceID, sysDisk.DiskDeviceID) == 0)
                                        select disk;

                    // On a conflict this sets the failure reason, reports the failure and stops
                    // the resync.
                    if (conflictDisks.Any())
                    {
                        // Lists each conflicting disk ID in the failure reason, joined with
                        // commas, for example "disk1, disk2".
                        var diskIds = string.Join(", ", conflictDisks.Select(disk => disk.DiskDeviceID).ToArray());
                        progress.FailureReason = string.Format("The following disks contain SQL Server system volumes: {0}", diskIds);
                        progress.ProcessFailed("One or more disks contain SQL Server system databases. Shut down any instances using these disks to allow resync.");
                        return false;
                    }
                }

            }
            #endregion

            #region WriteLock restore file paths.

            // Collect VSS Writer Metadata:
            List<VssWriter> writers = GetVSSWriterMetadata();

            // Only components that the current writer metadata no longer lists are checked,
            // matching with IsMatchingComponent against the freshly collected writers.
            foreach (var component in matchingVssComponents)
            {
                // Only check components that are not found in the current writer metadata
                if (!writers.Any(w => w.Components.Any(c => IsMatchingComponent(w, component.Key, c))))
                {
                    // Now check that we are allowed to write to the files in this component
                    foreach (VssFileDescriptor descriptor in component.Value.Descriptors)
                    {
                        // When the component has a relocation entry for this descriptor path, the
                        // check uses the new destination folder instead of the original one.
                        string path = descriptor.Path;
                        if (RestoreInfo != null
                            && RestoreInfo.ContainsKey(component.Value.FullPath)
                            && RestoreInfo[component.Value.FullPath].RestorePaths.ContainsKey(path))
                        {
                            // Database have a restore path override
                            path = RestoreInfo[component.Value.FullPath].RestorePaths[path];
                        }

                        // The file spec is joined to the folder as given, so a spec containing
                        // wildcards will not name an existing file and is passed over by the
                        // existence check.
                        string file = Path.Combine(path, descriptor.Filespec);

                        // Only check if the file exists.
                        if (File.Exists(file))
                        {
                            // Check permissions
                            try
                            {
                                // Opening for write and closing at once tests permission without
                                // changing the file; only UnauthorizedAccessException is caught,
                                // so other IO errors such as a locked file propagate to the
                                // caller.
                                using (File.OpenWrite(file))
                                {
                                }
                            }
                            catch (UnauthorizedAccessException)
                            {
                                progress.FailureReason = @"Access is denied to files to be restored as the destination files currently exist and cannot be opened with write permissions.  Either change the restore path for the files in the restore point or rename/remove the existing files before attempting to restore the database.";
                                progress.ProcessFailed("Failed the initialize restore check.");
                                return false;
                            }
                        }
                    }
                }
            }

            // End Collect VSS Writer Metadata
            #endregion

            return base.InitRestoreCheck(restorePoint, componentExcludeList, writerRestoreList, isResync, diskSign, pathDictionary, progress);
        }

        #endregion
    }
}
