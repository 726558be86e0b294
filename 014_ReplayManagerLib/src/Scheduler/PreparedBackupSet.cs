/*
 * Stores a composite backup set on disk as a binary-serialized BackupSet_<request>.info file under
 * the configured data path, can mirror it to a replication folder, and reads such files back.
 * OpenSet must run first: it records the plugin name and creates the application and replica
 * folders, and StoreBackupSet writes only once the set is open. RemoveBackupSet and
 * DestroyBackupSet delete child transport files and the parent's info files. The static restore
 * methods deserialize those files; only RestoreBackupSets uses the binder, which maps four listed
 * type names onto PreparedBackupSet. Two comparers order sets by creation time or subject, and a
 * locker takes a named IPC semaphore keyed by the set's request id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting;
using ReplayManagerLib.Common;
using ReplayManagerLib.Communication;
using Microsoft.Win32;
using ReplayManagerCommon.Common;
using Galnoren.Common.Logging;

namespace ReplayManagerLib.Scheduler
{
    /// <summary>
    /// Serialization binder for backward compatability with .NET 1.1
    /// </summary>
    public class BackupSetSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Type names are matched case-insensitively, and the assembly name is ignored for them, so
        /// any of the four listed names loads as PreparedBackupSet.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (string.Compare(typeName, "RMSExchange2003.BackupSet.RMSExchange2003BackupSet", true) == 0 ||
                string.Compare(typeName, "RMSHyperV.HyperVBackupSet", true) == 0 ||
                string.Compare(typeName, "RMSSqlServer2005.RMSSQL2005BackupSet", true) == 0 ||
                string.Compare(typeName, "RMSVolumes.VolumesBackupSet", true) == 0)
            {
                return typeof(PreparedBackupSet);
            }
            // Every other name resolves through Type.GetType with an assembly-qualified "type,
            // assembly" string, which gives null when the type cannot be found.
            return System.Type.GetType(string.Format("{0}, {1}",
                typeName, assemblyName));
        }
    }

    /// <summary>
    /// Description of PreparedBackupSet.
    /// </summary>
    [Serializable()]
    public class PreparedBackupSet : ScheduledBackupSet
    {
        /// <summary>
        /// Set when the object is constructed. Binary deserialization skips field initializers, so
        /// a restored set keeps the stamp that was written to its file.
        /// </summary>
        protected DateTime creationStamp = DateTime.Now;
        /// <summary>
        /// new DateTime(0) equals DateTime.MinValue and means that no successful completion has
        /// been recorded yet.
        /// </summary>
        protected DateTime successStamp = new DateTime(0);
        /// <summary>
        /// Child sets belong to this set: RemoveBackupSet deletes their transport files, and
        /// DestroyBackupSet empties this list.
        /// </summary>
        protected List<ScheduledBackupSet> scheduledBackupSet = new List<ScheduledBackupSet>();
        protected List<Guid> failedBackupSet = new List<Guid>();
        protected int runtimeAppId = 0;

        /// <summary>
        /// List of application based backup sub sets
        /// </summary>
        public List<ScheduledBackupSet> BackupSets
        {
            get { return scheduledBackupSet; }
            // If null is assigned here, RemoveBackupSet logs the resulting exception and returns
            // false, and DestroyBackupSet deletes nothing.
            set { scheduledBackupSet = value; }
        }

        /// <summary>
        /// Property to the runtime application id
        /// </summary>
        public int RunTimeAppID
        {
            get { return runtimeAppId; }
            set { runtimeAppId = value; }
        }

        /// <summary>
        /// Set or return the last successful backup completion time
        /// </summary>
        public DateTime TimeSuccess
        {
            get { return successStamp; }
            set { successStamp = value; }
        }

        /// <summary>
        /// Return the time the backup set was created
        /// </summary>
        public DateTime TimeCreated
        {
            // There is no setter; the value comes only from construction or from deserialization.
            get { return creationStamp; }
        }

        /// <summary>
        /// empty failed backup set list
        /// </summary>
        public List<Guid> FailedBackupSet
        {
            get
            {
                // The field can be null after deserialization when the stored data lacked it,
                // because initializers do not run then; an empty list is created on first access.
                if (failedBackupSet == null)
                    failedBackupSet = new List<Guid>();
                return failedBackupSet;
            }
        }

        /// <summary>
        /// Post Backup Check
        /// </summary>
        /// <returns></returns>
        public override BackupResult PostBackupCheck()
        {
            // Returns Success unconditionally. This class does no post-backup verification, and
            // its other check overrides below likewise always pass.
            return BackupResult.Success;
        }

        /// <summary>
        /// PreRestoreCheck
        /// </summary>
        /// <returns></returns>
        public override bool PreRestoreCheck()
        {
            return true;
        }

        /// <summary>
        /// PostRestoreCheck
        /// </summary>
        /// <returns></returns>
        public override bool PostRestoreCheck()
        {
            return true;
        }

        /// <summary>
        /// PreBackupCheckResources
        /// </summary>
        /// <returns></returns>
        public override bool PreBackupCheckResources()
        {
            return true;
        }

        /// <summary>
        /// PreBackupCheckPostResources
        /// </summary>
        /// <returns></returns>
        public override bool PreBackupCheckPostResources()
        {
            return true;
        }

        /// <summary>
        /// Copy one backup set
        /// </summary>
        /// <returns></returns>
        public virtual ScheduledBackupSet Copy()
        {
            // An empty plugin name means no plugin has been recorded by OpenSet, so there is no
            // type to construct.
            if (PluginName == "")
                return null;

            // Builds a new instance of the plugin's own backup set type by name; this set's
            // children, timestamps and failure list are not carried over.
            ScheduledBackupSet cloneSet = (ScheduledBackupSet)BackupSetBuilderHelper.ConstructBackupSet(PluginName);

            // failure to create a backup set
            if (cloneSet == null)
                return null;

            // set local object
            if (cloneSet.OpenSet(PluginName))
            {
                // Settings are copied only if the new set opens; when OpenSet returns false, the
                // unconfigured instance is still returned rather than null.
                cloneSet.PostParams = PostParams;
                cloneSet.BackupDefFlags = BackupDefFlags;
                cloneSet.BackupContext = BackupContext;
                cloneSet.NotifyOnBackup = NotifyOnBackup;
                cloneSet.DeleteBackupSet = DeleteBackupSet;
                cloneSet.DeleteBackupOption = DeleteBackupOption;
                cloneSet.DeleteBackupDays = DeleteBackupDays;
                cloneSet.DeleteBackupSnaps = deleteBackupSnaps;
                cloneSet.VolumeBasedBackup = VolumeBasedBackup;
                cloneSet.BackupSubject = BackupSubject;

                // Only the selection list that matches the backup mode is copied: volume-based
                // sets get the volume list, and all others get the component list.
                if (cloneSet.VolumeBasedBackup)
                    cloneSet.VolumeListSelected = VolumeListSelected;
                else
                    cloneSet.ComponentsListSelected = ComponentsListSelected;
            }

            return cloneSet;
        }

        /// <summary>
        /// Open this backup set
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        public override bool OpenSet(string appType)
        {
            // Non-forced open: a set that is already open keeps its existing plugin name and
            // folders.
            return OpenSet(appType, false);
        }

        /// <summary>
        /// Open the backup set
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        public bool OpenSet(string appType, bool force)
        {
            // Initialization runs on the first call, or on any call with force set to true.
            if (force || !openFlag)
            {
                // Folders are built from appType with leading and trailing backslashes trimmed.
                // For example, data path D:\Data with appType "\Plugin\" gives D:\Data\Plugin\,
                // and the trailing backslash lets file names be appended directly.
                openFlag = true;
                // set the plugin type
                PluginName = appType;

                // set location to store the backup set
                ApplicationFolder = string.Format("{0}\\{1}\\",
                   XmlConfig.GetDataPath(), appType.Trim(new char[] { '\\' }));

                // see if the path exists ... create if it does no
                if (!Directory.Exists(ApplicationFolder))
                    Directory.CreateDirectory(ApplicationFolder);

                // Setting up the replica folder is best-effort: a failure is logged as a warning
                // and the open still succeeds.
                try
                {
                    // if replication is being used
                    string replPath = XmlConfig.GetReplicationPath();
                    // ReplicaFolder is assigned only when a replication path is configured and
                    // already exists; otherwise it keeps its previous value.
                    if (!string.IsNullOrEmpty(replPath) && Directory.Exists(replPath))
                    {
                        ReplicaFolder = string.Format("{0}\\{1}\\",
                            replPath, appType.Trim(new char[] { '\\' }));

                        // see if the path exists ... create if it does no
                        if (!Directory.Exists(ReplicaFolder))
                            Directory.CreateDirectory(ReplicaFolder);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteEventWarning("Error accessing backup set copy path.\r\n\r\nError Message:\r\n{0}", ex.Message);
                    Logger.WriteLog("Error accessing backup set copy path: {0}", ex.ToString());
                }
            }

            // True once the set has been opened, on this call or an earlier one.
            return openFlag;
        }

        /// <summary>
        /// Write this backup set out to the filesystem
        /// </summary>
        /// <returns></returns>
        public virtual bool StoreBackupSet()
        {
            // Serializes the whole object, including its child list, over any earlier file in
            // ApplicationFolder; FileShare.Read lets readers open the file while it is being
            // written.
            try
            {
                // if path has been established
                if (openFlag)
                {
                    using (FileStream fileInfo = new FileStream(
                        // open it for write access, delete existing
                        string.Format("{0}BackupSet_{1}.info",
                            ApplicationFolder, backupRequest),
                        FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        // create an instance of the Binary formatter class
                        BinaryFormatter binFormat = new BinaryFormatter();
                        binFormat.Serialize(fileInfo, this);
                    }
                    // if replication is being used
                    try
                    {
                        // The replica copy is attempted only for a non-empty ReplicaFolder that
                        // still exists. Its failure is reported but leaves the result true,
                        // because the local file is already written.
                        if (ReplicaFolder.Length > 0)
                        {
                            try
                            {
                                // "local\..\backupset_X"
                                if (Directory.Exists(ReplicaFolder))
                                {
                                    using (FileStream fileInfo = new FileStream(
                                        // open it for write access, delete existing
                                        ReplicaFolder + "BackupSet_" + backupRequest.ToString() + ".info",
                                        FileMode.Create, FileAccess.Write, FileShare.Read))
                                    {
                                        // create an instance of the Binary formatter class
                                        BinaryFormatter binFormat = new BinaryFormatter();
                                        binFormat.Serialize(fileInfo, this);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                BackupSetReport("Initialize", "Backup set stored, store failed for set replica: {0}",
                                    ex.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached when reading ReplicaFolder itself throws; this is logged as an
                        // error and the method still returns true.
                        Logger.WriteEventError("Error accessing backup set copy path. Unable to save backup copy.\r\n\r\nError Message:\r\n{0}", ex.Message);
                        Logger.WriteLog("Error accessing backup set copy path: {0}", ex.ToString());
                    }
                    BackupSetReport("Initialize", "Backup set stored successfully");

                    return true;
                }
                else
                {
                    // A set that is not open writes nothing and returns false.
                    BackupSetReport("Initialize", "Backup set store failed: Application error.");
                }
            }
            catch (Exception ex)
            {
                // A failure writing the local file is reported, and its message is kept in
                // ErrorString for callers.
                BackupSetReport("Initialize", "Backup set store failed: {0}", ex.ToString());
                ErrorString = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Remove a sub backup set and store this backup set
        /// </summary>
        /// <param name="setToRemove"></param>
        /// <returns></returns>
        public virtual bool RemoveBackupSet(ScheduledBackupSet setToRemove)
        {
            // Files are deleted and the parent is re-stored only when the child was found in the
            // list, which List.Remove decides by Equals; an unknown child returns false and leaves
            // the disk untouched. The result otherwise is StoreBackupSet's own.
            try
            {
                // remove from collection
                if (scheduledBackupSet.Remove(setToRemove))
                {
                    // delete the file
                    if (File.Exists(setToRemove.TransportPath))
                        File.Delete(setToRemove.TransportPath);
                    // delete replica
                    if (setToRemove.ReplicaTransportPath.Length > 0)
                        if (File.Exists(setToRemove.ReplicaTransportPath))
                            File.Delete(setToRemove.ReplicaTransportPath);

                    // store parent
                    return StoreBackupSet();
                }
            }
            catch (Exception ex)
            {
                // Failures in deleting files or storing are logged at debug level and give false,
                // although the child may already be gone from the list.
                Logger.WriteLogDebug("RemoveBackupSet exception: {0}", ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// get replication registry info
        /// </summary>
        public static string ReplicateRegistry
        {
            get
            {
                // Reads and writes the same replication setting that OpenSet and DestroyBackupSet
                // consult.
                return XmlConfig.GetReplicationPath();
            }
            set
            {
                XmlConfig.SetReplicationPath(value);
            }
        }

        /// <summary>
        /// Restore a previously created backup set hander
        /// </summary>
        /// <param name="appType"></param>
        /// <param name="backupSet"></param>
        /// <returns></returns>
        public static object RestoreBackupSet(string appType, Guid backupSet)
        {
            // Reads only from the local data folder, never the replica, and uses no custom binder,
            // so only types that resolve normally can load.
            try
            {
                // try to open it
                string appFolder = string.Format("{0}\\{1}\\", XmlConfig.GetDataPath(), appType.Trim(new char[] { '\\' }));
                // If the folder is missing, execution falls through to return null.
                if (Directory.Exists(appFolder))
                {
                    using (FileStream fileInfo = new FileStream(
                        string.Format("{0}BackupSet_{1}.info",
                            appFolder, backupSet.ToString()),
                        FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // create an instance of the Binary formatter class
                        BinaryFormatter binFormat = new BinaryFormatter();
                        return binFormat.Deserialize(fileInfo);
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // some file caused problems, skip
                return null;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a corrupt file or an unresolved type, is logged and
                // also gives null, so null alone does not show why nothing loaded.
                Logger.WriteLogDebug("RestoreBackupSet exception: {0}", ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Restore all previously saved backup set handlers
        /// </summary>
        /// <param name="appType"></param>
        /// <returns></returns>
        public static ArrayList RestoreBackupSets(string appType)
        {
            // The method always returns a list, possibly empty; its items are whatever objects
            // deserialization produced.
            ArrayList backupSetArraylist = new ArrayList();

            try
            {
                // try to open it
                string appFolder = string.Format("{0}\\{1}\\", XmlConfig.GetDataPath(), appType.Trim(new char[] { '\\' }));
                if (Directory.Exists(appFolder))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(appFolder);
                    // find all .info files
                    FileInfo[] arrayFiles = dirInfo.GetFiles("BackupSet_*.info");
                    Logger.WriteLog("Read {0} files from {1}", arrayFiles.Length, appFolder);
                    foreach (FileInfo backupSetInfo in arrayFiles)
                    {
                        using (FileStream fileInfo = new FileStream(backupSetInfo.FullName,
                            FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // create an instance of the Binary formatter class
                            BinaryFormatter binFormat = new BinaryFormatter();
                            // The binder lets files that name the four listed types load as
                            // PreparedBackupSet.
                            binFormat.Binder = new BackupSetSerializationBinder();
                            // Each deserialization has its own try, so one unreadable file is
                            // logged and skipped while the rest still load.
                            try
                            {
                                backupSetArraylist.Add(binFormat.Deserialize(fileInfo));
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLog("Error: {0}", ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-file try, such as a file that cannot be opened, ends
                // the scan; sets already read are still returned.
                Logger.WriteLogDebug("RestoreBackupSets exception: {0}", ex.ToString());
            }
            return backupSetArraylist;
        }

        /// <summary>
        /// Destroy a backup set and local store
        /// </summary>
        /// <param name="appType"></param>
        /// <param name="backupSet"></param>
        public static void DestroyBackupSet(string appType, PreparedBackupSet backupSet)
        {
            try
            {
                // remove sub backup sets
                for (int x = backupSet.BackupSets.Count - 1; x >= 0; x--)
                {
                    // Iterates backwards because each successful removal shrinks the list and
                    // would shift the indexes of a forward loop. Each removal also re-stores the
                    // parent's info file, and that file is deleted below.
                    backupSet.RemoveBackupSet(backupSet.BackupSets[x]);
                }

                // try to open it
                string appFolder = string.Format("{0}\\{1}\\", XmlConfig.GetDataPath(), appType.Trim(new char[] { '\\' }));
                if (Directory.Exists(appFolder))
                {
                    // appType only picks the folder; the file itself is named by the set's
                    // BackupRequest.
                    string backupInfoFile = string.Format("{0}BackupSet_{1}.info", appFolder, backupSet.BackupRequest);
                    if (File.Exists(backupInfoFile))
                    {
                        File.Delete(backupInfoFile);
                    }
                }

                // The replica file is found from the current replication setting, not from the
                // ReplicaFolder stored on the set.
                string backupSetCopyPath = XmlConfig.GetReplicationPath();
                if (!string.IsNullOrEmpty(backupSetCopyPath))
                {
                    string replicaFolder = string.Format("{0}\\{1}\\", backupSetCopyPath, appType.Trim(new char[] { '\\' }));
                    if (Directory.Exists(replicaFolder))
                    {
                        string replicaInfoFile = string.Format("{0}BackupSet_{1}.info", replicaFolder, backupSet.BackupRequest);
                        if (File.Exists(replicaInfoFile))
                        {
                            File.Delete(replicaInfoFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception at any step skips the remaining deletions and is only logged.
                Logger.WriteLogDebug("DestroyBackupSet exception: {0}", ex.ToString());
            }
        }
    }

    public class PreparedBackupSetSorter : IComparer
    {

        /// <summary>
        /// Ascending by TimeCreated, so the oldest set comes first; items that are not
        /// PreparedBackupSet make the cast throw.
        /// </summary>
        public int Compare(object x, object y)
        {
            // since we want the oldest line up first do it this way
            return DateTime.Compare(((PreparedBackupSet)x).TimeCreated,
                ((PreparedBackupSet)y).TimeCreated);
        }
    }

    public class PreparedBackupSetNameSorter : IComparer
    {

        public int Compare(object x, object y)
        {
            // String.Compare here is culture-sensitive and case-sensitive, and a null subject
            // sorts before any non-null one.
            return String.Compare(((PreparedBackupSet)x).BackupSubject,
                ((PreparedBackupSet)y).BackupSubject);
        }
    }

    public class PreparedBackupSetLocker
    {
        /// <summary>
        /// Semaphore the provided backup set
        /// </summary>
        /// <param name="backupSet"></param>
        /// <param name="lockWaitTimeSec"></param>
        /// <returns></returns>
        public static IntPtr LockBackupSet(PreparedBackupSet backupSet, int lockWaitTimeSec)
        {
            if (backupSet == null)
            {
                Logger.WriteLogDebug("LockBackupSet called with bad parameters");
                // A null set gets IntPtr.Zero without any attempt to lock.
                return IntPtr.Zero;
            }

            // The semaphore is named by the request id, so every caller locking the same set
            // contends on one name; lockWaitTimeSec becomes the wait timeout in seconds.
            IntPtr lockHandle = IPCSemaphore.TakeSemaphore(backupSet.BackupRequest.ToString(),
                new TimeSpan(0, 0, lockWaitTimeSec));


            Logger.WriteLogDebug("LockBackupSet lock handle [{0}] set id [{1}]", lockHandle, backupSet.BackupRequest.ToString());

            // The returned handle is the one to pass to UnLockBackupSet.
            return lockHandle;
        }

        /// <summary>
        /// Free the provided backup set
        /// </summary>
        /// <param name="lockHandle"></param>
        public static void UnLockBackupSet(IntPtr lockHandle)
        {
            Logger.WriteLogDebug("UnLockBackupSet lock handle [{0}]", lockHandle);

            // Releases one count on the semaphore behind the handle.
            IPCSemaphore.GiveSemaphore(lockHandle, 1);
        }
    }
}
