/*
 * Adapts a VSS-driven backup and restore host to Exchange Server, with separate paths for Exchange
 * 2010/2013 (individual databases, replicated copies) and for older versions (storage groups with
 * their mailbox and public stores). Before a backup it counts which selected components are usable
 * on this node, and afterwards it can verify the databases. A restore runs through
 * InitRestoreCheck, which blocks on active replication, and then OnBeforePreRestore. That method
 * marks items overwritable, dismounts them and moves existing files aside, recording the names and
 * folders in instance fields. OnAfterPostRestore reads those fields to remount the items and
 * delete the moved files, so both calls must run on the same instance and in that order.
 * PostRestoreCheck then reports the flag the cleanup step left behind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Resources;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

using Microsoft.Win32;

using ReplayManager.Data.Model;

using Galnoren.Common.Logging;

using ReplayManagerCommon.Common;
using ReplayManagerCommon.Licensing;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.VSS;

using ReplayManagerRequestor;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;

namespace RMSExchange
{
    /// <summary>
    /// One instance carries per-operation state between host callbacks: dismounted item names,
    /// folders of moved files and the post-restore result. The two Prep methods also cache the
    /// writers and options they are given.
    /// </summary>
    public class RMSExchangePlugin
        : ReplayManagerExtension
    {
        #region Constants

        internal const string ReplayManagerServiceName = "ReplayManager";

        /// <summary>
        /// IsLicensed uses these two as license product codes: ProductType keys this extension's
        /// own record, and BaseProductType is the license checked first.
        /// </summary>
        internal const string ProductType = "CVEX3";
        internal const string BaseProductType = "CVSSP";
        /// <summary>
        /// These two values are stored in PrepMode to record which preparation hook ran most
        /// recently.
        /// </summary>
        private const string STR_PrepGatherVolumeInfo = "PrepGatherVolumeInfo";
        private const string STR_PrepRestoreComponents = "PrepRestoreComponents";
        /// <summary>
        /// This is the only writer name that WriterNames reports.
        /// </summary>
        internal const string WriterName = "Microsoft Exchange Writer";
        /// <summary>
        /// Besides describing the product, IsLicensed uses this text as the marker stored in the
        /// license record. A record equal to it means the extension is already registered under the
        /// base license.
        /// </summary>
        internal const string ProductDescription = "Replay Manager Extension for Exchange Server";
        /// <summary>
        /// This is the key under which the constructor registers the command handler factory, and
        /// it is also returned by ApplicationName.
        /// </summary>
        internal const string applicationName = "ExchangeServer";
        internal const int applicationId = 4;

        #endregion

        #region Private Fields

        /// <summary>
        /// This holds the most recently constructed plugin. The constructor sets it on every
        /// construction.
        /// </summary>
        internal static RMSExchangePlugin instance;
        /// <summary>
        /// Every construction replaces this shared resource manager, so all instances read
        /// resources through the latest one.
        /// </summary>
        internal static ResourceManager localeManager;
        
        #endregion

        /// <summary>
        /// PrepGatherVolumeInfo and PrepRestoreComponents fill these three fields. Each field holds
        /// whatever the most recent prep call stored.
        /// </summary>
        ReadOnlyCollection<VssWriter> AllWriters;
        private string Options;
        private string PrepMode = string.Empty;

        /// <summary>
        /// Steps run in this order: load resources, register the handler factory if the service
        /// process is the host, publish the instance, then queue the license check. The check runs
        /// on a thread-pool thread, so the constructor can return before it finishes.
        /// </summary>
        public RMSExchangePlugin()
        {
            // Retrieve the application locale manager
            localeManager = new ResourceManager("RMSExchange.Resources.Resource", Assembly.GetExecutingAssembly());
            
            // Make sure we are running under the service
            if (AppDomain.CurrentDomain.FriendlyName == "ReplayManagerService.exe")
            {
                // Register handler factory for commands
                CommandProcessor.RegisterHandlerFactory(applicationName, typeof(RMSExchange.RequestHandlers.HandlerFactory));
            }
            instance = this;

            // IsLicensed ignores its state argument, so the callback receives null here.
            ThreadPool.QueueUserWorkItem(new WaitCallback(IsLicensed));
        }

        public override string Name
        {
            get { return "Exchange Server"; }
        }

        public override string ApplicationName
        {
            get { return applicationName; }
        }

        public override int ApplicationID
        {
            get { return applicationId; }
        }

        public override string Description
        {
            get { return ProductDescription; }
        }

        /// <summary>
        /// This reports availability when any of the three Exchange setup keys exists; OpenSubKey
        /// returns null for a missing key. A SecurityException counts as available, any other
        /// exception as unavailable, and no key found as unavailable.
        /// </summary>
        public override bool IsPluginAvailable()
        {
            try
            {
                // make sure exchange is installed
                if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Exchange\Setup") != null
                    || Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ExchangeServer\v14\Setup") != null
                    || Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ExchangeServer\v15\Setup") != null)
                    return true;
            }
            catch (System.Security.SecurityException ex)
            {
                Logger.WriteLog("SecurityException caught: {0}", ex);
                return true;  // We'll assume it's available since we had a security problem.
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception caught: {0}", e);
                return false;
            }

            return false;
        }

        /// <summary>
        /// A new one-element list is built on every read, so a caller that changes the list cannot
        /// affect later reads.
        /// </summary>
        public override IList<string> WriterNames
        {
            get 
            {
                List<String> writers = new List<string>(1);
                writers.Add(WriterName);
                return writers;
            }
        }

        /// <summary>
        /// OnAfterPostRestore sets this flag and PostRestoreCheck returns it. It stays false until
        /// a restore reaches its cleanup step.
        /// </summary>
        private bool postRestoreStatus = false;
        /// <summary>
        /// OnBeforePreRestore fills this with the PreRestore_ folders it creates.
        /// OnAfterPostRestore deletes them only when every remount succeeds.
        /// </summary>
        private List<string> backupDirectories = new List<string>(0);

        /// <summary>
        /// OnBeforePreRestore clears and refills these lists with everything it tried to dismount.
        /// OnAfterPostRestore mounts databases first, then storage groups.
        /// </summary>
        private List<string> dismountStorageGroups = new List<string>(0);
        private List<string> dismountDatabases = new List<string>(0);
        /// <summary>
        /// This value is passed to StorageGroupDismount in the pre-2010 restore path. Mounting uses
        /// its own separate 600 value in OnAfterPostRestore.
        /// </summary>
        private int dismountTimeout = 600;

        /// <summary>
        /// The settings built from the set and the restore point decide whether verification runs.
        /// When it is off, the result is NotVerified and no database is touched.
        /// </summary>
        public override BackupResult PostBackupCheck(BackupSet backupSet, RestorePoint restorePoint)
        {
            Util.ExchangeVerificationSettings settings = new Util.ExchangeVerificationSettings(backupSet, restorePoint);
            if (settings.Verify)
            {
                Logger.WriteLog("Starting Verification");
                Processes.DbVerification process = new Processes.DbVerification();
                return process.VerifyDatabases(settings, backupSet, restorePoint);
            }

            return BackupResult.NotVerified;
        }


        #region Pre Backup Check

        /// <summary>
        /// This counts the selected components that can be backed up here and maps the count to
        /// Everything, None or Something. For example, 3 selected and 2 available gives Something;
        /// 3 of 3 gives Everything.
        /// </summary>
        public override NodeComponentAvailability PreBackupCheckResources(BackupSet backupSet)
        {
            NodeComponentAvailability ret = 0;
            int available = 0;

            Util.ExchangeInfo info = Util.ExchangeInfo.InitExchangeInfo();
            foreach (BackupSetComponentInfo compInfo in backupSet.SelectedComponents)
            {
                // On 2010/2013 a component counts only when its database is the local primary
                // copy. Secondary copies are logged and not counted.
                if (Util.ExchangeInfo.IsExchange2010 || Util.ExchangeInfo.IsExchange2013)
                {
                    //Check For Active Copy
                    Logger.WriteLogDebug("Interrogating 2010/2013 Exchange Databases.");
                    if (Util.ExchangeInfo.IsDatabaseLocalPrimary(compInfo.Name) == false)
                        Logger.WriteLog("Exchange database '{0}' is a secondary copy.", compInfo.Name);
                    else
                    {
                        Logger.WriteLog("Exchange database '{0}' is primary.", compInfo.Name);
                        available++;
                    }
                }
                else
                {
                    Logger.WriteLogDebug("Interrogating non 2010/2013 Exchange Databases.");
                    // On a cluster whose Exchange resource for this component is on another node,
                    // the break leaves the whole component loop. Components after it are then
                    // neither examined nor counted.
                    if (ClusterUtil.IsClustered() && ClusterUtil.IsExchangeResourceLocal(compInfo.ServerInstance) == false)
                    {
                        Logger.WriteLog("Clustered Exchange resource [{0}] is not available on this node.", compInfo.Name);
                        break;
                    }

                    // Check if any databases are not mounted
                    List<Util.MailboxStore> tmpMailboxStores = new List<Util.MailboxStore>();
                    HashSet<string> tmpStorageGroups = new HashSet<string>();
                    foreach (Util.ExchStorageGroupInfo sg in info.StorageGroups)
                    {
                        // Skip any not being backed up since they are all inspected
                        if (String.Compare(sg.Name, compInfo.Name) != 0)
                            continue;

                        // Check all of the databases in the storage group
                        foreach (Util.MailboxStore store in sg.MailboxStoreList)
                        {
                            if (!store.MountStatus)
                            {
                                tmpMailboxStores.Add(store);
                                tmpStorageGroups.Add(sg.Name);
                            }
                        }

                        // Check all of the public stores in the storage group
                        foreach (Util.MailboxStore store in sg.PublicStoreList)
                        {
                            if (!store.MountStatus)
                            {
                                tmpMailboxStores.Add(store);
                                tmpStorageGroups.Add(sg.Name);
                            }
                        }
                        // The group still counts as available even when some of its stores are
                        // unmounted. Only the mounted stores take part in the backup, and the
                        // unmounted ones are reported below.
                        available++;
                    }

                    // Report any unmounted databases as warnings
                    if (tmpMailboxStores.Count > 0)
                    {
                        // The version string is split on spaces. If there are more than two tokens
                        // and the second starts with "6", an error event is written; otherwise a
                        // warning is logged and added to the report. Neither branch changes the
                        // available count.
                        string[] processorInfo = info.ExchangeVersion.Split(' ');
                        if (processorInfo.Length > 2 && processorInfo[1].Trim().StartsWith("6"))
                        {
                            Logger.WriteEventError("Not all databases and/or public stores are mounted for [{0}] for backupset {1} [{2}].  Preventing backup on Exchange 2003 to avoid frozen writer status", 
                                string.Join(", ", tmpStorageGroups.ToArray()), backupSet.Description, backupSet.BackupSetID);
                        }
                        else
                        {
                            Logger.WriteEventWarning("Not all databases and/or public stores are mounted for [{0}] for backupset {1} [{2}].  Continuing with mounted stores only.  If unmounted stores/log files are on a different volume, that volume(s) will not be included in the restore point.", string.Join(", ", tmpStorageGroups.ToArray()), backupSet.Description, backupSet.BackupSetID);
                            // Unlike the error branch, this message also goes into the report that
                            // the host collects for this operation.
                            AddToReport(string.Format("Not all databases and/or public stores are mounted for [{0}] for backupset {1} [{2}].  Continuing with mounted stores only.  During a restore, the unmounted items will not be restored.  If unmounted stores/log files are on a different volume, that volume(s) will not be included in the restore point.  ", string.Join(", ", tmpStorageGroups.ToArray()), backupSet.Description, backupSet.BackupSetID));
                        }
                    }
                }
            }

            // Checked before the zero test, so an empty selection is reported as Everything.
            if (backupSet.SelectedComponents.Count == available)
                ret = NodeComponentAvailability.Everything;
            else if (available == 0)
                ret = NodeComponentAvailability.None;
            else
                ret = NodeComponentAvailability.Something;

            // The count can exceed the selection size when several storage groups share a
            // component's name. That case falls into Something, not Everything.
            Logger.WriteLog("Found [{0}] of [{1}] Resources", available, backupSet.SelectedComponents.Count);

            return ret;
        }
        #endregion

        #region Post Restore
        /// <summary>
        /// The flag is reset first, so any early return leaves PostRestoreCheck reporting false. A
        /// failed backup returns at once, leaving items dismounted and moved files in place. Any
        /// remount failure also returns before cleanup, so the PreRestore_ folders stay on disk for
        /// manual recovery.
        /// </summary>
        public override void OnAfterPostRestore(RestorePoint restorePoint, bool backupSucceeded)
        {
            postRestoreStatus = false;
            if (!backupSucceeded)
                return;

            if (restorePoint != null)
            {
                // These lines mount the databases and/or storagegroups if they were dismounted
                if (dismountStorageGroups != null || dismountDatabases != null)
                {
                    // The log line states each mount waits up to this many seconds. Databases and
                    // storage groups use the same value.
                    int mountTimeout = 600;
                    bool success = true;

                    // Start with any databases
                    if (dismountDatabases != null)
                    {
                        foreach (string database in dismountDatabases)
                        {
                            Logger.WriteLog("Mounting database [{0}] with {1} second timeout", database, mountTimeout);
                            Processes.MountDatabase pm = new Processes.MountDatabase(database, mountTimeout);
                            pm.RunProcess();
                            if (!pm.Status)
                            {
                                Logger.WriteLog("Unable to mount [{0}]", database);
                                success = false;
                            }
                        }
                    }

                    // Now the storagegroups
                    if (dismountStorageGroups != null)
                    {
                        foreach (string storagegroup in dismountStorageGroups)
                        {
                            Logger.WriteLog("Mounting storage group [{0}] with {1} second timeout", storagegroup, mountTimeout);
                            Processes.MountStorageGroup pm = new Processes.MountStorageGroup(storagegroup, mountTimeout);
                            pm.RunProcess();
                            if (!pm.Status)
                            {
                                Logger.WriteLog("Unable to mount [{0}]", storagegroup);
                                success = false;
                            }
                        }
                    }

                    // Every item gets a mount attempt before this check, so one failure does not
                    // skip the remaining mounts.
                    if (!success)
                    {
                        Logger.WriteLog("Not all items could be mounted! Leaving backed up files in place.");
                        return;
                    }
                }
            }

            try
            {
                // If we've declared success, delete the backup files we pre-moved off in OnBeforePreRestore()
                postRestoreStatus = true;
                foreach (string bdir in backupDirectories)
                {
                    // The recursive delete removes the whole PreRestore_ folder, including every
                    // file moved into it.
                    if (Directory.Exists(bdir))
                        Directory.Delete(bdir, true);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error cleaning up temporary backup files. {0}", ex);
            }
        }
        #endregion

        #region Post Restore Check
        /// <summary>
        /// This returns the flag left by the most recent OnAfterPostRestore on this instance, or
        /// false if that method has never run.
        /// </summary>
        public override bool PostRestoreCheck(RestorePoint restorePoint)
        {
            return postRestoreStatus;
        }
        #endregion Post Restore Check

        #region Execution


        /// <summary>
        /// This returns the needed components that are not present. On 2010/2013 a component is
        /// found when a non-copy database matches its display name case-insensitively and is
        /// mounted, or offlineIsOk is set. Older versions match the storage group name exactly and
        /// need any mailbox or public store to be mounted or offline-acceptable. A replication
        /// problem is reported through progress.ProcessFailed, but the missing list is still
        /// returned.
        /// </summary>
        public override List<ComponentInfo> CheckForMissingComponents(List<ComponentInfo> neededComponents, ServiceProgressReporter progress, bool offlineIsOk)
        {

            Logger.WriteLogDebug("Begin Checking for needed Components [{0}] components  ", neededComponents.Count);
            bool found = false;
            List<ComponentInfo> missingComponents = new List<ComponentInfo>();
            Util.ExchangeInfo info = Util.ExchangeInfo.InitExchangeInfo();

            if (info == null)
            {
                // A null info object stops the check with an exception rather than reporting every
                // component as missing.
                throw new Exception("Error retrieving Exchange Component information.");
            }

            foreach (ComponentInfo compInfo in neededComponents)
            {
                found = false;
                Logger.WriteLogDebug("Checking for  Needed Component {0} ", compInfo.Name);
                if (Util.ExchangeInfo.IsExchange2010 || Util.ExchangeInfo.IsExchange2013)
                {
                    foreach (Util.MailboxStore ms in info.MailboxDatabases)
                    {
                        if (String.Compare(ms.Name, compInfo.DisplayName, StringComparison.InvariantCultureIgnoreCase) == 0 && (ms.MountStatus || offlineIsOk) && !ms.IsDatabaseCopy)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                else //this is for Exchange 2003, 2007
                {
                    if (info.StorageGroups == null)
                    {
                        // This returns null, not an empty list, when no storage group data exists,
                        // so callers must handle both results.
                        return null;
                    }

                    foreach (Util.ExchStorageGroupInfo sgInfo in info.StorageGroups)
                    {
                        // This comparison is case-sensitive, unlike the case-insensitive database
                        // match in the 2010/2013 branch.
                        if (String.Compare(sgInfo.Name, compInfo.DisplayName) == 0)
                        {
                            foreach (Util.MailboxStore ms in sgInfo.MailboxStoreList)
                            {
                                if (ms.MountStatus || offlineIsOk)
                                {
                                    Logger.WriteLogDebug("Found storage group db '{0}' for item '{1}'", ms.Name, compInfo);
                                    found = true;
                                    break;
                                }
                            }

                            // Each break only leaves its own inner loop, so the public stores are
                            // scanned even after a mailbox store matched. The result is the same
                            // either way.
                            foreach (Util.MailboxStore ms in sgInfo.PublicStoreList)
                            {
                                if (ms.MountStatus || offlineIsOk)
                                {
                                    Logger.WriteLogDebug("Found public store db '{0}' for item '{1}'", ms.Name, compInfo);
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                
                if (!found)
                {
                    missingComponents.Add(compInfo);
                    Logger.WriteLogDebug("Missing component {0} ", compInfo.Name);
                }
            }

            if (missingComponents.Count == 0)
                Logger.WriteLogDebug("Found all Components", missingComponents.Count, neededComponents.Count);
            else
                Logger.WriteLog("Missing {0} of {1} Components", missingComponents.Count, neededComponents.Count);

            bool retVal;
            // The copy-status check covers all needed components, including ones just found
            // missing. For example, an absent storage group is skipped there, while an absent
            // 2010/2013 database fails because it has no local copy.
            if (Util.ExchangeInfo.IsExchange2010 || Util.ExchangeInfo.IsExchange2013)
                retVal = CheckCopyStatus2010(neededComponents, progress);
            else
                retVal = CheckCopyStatus2007(neededComponents, progress);

            if (!retVal)
            {
                Logger.WriteLogDebug("CopyStatus: {0}", progress.FailureReason);
                progress.ProcessFailed(progress.FailureReason);
            }
            return missingComponents;
        }
        #endregion Validation

        /// <summary>
        /// This prepares the live system for files to be written back. For each selected component
        /// it marks the database or storage group overwritable and dismounts it. It then moves any
        /// files already in the target folders into timestamped PreRestore_ folders. Failures along
        /// the way are logged and do not stop the restore. The recorded names and folders are what
        /// OnAfterPostRestore uses to undo the dismounts and clean up.
        /// </summary>
        public override void OnBeforePreRestore(MsStorLib.VSS.Interfaces.IVssBackupComponents pBackupComponents, RestorePoint restorePoint, List<VssWriter> writerRestoreList, out bool setNewLocations)
        {
            // Handle any database dismounting and marking as overwritable
            dismountDatabases.Clear();
            // Both lists are cleared so that a second restore on the same instance does not
            // remount items from the previous one.
            dismountStorageGroups.Clear();
            BackupSet backupSet = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            IList<ComponentInfo> selectedComponents = GetSelectedComponents(writerRestoreList, backupSet, restorePoint);
            if (Util.ExchangeInfo.IsExchange2010 || Util.ExchangeInfo.IsExchange2013)
            {
                foreach (ComponentInfo compInfo in selectedComponents)
                {
                    // When restoring 1 database in a Database Availability Group (DAG) configuration,
                    // the databases on the other servers in the group need to be marked overwritable.
                    string dbName = compInfo.Name;
                    Logger.WriteLog("Marking database as overwritable {0}", dbName);
                    // Exchange servers do not apply a disk signature when creating
                    // databases. This works, but always needs to be used when restoring.
                    if (!Util.ExchangeInfo.MarkDatabaseOverwritablePS(dbName, 0))
                    {
                        if (Util.ExchangeInfo.IsExchange2010) 
                        {
                            // Fallback to CMDLET method..
                            if (!Util.ExchangeInfo.MarkDatabaseOverwritablePS(dbName, 1)) // 1 = Enable shell
                            {
                                Logger.WriteLog("Unable to mark database as overwritable {0}", dbName);
                            }
                        }
                    }

                    // The database will need to be dismounted before we attempt the restore.
                    Logger.WriteLog("Dismounting database {0}", dbName);
                    if (!Util.ExchangeInfo.DatabaseDismount(dbName))
                    {
                        Logger.WriteLog("Unable to Dismount database {0}", dbName);
                    }
                    // The name is recorded even when the dismount failed, so OnAfterPostRestore
                    // will still try to mount it.
                    dismountDatabases.Add(dbName);
                }
            }
            else
            {
                foreach (ComponentInfo compInfo in selectedComponents)
                {
                    // Exchange servers do not apply a disk signature when creating
                    // storage groups. This works, but always needs to be used when restoring.
                    string sgName = compInfo.Name;
                    Logger.WriteLog("Marking storage group overwritable {0}", sgName);
                    if (!Util.ExchangeInfo.MarkStorageGroupOverwritable(sgName))
                    {
                        Logger.WriteLog("Unable to mark Storage Group overwritable {0}", sgName);
                    }

                    // The Storage Group will need to be dismounted before we attempt the restore.
                    Logger.WriteLog("Dismounting storage group {0}", sgName);
                    if (!Util.ExchangeInfo.StorageGroupDismount(sgName, dismountTimeout))
                    {
                        Logger.WriteLog("Unable to Dismount Storage Group {0}", sgName);
                    }
                    // As with databases, the storage group is recorded regardless of the dismount
                    // result.
                    dismountStorageGroups.Add(sgName);
                }
            }

            // Refresh configuration as we modified it
            Util.ExchangeInfo.InitExchangeInfo();

            // This is true only on the pre-2010 path with at least one selected storage group. The
            // 2010/2013 path never fills dismountStorageGroups, so it always yields false.
            setNewLocations = (dismountStorageGroups.Count > 0);

            // Backup files in the directories where we're going to copy DB files
            List<string> restoreDirectories = new List<string>(0);
            // This builds the distinct set of restore target folders from the descriptors of every
            // non-excluded component in every non-excluded writer. A descriptor is skipped when
            // its lowercased "RestorePath\Filespec" equals one of the writer's exclude entries.
            // For example, "D:\DB" with "*.log" is skipped if an exclude entry reads
            // "d:\db\*.log". The filespec is compared as text, not as a wildcard.
            foreach (VssWriter writer in writerRestoreList)
            {
                if(writer.IsExcluded)
                    continue;

                foreach(VssComponent component in writer.Components)
                {
                    if(component.IsExcluded)
                        continue;

                    List<string> filenames = new List<string>(writer.ExcludeFiles.Count);
                    foreach(VssFileDescriptor fd in writer.ExcludeFiles)
                        filenames.Add(String.Format("{0}\\{1}", fd.RestorePath.ToLower(), fd.Filespec.ToLower()));

                    foreach (VssFileDescriptor fd in component.Descriptors)
                    {
                        // The duplicate check on restoreDirectories is exact and case-sensitive.
                        // The same folder in two casings is therefore listed twice, and the second
                        // pass finds it already empty.
                        if (!restoreDirectories.Contains(fd.RestorePath) &&
                            !filenames.Contains(String.Format("{0}\\{1}", fd.RestorePath.ToLower(), fd.Filespec.ToLower())))
                            restoreDirectories.Add(fd.RestorePath);
                    }

                    // Loop through subcomponents as well
                    foreach (VssComponent subcomponent in writer.Components)
                    {
                        if (subcomponent.IsTopLevel || subcomponent.IsSelectable)
                            continue;

                        if (!component.IsAncestorOf(subcomponent))
                            continue;

                        foreach (VssFileDescriptor fd in subcomponent.Descriptors)
                        {
                            if (!restoreDirectories.Contains(fd.RestorePath) &&
                                !filenames.Contains(String.Format("{0}\\{1}", fd.RestorePath.ToLower(), fd.Filespec.ToLower())))
                                restoreDirectories.Add(fd.RestorePath);
                        }
                    }
                }
            }

            // The folder list is reset here, so only the folders created by this restore are
            // deleted afterwards.
            if (backupDirectories == null)
                backupDirectories = new List<string>(0);
            else
                backupDirectories.Clear();

            foreach (string dir in restoreDirectories)
            {
                try
                {
                    // If the directory exists, copy off content to a extra directory..
                    if(Directory.Exists(dir))
                    {
                        // Only files directly in the folder are moved. Subfolders, including
                        // PreRestore_ folders left by earlier restores, stay where they are.
                        string[] files = Directory.GetFiles(dir, "*.*");
                        // The suffix is local time formatted as year, month, day, hour and minute,
                        // for example PreRestore_ followed by 12 digits. Two restores in the same
                        // minute therefore share one folder, and CreateDirectory accepts an
                        // existing one.
                        string backupDir = String.Format("{0}\\PreRestore_{1:yyyyMMddHHmm}", dir, DateTime.Now);
                        Directory.CreateDirectory(backupDir);
                        backupDirectories.Add(backupDir);
                        foreach(string filename in files)
                        {
                            try
                            {
                                FileInfo fiBackupContent = new FileInfo(filename);
                                // MoveTo throws if a file with that name is already in the backup
                                // folder. The catch below logs it and leaves the file where it
                                // was.
                                fiBackupContent.MoveTo(String.Format("{0}\\{1}", backupDir, fiBackupContent.Name));
                            }
                            catch(Exception ex)
                            {
                                Logger.WriteLog("Error moving file '{0}'. {1}", filename, ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one folder is logged as a warning, and the remaining folders
                    // are still processed.
                    Logger.WriteEventWarning("Unable to create temporary backup of all files prior to restore.\r\n\r\nError returned:\r\n{0}", ex.Message);
                    Logger.WriteLog("{0}", ex);
                }
            }
        }



        /// <summary>
        /// The base check runs first, and its failure ends the method. Only a resync does the
        /// replication-status check, on the restore point's components minus any the user excluded.
        /// Every other case, and any exception, returns true, so an error while checking does not
        /// block the restore.
        /// </summary>
        public override bool InitRestoreCheck(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, List<VssWriter> writerRestoreList, bool isResync, bool diskSign, Dictionary<Guid, string> pathDictionary, IProgressReporter progress)
        {
            if (!base.InitRestoreCheck(restorePoint, componentExcludeList, writerRestoreList, isResync, diskSign, pathDictionary, progress))
                return false;

            try
            {

                if (isResync)
                {
                    List<ComponentInfo> restoreComponents = RestorePointComponentInfo.GetComponentsByRestorePointID(restorePoint.RestorePointID).Cast<ComponentInfo>().ToList();

                    // Reverse restore users can explicitly exclude items that would be checked here.
                    // Copy out all components so the user sees, and then we exclude them from the lists we check.
                    List<ComponentInfo> includedComponents = new List<ComponentInfo>();
                    foreach (ComponentInfo ci in restoreComponents)
                    {
                        // A component is excluded only when caption, name and server instance all
                        // match case-insensitively. A match on name alone keeps it in the list.
                        if (componentExcludeList.Any(c => ((string.Compare(c.Caption, ci.Caption, true) == 0) && (string.Compare(c.Name, ci.Name, true) == 0) && (string.Compare(c.ServerInstance, ci.ServerInstance, true) == 0))))
                            continue;

                        includedComponents.Add(ci);
                    }

                    if (Util.ExchangeInfo.IsExchange2010 || Util.ExchangeInfo.IsExchange2013)
                        return CheckCopyStatus2010(includedComponents, progress);
                    else
                        return CheckCopyStatus2007(includedComponents, progress);
                }
            }
            catch (Exception exc)
            {
                // just swallow and log exceptions here
                Logger.WriteLog("Ex caught: {0}", exc);
            }

            return true;
        }


        #region FindMatchingComponentForRestoreUpdateFilePaths
        /// <summary>
        /// This picks the restore-side component that corresponds to the given one. An exact
        /// FullPath match is returned at once. Otherwise a regex built from the path is tried
        /// against each candidate, and the last candidate that matches wins. Without a usable GUID
        /// segment only the exact match applies.
        /// </summary>
        public override VssComponent FindMatchingComponentForRestoreUpdateFilePaths(IList<VssComponent> resComponents, VssComponent component)
        {
            VssComponent vc = null;

            // If this involves a mailbox store file path with a GUID in it, we must determine if it's really the same component.
            // The GUIDs can be generated each time an SG or store is dismounted and mounted.
            // Since we know the hierarchy of the component 1 level above the GUID, let's verify it's the same.
            string[] strPathParts = component.FullPath.Split('\\');
            int grandParentPartialPath = -1;
            // Scanning from the end, each GUID segment sets the index to the segment before it.
            // The scan stops at the first non-GUID segment after a GUID run. For "A\B\{guid}" the
            // index ends at 1 (B). A GUID in segment 0 leaves -1, so no regex is built.
            for (int i = strPathParts.Length - 1; i >= 0; i--)
            {
                Guid g;
                if (Guid.TryParse(strPathParts[i], out g))
                    grandParentPartialPath = i - 1;
                else if (grandParentPartialPath > -1)
                    break;
            }

            Regex rino;
            if (grandParentPartialPath == -1)
            {
                Logger.WriteLogDebug("Unable to make a regex object for the full path for Exchange Component [{0}]", component.FullPath);
                rino = null;
            }
            else
            {
                for (int j = 0; j < strPathParts.Length; j++)
                    strPathParts[j] = Regex.Escape(strPathParts[j]);
                // After escaping every segment, only the one before the GUID run becomes a
                // wildcard for any run of non-backslash characters. The GUID segments themselves
                // must still match literally.
                strPathParts[grandParentPartialPath] = @"[^\\]+";
                // The C# literal "\\\\" is two characters, an escaped backslash in regex syntax.
                // The example above becomes ^A\\[^\\]+\\<escaped guid>$ and is matched
                // case-insensitively.
                rino = new Regex(string.Format("^{0}$", string.Join("\\\\", strPathParts)), RegexOptions.IgnoreCase);
            }

            foreach (VssComponent c in resComponents)
            {
                if (c.FullPath == component.FullPath)
                {
                    vc = c;
                    break;
                }

                if (rino != null && rino.IsMatch(c.FullPath))
                {
                    vc = c;
                }
            }

            return vc;
        }
        #endregion

        #region CheckCopyStatus
        /// <summary>
        /// Each component must have a local copy that is the active one. No other copy of its
        /// database may be in a replicating state. The first failure returns false with
        /// progress.FailureReason set. An exception for one component is only logged, and that
        /// component counts as passing.
        /// </summary>
        private bool CheckCopyStatus2010(List<ComponentInfo> restoreComponents, IProgressReporter progress)
        {
            foreach (ComponentInfo compInfo in restoreComponents)
            {
                try
                {
                    // A new management shell is opened and disposed for each component, including
                    // when continue or return leaves the block.
                    using(Util.ExchangeManagementShellWrapper shell = new Util.ExchangeManagementShellWrapper(Util.ExchangeInfo.IsExchange2010 || Util.ExchangeInfo.IsExchange2013))
                    {
                        System.Management.Automation.Runspaces.PipelineReader<Object> PipelineReaderErrors;
                        ICollection<System.Management.Automation.PSObject> exchangeComponents;
                        System.Management.Automation.Runspaces.Command command;

                        // Locate a DB that is an active copy and is local
                        System.Management.Automation.PSObject activeDb = null;
                        string dbId = string.Empty;

                        command = new System.Management.Automation.Runspaces.Command("Get-MailboxDatabaseCopyStatus");
                        command.Parameters.Add("Identity", compInfo.Name);
                        command.Parameters.Add("Local", true);
                        exchangeComponents = shell.PipelineInvoke(command, out PipelineReaderErrors);
                        if (PipelineReaderErrors.Count > 0)
                        {
                            foreach (object o in Util.ExchangeInfo.ReadErrors(PipelineReaderErrors))
                            {
                                Logger.WriteLog("Error while Get-MailboxDatabaseCopyStatus for [{0}], error = [{1}]", compInfo.Name, o.ToString());
                            }
                        }
                        Logger.WriteLogDebug("Found [{0}] {1} of Database [{2}].", exchangeComponents.Count, (exchangeComponents.Count == 1 ? "copy" : "copies"), compInfo.Name);
                        foreach (System.Management.Automation.PSObject componentValues in exchangeComponents)
                        {
                            // Only the first local copy-status result is used as the local copy.
                            activeDb = componentValues;
                            break;
                        }

                        // Outside of a DAG (e.g. failover clusters) no local copy status may be returned,
                        // so this alternate method finds the DB in that situation.
                        // Powershell: Get-PublicFolderDatabase -Status
                        if (activeDb == null && !shell.IsHostingMode)
                        {
                            command = new System.Management.Automation.Runspaces.Command("Get-PublicFolderDatabase");
                            command.Parameters.Add("Identity", compInfo.Name);
                            command.Parameters.Add("Status", true);
                            exchangeComponents = shell.PipelineInvoke(command, out PipelineReaderErrors);
                            if (PipelineReaderErrors.Count > 0)
                            {
                                foreach (object o in Util.ExchangeInfo.ReadErrors(PipelineReaderErrors))
                                {
                                    Logger.WriteLog("Error while Get-PublicFolderDatabase for [{0}], error = [{1}]", compInfo.Name, o.ToString());
                                }
                            }
                            if (exchangeComponents.Count > 0)
                            {
                                // Found results using the alternate method
                                continue;
                            }
                        }
                        
                        if (activeDb == null)
                        {
                            string failureReason = string.Format("DB of [{0}] does not seem to be a local active copy", compInfo.Name);
                            Logger.WriteLog("Failed: {0}", failureReason);
                            progress.FailureReason = failureReason;
                            return false;
                        }

                        dbId = activeDb.Members["Identity"].Value.ToString();
                        // Object.Equals against a boxed false fails only when ActiveCopy is
                        // exactly the boolean false. A null or non-boolean value is treated as
                        // active.
                        if (Object.Equals(activeDb.Members["ActiveCopy"].Value, false))
                        {
                            string failureReason = string.Format("DB of [{0}] does not seem to be a local active copy", compInfo.Name);
                            Logger.WriteLog("Failed: {0}", failureReason);
                            progress.FailureReason = failureReason;
                            return false;
                        }

                        command = new System.Management.Automation.Runspaces.Command("Get-MailboxDatabaseCopyStatus");
                        command.Parameters.Add("Identity", compInfo.Name);
                        exchangeComponents = shell.PipelineInvoke(command, out PipelineReaderErrors);
                        if (PipelineReaderErrors.Count > 0)
                        {
                            foreach (object o in Util.ExchangeInfo.ReadErrors(PipelineReaderErrors))
                            {
                                Logger.WriteLog("Error while getting DB info for [{0}], error = [{1}]", compInfo.Name, o.ToString());
                            }
                        }
                        // When the database returns no copy status at all, the component passes.
                        if (exchangeComponents.Count == 0)
                        {
                            Logger.WriteLogDebug("No results for Get-MailboxDatabaseCopyStatus... Local copy is{0}null", (activeDb == null ? " " : " not "));
                            continue;
                        }

                        foreach (System.Management.Automation.PSObject componentValues in exchangeComponents)
                        {
                            Logger.WriteLogDebug("DB: Identity=[{0}], ActiveCopy=[{1}], Status=[{2}]", componentValues.Members["Identity"].Value.ToString(), componentValues.Members["ActiveCopy"].Value.ToString(), componentValues.Members["Status"].Value.ToString());
                            if (componentValues != null)
                            {
                                // The local active copy itself is skipped; only the other copies
                                // are judged by status.
                                if (activeDb != null && string.Compare(dbId, componentValues.Members["Identity"].Value.ToString(), true) == 0)
                                {
                                    // Ignore
                                }
                                else
                                {
                                    // States in the first group leave the switch and allow the
                                    // restore, as does any status not listed. Every state in the
                                    // second group means replication is still running and fails
                                    // the check.
                                    switch (componentValues.Members["Status"].Value.ToString().ToLower())
                                    {
                                        case "nonexchangereplication": // "Not an Exchange 2010 replication instance."
                                        case "failed": // "one or more storage groups have failed."
                                        case "servicedown":
                                        case "suspended": // "All storage groups are suspended."
                                        case "failedandsuspended": // "At least one failed, and at least one suspended."
                                            break;
                                        case "mounted": // "Database has at least one copy, this is the active copy."
                                        case "dismounted": // "Database has at least one copy: this is not the active copy, database service is currently stopped."
                                        case "mounting": // "Database is in the process of being mounted."
                                        case "dismounting": // "Database is in the process of being dismounted."
                                        case "singlepagerestore": // "A single page reset is in progress."
                                        case "healthy": // "Healthy and up to date."
                                        case "seeding": // "Currently seeding the target instance."
                                        case "seedingsource": // "This instance is currently the source for a seeding operation."
                                        case "disconnectedandhealthy":
                                        case "disconnectedandresynchronizing":
                                        case "initializing":
                                        case "resynchronizing":
                                            Logger.WriteLog("Replication is still enabled for [{0}]", componentValues.Members["Identity"].Value);
                                            progress.FailureReason = "Unable to restore while replication is not suspended.  Please suspend the replication and restart the restore.";
                                            return false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Exception caught while checking DB CopyStatus: {0}", e);
                }
            }
            return true;
        }

        /// <summary>
        /// On older versions the storage group matching the component's name and server
        /// (case-insensitive) is looked up in freshly loaded info, and the last match wins. With no
        /// match the component is skipped. Only groups with CCR or LCR enabled are checked.
        /// </summary>
        private bool CheckCopyStatus2007(List<ComponentInfo> restoreComponents, IProgressReporter progress)
        {
            foreach (ComponentInfo compInfo in restoreComponents)
            {
                try
                {
                    // Get a fresh copy of the SG info
                    Util.ExchangeInfo exchangeInfo = Util.ExchangeInfo.InitExchangeInfo();
                    // If the info cannot be loaded, the whole check fails at once instead of
                    // skipping the component.
                    if (exchangeInfo == null)
                    {
                        string failureReason = "Unable to get Exchange Component information.";
                        Logger.WriteLog("Failed: {0}", failureReason);
                        progress.FailureReason = failureReason;
                        return false;
                    }

                    // Get the matching storage group
                    Util.ExchStorageGroupInfo storageGroup = null;
                    foreach (Util.ExchStorageGroupInfo sg in exchangeInfo.StorageGroups)
                    {
                        if (String.Compare(sg.Name, compInfo.Name, true) == 0 && String.Compare(exchangeInfo.Name, compInfo.ServerInstance, true) == 0)
                            storageGroup = sg;
                    }

                    if (storageGroup == null)
                    {
                        Logger.WriteLog("Storage Group match not found for {0} - {1}", compInfo.Name, compInfo.ServerInstance);
                        continue;
                    }

                    if (storageGroup.CcrEnabled || storageGroup.IsLCRSet)
                    {
                        // Here the default case fails the check, so any unrecognised status blocks
                        // the restore. The 2010/2013 check, by contrast, lets unlisted statuses
                        // through. The labels listed above default only document known replicating
                        // states.
                        switch (storageGroup.CopyStatus.ToLower())
                        {
                            case "unknown":
                            case "notsupported":
                            case "disabled":
                            case "notconfigured":
                            case "failed":
                            case "suspended":
                            case "servicedown":
                                break;
                            case "seeding":
                            case "healthy":
                            case "resynchronizing":
                            case "initializing":
                            default:
                                Logger.WriteLog("Replication is still enabled for [{0}], status = [{1}]", storageGroup.Name, storageGroup.CopyStatus);
                                progress.FailureReason = "Unable to restore while CCR/LCR is not suspended.  Please suspend the replication and restart the restore.";
                                return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Exception caught while checking SG CopyStatus: {0}", e);
                }
            }
            return true;
        }
        #endregion

        #region GetSelectedComponents
        /// <summary>
        /// This keeps each restore-point component that matches a non-excluded component of a
        /// non-excluded writer. Order follows restorePoint.SelectedComponents. A component is added
        /// once per matching VssComponent, so duplicates are possible and lead to repeated mark and
        /// dismount calls.
        /// </summary>
        private IList<ComponentInfo> GetSelectedComponents(List<VssWriter> writerRestoreList, BackupSet backupSet, RestorePoint restorePoint)
        {
            List<ComponentInfo> selectedComponents = new List<ComponentInfo>();
            foreach (ComponentInfo componentInfo in restorePoint.SelectedComponents)
            {
                foreach (VssWriter writer in writerRestoreList)
                {
                    if (writer.IsExcluded)
                        continue;

                    foreach (VssComponent component in writer.Components)
                    {
                        bool isMatchingComponent = this.IsMatchingComponent(writer, componentInfo, component);
                        if (isMatchingComponent)
                        {
                            if (!component.IsExcluded)
                                selectedComponents.Add(componentInfo);
                        }
                    }
                }
            }
            return selectedComponents;
        }
        #endregion

        #region License Stuff
        /// <summary>
        /// With no existing record, a licensed base product replaces any record with one marked by
        /// ProductDescription and registers this extension under the base. Otherwise a record is
        /// created that holds the assembly location. A record holding any other value is upgraded
        /// the same way once the base product is licensed. A record equal to ProductDescription is
        /// left alone.
        /// </summary>
        public static void IsLicensed(object state)
        {
            string registered;
            registered = XmlConfig.GetLicenseTryRecord(ProductType);

            if (registered == "")
            {
                // need to check if licensed somewhere
                LicenseInfo license = new LicenseInfo(ProductDescription, ProductType);

                // Check to see if the base SP is licensed.
                if (LicenseChecker.CheckLicense(BaseProductType))
                {
                    // The remove comes before the create so that a single record, keyed by
                    // ProductType, remains.
                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(license, ProductDescription);
                    LicenseServiceHelper.RegisterNewExtension(BaseProductType, ProductType);
                }
                else
                {
                    XmlConfig.CreateLicenseTryRecord(license, Assembly.GetExecutingAssembly().Location);
                }
            }
            else if (registered != ProductDescription)
            {
                if (LicenseChecker.CheckLicense(BaseProductType))
                {
                    LicenseInfo license = new LicenseInfo(ProductDescription, ProductType);

                    XmlConfig.RemoveLicenseTryRecord(ProductType);
                    XmlConfig.CreateLicenseTryRecord(license, ProductDescription);
                    LicenseServiceHelper.RegisterNewExtension(BaseProductType, ProductType);
                }
            }

            // else, their license exists and all is happiness.  do nothing else.
        }
        #endregion

        /// <summary>
        /// Returns false when the base check fails, and for the 'Exchange Replication Service'
        /// writer before Exchange 2013. In every other case it returns true.
        /// </summary>
        public override bool IsMatchingWriter(VssWriter writer)
        {
            // Do not continue processing a backup/restore with VSS Writer 'Exchange Replication Service'
            if (!base.IsMatchingWriter(writer) || (Util.ExchangeInfo.IsExchange2013 == false && writer.ID == new Guid("76fe1ac4-15f7-4bcd-987e-8e1acb462fb7") && 
                string.Compare(writer.InstanceName, "Exchange Replication Service", true) == 0))
                return false;

            return true;
        }


        /// <summary>
        /// Components are matched on caption and logical path but never on name. On versions before
        /// 2013 any match from the "Exchange Replication Service" writer instance is rejected, the
        /// same instance IsMatchingWriter filters out.
        /// </summary>
        public override bool IsMatchingComponent(VssWriter writer, ComponentInfo componentInfo, VssComponent component)
        {
            Logger.WriteLogDebug("In override method for Exchange.");

            bool useName = false; // Exchange uses the name 'Information Store', but backupset compinfo.name/compinfo.displayname is the storage group name (backupSet.SelectedComponents.name/ComponentName in database)
            bool useCaption = true; // Exchange captions always (2010, 2007, 2013) match the DisplayName of their backupSet.SelectedComponents / ComponentName equivalent value
            bool useLogicalPath = true; // Exchange components (2010, 2007, 2013) always have the logical path to the right Storage Group, but sometimes the logical path contains extraneous information.

            // Calling through base goes straight to the base six-argument method, not the override
            // below, so the flags given here apply unchanged.
            bool res = base.IsMatchingComponent(writer, componentInfo, component, useName, useCaption, useLogicalPath);

            // Do not continue processing a backup/restore with VSS Writer 'Exchange Replication Service' on Exchange versions earlier than 2013
            if (res && !Util.ExchangeInfo.IsExchange2013)
            {
                Logger.WriteLog("Possible exchange match for writer [{0}({1})] on component [{2}]", writer.Name, writer.InstanceName, component.Name);
                if (writer.InstanceName.Equals("Exchange Replication Service", StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }

            return res;
        }

        /// <summary>
        /// This catches calls that reach the six-argument form virtually, for example from the base
        /// class, and forces useName to false whatever the caller passed.
        /// </summary>
        protected override bool IsMatchingComponent(VssWriter writer, ComponentInfo componentInfo, VssComponent component, bool useName, bool useCaption, bool useLogicalPath)
        {
            Logger.WriteLogDebug("In long override method for Exchange.");

            // For Exchange, always set 'useName' to false since Exchange uses the name 'Information Store' rather than the 
            // backupSet.SelectedComponents / ComponentName (storage group name) in database, so we need to ensure that setting is never overridden
            return base.IsMatchingComponent(writer, componentInfo, component, false, useCaption, useLogicalPath);
        }

        #region Prep

        /// <summary>
        /// The base method runs first. The writers, the prep mode and the backup set's options are
        /// then cached for later hooks. A later PrepRestoreComponents overwrites all three.
        /// </summary>
        public override void PrepGatherVolumeInfo(BackupSet backupSet, ReadOnlyCollection<VssWriter> writers)
        {
            base.PrepGatherVolumeInfo(backupSet, writers);

            // Make local copies for possible use in some of the other later methods being called by ReplayManagerAPI
            AllWriters = writers;
            PrepMode = STR_PrepGatherVolumeInfo;
            Options = backupSet.ExtensionOptions;
        }

        /// <summary>
        /// This mirrors PrepGatherVolumeInfo, except that the options come from the restore point
        /// instead of the backup set.
        /// </summary>
        public override void PrepRestoreComponents(BackupSet backupSet, RestorePoint restorePoint, ReadOnlyCollection<VssWriter> writers)
        {
            // Call the base version which sets the actions for us
            base.PrepRestoreComponents(backupSet, restorePoint, writers);

            // Make local copies for possible use in some of the other later methods being called by ReplayManagerAPI
            AllWriters = writers;
            PrepMode = STR_PrepRestoreComponents;
            Options = restorePoint.ExtensionOptions;
        }

        #endregion
    }
}
