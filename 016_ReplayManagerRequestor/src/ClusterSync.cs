/*
 * Keeps this machine's backup-set and restore-point records in step with the other nodes of the
 * cluster reported by ClusterUtil. Local changes go out through NotifyNodesBackupSet or
 * NotifyNodesRestorePoint, which queue a thread-pool item that calls RMServerSync.Synchronize on
 * each other node. Incoming requests arrive through AddSyncNode, which records a pending
 * ClusterInfo entry in the shared syncWithNodes dictionary. One background thread, started by
 * StartSynchronizationThread, waits until clustering is detected and seeds entries for the peers.
 * It then repeatedly takes the earliest due entry, checks that the peer runs the same assembly
 * version, pulls records changed since the entry's watermark and stores local copies. Dictionary
 * changes and retry bookkeeping happen under threadLock; failures push the entry's next try back
 * by 10 minutes, and later by 1440.
 */
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.Cluster;
using ReplayManagerRequestor.Scheduler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using BackupSet = ReplayManager.Data.Model.BackupSet;
using RestorePoint = ReplayManager.Data.Model.RestorePoint;
using Snapshot = ReplayManager.Data.Model.Snapshot;

namespace ReplayManagerRequestor
{
    public static class ClusterSync
    {
        /// <summary>
        /// Guards syncWithNodes and the NextTry, Retries and ResetCount fields of its entries. C#
        /// lock is reentrant on the same thread, so NodeSynchronization can read OtherClusterNodes
        /// while already holding it, and RemoveSyncNode can run inside a held lock.
        /// </summary>
        private static readonly Object threadLock = new Object();
        /// <summary>
        /// Pending syncs keyed by node name followed by the enum name, e.g. "NODE2" + BACKUPSET
        /// gives "NODE2BACKUPSET". Keys compare case-sensitively, so one node spelled in two cases
        /// gets two entries.
        /// </summary>
        private static readonly Dictionary<string, ClusterInfo> syncWithNodes
                                                                        = new Dictionary<string, ClusterInfo>();
        /// <summary>
        /// Created during type initialisation, so it can be started only once. A second
        /// StartSynchronizationThread call throws ThreadStateException, which that method catches
        /// and logs.
        /// </summary>
        private static readonly Thread clusterSyncThread = new Thread(NodeSynchronization);

        /// <summary>
        /// Serves two purposes: it is filtered out of the node list, and it is the name handed to
        /// peers in ThreadNotifyNodes.
        /// </summary>
        private static string LOCALHOST
        {
            get
            {
                return System.Environment.MachineName;
            }
        }

        /// <summary>
        /// Returns the cluster's node names without this machine. The list is empty when not
        /// clustered or when the name lookup throws. Before returning, it calls GetService on every
        /// remaining node in parallel; those failures are only logged and the node stays in the
        /// list. threadLock is held through all of this, so AddSyncNode and the sync loop wait
        /// until the remote calls finish.
        /// </summary>
        private static IEnumerable<string> OtherClusterNodes
        {
            get
            {
                List<string> retVal = new List<string>();
                lock (threadLock)
                {
                    try
                    {
                        if (ClusterUtil.IsClustered())
                        {
                            retVal.AddRange(ClusterUtil.GetClusterNodeNames());
                            // Case-insensitive comparison, so "node1" and "NODE1" both count as
                            // this machine.
                            retVal.RemoveAll((node) => { return (String.Compare(node, LOCALHOST, true) == 0); });
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Exception occurred while getting cluster node names: {0}", ex);
                    }


                    // The worker threads do not take threadLock themselves, so holding it here
                    // does not block them. ForEach returns only after every node has been tried.
                    Parallel.ForEach(retVal, (node) =>
                    {
                        // Attempting to force service to authenticate to remote nodes to limit failures from user auth not yet occurring
                        try
                        {
                            ReplayManagerService.GetService(node);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog("Unable to authenticate to [{0}] because of '{1}'", node, ex.ToString());
                        }
                    });

                }
                // Callers get a read-only view of the list built for this call.
                return retVal.AsReadOnly();
            }
        }

        /// <summary>
        /// Records that a peer asked for a sync. On a machine that is not clustered it does
        /// nothing. A new entry is due at once with ResetCount 0. An existing entry is reset
        /// instead, which keeps the lower watermark, makes the entry due now, clears its retries
        /// and bumps ResetCount. Exceptions are logged and rethrown to the caller.
        /// </summary>
        public static void AddSyncNode(string node, ClusterSyncType clusterSyncType, Int64 lastModified)
        {
            try
            {
                if (!ClusterUtil.IsClustered())
                    return;
                Logger.WriteLog("Received request to synchronize with node {0}", node);

                lock (threadLock)
                {
                    string key = node + clusterSyncType.ToString();
                    if (!syncWithNodes.ContainsKey(key))
                    {
                        syncWithNodes.Add(key, new ClusterInfo(node, clusterSyncType, lastModified));
                    }
                    else
                    {
                        // Example: a stored watermark of 500 with a new request of 300 becomes
                        // 300, while a request of 700 leaves 500. Changes already waiting on the
                        // older watermark are therefore still fetched.
                        syncWithNodes[key].Reset(lastModified);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception : {0}", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The key is rebuilt the same way as in AddSyncNode. Removing a key that is not present
        /// does nothing.
        /// </summary>
        private static void RemoveSyncNode(ClusterInfo clusterInfo)
        {
            lock (threadLock)
            {
                string key = clusterInfo.NodeName + clusterInfo.SyncType.ToString();
                syncWithNodes.Remove(key);
            }
        }

        public static void NotifyNodesBackupSet(long lastModified)
        {
            NotifyNodes(ClusterSyncType.BACKUPSET, lastModified);
        }
        public static void NotifyNodesRestorePoint(long lastModified)
        {
            NotifyNodes(ClusterSyncType.RESTOREPOINT, lastModified);
        }

        /// <summary>
        /// Returns without waiting for any remote call; the fan-out runs on a thread-pool thread.
        /// Failures to queue the work are logged and not rethrown.
        /// </summary>
        private static void NotifyNodes(ClusterSyncType clusterSyncType, long lastModified)
        {
            try
            {
                if (!ClusterUtil.IsClustered())
                    return;
                Logger.WriteLog("Entering Method");

                ThreadPool.QueueUserWorkItem((callback) => { ThreadNotifyNodes(clusterSyncType, lastModified); });
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception : {0}", ex.Message);
            }
        }

        /// <summary>
        /// Each peer is contacted in turn. An exception from one peer is logged and does not stop
        /// the others. A failure while listing nodes ends the whole pass and is logged.
        /// </summary>
        private static void ThreadNotifyNodes(ClusterSyncType clusterSyncType, long lastModified)
        {
            try
            {
                Logger.WriteLog("Entering Method");
                foreach (string remoteNode in OtherClusterNodes)
                {
                    try
                    {
                        RMServerSync.Synchronize(remoteNode, LOCALHOST, clusterSyncType, lastModified);
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Exception : {0}", ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception : {0}", ex.Message);
            }
        }

        /// <summary>
        /// Marked background so the process can exit while the loop is still sleeping.
        /// </summary>
        public static void StartSynchronizationThread()
        {
            try
            {
                clusterSyncThread.IsBackground = true;
                clusterSyncThread.Start();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught, node synchronization haulted.  Exception : {0}", ex.Message);
            }
        }

        /// <summary>
        /// Thread body in two phases. First it polls for a cluster, sleeping on a growing interval,
        /// until ClusterUtil reports one. It then seeds entries and drains the dictionary for good,
        /// pausing 5 seconds between drains. foundClusterServiceNodes is never reset, so seeding
        /// happens once; peers listed later enter only through AddSyncNode.
        /// </summary>
        private static void NodeSynchronization()
        {
            try
            {
                Logger.WriteLog("Entering Method");
                // Each peer's reported version must equal this value exactly before any data is
                // pulled.
                Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
                bool foundClusterServiceNodes = false;

                // Elapsed time since this point chooses the poll interval in
                // GetSleepTimeToNextClusterCheck.
                DateTime threadStartTime = DateTime.Now;
                while (true)
                {
                    if (foundClusterServiceNodes == false)
                    {
                        try
                        {
                            if (ClusterUtil.IsClustered())
                            {
                                foundClusterServiceNodes = true;
                                Logger.WriteLog("Cluster Service found.  Synchronization will be preformed across cluter nodes.");
                                lock (threadLock)
                                {
                                    // Runs inside threadLock; OtherClusterNodes takes the same
                                    // lock again, which the reentrant lock allows.
                                    foreach (var clusterNode in OtherClusterNodes)
                                    {
                                        foreach (ClusterSyncType syncType in Enum.GetValues(typeof(ClusterSyncType)))
                                        {
                                            // Concatenating the enum uses its name, so these keys
                                            // match the ones AddSyncNode builds.
                                            var key = clusterNode + syncType;
                                            if (!syncWithNodes.ContainsKey(key))
                                            {
                                                // Seeds a watermark of 0 only where no entry exists,
                                                // so an entry already added by AddSyncNode keeps its
                                                // own value. The Synchronize methods turn 0 into the
                                                // local table's last-modified value.
                                                syncWithNodes.Add(key, new ClusterInfo(clusterNode, syncType, 0));
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog("Cluster check threw exception: {0}", ex);
                        }

                        // The sleep runs on every path that did not find a cluster, including the
                        // exception path, so the loop does not spin. It is not in a finally block:
                        // an abort waits until a finally block ends, and the runtime aborts this
                        // background thread to end the process when the service stops.
                        if (foundClusterServiceNodes == false)
                        {
                            try
                            {
                                Thread.Sleep(GetSleepTimeToNextClusterCheck(threadStartTime));
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLog("No cluster found yet, but Exception was thrown while attempting to sleep: {0}", ex);
                            }
                            continue;
                        }
                    }

                    // Stays in this loop while any entry exists, including entries deferred for a
                    // day. When nothing is due, GetNextNode returns null and the loop just polls
                    // again every 50 ms.
                    while (GetSyncNodeCount() > 0)
                    {
                        ClusterInfo node = GetNextNode();
                        if (node != null)
                        {
                            Logger.WriteLog(String.Format("Synchronizing with node: {0}", node.NodeName));
                            int resetCount;
                            lock (threadLock)
                            {
                                // Captured before syncing so a Reset that arrives during the sync
                                // can be detected at the removal step.
                                resetCount = node.ResetCount;
                            }
                            try
                            {
                                RMVersion remoteVersion = RMVersion.Get(node.NodeName);
                                if (!remoteVersion.Version.Equals(currentVersion))
                                {
                                    Logger.WriteLog("Cannot synchronized mismatched Replay Manager versions.  Host Version: {0}, Remote Version {1}", currentVersion.ToString(), remoteVersion.ToString());
                                    lock (threadLock)
                                    {
                                        // Retries counts earlier failures. Counts 0 to 5 give a
                                        // 10-minute wait; from the seventh failure on, when
                                        // Retries is 6 or more, the wait becomes 1440 minutes.
                                        if (node.Retries < 6)
                                        {
                                            node.TryAgain(10);
                                        }
                                        else
                                        {
                                            node.TryAgain(1440);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only BACKUPSET and RESTOREPOINT are handled. Any other value
                                    // throws, and the catch below puts the entry on the failure
                                    // schedule.
                                    if (node.SyncType == ClusterSyncType.BACKUPSET)
                                    {
                                        SynchronizeBackupSets(node.NodeName, node.LastModified);
                                    }
                                    else if (node.SyncType == ClusterSyncType.RESTOREPOINT)
                                    {
                                        SynchronizeRestorePoints(node.NodeName, node.LastModified);
                                    }
                                    else
                                    {
                                        throw new Exception("Invalid synchronization type");
                                    }
                                    // Removed only after a successful sync with no newer notification
                                    // meanwhile. On failure the entry stays, keeping its watermark, for the retry.
                                    lock (threadLock)
                                    {
                                        // A changed ResetCount means a new request arrived during
                                        // the sync. The entry then stays, already due again
                                        // because Reset set NextTry to now.
                                        if (node.ResetCount == resetCount)
                                            RemoveSyncNode(node);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Remote errors, parse failures and unknown types all end here and
                                // use the same backoff as a version mismatch. Records stored
                                // before the failure stay stored.
                                Logger.WriteLog("Exception synchronizing with node {0}.  Exception : {1}", node.NodeName, ex.Message);
                                lock (threadLock)
                                {
                                    if (node.Retries < 6)
                                    {
                                        node.TryAgain(10);
                                    }
                                    else
                                    {
                                        node.TryAgain(1440);
                                    }
                                }
                            }
                        }
                        Thread.Sleep(50);
                    }
                    // Pause after the dictionary empties. The cluster check is skipped on later
                    // passes because foundClusterServiceNodes stays true.
                    Thread.Sleep(5000);
                }
            }
            catch (Exception ex)
            {
                // Any exception that reaches this point ends the thread for good; nothing in this
                // class starts it again.
                Logger.WriteLog("Exception caught, node synchronization haulted.  Exception : {0}", ex.Message);
            }
        }

        /// <summary>
        /// The poll interval grows with time since the thread started. Up to 10 minutes it is 1
        /// minute, up to 180 minutes it is 10, up to 1440 minutes it is 30, and beyond that it is 1
        /// hour. Example: 45 minutes after start, the thread sleeps 10 minutes.
        /// </summary>
        private static TimeSpan GetSleepTimeToNextClusterCheck(DateTime threadStartTime)
        {
            TimeSpan retVal;
            try
            {
                TimeSpan timeSpan = DateTime.Now - threadStartTime;
                double minutes = timeSpan.TotalMinutes;
                if (minutes <= 10)
                {
                    retVal = new TimeSpan(0, 1, 0);
                }
                else if (minutes <= 180)
                {
                    retVal = new TimeSpan(0, 10, 0);
                }
                else if (minutes <= 1440)
                {
                    retVal = new TimeSpan(0, 30, 0);
                }
                else
                {
                    retVal = new TimeSpan(1, 0, 0);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unknown Exception: {0}", ex);
                // in case all else fails
                retVal = new TimeSpan(0, 15, 0);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the count under the lock, so AddSyncNode cannot change it halfway through.
        /// </summary>
        private static int GetSyncNodeCount()
        {
            int retVal = 0;
            lock (threadLock)
            {
                retVal = syncWithNodes.Count;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the due entry with the earliest NextTry, meaning NextTry is at or before now, or
        /// null when none is due. It returns the live dictionary object rather than a copy, so
        /// later TryAgain calls change the stored entry.
        /// </summary>
        private static ClusterInfo GetNextNode()
        {
            lock (threadLock)
            {
                var foundNodes = syncWithNodes.Values.Where((v) => { return v.NextTry <= DateTime.Now; }).OrderBy((v) => { return v.NextTry; });
                // A LINQ query is never null, so Count() decides; it runs the query once more
                // before First() runs it again.
                if (foundNodes != null && foundNodes.Count() > 0)
                {
                    return foundNodes.First();
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses the watermark sent to the peer. A requested 0, or a local table stamp below the
        /// request, uses the local stamp; otherwise the request minus one is used. Examples with
        /// local 1000: request 0 sends 1000, request 1200 sends 1000, request 800 sends 799.
        /// </summary>
        private static void SynchronizeBackupSets(string node, long syncLastModified)
        {
            Logger.WriteLog("Entering Method");
            // get backup sets to synchronize
            long lastModified = BackupSet.TableLastModified;
            if (syncLastModified == 0 || lastModified < syncLastModified)
                syncLastModified = lastModified;
            else
                syncLastModified--;

            //retrieve objects that need synchronized
            var rmBackupsets = RMServerSync.GetBackupSets(node, syncLastModified);

            // A null result means nothing is pulled and nothing changes locally.
            if (rmBackupsets != null)
            {
                Logger.WriteLog("Found {0} Backupsets to synchronize", rmBackupsets.Count());
                // Maps each remote set to a local one. "Never" dates become DateTime.MinValue, and
                // the type strings are compared without regard to case. A positive RetentionDays
                // wins over RetentionSets. DateTime.Parse throws on a bad date, which stops the
                // remaining sets in this batch.
                foreach (var rmBackupSet in rmBackupsets)
                {
                    //Create BackupSet from RMBackupSet
                    var backupSet = new BackupSet()
                    {
                        BackupSetID = rmBackupSet.BackupSetID,
                        Description = rmBackupSet.BackupSubject,
                        CreateTimeStamp = DateTime.Parse(rmBackupSet.TimeCreated),
                        ExtensionName = rmBackupSet.Extension,
                        FullBackup = String.Compare(rmBackupSet.BackupType, "Full", true) == 0,
                        LastRun = (rmBackupSet.LastRun.Equals("Never", StringComparison.InvariantCultureIgnoreCase))
                                        ? DateTime.MinValue : DateTime.Parse(rmBackupSet.LastRun),
                        LastSuccess = (rmBackupSet.LastSuccessfulRun.Equals("Never", StringComparison.InvariantCultureIgnoreCase))
                                        ? DateTime.MinValue : DateTime.Parse(rmBackupSet.LastSuccessfulRun),
                        RetentionCount = (rmBackupSet.RetentionDays > 0) ? rmBackupSet.RetentionDays : rmBackupSet.RetentionSets,
                        RetentionType = (rmBackupSet.RetentionDays > 0) ? RetentionType.Days : RetentionType.Sets,
                        Transportable = String.Compare(rmBackupSet.SnapshotType, "Transportable", true) == 0,
                        AppID = rmBackupSet.ApplicationID,
                        ExtensionOptions = rmBackupSet["ExtensionOptions"],
                        Deleted = rmBackupSet.Deleted,
                        LastModified = rmBackupSet.LastModified,
                        VolumeBasedBackup = rmBackupSet.VolumeBackup,
                        SyncObject = true
                    };
                    // A schedule is built only for scheduled sets. Recurring is true when any of
                    // Daily, Weekly or Monthly is set. An empty start or end string becomes
                    // DateTime.MinValue.
                    if (!rmBackupSet.ScheduleType.Equals(ScheduleType.NotScheduled))
                    {
                        backupSet.Schedule = new ExecutionSchedule();
                        backupSet.Schedule.BackupSetID = rmBackupSet.BackupSetID;
                        backupSet.Schedule.Daily = ((rmBackupSet.RecurrenceType == RecurrenceType.Daily) ? true : false);
                        backupSet.Schedule.Weekly = ((rmBackupSet.RecurrenceType == RecurrenceType.Weekly) ? true : false);
                        backupSet.Schedule.Monthly = ((rmBackupSet.RecurrenceType == RecurrenceType.Monthly) ? true : false);
                        backupSet.Schedule.Recurring = (backupSet.Schedule.Daily | backupSet.Schedule.Weekly | backupSet.Schedule.Monthly);
                        backupSet.Schedule.DayNumber = rmBackupSet.DayNumber;
                        backupSet.Schedule.OccurringDays = (int)rmBackupSet.OccurringDays;
                        backupSet.Schedule.Enabled = ((rmBackupSet.ScheduleState == ScheduleState.Active) ? true : false);
                        backupSet.Schedule.ScheduleStart = (string.IsNullOrEmpty(rmBackupSet.ScheduleStart) ? DateTime.MinValue : DateTime.Parse(rmBackupSet.ScheduleStart));
                        backupSet.Schedule.ScheduleEnd = (string.IsNullOrEmpty(rmBackupSet.ScheduleEnd) ? DateTime.MinValue : DateTime.Parse(rmBackupSet.ScheduleEnd));
                        backupSet.Schedule.OccursEvery = rmBackupSet.OccursEvery;
                        backupSet.Schedule.DayOccurrenceInMonth = (int)rmBackupSet.DayOccurrenceInMonth;
                        backupSet.Schedule.MinuteInterval = rmBackupSet.MinuteInterval;
                        // Any non-zero deletion state counts as deleted for the schedule.
                        backupSet.Schedule.Deleted = ((uint)rmBackupSet.Deleted != 0);
                        backupSet.Schedule.LastModified = rmBackupSet.LastModified;
                        backupSet.Schedule.MaximumRetryCount = rmBackupSet.MaximumRetryCount;
                        backupSet.Schedule.RetryInterval = rmBackupSet.RetryInterval;
                        backupSet.Schedule.SyncObject = true;
                    }
                    else
                    {
                        backupSet.Schedule = null;
                    }

                    foreach (var componentInfo in rmBackupSet.SavedComponentInfo)
                    {
                        var savedCompInfo = new BackupSetComponentInfo()
                        {
                            BackupSetID = rmBackupSet.BackupSetID
                        };
                        savedCompInfo.Caption = componentInfo.Caption;
                        savedCompInfo.DisplayName = componentInfo.DisplayName;
                        savedCompInfo.Name = componentInfo.Name;
                        savedCompInfo.ServerInstance = componentInfo.ServerInstance;
                        savedCompInfo.LogicalPath = componentInfo.LogicalPath;

                        backupSet.SelectedComponents.Add(savedCompInfo);
                    }
                    // The old job is always removed first. A new one is added only for an enabled,
                    // undeleted schedule, so a disabled, deleted or unscheduled set ends up with
                    // no job.
                    SchedulerEngine.RemoveBackupJob(backupSet);
                    if (backupSet.Schedule != null && backupSet.Schedule.Enabled && !backupSet.Schedule.Deleted)
                    {
                        SchedulerEngine.ScheduleBackupJob(backupSet);
                    }

                    // For a set that arrives deleted, this cleanup call runs before the copy is
                    // stored.
                    if (backupSet.Deleted == DeletionStateEnum.Deleted)
                    {
                        VSSRequestor.RemoveFailedRestorePoints(backupSet, null);
                    }
                    // Stores the local copy after the scheduler has been updated.
                    backupSet.CreateCopy();
                }
            }
        }

        /// <summary>
        /// Uses the same watermark rule as SynchronizeBackupSets, applied to the local
        /// restore-point table.
        /// </summary>
        private static void SynchronizeRestorePoints(string node, long syncLastModified)
        {
            Logger.WriteLog("Entering Method");

            long lastModified = RestorePoint.TableLastModified;
            if (syncLastModified == 0 || lastModified < syncLastModified)
                syncLastModified = lastModified;
            else
                syncLastModified--;

            //retrieve objects that need synchronized
            var rmRestorePoints = RMServerSync.GetRestorePoints(node, syncLastModified);

            if (rmRestorePoints != null)
            {
                Logger.WriteLog("Found {0} RestorePoints to synchronize.", rmRestorePoints.Count());
                // Each remote restore point becomes a local one. The Guid constructor and
                // DateTime.Parse throw on malformed strings, and either failure stops the rest of
                // the batch.
                foreach (var rmRestorePoint in rmRestorePoints)
                {
                    int licenseType;
                    // Maps the license enum to stored numbers: PARTIAL is 1, FULL is 2, and anything
                    // else is 0.
                    switch (rmRestorePoint.LicenseType)
                    {
                        case RMRestorePoint.LicenseTypeEnum.PARTIAL:
                            licenseType = 1;
                            break;
                        case RMRestorePoint.LicenseTypeEnum.FULL:
                            licenseType = 2;
                            break;
                        default:
                            licenseType = 0;
                            break;
                    }

                    //Create RestorePoint from RMRestorePoint
                    var restorePoint = new RestorePoint()
                    {
                        RestorePointID = new Guid(rmRestorePoint["RestorePointID"]),
                        BackupSetID = rmRestorePoint.BackupSetID,
                        CreateTimeStamp = DateTime.Parse(rmRestorePoint.Created),
                        CompleteTimeStamp = DateTime.Parse(rmRestorePoint.Completed),
                        Exposed = rmRestorePoint.Exposed,
                        Imported = rmRestorePoint.Imported,
                        RestoreTime = DateTime.Parse(rmRestorePoint["RestoreTime"]),
                        Transportable = String.Compare(rmRestorePoint["Type"], "Transportable", true) == 0,
                        FullBackup = String.Compare(rmRestorePoint.BackupType, "Full", true) == 0,
                        BackupState = (BackupStatus)rmRestorePoint.BackupState,
                        VerificationResult = rmRestorePoint.Verified,
                        Keep = rmRestorePoint.Keep,
                        LicenseType = licenseType,
                        ExtensionOptions = rmRestorePoint["ExtensionOptions"],
                        BackupComponentDocument = rmRestorePoint["BCD"],
                        WriterMetadataDocument = rmRestorePoint["WMD"],
                        Deleted = rmRestorePoint.Deleted,
                        Notes = rmRestorePoint.Notes,
                        LastModified = rmRestorePoint.LastModified,
                        SyncObject = true
                    };
                    // VerificationTime is read only for points whose state is not NotVerified; an
                    // empty value becomes MinValue.
                    if (!restorePoint.VerificationResult.Equals(VerificationState.NotVerified))
                    {
                        restorePoint.VerificationComplete = string.IsNullOrEmpty(rmRestorePoint.VerificationTime) ? DateTime.MinValue : DateTime.Parse(rmRestorePoint.VerificationTime);
                    }
                    else
                    {
                        restorePoint.VerificationComplete = DateTime.MinValue;
                    }

                    // Imported points are stored as deleted, whatever the remote flag says.
                    if (restorePoint.Imported)
                    {
                        restorePoint.Deleted = true;
                    }

                    // The report text is replaced with the remote copy.
                    restorePoint.OverrideReportLog(rmRestorePoint["ReportText"]);
                    
                    foreach (RMSavedComponentInfo componentInfo in rmRestorePoint.SavedComponents)
                    {
                        var savedComponent = new RestorePointComponentInfo()
                        {
                            RestorePointID = restorePoint.RestorePointID
                        };
                        savedComponent.Caption = componentInfo.Caption;
                        savedComponent.DisplayName = componentInfo.DisplayName;
                        savedComponent.Name = componentInfo.Name;
                        savedComponent.ServerInstance = componentInfo.ServerInstance;
                        savedComponent.LogicalPath = componentInfo.LogicalPath;

                        restorePoint.SelectedComponents.Add(savedComponent);
                    }

                    // Each snapshot is linked to the parsed RestorePointID before it is added.
                    foreach (RMSnapshot rmSnapshot in rmRestorePoint.Snapshots)
                    {
                        var snapshot = new Snapshot()
                        {
                            SnapshotID = rmSnapshot.SnapshotID,
                            RestorePointID = restorePoint.RestorePointID,
                            SourceMountPoint = rmSnapshot.OriginalMountPoint,
                            ExposedMountPoint = rmSnapshot.ExposedMountPoint,
                            LastModified = rmSnapshot.LastModified,
                            FileSystem = rmSnapshot.FileSystem,
                            Attributes = rmSnapshot["Attributes"],
                            SyncObject = true
                        };

                        restorePoint.AddSnapshot(snapshot);
                    }
                    restorePoint.CreateCopy();
                }
            }
        }
    }

    /// <summary>
    /// One pending sync for a node and type. It has no locking of its own; NodeSynchronization and
    /// AddSyncNode change NextTry, Retries and ResetCount only while holding threadLock.
    /// </summary>
    class ClusterInfo
    {
        public string NodeName { get; set; }
        public ClusterSyncType SyncType { get; set; }
        public long LastModified { get; set; }
        public DateTime NextTry { get; set; }
        public int Retries { get; set; }
        public int ResetCount { get; set; }

        /// <summary>
        /// A new entry is due immediately, with Retries and ResetCount both 0.
        /// </summary>
        public ClusterInfo(string nodeName, ClusterSyncType syncType, long lastModified)
        {
            this.NodeName = nodeName;
            this.SyncType = syncType;
            this.LastModified = lastModified;
            this.NextTry = DateTime.Now;
            this.Retries = 0;
        }

        /// <summary>
        /// Lowers the watermark only when the new value is smaller. The entry becomes due now, its
        /// backoff count is cleared, and ResetCount is bumped so an in-flight sync does not remove
        /// it.
        /// </summary>
        public void Reset(long lastModified)
        {
            if (lastModified < LastModified)
                LastModified = lastModified;
            NextTry = DateTime.Now;
            Retries = 0;
            ResetCount++;
        }

        /// <summary>
        /// Example: TryAgain(10) makes the entry due 10 minutes from now and raises Retries by one.
        /// </summary>
        public void TryAgain(int minutes)
        {
            NextTry = DateTime.Now.AddMinutes(minutes);
            Retries++;
        }
    }
}
