/*
 * Defines an abstract backup-set definition that a caller opens, configures through properties and
 * submits to a Windows service over .NET remoting, plus a remoting endpoint that passes incoming
 * service commands to a static event. OpenSet must run first: it sets the open flag, the
 * application folder, the optional replica folder and the per-request report file. Until then
 * BackupSetReport writes nothing and Submit refuses the set. Setting TransportPath derives the
 * transport document paths that WriteBackupInfo writes to. SetID decides the name of the
 * restore-info file that WriteRestoreInfo, ReadRestoreSet and DeleteRestoreSet share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Principal;
using System.ServiceProcess;

using Galnoren.Common.Logging;

using ReplayManagerLib.Common;
using ReplayManagerLib.Scheduler;

using ReplayManagerCommon.Utils;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.VSS;

namespace ReplayManagerLib.Communication
{
    #region ScheduledBackupSet Base Class

    /// <summary>
    /// Marked Serializable so that Submit can hand the whole object, apart from its NonSerialized
    /// field, to the remote CommandSerial call. Derived classes supply the check hooks and may
    /// override OpenSet, Submit, BackupSetReport and the restore events.
    /// </summary>
    [Serializable]
    public abstract class ScheduledBackupSet
    {
        #region Member variables

        //////////////////////////////////////////////////
        //        Backup Definition Variables
        //////////////////////////////////////////////////

        //ID of the volume shadow snapshot set
        protected Guid backupSnapId = Guid.Empty;
        //Request GUID for this particular snapshot action
        protected Guid backupRequest = Guid.NewGuid();
        //Time stamp of last snapshot set creation
        protected DateTime timeStamp = new DateTime(0);
        /// <summary>
        /// Exposed through SnapshotIDs, whose setter replaces the list reference rather than
        /// copying items into it.
        /// </summary>
        protected List<Guid> snapshotsArray = new List<Guid>();

        //Phase 3 - Backup definition
        protected Boolean openFlag = false;
        protected int cmdFlags = 1;
        /// <summary>
        /// The initializer bypasses the BackupContext setter, so no report line is written for the
        /// default. BackupContextString(0) gives "Non-Transportable Auto_Release ".
        /// </summary>
        protected int backupContext = 0;
        //Delete older backup set policy
        protected int deleteBackupDays = 0;
        //Delete backup set except latest N sets
        protected int deleteBackupSnaps = 0;
        //Transportable backup set copy placement folder
        protected string replicaTransFolderPath = string.Empty;

        /// <summary>
        /// The VolumeListSelected setter swaps a null for a new empty list, so this field stays
        /// non-null whenever it is set through the property.
        /// </summary>
        protected List<VolumeInfoClass> volumeListSelected = new List<VolumeInfoClass>();

        protected List<ComponentsInfoClass> componentsListSelected = new List<ComponentsInfoClass>();

        protected Boolean volumeBasedBackup = false;

        /// <summary>
        /// ToString treats 0 as the keep-by-days rule (deleteBackupDays) and any other value as the
        /// keep-latest-N rule (deleteBackupSnaps).
        /// </summary>
        protected int deleteBackupOption = 0; // 0 - delte by time,  1 - delete extra kept snaps
        protected bool notifyOnBackup = false;
        /// <summary>
        /// Gates the retention-policy line in ToString. When false, neither deleteBackupDays nor
        /// deleteBackupSnaps is shown.
        /// </summary>
        protected bool deleteBackupSet = false;

        //Verification properties
        protected bool verified = false;
        /// <summary>
        /// new DateTime(0) marks "not set". ToString compares VerifyTime against this value before
        /// printing a verification result.
        /// </summary>
        protected DateTime verifyTime = new DateTime(0);
        protected DateTime restoreTime = new DateTime(0);
        protected DateTime syncTime = new DateTime(0);
        protected DateTime arrivedToQueue = new DateTime(0);
        protected DateTime startExecute = new DateTime(0);
        protected DateTime endExecute = new DateTime(0);

        /// <summary>
        /// These strings start empty, not null, so the Length checks in BackupSetReport,
        /// WriteBackupInfo, WriteRestoreInfo and DeleteRestoreSet read 0 instead of throwing.
        /// </summary>
        protected string pluginName = string.Empty;
        protected string reportPath = string.Empty;
        protected string errorString = string.Empty;
        protected string appFolderPath = string.Empty;
        protected string transportPath = string.Empty;
        protected string postBackupParams = string.Empty;
        protected int submitionType = 0;
        protected string replicaFolderPath = string.Empty;
        protected string replicaTransportPath = string.Empty;
        protected string verifyString = string.Empty;
        protected string backupSubject = string.Empty;

        /// <summary>
        /// Skipped by serialization. On a deserialized copy, field initializers do not run, so
        /// ComponentExcludeList returns null there.
        /// </summary>
        [NonSerialized]
        protected List<ComponentInfo> componentExcludeListSelected = new List<ComponentInfo>();
        protected bool suspended = false;


        #endregion
        #region Member functions

        /// <summary>
        /// The five abstract checks are the contract a concrete backup set must implement.
        /// PostBackupCheck returns a BackupResult and the others return Boolean.
        /// </summary>
        public abstract BackupResult PostBackupCheck();

        public abstract Boolean PreRestoreCheck();

        public abstract Boolean PostRestoreCheck();

        public abstract Boolean PreBackupCheckResources();

        public abstract Boolean PreBackupCheckPostResources();

        #region Properties

        public string BackupSubject
        {
            get
            {
                return backupSubject;
            }
            set
            {
                backupSubject = value;
            }
        }
        /// <summary>
        /// Set only by OpenSet, and always ending in a backslash. TransportPath, ReportPath and the
        /// restore-info file name are appended directly to it.
        /// </summary>
        public string ApplicationFolder
        {
            get
            {
                return appFolderPath;
            }
            internal set
            {
                appFolderPath = value;
            }
        }
        /// <summary>
        /// Stays empty unless the configured replication path existed when OpenSet ran.
        /// TransportPath then skips the replica copy paths.
        /// </summary>
        public string ReplicaFolder
        {
            get
            {
                return replicaFolderPath;
            }
            internal set
            {
                replicaFolderPath = value;
            }
        }
        /// <summary>
        /// Gets/sets the plugin name property
        /// </summary>
        public string PluginName
        {
            get
            {
                return pluginName;
            }
            set
            {
                pluginName = value;
            }
        }
        /// <summary>
        /// Gets/sets the time the backup set was executed
        /// </summary>
        public DateTime TimeExecuted
        {
            get
            {
                // The same timestamp appears as "Create time" in ToString.
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }
        /// <summary>
        /// Gets/sets the report path property
        /// </summary>
        public string ReportPath
        {
            get
            {
                return reportPath;
            }
            set
            {
                reportPath = value;
            }
        }
        /// <summary>
        /// Gets/sets the transport path property
        /// </summary>
        public string TransportImportPath
        {
            get
            {
                return transportPath;
            }
            set
            {
                transportPath = value;
            }
        }
        /// <summary>
        /// gets/sets a transport file path
        /// by setting to the 'file name', the full transport document path will be evaluated
        /// </summary>
        public string TransportPath
        {
            // Returns the full derived path, not the bare file name that was assigned.
            get
            {
                return TransportImportPath;
            }
            set
            {
                // Depends on OpenSet having set ApplicationFolder. For a name N the result is
                // ApplicationFolder + "BackupSnap\" + N. If ApplicationFolder is still empty,
                // dirPath becomes the relative "BackupSnap\".
                string dirPath = string.Format(@"{0}BackupSnap\", ApplicationFolder);
                // Not inside the try below, so a failure to create the local folder propagates to
                // whoever assigned TransportPath.
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                TransportImportPath = string.Format("{0}{1}", dirPath, value);

                // Replica setup failures are only logged. TransportImportPath has already been
                // set, so the primary path stays usable.
                try
                {
                    // When no replica folder exists, ReplicaTransportPath keeps its previous
                    // value, which is empty by default. WriteBackupInfo then skips the copy.
                    if (ReplicaFolder.Length > 0 && Directory.Exists(ReplicaFolder))
                    {
                        // Kept in a field because WriteBackupInfo checks it and because
                        // WriteRestoreInfo and DeleteRestoreSet resolve the restore-info copy
                        // through its parent folder.
                        replicaTransFolderPath = string.Format(@"{0}BackupSnap\", ReplicaFolder);
                        if (!Directory.Exists(replicaTransFolderPath))
                        {
                            Directory.CreateDirectory(replicaTransFolderPath);
                        }

                        ReplicaTransportPath = string.Format("{0}{1}", replicaTransFolderPath, value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning("Error accessing backup set copy path.\r\n\r\nError Message:\r\n{0}", ex.Message);
                    Logger.WriteLog("Error accessing backup set copy path: {0}", ex.ToString());
                }
            }
        }
        /// <summary>
        /// Gets/sets the transportable backup snapshot copy to a secondary location
        /// </summary>
        public string ReplicaTransportPath
        {
            get
            {
                return replicaTransportPath;
            }
            set
            {
                replicaTransportPath = value;
            }
        }

        public Guid BackupRequest
        {
            get
            {
                // Read-only. The value is fixed when the instance is constructed, and it names
                // both the report file and the "set id" in report lines.
                return backupRequest;
            }
        }
        public Guid SetID
        {
            get
            {
                // Must be assigned before WriteRestoreInfo, ReadRestoreSet or DeleteRestoreSet,
                // because all three build the RestoreSetInfo file name from it.
                return backupSnapId;
            }
            set
            {
                backupSnapId = value;
            }
        }
        public List<Guid> SnapshotIDs
        {
            get
            {
                return snapshotsArray;
            }
            set
            {
                snapshotsArray = value;
            }
        }
        public bool Suspended
        {
            get
            {
                return suspended;
            }
            set
            {
                suspended = value;
            }
        }
        public string ErrorString
        {
            get
            {
                return errorString;
            }
            set
            {
                errorString = value;
            }
        }
        /// <summary>
        /// Gets/sets backup parameters after backup set is completed
        /// </summary>
        public string PostParams
        {
            get
            {
                return postBackupParams;
            }
            set
            {
                postBackupParams = value;
            }
        }
        public int BackupDefFlags
        {
            get
            {
                return cmdFlags;
            }
            set
            {
                cmdFlags = value;
            }
        }
        public int BackupContext
        {
            get
            {
                return backupContext;
            }
            set
            {
                // This setter and the policy, notify and volume-based setters below each append an
                // "Initialize" line to the report. Lines appear only if the set is already open.
                backupContext = value;

                //Report backup set Backup Context
                BackupSetReport("Initialize", "Backup context value : {0}", BackupContextString(backupContext));
            }
        }

        public bool NotifyOnBackup
        {
            get
            {
                return notifyOnBackup;
            }
            set
            {
                // Records the new flag value in the report as "Notify on backup complete".
                notifyOnBackup = value;

                //Report backup set notify on backup complete
                BackupSetReport("Initialize", "Notify on backup complete : {0}", notifyOnBackup);
            }
        }

        public bool DeleteBackupSet
        {
            get
            {
                return deleteBackupSet;
            }
            set
            {
                deleteBackupSet = value;

                //Report of old backup set delete policy
                BackupSetReport("Initialize", "Delete older backup sets : {0}", deleteBackupSet);
            }
        }

        public int DeleteBackupOption
        {
            get
            {
                return deleteBackupOption;
            }
            set
            {
                // The report shows the raw number. ToString is where 0 is read as keep-by-days and
                // other values as keep-latest-N.
                deleteBackupOption = value;

                //Report of old backup set delete policy
                BackupSetReport("Initialize", "Delete backup options : {0}", deleteBackupOption);
            }
        }
        /// <summary>
        /// A value for deleting older backupset(s) past the number of days defined
        /// </summary>
        public int DeleteBackupDays
        {
            get
            {
                return deleteBackupDays;
            }
            set
            {
                deleteBackupDays = value;

                //Report of old backup set delete policy
                BackupSetReport("Initialize", "Delete backup sets older than {0} days", deleteBackupDays);
            }
        }
        /// <summary>
        /// A value for delete all except the latest N number of backupset(s)
        /// </summary>
        public int DeleteBackupSnaps
        {
            get
            {
                return deleteBackupSnaps;
            }
            set
            {
                deleteBackupSnaps = value;

                //Report of old backup set delete policy
                BackupSetReport("Initialize", "Remain only {0} older backup sets", deleteBackupSnaps);
            }
        }

        /// <summary>
        /// Gets/sets whether the backup process will use a volume based snapshot or component 
        /// based snapshot
        /// </summary>
        public Boolean VolumeBasedBackup
        {
            get
            {
                return volumeBasedBackup;
            }
            set
            {
                volumeBasedBackup = value;

                //Report of backup type
                BackupSetReport("Initialize", "Is it volume based backup : {0}", volumeBasedBackup);
            }
        }

        public List<VolumeInfoClass> VolumeListSelected
        {
            get
            {
                return volumeListSelected;
            }
            set
            {
                volumeListSelected = value;

                //Report of decision location in the wizard to backup
                BackupSetReport("Initialize", $"Volume list");

                //Report of volume listed
                if (volumeListSelected != null)
                {
                    foreach (VolumeInfoClass vol in volumeListSelected)
                    {
                        // One indented report line per volume, showing its device ID and its
                        // joined mount points.
                        BackupSetReport("Initialize", "\tname [{0}], mount point [{1}]", vol.VolumeDeviceID, vol.GetJoinedMountPointString(false));
                    }
                }
                else
                {
                    //Initialize volume info list 
                    volumeListSelected = new List<VolumeInfoClass>();
                }
            }
        }

        public List<ComponentsInfoClass> ComponentsListSelected
        {
            get
            {
                return componentsListSelected;
            }
            set
            {
                componentsListSelected = value;

                //Report of component listed
                BackupSetReport("Initialize", $"Components list");

                if (componentsListSelected != null)
                {
                    foreach (ComponentsInfoClass writer in componentsListSelected)
                    {
                        // Each writer and component name also goes to the debug log, so it is
                        // recorded even when the report is not written because the set is not
                        // open.
                        Logger.WriteLogDebug("Writer name: {0}", writer.ContainerName);
                        BackupSetReport("Initialize", "\twriter name [{0}]", writer.ContainerName);
                        foreach (ComponentInfo component in writer.Components)
                        {
                            Logger.WriteLogDebug("\tComponent name: {0}", component.Component);
                            BackupSetReport("Initialize", "\t\tcomponent name [{0}]", component.Component);
                        }
                    }
                }
                else
                {
                    //Initialize component list info
                    componentsListSelected = new List<ComponentsInfoClass>();
                }
            }
        }

        /// <summary>
        /// Gets/sets whether a volume shadow snapshot set has been verified
        /// </summary>
        public bool Verified
        {
            get
            {
                return verified;
            }
            set
            {
                verified = value;
            }
        }
        /// <summary>
        /// Gets/sets a resulting string of a verification operation
        /// </summary>
        public string VerifyString
        {
            get
            {
                return verifyString;
            }
            set
            {
                verifyString = value;
            }
        }
        /// <summary>
        /// Gets/sets the verification date & time
        /// </summary>
        public DateTime VerifyTime
        {
            get
            {
                return verifyTime;
            }
            set
            {
                verifyTime = value;
            }
        }
        /// <summary>
        /// Gets/sets the last restore date & time
        /// </summary>
        public DateTime RestoreTime
        {
            get
            {
                return restoreTime;
            }
            set
            {
                restoreTime = value;
            }
        }
        /// <summary>
        /// Gets/sets the last synchronization date & time
        /// </summary>
        public DateTime SynchronizeTime
        {
            get
            {
                return syncTime;
            }
            set
            {
                syncTime = value;
            }
        }

        /// <summary>
        /// Gets/sets the type of the submition method.
        /// </summary>
        public int SubmitionType
        {
            get
            {
                return submitionType;
            }
            set
            {
                submitionType = value;
            }
        }

        public DateTime ArrivedToQueue
        {
            get
            {
                return arrivedToQueue;
            }
            set
            {
                arrivedToQueue = value;
            }
        }

        public DateTime StartExecute
        {
            get
            {
                return startExecute;
            }
            set
            {
                startExecute = value;
            }
        }

        public DateTime EndExecute
        {
            get
            {
                return endExecute;
            }
            set
            {
                endExecute = value;
            }
        }
        /// <summary>
        /// Gets/Sets the backup memebers list of excluded component(s).
        /// <remarks>
        /// The component(s) in this list will not be listed within the component's treeview control.
        /// Use this property to manage a display list of common component names most likely to be included in
        /// the component backup operation. For instance, a plugin may have a large number of components that
        /// can be potentailly backed-up, but the "advanced user" only wants to view and/or manipulate a small set
        /// of components names that he/she is most interested in. This property can be set by the implementing plugin
        /// to keep the component list to a minimum.
        /// </remarks>
        /// </summary>
        public List<ComponentInfo> ComponentExcludeList
        {
            get
            {
                // Holds component names the plugin wants hidden from the component tree view. The
                // list is not serialized, so it stays on the side that built it.
                return componentExcludeListSelected;
            }
            set
            {
                componentExcludeListSelected = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Opens up a ScheduledBackupSet
        /// </summary>
        /// <param name="appType">The application folder name under which the ScheduledBackupSet files are kept</param>
        public virtual Boolean OpenSet(string appType)
        {
            // A second call returns true at once and ignores the new appType. Paths are recomputed
            // only after CloseSet clears the flag.
            if (openFlag)
            {
                return true;
            }

            // The flag is raised before the report is created because BackupSetReport writes
            // nothing while openFlag is false.
            openFlag = true;

            // Trimming backslashes makes "\Sql\" and "Sql" map to the same folder, <data
            // path>\Sql\, which ends in a backslash as the other path builders expect.
            ApplicationFolder = string.Format(@"{0}\{1}\", XmlConfig.GetDataPath(), appType.Trim(new char[] { '\\' }));
            if (!Directory.Exists(ApplicationFolder))
            {
                Directory.CreateDirectory(ApplicationFolder);
            }

            // Replica setup has its own try, so an unreachable copy location only logs a warning
            // and leaves ReplicaFolder empty. The set still opens.
            try
            {
                string copyPath = XmlConfig.GetReplicationPath();
                if (!string.IsNullOrEmpty(copyPath) && Directory.Exists(copyPath))
                {
                    ReplicaFolder = string.Format(@"{0}\{1}\", copyPath, appType.Trim(new char[] { '\\' }));
                    if (!Directory.Exists(ReplicaFolder))
                    {
                        Directory.CreateDirectory(ReplicaFolder);
                    }
                }
            }
            catch (Exception ex2)
            {
                Logger.WriteEventWarning("Error accessing backup set copy path.\r\n\r\nError Message:\r\n{0}", ex2.Message);
                Logger.WriteLog("Error accessing backup set copy path: {0}", ex2.ToString());
            }

            // Named by backupRequest, so each instance gets its own report file. Reopening the
            // same instance appends to the same file.
            ReportPath = string.Format(@"{0}SnapReport_{1}.txt", ApplicationFolder, backupRequest);

            //Create BackupSet report
            BackupSetReport("Initialize", "BackupSet created, set id : [{0}]", backupRequest);

            // Always true at this point, because any exception above propagates instead of
            // returning.
            return openFlag;
        }

        /// <summary>
        /// Closes down a previously opened ScheduledBackupSet
        /// </summary>
        public void CloseSet()
        {
            // Only lowers the flag, and the paths are kept. Afterwards BackupSetReport stops
            // writing and Submit returns false until OpenSet runs again.
            openFlag = false;
        }

        /// <summary>
        /// The steps are: make sure the service runs, require an open set, build a remoting client,
        /// then pass this object to the remote SubmitCommandSerial. The method returns true on
        /// success. Failures are reported through ErrorString and the report, never thrown.
        /// </summary>
        public virtual Boolean Submit(string reportMethod)
        {
            try
            {
                //Check and start the Replay Manager Service
                using (ServiceController sc = new ServiceController("ReplayManager"))
                {
                    // The service check comes before the openFlag check, so even an unopened set
                    // can start the service before being refused.
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        sc.Start();
                        // If the service is not running within 30 seconds, WaitForStatus throws.
                        // The catch below turns that into a false result.
                        sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    }
                }

                // Refusal is reported only through ErrorString. No report line is possible because
                // the report writer needs the set to be open.
                if (openFlag == false)
                {
                    ErrorString = "Application error. Must open backup set first.";
                    return false;
                }

                // Wrapped in a using block so the remoting configuration is disposed whether the
                // submission succeeds or fails.
                using (RemotingConfig RemotingConfiguration = new RemotingConfig
                {
                    RemotingType = typeof(CommandSerial),
                    RemotingPort = XmlConfig.GetCommonPort(),
                    RemotingServiceName = "CommandSerial",
                    RemotingChannelName = "Galnoren Replay Manager HTTP Channel",
                    RemotingApplicationName = "ReplayManagerService"
                })
                {
                    if (RemotingConfiguration.SetupClientSide())
                    {
                        CommandSerial RemoteObject = (CommandSerial)RemotingConfiguration.GetActivator();
                        // Because the class is Serializable, the remote call receives this set's
                        // current field values, which is why every property must be configured
                        // before Submit.
                        RemoteObject.SubmitCommandSerial(this);

                        BackupSetReport(reportMethod, "Backup Request has been submitted to Replay Manager Service");
                        // Cleared on success so callers can test ErrorString after a true return
                        // without seeing an older failure.
                        ErrorString = string.Empty;
                        return true;
                    }
                    else
                    {
                        BackupSetReport(reportMethod, "Backup Request failed, reason {0}", RemotingConfiguration.RemotingLastError);
                        ErrorString = "Connection failed to Replay Manager Service. Verify Replay Manager Service availability.";

                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failure inside the remote call, ends here. The
                // specific message goes only to the report, and ErrorString gets a generic text.
                BackupSetReport(reportMethod, "Backup Request failed, reason {0}", ex.Message);
                ErrorString = "Connection failed to Replay Manager Service. Verify Replay Manager Service availability.";
                return false;
            }
        }

        #region Report Methods

        /// <summary>
        /// Display a string representation of the ScheduledBackupSet.
        /// </summary>
        /// <param name="reportMethod">reporting method name</param>
        /// <param name="reportString">reporting string with format variables</param>
        /// <param name="args">format variables listed left to right</param>
        public virtual void BackupSetReport(string reportMethod, string reportString, params object[] args)
        {
            try
            {
                // Silent until OpenSet has set openFlag and ReportPath. Property setters used
                // before opening therefore leave no trace in the report.
                if (openFlag && ReportPath.Length > 0)
                {
                    // Each line holds the local time left-aligned in 22 characters, a bar, the
                    // method name padded to 40, a bar, the formatted message, then CRLF. A
                    // placeholder with no matching argument throws FormatException, which is
                    // caught below.
                    string messageStr = string.Format("{0,-22}|{1,-40}|{2}\r\n", DateTime.Now.ToString("G"), reportMethod, string.Format(reportString, args));
                    // The file is opened and closed for every line. Append creates it on first
                    // use, and FileShare.Read lets other processes read the report while it grows.
                    using (FileStream WriterFileStream = new FileStream(this.ReportPath, FileMode.Append, FileAccess.Write, FileShare.Read))
                    {
                        using (StreamWriter ReportWriter = new StreamWriter(WriterFileStream))
                        {
                            ReportWriter.Write(messageStr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Report failures never reach the caller. They only overwrite ErrorString, so a
                // later ErrorString check may show a report error instead of a submit error.
                ErrorString = ex.Message;
            }
        }

        #endregion

        #region Backup Set Serialization

        /// <summary>
        /// This function writes out backup set details needed for restoring to another location
        /// </summary>
        /// <param name="backupInfo">Information pertaining to the specific backup</param>
        public void WriteBackupInfo(string backupInfo)
        {
            // The primary document must succeed and the copy is best-effort. TransportPath must
            // have been set first, since an empty TransportImportPath makes CreateText throw.
            try
            {
                //Write backup set information to a file
                using (StreamWriter TransportableFile = File.CreateText(TransportImportPath))
                {
                    TransportableFile.Write(backupInfo);
                    TransportableFile.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                // Rethrowing here means the replica copy below is never attempted when the primary
                // write fails.
                throw new Exception(string.Format("Error saving transportable snapshot info. Error returned: {0}", ex.Message));
            }

            try
            {
                //Write backup set information to a file
                if (this.ReplicaTransportPath.Length > 0)
                {
                    // The folder is checked again because it may have become unreachable since
                    // TransportPath was set. The warning points to UNC paths instead of mapped
                    // drive letters.
                    if (Directory.Exists(this.replicaTransFolderPath))
                    {
                        using (StreamWriter ReplicaFile = File.CreateText(this.ReplicaTransportPath))
                        {
                            ReplicaFile.Write(backupInfo);
                        }
                    }
                    else
                    {
                        Logger.WriteEventWarning("Copy path '{0}' could not be found.\r\n\r\nNote, network share drive letters cannot be used. You must specify the UNC path in the configuration.", this.replicaTransFolderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Copy failures become a log entry and an event warning. The method still returns
                // normally.
                Logger.WriteLog(ex.ToString());
                Logger.WriteEventWarning(string.Format("Error saving copy of transportable snapshot info. Error returned: {0}", ex.Message));
            }
        }

        /// <summary>
        /// This function writes out the restore set selection information for retrieval
        /// by later restore operations
        /// </summary>
        /// <param name="writerList">List of VssWriters candidate for restore</param>
        public void WriteRestoreInfo(List<VssWriter> writerList)
        {
            Logger.WriteLog("Writing out writer metadata from backup time...");

            // Count is read before the try, so a null writerList throws NullReferenceException
            // directly instead of the wrapped exception below.
            var list2Save = new List<VssWriter>(writerList.Count);

            try
            {
                foreach (VssWriter writer in writerList)
                {
                    // Only writers not marked excluded are saved, so ReadRestoreSet later returns
                    // just the writers chosen at backup time.
                    if (writer.IsExcluded == false)
                    {
                        list2Save.Add(writer);
                    }
                }

                //Write backup set information to a file
                using (FileStream writeInfoStream = new FileStream(string.Format(@"{0}RestoreSetInfo_{1}.info", this.ApplicationFolder, this.backupSnapId),
                    FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    // Binary serialization of the filtered list. It requires VssWriter and
                    // everything it references to be serializable.
                    binFormat.Serialize(writeInfoStream, list2Save);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                throw new Exception(string.Format("Error saving transportable snapshot restore info. Error returned: {0}", ex.Message));
            }

            try
            {
                //Write backup set information to a copy file
                if (this.replicaTransFolderPath.Length > 0)
                {
                    // The copy path goes one level up from replicaTransFolderPath, so
                    // <replica>\<app>\BackupSnap\ plus \..\RestoreSetInfo_<id>.info resolves to
                    // <replica>\<app>\RestoreSetInfo_<id>.info. That mirrors the primary file's
                    // place in ApplicationFolder.
                    if (Directory.Exists(this.replicaTransFolderPath))
                    {
                        using (FileStream writeInfoStream = new FileStream(string.Format(@"{0}\..\RestoreSetInfo_{1}.info", this.replicaTransFolderPath, this.backupSnapId),
                            FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                            binFormat.Serialize(writeInfoStream, list2Save);
                        }
                    }
                    else
                    {
                        Logger.WriteEventWarning("Copy path '{0}' could not be found.\r\n\r\nNote, network share drive letters cannot be used. You must specify the UNC path in the configuration.", this.replicaTransFolderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in WriteBackupInfo, a failed copy is logged as a warning while a failed
                // primary write throws.
                Logger.WriteLog(ex.ToString());
                Logger.WriteEventWarning(string.Format("Error saving copy of transportable snapshot restore info. Error returned: {0}", ex.Message));
            }
        }

        /// <summary>
        /// This function reads and restores the selected restore set selection information
        /// </summary>
        /// <returns>List of VssWriters ready for restore</returns>
        public List<VssWriter> ReadRestoreSet()
        {
            // Returned unchanged on any failure (missing file, unreadable data, wrong type), so
            // callers see an empty list instead of an exception.
            List<VssWriter> writerList = new List<VssWriter>(0);

            try
            {
                //Read backup set information from a file
                using (FileStream readInfoStream = new FileStream(string.Format(@"{0}RestoreSetInfo_{1}.info", this.ApplicationFolder, this.backupSnapId),
                    FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binFormat = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    object o = binFormat.Deserialize(readInfoStream);

                    // An exact type match is required. Any other deserialized object, even a
                    // derived list type, is ignored and the empty list is returned.
                    if (o.GetType().Equals(typeof(List<VssWriter>)))
                    {
                        writerList = (List<VssWriter>)o;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
            }

            return writerList;
        }

        /// <summary>
        /// This function 'un-does' the job of storing the restore set selection info. Thus any
        /// later 'read restore set selection info' call will come back empty
        /// </summary>
        public void DeleteRestoreSet()
        {
            // Each location has its own try, so failing to delete the primary file does not stop
            // the copy from being removed.
            try
            {
                //Delete backup set information file
                string infoFile = string.Format(@"{0}RestoreSetInfo_{1}.info", this.ApplicationFolder, this.backupSnapId);
                if (File.Exists(infoFile))
                {
                    File.Delete(infoFile);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error deleting restore set info: {0}", ex.ToString());
            }

            try
            {
                //Delete backup set information copy file
                if (this.replicaTransFolderPath.Length > 0 && Directory.Exists(this.replicaTransFolderPath))
                {
                    string infoFile = string.Format(@"{0}\..\RestoreSetInfo_{1}.info", this.replicaTransFolderPath, this.backupSnapId);
                    if (File.Exists(infoFile))
                    {
                        File.Delete(infoFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteEventWarning(string.Format("Error deleting copy of transportable snapshot restore info. Error returned: {0}", ex.Message));
            }
        }

        //string version of CTX related constants
        static public string BackupContextString(int context)
        {
            // context & -1 always equals context, so this branch is taken only when context is -1,
            // with every bit set.
            if ((context & -1) == -1)
            {
                return "All";
            }

            // Builds space-separated labels. The first two tests always add one label each, either
            // of a pair, and the later tests add a label only when their bit is set. For example,
            // 0x29 (0x20|0x08|0x01) gives "Transportable No_Auto_Release Persistent ".
            StringBuilder strContextString = new StringBuilder();
            //Shadow physical location option
            if ((context & 0x20) == 0x20)
            {
                strContextString.Append("Transportable ");
            }
            else
            {
                strContextString.Append("Non-Transportable ");
            }

            //On Release option
            if ((context & 0x08) == 0x08)
            {
                strContextString.Append("No_Auto_Release ");
            }
            else
            {
                strContextString.Append("Auto_Release ");
            }

            //Persistency
            if ((context & 0x01) == 0x01)
            {
                strContextString.Append("Persistent ");
            }

            //Snapshot surfacing option
            if ((context & 0x04) == 0x04)
            {
                strContextString.Append("Client_accessible ");
            }

            //Provider Volume
            if ((context & 0x10000) == 0x10000)
            {
                strContextString.Append("Hardware ");
            }

            //Volume selection for snapshot
            if ((context & 0x10) == 0x10)
            {
                strContextString.Append("No_Writers ");
            }

            if ((context & 0x80000) == 0x80000)
            {
                strContextString.Append("Imported ");
            }
            if ((context & 0x40000) == 0x40000)
            {
                strContextString.Append("Plex ");
            }
            if ((context & 0x40) == 0x40)
            {
                strContextString.Append("Not_surfaced ");
            }
            if ((context & 0x100000) == 0x100000)
            {
                strContextString.Append("Exposed_locally ");
            }
            if ((context & 0x200000) == 0x200000)
            {
                strContextString.Append("Exposed_remotely ");
            }
            if ((context & 0x400000) == 0x400000)
            {
                strContextString.Append("Autorecover ");
            }
            if ((context & 0x800000) == 0x800000)
            {
                strContextString.Append("Rollback_recovery ");
            }
            if ((context & 0x1000000) == 0x1000000)
            {
                strContextString.Append("Delayed_postsnapshot ");
            }
            if ((context & 0x2000000) == 0x2000000)
            {
                strContextString.Append("TXF_recovery ");
            }

            // The trailing space is kept, and callers embed the text as is in reports and
            // ToString.
            return strContextString.ToString();
        }

        /// <summary>
        /// Display a string representation of the ScheduledBackupSet.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();

            // The empty catch returns whatever was built before a failure, for example a null
            // Components list. Display never throws.
            try
            {
                strBuilder.AppendFormat("BackupSet ID\t\t\t: {0}\r\n", backupRequest);
                strBuilder.AppendFormat("Application folder\t\t\t: {0}\r\n", ApplicationFolder);
                strBuilder.AppendFormat("Backup context value\t\t: {0}\r\n", BackupContextString(backupContext));
                strBuilder.AppendFormat("Notify on backup complete\t\t: {0}\r\n", (notifyOnBackup) ? "Notify on backup complete" : "Do not notify on backup complete");
                if (deleteBackupSet)
                {
                    // deleteBackupOption 0 prints the days rule, and any other value prints the
                    // keep-latest-N rule.
                    if (deleteBackupOption == 0)
                    {
                        strBuilder.AppendFormat("Retention policy\t\t\t: Delete older than {0} days\r\n", deleteBackupDays);
                    }
                    else
                    {
                        strBuilder.AppendFormat("Retention policy\t\t\t: Retain latest {0} sets\r\n", deleteBackupSnaps);
                    }
                }
                strBuilder.AppendFormat("Backup type\t\t\t: {0} based backup\r\n", (volumeBasedBackup) ? "Volume" : "Component");
                // Only the list that matches the backup type is printed, so a component list is
                // hidden on a volume-based set even if it holds entries.
                if (volumeBasedBackup)
                {
                    if (volumeListSelected != null)
                    {
                        strBuilder.Append("Volume list:\r\n");
                        foreach (VolumeInfoClass vol in volumeListSelected)
                        {
                            strBuilder.AppendFormat("\t\tName: [{0}], Mount Point: [{1}]\r\n", vol.VolumeDeviceID, vol.GetJoinedMountPointString(false));
                        }
                    }
                }
                else
                {
                    if (componentsListSelected != null)
                    {
                        strBuilder.Append("Components list:\r\n");
                        foreach (ComponentsInfoClass writer in componentsListSelected)
                        {
                            strBuilder.AppendFormat("\t\tWriter Name: [{0}]\r\n", writer.ContainerName);
                            foreach (ComponentInfo component in writer.Components)
                            {
                                // Falls back to the raw component name when no display name is
                                // set.
                                var dispName = component.ComponentDisplay.Length == 0 ? component.Component : component.ComponentDisplay;
                                strBuilder.AppendFormat("\t\t\tComponent Name: [{0}]\r\n", dispName);
                            }
                        }
                    }
                }

                strBuilder.AppendFormat("\r\n");
                strBuilder.AppendFormat("Transportable document path\t\t: {0}\r\n", TransportImportPath);
                strBuilder.AppendFormat("Report document path\t\t: {0}\r\n", ReportPath);
                strBuilder.AppendFormat("BackupSet Copy location\t\t: {0}\r\n", ReplicaFolder);
                strBuilder.AppendFormat("BackupSet Copy transport document\t: {0}\r\n", ReplicaTransportPath);
                strBuilder.AppendFormat("Create time\t\t\t: {0}\r\n", timeStamp);
                strBuilder.AppendFormat("Created by extension\t\t: {0}\r\n", PluginName);
                // Printed only when verification has both a time other than the DateTime(0) "not
                // set" value and a non-empty result string.
                if (VerifyTime != new DateTime(0) && !string.IsNullOrEmpty(VerifyString))
                {
                    strBuilder.AppendFormat("Verification result\t\t\t: {0}\r\n", VerifyString);
                }
            }
            catch
            {
            }

            return strBuilder.ToString();
        }

        #endregion

        #region Virtual Events

        /// <summary>
        /// The default requests new restore locations. Overrides must assign setNewLocations, since
        /// it is an out parameter.
        /// </summary>
        public virtual void OnBeforePreRestore(List<VssWriter> writerRestoreList, out bool setNewLocations)
        {
            // Do nothing by default
            setNewLocations = true;
        }

        /// <summary>
        /// Intentionally empty. Derived sets override it to react after a restore completes.
        /// </summary>
        public virtual void OnAfterPostRestore(Boolean backupSucceeded)
        {
            // Do nothing by default
        }

        #endregion

        #endregion

        #endregion
    }

    #endregion

    /// <summary>
    /// Derives from MarshalByRefObject, so remote callers get a proxy and SubmitServiceCommand runs
    /// inside the hosting process.
    /// </summary>
    public class CommandService : MarshalByRefObject
    {
        public delegate void RegisterCommandServiceHandler(object sender, RemoteServiceCommandArgs e);
        /// <summary>
        /// Static, so one subscription by the host receives commands from whichever instance the
        /// remoting layer creates.
        /// </summary>
        public static event RegisterCommandServiceHandler InvokeServiceHost;

        public void SubmitServiceCommand(int commandType, string commandArgList)
        {
            RemoteServiceCommandArgs args = new RemoteServiceCommandArgs(commandType, commandArgList);
            // With no subscriber the command is dropped silently and the caller gets no
            // indication.
            if (InvokeServiceHost != null)
            {
                // Handlers run synchronously on the remoting call's thread, so the remote caller
                // waits until they finish.
                InvokeServiceHost(this, args);
            }
        }
    }
}
