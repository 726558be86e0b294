/*
 * Implements a hardware VSS provider as a COM object that turns shadow-copy requests into
 * snapshots, view volumes and server mappings on networked storage systems. The callbacks move one
 * instance through a state machine held in state and setId: BeginPrepareSnapshot gathers a
 * SnapshotInfo per source LUN, EndPrepareSnapshots checks licenses and may form per-host
 * consistency groups, then PreCommit, Commit and PostCommit run on thread-pool workers. From
 * EndPrepareSnapshots to PostCommitSnapshots, an out-of-order call, wrong set ID or failure cleans
 * up, sets VSS_SS_ABORTED and vetoes. GetTargetLuns, LocateLuns, OnLunEmpty, OnLunStateChange and
 * ResyncLuns expose, import, unmap or resynchronize snapshot volumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using StorageCenterAPI;
using StorageCenterAPI.CMM;
using StorageCenterAPI.License;
using StorageCenterAPI.Mapping;
using StorageCenterAPI.Ports;
using StorageCenterAPI.Replication;
using StorageCenterAPI.SCSI;
using StorageCenterAPI.Server;
using StorageCenterAPI.StorageSystem;
using StorageCenterAPI.User;
using StorageCenterAPI.Virtualization;
using StorageCenterAPI.Volume;
using StorageCenterAPI.XML;
using MsStorLib.VSS.Interfaces;
using MsStorLib.VSS;
using MsStorLib.VDS;
using MsStorLib.VDS.Structures;
using ReplayManagerLib.Common;
using ReplayManagerLib.Communication;
using ReplayManagerLib.VSS;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.COMInterop;
using ReplayManagerCommon.LocaleText;
using Galnoren.Common.Logging;
using ReplayManagerProvider.Processes;
using ReplayManagerProvider.Utils;

namespace ReplayManagerProvider
{
    /// <summary>
    /// The Guid attribute must equal CLSID_CGalnorenVSSProvider and the class key passed to both
    /// configuration readers in the static constructor. Registration, the class factory and
    /// configuration lookups all depend on these three values agreeing. The class is also its own
    /// class factory, so VSS talks to a single managed instance, and the fields below hold the
    /// whole state of the snapshot set in progress.
    /// </summary>
    [ComVisible(true)]
    [Guid("FFA3B1BD-0E1A-4EE4-9E37-827B53DDEEC9")]
    public class CGalnorenVSSProvider : IVssProviderCreateSnapshotSet, IVssHardwareSnapshotProvider, IVssProviderNotifications, IVssHardwareSnapshotProviderEx, IClassFactory
    {
        /// <summary>
        /// Provider version, extracted from the AssemblyInfo attribute.
        /// </summary>
        internal static readonly Version providerVersion = Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// Short name of the Galnoren VSS provider.
        /// </summary>
        internal static readonly string COMP_VSSPROV_NAME = string.Format("Galnoren Replay Manager VSS Provider {0}.{1}", providerVersion.Major, providerVersion.Minor);
        /// <summary>
        /// Version of the Galnoren VSS provider.
        /// </summary>
        internal static readonly string COMP_VSSPROV_VERSION = providerVersion.ToString();
        /// <summary>
        /// Globally unique identifier that identifies the Galnoren VSS provider.
        /// </summary>
        private static readonly Guid COMP_VSSPROV_GUID = new Guid("{04B13E6A-422F-4b94-A5AB-F988F69CE6DD}");
        /// <summary>
        /// Version GUID for the Galnoren VSS provider
        /// </summary>
        private static readonly Guid COMP_VSSPROV_VERSGUID = new Guid("{00000005-0000-0000-0000-000000000000}");
        /// <summary>
        /// CLSID for the Galnoren VSS provider
        /// </summary>
        internal static readonly Guid CLSID_CGalnorenVSSProvider = new Guid("FFA3B1BD-0E1A-4EE4-9E37-827B53DDEEC9");

        /// <summary>
        /// Static LocaleManager
        /// </summary>
        public static LocaleManager localeManager = new LocaleManager("ReplayManagerProvider.Resources.ProviderResource", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Snapshot set being built. BeginPrepareSnapshot assigns it when it accepts a LUN, and
        /// every later phase compares the incoming set ID with it, aborting on a mismatch.
        /// GetAppIdStr and the orphaned-PITC search in DeleteAbortedSnapshots also read it, so it
        /// has to stay valid until cleanup has finished.
        /// </summary>
        private Guid setId = Guid.Empty;
        /// <summary>
        /// One entry per distinct source LUN serial in the current set, carrying connection, source
        /// volume, snapshot PITC, view volume and rule-group membership. BeginPrepareSnapshot or
        /// LocateLuns fill it. DeleteAbortedSnapshots, PostFinalCommitSnapshots and a fresh
        /// BeginPrepareSnapshot empty it.
        /// </summary>
        private List<SnapshotInfo> snapshotInfo = new List<SnapshotInfo>();
        /// <summary>
        /// Phase of the current set. Each phase method proceeds only from the state the previous
        /// phase leaves: PREPARING, then PREPARED, PRECOMMITTED, COMMITTED and finally CREATED. A
        /// call that finds any other state aborts the set.
        /// </summary>
        private VSS_SNAPSHOT_STATE state = VSS_SNAPSHOT_STATE.VSS_SS_UNKNOWN;
        /// <summary>
        /// Set from the context flag in AreLunsSupported. GetTargetLuns uses it to choose between
        /// handing out reserved-VPD identities without creating anything and creating (and, when
        /// false, mapping) a view volume.
        /// </summary>
        private bool snapshotTransportable = true;
        /// <summary>
        /// Timestamp assigned in CommitSnapshots and later written into view volume notes by
        /// GetTargetLuns.
        /// </summary>
        private string snapshotUserTime = string.Empty;
        /// <summary>
        /// Label assigned in CommitSnapshots and used for snapshots, view volume names and PITC
        /// user strings. EndPrepareSnapshots passes it to PitcRuleGroupObject.Create before
        /// CommitSnapshots runs, so at that point it holds what the previous commit or OnLoad left.
        /// </summary>
        private string snapshotUserStr = string.Empty;

        /// <summary>
        /// Static handle returned by Provider. OnLoad and EnsureRemoteServiceIsRunning set it and
        /// OnUnload clears it, so Provider returns null before the first load and after an unload.
        /// </summary>
        private static CGalnorenVSSProvider objInstance = null;
        /// <summary>
        /// Records built by GetTargetLuns for each snapshot it exposes. Only OnLoad and OnUnload
        /// clear the list, so records from several sets accumulate within one load.
        /// </summary>
        private List<ProviderVolumeInfo> providerVolumeInfo = new List<ProviderVolumeInfo>();
        /// <summary>
        /// Consistency rule group per storage-center host for the current set, filled in
        /// EndPrepareSnapshots. GetRuleGroupsToSnap derives the grouped work from it, and
        /// DeleteAbortedSnapshots and BeginPrepareSnapshot clear it.
        /// </summary>
        private Dictionary<string, PitcRuleGroupObject> ruleGroupLookupBySCHost = new Dictionary<string, PitcRuleGroupObject>();
        /// <summary>
        /// Remote listener created by OnLoad or lazily by EnsureRemoteServiceIsRunning, and shut
        /// down and released in OnUnload.
        /// </summary>
        private VssProviderRemote remoteService = null;

        /// <summary>
        /// Runs once before the type is first used, including by the COM register and unregister
        /// functions, so configuration and logging are set up before any callback writes a log
        /// entry.
        /// </summary>
        static CGalnorenVSSProvider()
        {
            // Both configuration readers get the same component name, COM class key and VSS
            // provider key. The GUIDs embedded in these keys must match the class Guid attribute
            // and COMP_VSSPROV_GUID.
            RegConfig.Initialize("VSSProvider", "CLSID\\{FFA3B1BD-0E1A-4EE4-9E37-827B53DDEEC9}", "SYSTEM\\CurrentControlSet\\Services\\VSS\\Providers\\{04B13E6A-422F-4B94-A5AB-F988F69CE6DD}");
            XmlConfig.Initialize("VSSProvider", "CLSID\\{FFA3B1BD-0E1A-4EE4-9E37-827B53DDEEC9}", "SYSTEM\\CurrentControlSet\\Services\\VSS\\Providers\\{04B13E6A-422F-4B94-A5AB-F988F69CE6DD}");
            Logger.InitializeLogger("Galnoren Replay Manager", "C:\\Work\\Temp\\ReplayManagerProvider.log", true);
        }

        /// <summary>
        /// Static access to this object instance.
        /// </summary>
        public static CGalnorenVSSProvider Provider
        {
            get { return objInstance; }
        }

        /// <summary>
        /// Volume info for all created provider volumes.
        /// </summary>
        public List<ProviderVolumeInfo> SnapshotVolumeInfo
        {
            get { return providerVolumeInfo; }
        }

        /// <summary>
        /// Register call made by Regsvr32, in addition to the COMRegisterFunction
        /// that is invoked after this.
        /// </summary>
        [ComRegisterFunction]
        private static void RegisterProvider(Type t)
        {
            // Registers with the VSS service as a hardware provider using the provider GUID, COM
            // class ID, display name, version string and version GUID. Any exception is reported
            // and swallowed, so the register function itself returns normally.
            try
            {
                using (VssAdmin vssAdmin = new VssAdmin())
                {
                    uint result = vssAdmin.RegisterProvider(COMP_VSSPROV_GUID,
                                                             CLSID_CGalnorenVSSProvider,
                                                              COMP_VSSPROV_NAME,
                                                              VSS_PROVIDER_TYPE.VSS_PROV_HARDWARE,
                                                              COMP_VSSPROV_VERSION,
                                                              COMP_VSSPROV_VERSGUID);
                    // Zero means VSS accepted the registration and an event names the provider. An
                    // already registered provider is only written to the log file, and any other
                    // nonzero result raises the generic failure event.
                    if (result != 0)
                    {
                        if (result == HRESULT.VSS_E_PROVIDER_ALREADY_REGISTERED)
                        {
                            Logger.WriteLog(string.Format("{0} already registered with VSS service.", COMP_VSSPROV_NAME));
                        }
                        else
                        {
                            Logger.WriteEvent(localeManager.GetString("PRV_Message1"));
                        }
                    }
                    else
                    {
                        Logger.WriteEvent(localeManager.GetString("PRV_Message3", COMP_VSSPROV_NAME));
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteEvent(localeManager.GetString("PRV_Message2", exception.Message));
                Logger.WriteLog("Exception thrown registering provider:  \r\n{0}", exception.ToString());
            }
        }

        /// <summary>
        /// Unregister call made by Regsvr32, in addition to the COMUnregisterFunction
        /// that is invoked after this.
        /// </summary>
        [ComUnregisterFunction]
        private static void UnRegisterProvider(Type t)
        {
            try
            {
                using (VssAdmin vssAdmin = new VssAdmin())
                {
                    // Any nonzero result is reported with one event. Unlike registration, there is
                    // no separate case for a provider that was never registered.
                    if (vssAdmin.UnregisterProvider(COMP_VSSPROV_GUID) != 0)
                    {
                        Logger.WriteEvent(localeManager.GetString("PRV_Message4"));
                    }
                    else
                    {
                        Logger.WriteEvent(localeManager.GetString("PRV_Message5", COMP_VSSPROV_NAME));
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteEvent(localeManager.GetString("PRV_Message6",exception.Message));
                Logger.WriteLog("Exception thrown unregistering provider: \r\n{0}", exception.ToString());
            }
        }
        #region IClassFactory Members

        /// <summary>
        /// Class factory entry. It rejects aggregation, then hands out a COM pointer to this same
        /// instance rather than building a new object. GetIUnknownForObject failing is logged and,
        /// like an unsupported riid, ends in E_NOINTERFACE.
        /// </summary>
        public int CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            if (pUnkOuter != IntPtr.Zero)
            {
                return unchecked((int)0x80040110); // CLASS_E_NOAGGREGATION
            }

            // Only the class ID itself or one other fixed interface ID is accepted. Because the
            // pointer is for this existing object, every activation through this factory shares
            // the same snapshot state.
            if (riid == CLSID_CGalnorenVSSProvider || riid == new Guid("00000000-0000-0000-C000-000000000046"))
            {
                try
                {
                    /* Return a managed pointer to this object. */
                    ppvObject = Marshal.GetIUnknownForObject(this);
                    return HRESULT.S_OK;
                }
                catch (Exception exception)
                {
                    Logger.WriteLog(exception.ToString());
                }
            }
            else
            {
                Logger.WriteLog("CreateInstance: Requested riid {0} is not supported.", riid);
            }
            return unchecked((int)0x80004002); // E_NOINTERFACE
        }

        /// <summary>
        /// Always succeeds without counting locks; server lifetime isn't tracked by this object.
        /// </summary>
        public int LockServer(bool lockIt)
        {
            return HRESULT.S_OK;
        }

        #endregion
        #region IVssHardwareSnapshotProviderEx Members

        /// <summary>
        /// Called by external source to end the snapshot creation prepare phase,
        /// back store gets prepared at this point.
        /// </summary>
        public uint EndPrepareSnapshots(Guid SnapshotSetId)
        {
            // Validates the prepared set and decides, volume by volume, whether each one joins a
            // consistency rule group on its storage center. It runs under lock(this) like the
            // other phases. Every failure path cleans up through DeleteAbortedSnapshots, moves to
            // ABORTED and returns VSS_E_PROVIDER_VETO.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: EndPrepareSnapshots");

                    // Per-connection cache of volume indexes that are replication sources, built
                    // once per connection within this call. Volumes found in it never join a rule
                    // group.
                    Dictionary<StorageCenter, IList<uint>> ruleGroupedSystemsLookup = new Dictionary<StorageCenter, IList<uint>>();
                    // Each call starts with no known rule groups, so the groups built here reflect
                    // only this call's decisions.
                    this.ruleGroupLookupBySCHost.Clear();

                    // Valid only right after BeginPrepareSnapshot. Any other state falls to the
                    // else branch, which cleans up and vetoes.
                    if (state == VSS_SNAPSHOT_STATE.VSS_SS_PREPARING)
                    {
                        if (SnapshotSetId != setId)
                        {
                            Logger.WriteLog("Unexpected snapshot set ID during EndPrepareSnapshots: expected [{0}], received [{1}]", this.setId, SnapshotSetId);
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // First pass counts snapshots per storage-center host. Example: three LUNs
                        // on host A and one on host B give {A:3, B:1}. A connection that fails is
                        // counted under the empty string, and the second pass vetoes on it anyway.
                        Dictionary<string, uint> serverIPToSnapshotCount = new Dictionary<string, uint>();
                        foreach (SnapshotInfo info in snapshotInfo)
                        {
                            StorageCenter sysConn = StorageConnections.Connect(info);
                            string host = string.Empty;
                            if (sysConn != null)
                            {
                                host = sysConn.Host;
                            }
                            if (serverIPToSnapshotCount.ContainsKey(host))
                            {
                                serverIPToSnapshotCount[host]++;
                            }
                            else
                            {
                                serverIPToSnapshotCount[host] = 1;
                            }
                        }

                        // Second pass, in list order: connect, check the replay license, reserve
                        // VPD, then decide whether the volume is grouped.
                        foreach (SnapshotInfo info in snapshotInfo)
                        {
                            StorageCenter sysConn = StorageConnections.Connect(info);
                            if (sysConn == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message8", info.SystemIP));
                                DeleteAbortedSnapshots();
                                state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            //data instant replay license could be on global master
                            LicenseFeatureObject diLicense = LicenseFeatureObject.Get(sysConn, 13u);
                            // When the feature can't be fetched directly by its numeric ID, all
                            // license objects are scanned for the one whose name matches
                            // case-insensitively. If still nothing is found, the set is vetoed.
                            if (diLicense == null)
                            {
                                Logger.WriteLog("Failed to get DIR license directly, beginning search...");
                                List<LicenseFeatureObject> licenses = LicenseFeatureObject.GetBulk(sysConn);
                                if (licenses != null)
                                {
                                    Logger.WriteLog("Retrieved {0} license objects", licenses.Count);
                                    foreach (LicenseFeatureObject lfObj in licenses)
                                    {
                                        if (string.Equals("Data Instant Replay", lfObj.Name, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            diLicense = lfObj;
                                            break;
                                        }
                                    }
                                }
                                if (diLicense == null)
                                {
                                    Logger.WriteEventError(localeManager.GetString("PRV_Message46", new object[] { info.SystemIP, sysConn.ErrorString }));
                                    DeleteAbortedSnapshots();
                                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                                    return HRESULT.VSS_E_PROVIDER_VETO;
                                }
                            }
                            // A license that exists but is disabled also vetoes the set.
                            if (diLicense.Enabled == false)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message47", info.SystemIP));
                                DeleteAbortedSnapshots();
                                state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // Called for every volume, grouped or not. GetTargetLuns later checks
                            // HasReservedVPD to choose the transportable path.
                            info.TryReserveVPD();
                            // Grouping needs all of: a known version of at least 5.5, at least two
                            // snapshots on this host, and at least four snapshots in the whole
                            // set. Example: four LUNs split {A:3, B:1} on 5.5 systems groups A's
                            // volumes but not B's, which has only one. A set of three LUNs is
                            // never grouped.
                            bool useConsistencyGroup = true;
                            if (sysConn.Version == null
                                || sysConn.Version < new Version(5, 5)
                                || (serverIPToSnapshotCount.ContainsKey(sysConn.Host) && serverIPToSnapshotCount[sysConn.Host] < 2)
                                || snapshotInfo.Count < 4)
                            {
                                useConsistencyGroup = false;
                            }

                            // Replication sources are fetched once per connection, on first use. A
                            // lookup that throws is only logged, leaving the list partly or fully
                            // empty, so those volumes can still be grouped.
                            if (useConsistencyGroup && !ruleGroupedSystemsLookup.ContainsKey(sysConn))
                            {
                                List<uint> asyncReplicationsDestVolumeIndexes = new List<uint>();
                                ruleGroupedSystemsLookup[sysConn] = asyncReplicationsDestVolumeIndexes;
                                try
                                {
                                    List<AsyncReplicationObject> lstAsyncReplications = AsyncReplicationObject.GetBulk(sysConn, AsyncReplicationObject.ATTRIBUTE_SrcVolID);
                                    if (lstAsyncReplications != null)
                                    {
                                        foreach (AsyncReplicationObject asyncReplication in lstAsyncReplications)
                                        {
                                            uint srcVolId = asyncReplication.SourceVolumeID;
                                            // When the SourceVolumeID property reads zero, the raw
                                            // SrcVolId attribute is parsed instead. If that also
                                            // fails, zero is added to the list.
                                            if (srcVolId == 0)
                                            {
                                                uint.TryParse(asyncReplication["SrcVolId"], out srcVolId);
                                            }
                                            asyncReplicationsDestVolumeIndexes.Add(srcVolId);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.WriteLog("Unable to check for AsyncReplication on SC {0}: {1}", sysConn.Host, ex.Message);
                                }
                                try
                                {
                                    List<SyncReplicationObject> lstSyncReplications = SyncReplicationObject.GetBulk(sysConn, SyncReplicationObject.ATTRIBUTE_SrcVolID);
                                    if (lstSyncReplications != null)
                                    {
                                        foreach (SyncReplicationObject syncReplication in lstSyncReplications)
                                        {
                                            uint srcVolId = syncReplication.SourceVolumeID;
                                            // Same fallback as for async replications. Sync
                                            // sources go into the same list, so both kinds keep a
                                            // volume out of the group.
                                            if (srcVolId == 0)
                                            {
                                                uint.TryParse(syncReplication["SrcVolId"], out srcVolId);
                                            }
                                            asyncReplicationsDestVolumeIndexes.Add(srcVolId);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.WriteLog("Unable to check for SyncReplication on SC {0}: {1}", sysConn.Host, ex.Message);
                                }
                            }

                            // A volume that is itself a replication source is snapped on its own,
                            // outside the group.
                            if (useConsistencyGroup)
                            {
                                if (ruleGroupedSystemsLookup[sysConn].Contains(info.Volume.Index))
                                {
                                    useConsistencyGroup = false;
                                }
                            }

                            if (useConsistencyGroup)
                            {
                                PitcRuleGroupObject ruleGroup = null;
                                // One rule group per host for the whole set, so later volumes on
                                // the same host reuse the group created for the first.
                                if (this.ruleGroupLookupBySCHost.ContainsKey(sysConn.Host))
                                {
                                    ruleGroup = this.ruleGroupLookupBySCHost[sysConn.Host];
                                }
                                else
                                {
                                    try
                                    {
                                        // The consistency group is created with the current label
                                        // as its name, and a description made from the set ID and
                                        // this machine's name.
                                        ruleGroup = PitcRuleGroupObject.Create(sysConn, snapshotUserStr, string.Format("RMS snapshotset {0} on {1}", setId, System.Environment.MachineName), GroupType.GT_CONSISTENCY);
                                        if (ruleGroup != null)
                                        {
                                            this.ruleGroupLookupBySCHost[sysConn.Host] = ruleGroup;
                                            Logger.WriteLog("Created a new RuleGroup for {0}, index is {1}", setId, ruleGroup.Index);
                                            // If the new group's volume limit is below this host's
                                            // snapshot count, it is raised to count + 1 and saved.
                                            // Example: limit 2 with count 3 gives a limit of 4.
                                            if (ruleGroup.ConsistencyMaximumVolumes < serverIPToSnapshotCount[sysConn.Host])
                                            {
                                                ruleGroup.ConsistencyMaximumVolumes = serverIPToSnapshotCount[sysConn.Host] + 1;
                                                ruleGroup.ModifyObject(sysConn);
                                            }
                                        }
                                        else
                                        {
                                            Logger.WriteLog("Unable to create a rulegroup.");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.WriteEventWarning("Unable to create a consistency group on Storage Center [{0}]", sysConn.Host);
                                        Logger.WriteLog("Exception during consistency group creation/modification: {0}", ex.Message);
                                        // A group that was created before the failure is deleted
                                        // best-effort, and ruleGroup is reset to null, so this
                                        // volume goes through the single-volume path.
                                        if (ruleGroup != null)
                                        {
                                            try
                                            {
                                                ruleGroup.DeleteObject(sysConn);
                                            }
                                            catch (Exception ex2)
                                            {
                                                Logger.WriteLog("Unable to delete the rule group [{0} - {1}] from [{2}]: {3}", ruleGroup.Index, ruleGroup.Name, sysConn.Host, ex2.Message);
                                            }
                                        }
                                        ruleGroup = null;
                                    }
                                }

                                if (ruleGroup != null)
                                {
                                    try
                                    {
                                        // Membership is recorded on the SnapshotInfo.
                                        // GetRuleGroupsToSnap and GetSingleVolumesToSnap split the
                                        // set on whether VolumeRuleGroup is null, so a failed add
                                        // leaves the volume in the single path.
                                        info.VolumeRuleGroup = PitcVolumeRuleGroupObject.Create(sysConn, info.Volume.Index, ruleGroup.Index);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.WriteEventWarning("Unable to add volume [{0}] to the consistency group on Storage Center [{1}]", info.Volume.Index, sysConn.Host);
                                        Logger.WriteLog("Exception while adding volume to consistency group: {0}", ex.Message);
                                        info.VolumeRuleGroup = null;
                                    }
                                }
                            }
                        }
                        Logger.WriteLog("EndPrepareSnapshots for [{0}]", SnapshotSetId);
                        // PreCommitSnapshots proceeds only from this state.
                        state = VSS_SNAPSHOT_STATE.VSS_SS_PREPARED;
                        return HRESULT.S_OK;
                    }
                    else
                    {
                        Logger.WriteLog("EndPrepareSnapshots called out of order");
                        DeleteAbortedSnapshots();
                        state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("EndPrepareSnapshots call exception: {0}", exception);
                    DeleteAbortedSnapshots();
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }
            }
        }

        /// <summary>
        /// Called by external source to enter phase 1 of snapshot commit.
        /// </summary>
        public uint PreCommitSnapshots(Guid SnapshotSetId)
        {
            // Prepares every snapshot target in parallel: one worker per rule group and one per
            // ungrouped volume, then waits for all of them before checking results. The start time
            // is taken before the lock, so the logged duration includes any wait for it.
            DateTime start = DateTime.Now;

            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: PreCommitSnapshots");

                    if (state == VSS_SNAPSHOT_STATE.VSS_SS_PREPARED)
                    {
                        if (SnapshotSetId != setId)
                        {
                            Logger.WriteLog("Unexpected snapshot set ID during PreCommitSnapshots: expected [{0}], received [{1}]", this.setId, SnapshotSetId);
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // A failure while queueing stops further queueing but still falls through
                        // to WaitAll, so work already queued finishes before cleanup runs.
                        bool preCommitFailed = false;
                        Logger.WriteLog("PreCommitSnapshots for [{0}]", SnapshotSetId);
                        List<AutoResetEvent> events = new List<AutoResetEvent>(this.snapshotInfo.Count);
                        List<PreCommitSnapshotProcess> processes = new List<PreCommitSnapshotProcess>(this.snapshotInfo.Count);

                        foreach (var ruleGroup in this.GetRuleGroupsToSnap())
                        {
                            // Each tuple is (connection, rule group, member infos), as built by
                            // GetRuleGroupsToSnap.
                            StorageCenter sysConn = ruleGroup.Item1;

                            // When the host couldn't be reconnected by name, the connection of the
                            // group's first member is used instead.
                            if (sysConn == null)
                            {
                                //use the connection from the first SnapshotInfo object
                                sysConn = StorageConnections.Connect(ruleGroup.Item3[0]);
                            }

                            if (sysConn == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message8", "UNKNOWN"));
                                preCommitFailed = true;
                                break;
                            }

                            // Each process exposes an AutoResetEvent. The events and processes
                            // lists are filled together, so their entries stay aligned.
                            PreCommitSnapshotProcess process = new PreCommitSnapshotProcess(sysConn, ruleGroup.Item3, SnapshotSetId, ruleGroup.Item2);

                            processes.Add(process);
                            events.Add(process.WaitHandle);

                            ThreadPool.QueueUserWorkItem(process.RunProcess);
                        }

                        foreach (SnapshotInfo info in this.GetSingleVolumesToSnap())
                        {
                            // Ungrouped volumes reconnect per info, and the volume index is read
                            // from the info's operating-definition field.
                            StorageCenter sysConn = StorageConnections.Connect(info);
                            if (sysConn == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message8", info.SystemIP));
                                preCommitFailed = true;
                                break;
                            }

                            uint volIndex = 0;
                            if (!uint.TryParse(info[SnapshotInfo.INFO_VOL], out volIndex))
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message9",
                                                            new object[] {
                                                            info[SnapshotInfo.INFO_VOL].Trim(),
                                                            info[SnapshotInfo.INFO_SYSNAME].Trim(),
                                                            SnapshotSetId,
                                                            sysConn.ErrorString}));
                                preCommitFailed = true;
                                break;
                            }

                            PreCommitSnapshotProcess process = new PreCommitSnapshotProcess(sysConn, info, SnapshotSetId, volIndex);

                            processes.Add(process);
                            events.Add(process.WaitHandle);

                            ThreadPool.QueueUserWorkItem(process.RunProcess);
                        }

                        // Blocks until every queued worker has signalled its handle.
                        WaitHandle.WaitAll(events.ToArray());

                        foreach (PreCommitSnapshotProcess process in processes)
                        {
                            // A single failed worker fails the whole phase.
                            if (process.Failed)
                            {
                                preCommitFailed = true;
                                break;
                            }
                        }

                        if (preCommitFailed)
                        {
                            Logger.WriteLog("VSS Snapshot failed while PREPARE, aborting snapshot sequence");
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        Logger.WriteLog("PreCommitSnapshots took {0}", DateTime.Now - start);

                        state = VSS_SNAPSHOT_STATE.VSS_SS_PRECOMMITTED;
                        return HRESULT.S_OK;
                    }
                    else
                    {
                        Logger.WriteLog("PreCommitSnapshots called out of order");
                        DeleteAbortedSnapshots();
                        state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("PreCommitSnapshots call exception: {0}", exception);
                    DeleteAbortedSnapshots();
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }
            }
        }

        /// <summary>
        /// Called by external source to enter phase 2 of snapshot commit.
        /// </summary>
        public uint CommitSnapshots(Guid SnapshotSetId)
        {
            // Takes the snapshots, again with one worker per rule group and one per ungrouped
            // volume, then waits for all. Unlike PreCommitSnapshots, it uses the connection
            // already stored on each tuple or info instead of reconnecting.
            DateTime start = DateTime.Now;

            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: CommitSnapshots");

                    if (state == VSS_SNAPSHOT_STATE.VSS_SS_PRECOMMITTED)
                    {
                        if (SnapshotSetId != setId)
                        {
                            Logger.WriteLog("Unexpected snapshot set ID during CommitSnapshots: expected [{0}], received [{1}]", this.setId, SnapshotSetId);
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        bool commitFailed = false;
                        // Invariant culture keeps the timestamp format fixed whatever the system
                        // locale is.
                        this.snapshotUserTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                        // The label is "VSSSnapshot " (12 characters) plus the 19-character
                        // timestamp, 31 in total, so Substring(0, 31) keeps all of it. A longer
                        // prefix or format would be cut at 31.
                        this.snapshotUserStr = string.Format("VSSSnapshot {0}", this.snapshotUserTime).Substring(0, 31);

                        Logger.WriteLog("CommitSnapshots for [{0}]", SnapshotSetId);
                        List<AutoResetEvent> events = new List<AutoResetEvent>(this.snapshotInfo.Count);
                        List<CreateSnapshotProcess> processes = new List<CreateSnapshotProcess>(this.snapshotInfo.Count);

                        foreach (var info in this.GetRuleGroupsToSnap())
                        {
                            // Null tuples are skipped. A tuple without a connection fails the
                            // phase.
                            if (info == null)
                            {
                                continue;
                            }

                            if (info.Item1 == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message14", "NULL"));
                                commitFailed = true;
                                break;
                            }

                            // Grouped snapshots get the rule group passed in. Ungrouped ones below
                            // get GetAppIdStr(info, set), so each PITC can later be found by set
                            // ID and reserved serial.
                            CreateSnapshotProcess process = new CreateSnapshotProcess(info.Item1, info.Item3, SnapshotSetId, snapshotUserStr, info.Item2);

                            processes.Add(process);
                            events.Add(process.WaitHandle);

                            ThreadPool.QueueUserWorkItem(process.RunProcess);
                        }

                        foreach (SnapshotInfo info in this.GetSingleVolumesToSnap())
                        {
                            StorageCenter sysConn = info.Connection;
                            if (sysConn == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message14", info.SystemIP));
                                commitFailed = true;
                                break;
                            }

                            // A source volume that wasn't resolved in BeginPrepareSnapshot fails
                            // the phase here rather than inside a worker.
                            if (info.Volume == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message15",
                                                            new object[] {
                                                            info[SnapshotInfo.INFO_VOL].Trim(),
                                                            info[SnapshotInfo.INFO_SYSNAME].Trim(),
                                                            SnapshotSetId,
                                                            sysConn.ErrorString}));
                                commitFailed = true;
                                break;
                            }

                            CreateSnapshotProcess process = new CreateSnapshotProcess(sysConn, info, SnapshotSetId, snapshotUserStr, this.GetAppIdStr(info, SnapshotSetId));

                            processes.Add(process);
                            events.Add(process.WaitHandle);

                            ThreadPool.QueueUserWorkItem(process.RunProcess);
                        }

                        WaitHandle.WaitAll(events.ToArray());

                        foreach (CreateSnapshotProcess process in processes)
                        {
                            if (process.Failed)
                            {
                                commitFailed = true;
                                break;
                            }
                        }

                        if (commitFailed)
                        {
                            Logger.WriteLog("VSS Snapshot failed while COMMIT, aborting snapshot sequence");
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        Logger.WriteLog("CommitSnapshots took {0}", DateTime.Now - start);

                        state = VSS_SNAPSHOT_STATE.VSS_SS_COMMITTED;
                        return HRESULT.S_OK;
                    }
                    else
                    {
                        Logger.WriteLog("CommitSnapshots called out of order");
                        DeleteAbortedSnapshots();
                        state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("CommitSnapshots call exception: {0}", exception);
                    DeleteAbortedSnapshots();
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }
            }
        }

        /// <summary>
        /// Called by external source to enter phase 3 of snapshot commit.
        /// </summary>
        public uint PostCommitSnapshots(Guid SnapshotSetId, int lSnapshotsCount)
        {
            // Unprepares whatever PreCommitSnapshots prepared. Missing connections are reported
            // and skipped instead of vetoing, so this phase can still reach CREATED.
            DateTime start = DateTime.Now;

            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: PostCommitSnapshots, {0} snapshots", lSnapshotsCount);

                    if (state == VSS_SNAPSHOT_STATE.VSS_SS_COMMITTED)
                    {
                        if (SnapshotSetId != setId)
                        {
                            Logger.WriteLog("Unexpected snapshot set ID during PostCommitSnapshots: expected [{0}], received [{1}]", this.setId, SnapshotSetId);
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        foreach (var info in this.GetRuleGroupsToSnap())
                        {
                            StorageCenter sysConn = info.Item1;
                            if (sysConn == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message14", "NULL"));
                                continue;
                            }

                            //if VSSSnapshot/ReplayManager is debugged by setting debug breakpoints
                            // and taking a long time between the last call this will fail because it is more than 5 minutes past the expiration time

                            //if we get here we still need to unprepare if we neglected to create some in the snapc call because of a failed post snapshot
                            if (info.Item2.UnpreparePitc(sysConn))
                            {
                                // Members are marked unprepared only when the group-level call
                                // reports success, which leaves DeleteAbortedSnapshots able to
                                // retry otherwise.
                                foreach (SnapshotInfo ssInfo in info.Item3)
                                {
                                    ssInfo.Prepared = false;
                                }
                            }
                        }

                        foreach (SnapshotInfo info in this.GetSingleVolumesToSnap())
                        {
                            StorageCenter sysConn = info.Connection;
                            if (sysConn == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message14", info.SystemIP));
                                continue;
                            }

                            //if VSSSnapshot/ReplayManager is debugged by setting debug breakpoints
                            // and taking a long time between the last call this will fail because it is more than 5 minutes past the expiration time
                            if (info.Prepared && info.Volume != null)
                            {
                                // Only infos still flagged Prepared with a resolved volume are
                                // unprepared, and their flag is then cleared.
                                Logger.WriteLog("Call Volume unprepare for [{0}], [{1}:{2}]",
                                                  info.Volume.Name.Trim(),
                                                  info[SnapshotInfo.INFO_SSN].Trim(),
                                                  info[SnapshotInfo.INFO_SYSNAME].Trim());

                                info.Volume.UnpreparePitc(sysConn);
                                info.Prepared = false;
                            }
                        }

                        Logger.WriteLog("PostCommitSnapshots for [{0}] took {1}", SnapshotSetId, DateTime.Now - start);

                        // CREATED lets the next BeginPrepareSnapshot start a fresh set and lets
                        // OnUnload finish without cleanup.
                        state = VSS_SNAPSHOT_STATE.VSS_SS_CREATED;
                        return HRESULT.S_OK;
                    }
                    else
                    {
                        Logger.WriteLog("PostCommitSnapshots called out of order");
                        DeleteAbortedSnapshots();
                        state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("PostCommitSnapshots call exception: {0}", exception);
                    DeleteAbortedSnapshots();
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }
            }
        }

        /// <summary>
        /// Called by external source to enter phase 4 of snapshot commit.
        /// </summary>
        public uint PreFinalCommitSnapshots(Guid SnapshotSetId)
        {
            // Deletes this set's rule groups on the storage centers, unpreparing any group that
            // still has prepared members. The snapshots themselves are kept. It checks neither
            // state nor set ID and always returns S_OK.
            lock (this)
            {
                Logger.WriteLog("METHOD CALL: PreFinalCommitSnapshots [{0}]", SnapshotSetId);

                var ruleGroups = GetRuleGroupsToSnap();
                if (ruleGroups != null)
                {
                    foreach (var ruleGroup in ruleGroups)
                    {
                        RemovePitcRuleGroup(ruleGroup);
                    }
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to enter phase 5 of snapshot commit.
        /// </summary>
        public uint PostFinalCommitSnapshots(Guid SnapshotSetId)
        {
            // Forgets the set's SnapshotInfo entries without deleting anything on the storage
            // centers, and leaves state unchanged.
            lock (this)
            {
                Logger.WriteLog("METHOD CALL: PostFinalCommitSnapshots [{0}]", SnapshotSetId);

                snapshotInfo.Clear();

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to abort the snapshot creation process.
        /// </summary>
        public uint AbortSnapshots(Guid SnapshotSetId)
        {
            // Cleans up whatever exists for the set, whatever the phase; the branch only picks the
            // log message. Returns S_OK unless the cleanup itself throws.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: AbortSnapshots [{0}]", SnapshotSetId);

                    if (state == VSS_SNAPSHOT_STATE.VSS_SS_COMMITTED || state == VSS_SNAPSHOT_STATE.VSS_SS_CREATED)
                    {
                        Logger.WriteLog("Snapshot are taken, deleting aborted snapshots");
                    }
                    else
                    {
                        Logger.WriteLog("Snapshot are not taken yet, cleaning up snapshot set");
                    }

                    DeleteAbortedSnapshots();
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    return HRESULT.S_OK;
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("AbortSnapshots call exception: {0}", exception);
                    DeleteAbortedSnapshots();
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }
            }
        }

        /// <summary>
        /// Called by external source to see if the LUNs specified are supported.
        /// </summary>
        public uint AreLunsSupported(int lLunCount,
                                     int lContext,
                                     string[] rgwszDevices,
                                     VDS_LUN_INFORMATION[] pLunInformation,
                                     out bool pbIsSupported)
        {
            // Answers whether every LUN in the request comes from the expected vendor, and records
            // whether the context asks for transportable snapshots. The vendor check stops at the
            // first foreign LUN; entries before it have already been rewritten. Every path returns
            // S_OK, and errors are reported as unsupported.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: AreLunsSupported");

                    PrintDebugLunsInfo(lLunCount, lContext, pLunInformation);
                    // Bit test on the context. Any context with the transportable flag set sends
                    // GetTargetLuns down the reserved-VPD path.
                    if ((lContext & (int)Enums.VSSContextValues.VSS_CTX_TRANSPORTABLE_SNAPSHOT) != 0)
                    {
                        Logger.WriteLog("Snapshot context is transportable");
                        snapshotTransportable = true;
                    }
                    else
                    {
                        Logger.WriteLog("Snapshot context is non-transportable");
                        snapshotTransportable = false;
                    }

                    for (int index = 0; index < lLunCount; index++)
                    {
                        // A null vendor ID, or any difference from the expected vendor string,
                        // makes the whole request unsupported.
                        if ((pLunInformation[index].m_szVendorId == null) ||
                            (pLunInformation[index].m_szVendorId.CompareTo("COMPELNT") != 0))
                        {
                            pbIsSupported = false;
                            Logger.WriteLog("VDS_LUN_INFORMATION SN [{0}] is NOT a Galnoren LUN",
                                              pLunInformation[index].m_szSerialNumber);
                            return HRESULT.S_OK;
                        }
                        //Because of SPC-3 protocol initiators expect BusType to be  VDS_SBT_FIBRE_CHANNEL
                        pLunInformation[index].m_BusType = VDS_STORAGE_BUS_TYPE.VDSBusTypeFibre;
                        pLunInformation[index].m_szProductRevision = "";
                        Logger.WriteLog("VDS_LUN_INFORMATION SN [{0}] is Galnoren LUN",
                                          pLunInformation[index].m_szSerialNumber);
                    }

                    pbIsSupported = true;
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("AreLunsSupported call exception: {0}", exception);
                    pbIsSupported = false;
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to check and fill LUN info.
        /// </summary>
        public uint FillInLunInfo(string wszDeviceName, ref VDS_LUN_INFORMATION pLunInfo, out bool pbIsSupported)
        {
            // Marks the LUN supported only for the expected vendor. Bus type, product revision and
            // disk signature are rewritten whether it is supported or not.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: FillInLunInfo");

                    PrintDebugLunInfo(pLunInfo);

                    if ((pLunInfo.m_szVendorId != null) && (pLunInfo.m_szVendorId.CompareTo("COMPELNT") == 0))
                    {
                        pbIsSupported = true;
                    }
                    else
                    {
                        pbIsSupported = false;
                    }

                    pLunInfo.m_BusType = VDS_STORAGE_BUS_TYPE.VDSBusTypeFibre;
                    pLunInfo.m_szProductRevision = "";
                    pLunInfo.m_diskSignature = Guid.Empty;
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("FillInLunInfo call exception: {0}", exception);
                    pbIsSupported = false;
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to start the snapshot preparation phase.
        /// </summary>
        public uint BeginPrepareSnapshot(Guid SnapshotSetId,
                                         Guid SnapshotId,
                                         int lContext,
                                         int lLunCount,
                                         string[] rgDeviceNames,
                                         VDS_LUN_INFORMATION[] rgLunInformation)
        {
            // Called once per snapshot, and each call may add LUNs to the current set. For every
            // new serial it reads the disk's operating definition, resolves the storage system
            // address, connects, resolves the source volume and rejects volumes listed as hyper
            // volumes. Exceptions are logged, and S_OK is returned.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: BeginPrepareSnapshot");
                    Logger.WriteLog("SnapshotSetId    - [{0}]", SnapshotSetId);
                    Logger.WriteLog("Snapshotid       - [{0}]", SnapshotId);
                    Logger.WriteLog("Context          - {0}", lContext);
                    Logger.WriteLog("LunCount         - {0}", lLunCount);

                    // Started before any state checks, so the listener exists even if the set is
                    // vetoed later.
                    EnsureRemoteServiceIsRunning();

                    // A failed license check only logs. Within the first 30 days after install it
                    // is a warning with the days left, afterwards an error. Example: 12 days since
                    // install gives a warning with 18 days left.
                    if (!LicenseChecker.CheckLicense("CVSSP"))
                    {
                        int nDays = LicenseChecker.CheckDaysSinceInstalled(Assembly.GetExecutingAssembly().Location);
                        if (nDays < 30)
                        {
                            Logger.WriteEventWarning(localeManager.GetString("PRV_Message44", 30 - nDays));
                        }
                        else
                        {
                            // an outdated license is reported but does not stop the snapshot
                            Logger.WriteEventError(localeManager.GetString("PRV_Message7"));
                        }
                    }

                    // PREPARING with the same set ID means another call for the same set, so
                    // existing entries are kept and extended, while a different set ID discards
                    // the old set. UNKNOWN, CREATED and ABORTED start clean without touching
                    // storage. Any other phase is first cleaned up on the storage centers.
                    switch (state)
                    {
                        case VSS_SNAPSHOT_STATE.VSS_SS_PREPARING:
                            if (SnapshotSetId != setId)
                            {
                                //this means a new snapshotset and getting rid of the invalid data we have
                                Logger.WriteLog("Unexpected snapshot set ID during BeginPrepareSnapshot: expected [{0}], received [{1}]", this.setId, SnapshotSetId);
                                DeleteAbortedSnapshots();
                            }
                            break;
                        case VSS_SNAPSHOT_STATE.VSS_SS_UNKNOWN:
                        case VSS_SNAPSHOT_STATE.VSS_SS_CREATED:
                        case VSS_SNAPSHOT_STATE.VSS_SS_ABORTED:
                            this.snapshotInfo.Clear();
                            this.ruleGroupLookupBySCHost.Clear();
                            break;
                        default:
                            DeleteAbortedSnapshots();
                            break;
                    }

                    // Hyper-volume lists are fetched once per system address within this call.
                    Dictionary<string, List<HyperVolumeObject>> hyperVolumes = new Dictionary<string, List<HyperVolumeObject>>();

                    // LUNs with a null serial are skipped, and serials already in the set aren't
                    // added twice, so repeated calls for the same LUN add nothing.
                    for (int i = 0; i < lLunCount; i++)
                    {
                        if ((rgLunInformation[i].m_szSerialNumber != null))
                        {
                            bool found = false;
                            // Exact string comparison of the serial with each stored entry's
                            // OriginalLunSSN.
                            foreach (SnapshotInfo info in snapshotInfo)
                            {
                                if (info.OriginalLunSSN == rgLunInformation[i].m_szSerialNumber)
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (!found)
                            {
                                SnapshotInfo newInfo = new SnapshotInfo();
                                newInfo.SnapshotLunID = Guid.NewGuid();
                                newInfo.OriginalLunSSN = rgLunInformation[i].m_szSerialNumber;
                                newInfo.ProductRev = rgLunInformation[i].m_szProductRevision;

                                VolumeUtil volUtil = new VolumeUtil();
                                // The operating definition is parsed into the info's keyed fields
                                // (volume index, SSN, addresses). An empty definition vetoes the
                                // set.
                                string diskInfo = volUtil.GetDeviceOperDefinition(rgDeviceNames[i]);
                                Logger.WriteLog("Operating Definition for SN {0}, [{1}]", rgLunInformation[i].m_szSerialNumber, diskInfo);

                                if (diskInfo.Length != 0)
                                {
                                    newInfo.AddOperDefiniton(diskInfo);
                                    // The management address is tried first, falling back to the
                                    // first Ethernet address when it converts to the empty
                                    // address.
                                    string ip = SnapshotInfo.ConvertToIP(newInfo[SnapshotInfo.INFO_MIP]);
                                    if (ip == SnapshotInfo.EmptyAddress)
                                    {
                                        ip = SnapshotInfo.ConvertToIP(newInfo[SnapshotInfo.INFO_ETH0IP]);
                                    }
                                    newInfo.SystemIP = ip;
                                    snapshotInfo.Add(newInfo);
                                }
                                else
                                {
                                    Logger.WriteEventError(localeManager.GetString("PRV_Message18",
                                        rgLunInformation[i].m_szSerialNumber));
                                    DeleteAbortedSnapshots();
                                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                                    return HRESULT.VSS_E_PROVIDER_VETO;
                                }

                                // A failed connection vetoes. On success the connection is stored
                                // on the info and reused by the commit phases, GetTargetLuns and
                                // cleanup.
                                StorageCenter sysConn = StorageConnections.Connect(newInfo);
                                if (sysConn == null)
                                {
                                    Logger.WriteEventError(localeManager.GetString("PRV_Message8", newInfo.SystemIP));
                                    DeleteAbortedSnapshots();
                                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                                    return HRESULT.VSS_E_PROVIDER_VETO;
                                }

                                newInfo.Connection = sysConn;

                                ////////////////////////////////////////////////////////////////////////////////////////////
                                // make sure we can get the original volume for this snap
                                ////////////////////////////////////////////////////////////////////////////////////////////
                                uint origVolIndex = 0;
                                // An unparsable volume index is only reported here. Volume stays
                                // null, which skips the hyper-volume check below, and
                                // CommitSnapshots later rejects an ungrouped info without a
                                // Volume.
                                if (!uint.TryParse(newInfo[SnapshotInfo.INFO_VOL], out origVolIndex))
                                {
                                    Logger.WriteEventError(localeManager.GetString("PRV_Message9",
                                                                new object[] { 
                                                                    newInfo[SnapshotInfo.INFO_VOL].Trim(),
                                                                    newInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                                                                    SnapshotSetId,
                                                                    sysConn.ErrorString }));
                                }
                                else
                                {
                                    // VolumeObject.Get may still give null, in which case the
                                    // hyper-volume check is also skipped.
                                    newInfo.Volume = VolumeObject.Get(sysConn, origVolIndex);
                                }

                                ////////////////////////////////////////////////////////////////////////////////////////////
                                // make sure we don't snap a hyper volume
                                ////////////////////////////////////////////////////////////////////////////////////////////
                                if (!hyperVolumes.ContainsKey(newInfo.SystemIP))
                                {
                                    // A null or empty list means no volume on that system counts
                                    // as a hyper volume.
                                    hyperVolumes[newInfo.SystemIP] = HyperVolumeObject.GetBulk(sysConn);
                                }

                                List<HyperVolumeObject> currentHyperVolumeList = hyperVolumes[newInfo.SystemIP];
                                if (currentHyperVolumeList != null && currentHyperVolumeList.Count > 0 && newInfo.Volume != null)
                                {
                                    foreach (HyperVolumeObject hyperVolumeObject in currentHyperVolumeList)
                                    {
                                        if (hyperVolumeObject.VolumeId == newInfo.Volume.Index)
                                        {
                                            Logger.WriteLog(@"Live volumes not supported at this time");
                                            Logger.WriteEventError(localeManager.GetString("PRV_Message13",
                                                new object[] {
                                                        newInfo.Volume.Name.Trim(),
                                                        newInfo[SnapshotInfo.INFO_SSN].Trim(),
                                                        newInfo[SnapshotInfo.INFO_SYSNAME].Trim(),
                                                        SnapshotSetId}));
                                            DeleteAbortedSnapshots();
                                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                                            return HRESULT.VSS_E_PROVIDER_VETO;
                                        }
                                    }
                                }

                                // State and set ID change only once a LUN is fully accepted, so a
                                // call that adds nothing leaves them as they were.
                                state = VSS_SNAPSHOT_STATE.VSS_SS_PREPARING;
                                setId = SnapshotSetId;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions are swallowed and S_OK is returned; state keeps whatever value it
                    // reached before the exception.
                    Logger.WriteLog("BeginPrepareSnapshot call exception: {0}", exception);
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Creates the remote listener on first use, with a check on both sides of lock(this).
        /// Callers already hold that lock, and Monitor locks are re-entrant, so the inner lock
        /// doesn't block them. Also publishes this instance through Provider. Creation errors are
        /// logged, not raised, so the caller carries on without a listener.
        /// </summary>
        private void EnsureRemoteServiceIsRunning()
        {
            try
            {
                if (remoteService == null)
                {
                    lock (this)
                    {
                        if (remoteService == null)
                        {
                            Logger.WriteLog("Starting RemoteService as it was not started yet");
                            objInstance = this;
                            this.remoteService = new VssProviderRemote();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to start remoteService: {0}", ex);
            }
        }

        /// <summary>
        /// Called by external source to retrieve target LUNs.
        /// </summary>
        public uint GetTargetLuns(int lLunCount,
                                  string[] rgDeviceNames,
                                  VDS_LUN_INFORMATION[] rgSourceLuns,
                                  VDS_LUN_INFORMATION[] rgDestinationLuns)
        {
            // For each source LUN, finds its SnapshotInfo, locates the PITC taken for it, and
            // fills the matching destination entry with the identity VSS should expect for the
            // snapshot disk. Transportable sets with a reserved VPD get the reserved serial and an
            // identifier built from it, without creating anything. Otherwise a view volume is
            // created, named, placed in a folder, mapped to this host when non-transportable, and
            // its SCSI identity is used.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: GetTargetLuns");

                    EnsureRemoteServiceIsRunning();

                    // rgDeviceNames, rgSourceLuns and rgDestinationLuns are indexed in parallel by
                    // i, up to lLunCount.
                    for (int i = 0; i < lLunCount; i++)
                    {
                        bool lunFound = false;

                        foreach (SnapshotInfo info in this.snapshotInfo)
                        {
                            if (info.OriginalLunSSN == rgSourceLuns[i].m_szSerialNumber)
                            {
                                lunFound = true;
                                break;
                            }
                        }

                        // A source LUN that BeginPrepareSnapshot never saw aborts the set.
                        if (!lunFound)
                        {
                            Logger.WriteLog("GetTargetLuns called with unknown LUN [{0}]", rgSourceLuns[i].m_szSerialNumber);
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // error has two uses. It marks a real failure, set just before a break
                        // that skips the rest of this LUN and vetoes after the loop. It also
                        // routes non-transportable or non-reserved LUNs into the view-volume
                        // identity block below, which resets it.
                        bool error = false;

                        foreach (SnapshotInfo info in this.snapshotInfo)
                        {
                            if (info.OriginalLunSSN != rgSourceLuns[i].m_szSerialNumber)
                            {
                                continue;
                            }

                            // On the view-volume path SCSIVolume is assigned at the end, so a
                            // repeated call for the same info skips creating the view again.
                            if (info.SCSIVolume == null)
                            {
                                Logger.WriteLog("Create view volumes for snapshots on SSN [{0}]", info.OriginalLunSSN);

                                ///////////////////////////////////////////////////////////////////////////////////////////////
                                // get SC where snapshots are located
                                ///////////////////////////////////////////////////////////////////////////////////////////////
                                StorageCenter sysConn = info.Connection;
                                if (sysConn == null)
                                {
                                    Logger.WriteEventError(localeManager.GetString("PRV_Message14", info.SystemIP));
                                    // An info without a connection is reported and skipped for
                                    // creation.
                                    continue;
                                }

                                // get pitc info
                                if (info.PitcSnapshot == null)
                                {
                                    Dictionary<string, string> queryParams = new Dictionary<string, string>();

                                    // The PITC is looked up by app ID string and source volume
                                    // index. Grouped volumes are searched by the set ID alone in N
                                    // format, ungrouped ones by GetAppIdStr's set|serial form.
                                    if (info.VolumeRuleGroup == null)
                                    {
                                        queryParams.Add(PITCObject.ATTRIBUTE_AppIdStr, this.GetAppIdStr(info, this.setId));
                                    }
                                    else
                                    {
                                        queryParams.Add(PITCObject.ATTRIBUTE_AppIdStr, this.setId.ToString("N"));
                                    }
                                    // Adding the source volume index keeps PITCs of other volumes
                                    // carrying the same set ID out of the result.
                                    queryParams.Add(PITCObject.ATTRIBUTE_CreateVolumeIndex, info.Volume.Index.ToString());

                                    var pitcs = PITCObject.GetBulk(sysConn, queryParams);
                                    // No PITC found marks an error and stops processing this LUN.
                                    if (pitcs == null || pitcs.Count == 0 || pitcs[0] == null)
                                    {
                                        Logger.WriteEventError(localeManager.GetString("PRV_Message19",
                                            new object[] {info.Volume.Name.Trim(),
                                        info[SnapshotInfo.INFO_SSN].Trim(),
                                        info[SnapshotInfo.INFO_SYSNAME].Trim()}));
                                        error = true;
                                        break;
                                    }
                                    // Cached on the info, so a repeated call skips the query.
                                    info.PitcSnapshot = pitcs[0];
                                }
                                Logger.WriteLogDebug("Pitc is {0}", info.PitcSnapshot.ToString());

                                // Transportable path: only a record is stored here; no view volume
                                // or mapping is made.
                                if (info.HasReservedVPD && this.snapshotTransportable)
                                {
                                    //create simple objects that contain all the info needed to take the snapshot
                                    //do not create mappings or virtual(view) volumes at this point
                                    var volInfo = new ProviderVolumeInfo();

                                    //snapshot id with "verbose" (32 char, no hyphens) format
                                    volInfo.SnapshotID = this.setId;

                                    //original volume serial number does include hyphens
                                    volInfo.Orig.System = info.SystemIP;
                                    volInfo.Orig.StorageCenterSSN = info[SnapshotInfo.INFO_SSN] ?? string.Empty;
                                    volInfo.Orig.SerialNumber = rgSourceLuns[i].m_szSerialNumber;
                                    volInfo.Orig.VolumeID = info.Volume.Index;

                                    //snapshot vol/pitc info
                                    volInfo.SnapshotPitc = new ProviderPitc(info.SystemIP, info[SnapshotInfo.INFO_SSN] ?? string.Empty, info.PitcSnapshot);

                                    //add this to the internal property for retrieval by proxy
                                    this.SnapshotVolumeInfo.Add(volInfo);
                                }
                                else
                                {
                                    // create view on pitc
                                    PITCObject pitc = info.PitcSnapshot.CreateViewEx(sysConn);
                                    // CreateViewEx returns the view PITC, whose ViewVolumeIndex
                                    // names the new view volume. Both are kept on the info so
                                    // DeleteAbortedSnapshots can remove them.
                                    if (pitc == null)
                                    {
                                        Logger.WriteEventError(localeManager.GetString("PRV_Message20",
                                            new object[] { 
                                                info.Volume.Name.Trim(),
                                                info[SnapshotInfo.INFO_SSN].Trim(),
                                                info[SnapshotInfo.INFO_SYSNAME].Trim()}));
                                        error = true;
                                        break;
                                    }

                                    info.PitcNew = pitc;

                                    // create volume from view
                                    info.VolumeNew = VolumeObject.Get(sysConn, pitc.ViewVolumeIndex);
                                    // If the view volume can't be loaded, the view PITC stays on
                                    // the info for cleanup.
                                    if (info.VolumeNew == null)
                                    {
                                        Logger.WriteEventError(localeManager.GetString("PRV_Message23",
                                            new object[] { 
                                                info.Volume.Name.Trim(),
                                                info[SnapshotInfo.INFO_SSN].Trim(),
                                                info[SnapshotInfo.INFO_SYSNAME].Trim(),
                                                info.PitcSnapshot.Index,
                                                info.Volume.SnapshotHistoryIndex}));
                                        error = true;
                                        break;
                                    }

                                    // The folder name uses at most the first 25 characters of the
                                    // source volume name. Example: a 30-character name is cut to
                                    // 25, giving "VSS (" plus 25 characters plus ")". An existing
                                    // folder with that name under the source's parent is reused,
                                    // otherwise one is created there.
                                    string existingFolderName = string.Format("VSS ({0})", (info.Volume.Name.Length > 25) ? info.Volume.Name.Substring(0, 25) : info.Volume.Name);
                                    VolumeFolderObject folderObject = null;
                                    Dictionary<string, string> queryParams = new Dictionary<string, string>();
                                    queryParams.Add(VolumeFolderObject.ATTRIBUTE_Name, existingFolderName);

                                    queryParams.Add(VolumeFolderObject.ATTRIBUTE_ParentFolder, info.Volume.ParentFolder.ToString());

                                    var folderList = VolumeFolderObject.GetBulk(sysConn, queryParams);
                                    if (folderList == null || folderList.Count == 0)
                                    {
                                        folderObject = VolumeFolderObject.Create(sysConn, existingFolderName);
                                        if (folderObject != null)
                                        {
                                            folderObject.ParentFolder = info.Volume.ParentFolder;
                                            folderObject.Notes = string.Format("VSS Snapshot Folder for Volume [{0}]", info.Volume.Name);
                                            folderObject.ModifyObject(sysConn);
                                        }
                                    }
                                    else
                                    {
                                        folderObject = folderList[0];
                                    }

                                    // The view volume takes the set's label, so every view volume
                                    // of one set shares this name. The folder move is skipped if
                                    // creating the folder failed.
                                    info.VolumeNew.Name = string.Format("VSS ({0})", snapshotUserStr);
                                    if (folderObject != null)
                                    {
                                        info.VolumeNew.ParentFolder = folderObject.Index;
                                    }

                                    info.VolumeNew.Notes = string.Format("VSS [{0}] snapshot of Volume [{1}] at {2}, snapshot ID [{3}]",
                                                                          snapshotTransportable ? "transportable" : "non-transportable",
                                                                          info.Volume.Name,
                                                                          snapshotUserTime,
                                                                          this.setId.ToString("N"));

                                    // Name, folder and notes are saved together in this single
                                    // modify call.
                                    info.VolumeNew.ModifyObject(sysConn);

                                    // only non-transportable snapshots are mapped to the server here
                                    if (!snapshotTransportable)
                                    {
                                        // Mapping needs the system's configuration ordinal, read
                                        // from the info's SSN field. int.Parse throws on a bad
                                        // value, and the outer catch turns that into a veto.
                                        int currentServer = int.Parse(info["SSN"]);
                                        uint tmpError = 0;
                                        info.ServerWWNames = this.GetMappingWwns(currentServer, info.Connection, info.VolumeNew, info.Volume, out tmpError);
                                        // No configured system or no matching server for this host
                                        // vetoes at once.
                                        if (tmpError == HRESULT.VSS_E_OBJECT_NOT_FOUND)
                                        {
                                            Logger.WriteEventError(localeManager.GetString("PRV_Message30", Environment.MachineName, currentServer));
                                            DeleteAbortedSnapshots();
                                            return HRESULT.VSS_E_PROVIDER_VETO;
                                        }
                                        // An empty list also covers an existing mapping, here or
                                        // to another server, because GetMappingWwns returns an
                                        // empty list for both.
                                        if (info.ServerWWNames == null || info.ServerWWNames.Count == 0)
                                        {
                                            Logger.WriteEventError(localeManager.GetString("PRV_Message11",
                                                new object[] { info.Volume.Name.Trim(),
                                            info[SnapshotInfo.INFO_SYSNAME].Trim(),
                                            sysConn.ErrorString }));
                                            error = true;
                                            break;
                                        }

                                        foreach (CommonServerWWNObject wwnObject in info.ServerWWNames)
                                        {
                                            Logger.WriteLog("Using Map for ViewVolume Port [{0}], Server ID [{1}]", wwnObject.PortWWN, wwnObject.ServerID);
                                        }

                                        // MapServer returns false only for setup problems.
                                        // Individual map-creation failures are logged inside it
                                        // and don't reach this check.
                                        if (!this.MapServer(info.Connection, info.VolumeNew, info.ServerWWNames))
                                        {
                                            Logger.WriteEventError(localeManager.GetString("PRV_Message24",
                                                new object[] { info.Volume.Name.Trim(),
                                            info[SnapshotInfo.INFO_SSN].Trim(),
                                            info[SnapshotInfo.INFO_SYSNAME].Trim()}));
                                            error = true;
                                            break;
                                        }

                                        // Records that the view volume was mapped to this host.
                                        info.ViewVolumeMapped = true;
                                    }

                                    //the pitc carries the source volume serial number, so look up the SCSI volume of the view volume to populate DevID and Sys VPD
                                    Dictionary<string, string> queryParams2 = new Dictionary<string, string>();
                                    // The SCSI volume is looked up by lower-level subsystem and by
                                    // the view volume's index as device ID. Its serial and device
                                    // ID become the destination identity on the non-transportable
                                    // path.
                                    queryParams2.Add(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
                                    queryParams2.Add(SCSIVolumeObject.ATTRIBUTE_LLDeviceID, info.VolumeNew.Index.ToString());

                                    var scsiList = SCSIVolumeObject.GetBulk(sysConn, queryParams2);
                                    if (scsiList == null || scsiList.Count == 0)
                                    {
                                        Logger.WriteEventError(localeManager.GetString("PRV_Message25",
                                                new object[] { info.Volume.Name.Trim(),
                                            info[SnapshotInfo.INFO_SSN].Trim(),
                                            info[SnapshotInfo.INFO_SYSNAME].Trim()}));
                                        error = true;
                                        break;
                                    }

                                    // Only the first matching SCSI volume is used.
                                    info.SCSIVolume = scsiList[0];

                                    //setup for snapshot volume disks
                                    var volInfo = new ProviderVolumeInfo();

                                    //snapshot id with "verbose" (32 char, no hyphens) format
                                    volInfo.SnapshotID = this.setId;

                                    //original volume info normal 32 char format with hyphens
                                    volInfo.Orig.System = info.SystemIP;
                                    volInfo.Orig.StorageCenterSSN = info[SnapshotInfo.INFO_SSN] ?? string.Empty;
                                    volInfo.Orig.SerialNumber = rgSourceLuns[i].m_szSerialNumber;
                                    volInfo.Orig.VolumeID = info.Volume.Index;

                                    //snapshot view info normal 32 char with hyphens
                                    volInfo.View.System = info.SystemIP;
                                    volInfo.View.StorageCenterSSN = info[SnapshotInfo.INFO_SSN] ?? string.Empty;
                                    volInfo.View.SerialNumber = info.SCSIVolume.SerialNumber;
                                    volInfo.View.VolumeID = info.VolumeNew.Index;

                                    //snapshot pitc info
                                    volInfo.SnapshotPitc = new ProviderPitc(info.SystemIP, info[SnapshotInfo.INFO_SSN] ?? string.Empty, info.PitcSnapshot);

                                    //add this to the internal property for retrieval by proxy
                                    this.SnapshotVolumeInfo.Add(volInfo);
                                }
                            }

                            // 16-byte identifier handed to VSS in the destination LUN's device ID
                            // descriptor.
                            byte[] svrAssignedId = new byte[16];
                            String strId = "";

                            // Reserved-VPD transportable path. Every other case sets error, so the
                            // fallback block below uses the view volume's SCSI identity instead.
                            if (this.snapshotTransportable && info.HasReservedVPD)
                            {
                                // Start from the source LUN's fields, then replace the serial,
                                // signature and identifier.
                                this.CopyBasicLunInfo(ref rgDestinationLuns[i], rgSourceLuns[i]);
                                rgDestinationLuns[i].m_diskSignature = Guid.Empty;

                                if (!error)
                                {
                                    rgDestinationLuns[i].m_szSerialNumber = info.GetFullReservedSerialNumber().ToLower();

                                    // Descriptor version 16 with a single identifier.
                                    // m_rgIdentifiers is filled in after the identifier bytes are
                                    // built below.
                                    rgDestinationLuns[i].m_deviceIdDescriptor = new VDS_STORAGE_DEVICE_ID_DESCRIPTOR();
                                    rgDestinationLuns[i].m_deviceIdDescriptor.m_version = 16;
                                    rgDestinationLuns[i].m_deviceIdDescriptor.m_cIdentifiers = 1;

                                    // The identifier is 32 hex digits: the fixed leading digits,
                                    // the VPD system ID's low 24 bits as 6 digits, ten zeros, then
                                    // the VPD device ID as 8 digits. Example: system ID 0x1A2B3C
                                    // and device ID 0x10 give 6000d3101a2b3c000000000000000010.
                                    strId = string.Format("6000D310{0:X6}0000000000{1:X8}", info.VpdSysId & 0xFFFFFF, info.SCSIVPDDeviceID).ToLower();
                                }
                            }
                            else
                            {
                                error = true;
                            }

                            /////////////////////////////////////////////////////////////////////////////////
                            if (error)
                            {
                                // Reset so this fallback doesn't abort the set; only a failure set
                                // just before a break reaches the veto after the loop.
                                error = false;

                                this.CopyBasicLunInfo(ref rgDestinationLuns[i], rgSourceLuns[i]);
                                rgDestinationLuns[i].m_diskSignature = Guid.Empty;

                                // Fallback identity: the view volume's SCSI revision, serial and
                                // device ID string.
                                rgDestinationLuns[i].m_szProductRevision = info.SCSIVolume.ProductRev;
                                rgDestinationLuns[i].m_szSerialNumber = info.SCSIVolume.SerialNumber;

                                rgDestinationLuns[i].m_deviceIdDescriptor = new VDS_STORAGE_DEVICE_ID_DESCRIPTOR();
                                rgDestinationLuns[i].m_deviceIdDescriptor.m_version = 16;
                                rgDestinationLuns[i].m_deviceIdDescriptor.m_cIdentifiers = 1;

                                // DeviceID is parsed as hex digit pairs below, the same as the
                                // reserved form.
                                strId = info.SCSIVolume.DeviceID;
                            }
                            /////////////////////////////////////////////////////////////////////////////////

                            for (int srcId = 0; srcId < svrAssignedId.Length; srcId++)
                            {
                                // Parses hex digit pairs into bytes, pair k filling byte k. A
                                // 32-digit string fills all 16 bytes; a shorter one leaves the
                                // tail zero, so 20 digits fill bytes 0 to 9.
                                if (strId.Length >= (srcId * 2) + 2)
                                {
                                    svrAssignedId[srcId] = (byte)(UInt16.Parse(strId.Substring(srcId * 2, 2), NumberStyles.HexNumber));
                                }
                            }

                            // The identifier bytes and the VDS_STORAGE_IDENTIFIER are copied into
                            // COM task memory and left in the destination LUN; nothing in this
                            // method frees them.
                            IntPtr idPtr = Marshal.AllocCoTaskMem(svrAssignedId.Length);

                            Marshal.Copy(svrAssignedId, 0, idPtr, svrAssignedId.Length);

                            VDS_STORAGE_IDENTIFIER storageID = new VDS_STORAGE_IDENTIFIER();

                            storageID.m_CodeSet = VDS_STORAGE_IDENTIFIER_CODE_SET.VDSStorageIdCodeSetBinary;
                            storageID.m_Type = VDS_STORAGE_IDENTIFIER_TYPE.VDSStorageIdTypeFCPHName;
                            storageID.m_cbIdentifier = (uint)svrAssignedId.Length;
                            storageID.m_rgbIdentifier = idPtr;

                            IntPtr idsP = Marshal.AllocCoTaskMem(Marshal.SizeOf(storageID));

                            Marshal.StructureToPtr(storageID, idsP, true);

                            // Interconnects are cleared, so only the device ID descriptor
                            // identifies the disk.
                            rgDestinationLuns[i].m_deviceIdDescriptor.m_rgIdentifiers = idsP;
                            rgDestinationLuns[i].m_cInterconnects = 0;
                            rgDestinationLuns[i].m_rgInterconnects = IntPtr.Zero;

                            //////////////////////////////////////////////////////////////////////////////////
                            // update app-id string to make sure it has the set id in it
                            // make sure we use consistent set id
                            // snap before commit does not have reserved volume rule group and takes setID provided in set
                            // snap after commit does have reserved volume rule group and takes assigned group's snapshottag

                            var newAppIdStr = this.GetAppIdStr(info, this.setId);

                            // A PITC with an empty app ID gets the per-volume app ID, since
                            // LocateLuns and ResyncLuns search app IDs for a LUN serial. This
                            // needs a non-empty set ID because GetAppIdStr throws on Guid.Empty.
                            if (string.IsNullOrEmpty(info.PitcSnapshot.AppIdStr))    //the app id field is blank for some reason
                            {
                                if (!Guid.Empty.Equals(this.setId))
                                {
                                    Logger.WriteLog("PITC doesn't have the SnapshotSetID stored in the AppIdStr.  Storing '{0}'", this.setId);
                                    info.PitcSnapshot.AppIdStr = newAppIdStr;
                                }
                            }

                            // Grouped reserved-VPD snapshots, found above by the bare set ID, are
                            // rewritten to the per-volume set|serial form.
                            if (info.HasReservedVPD && info.VolumeRuleGroup != null)
                            {
                                if (!info.PitcSnapshot.AppIdStr.Equals(newAppIdStr))
                                {
                                    info.PitcSnapshot.AppIdStr = newAppIdStr;
                                }
                                // The user string gets the set's label, the same text used for
                                // view volume names.
                                info.PitcSnapshot.UserString = snapshotUserStr;
                            }

                            //the AppIdStr may not have been updated during the PreCommit or Commit stage, so update it now
                            info.PitcSnapshot.ModifyObject(info.Connection);
                        }
                        // error is still true here only after a break; the fallback block has
                        // reset it otherwise.
                        if (error)
                        {
                            DeleteAbortedSnapshots();
                            state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // other properties
                        rgDestinationLuns[i].m_BusType = VDS_STORAGE_BUS_TYPE.VDSBusTypeFibre;
                        // Revision is cleared last, overriding what CopyBasicLunInfo or the
                        // fallback copied, so the returned revision is always empty.
                        rgDestinationLuns[i].m_szProductRevision = "";
                    }

                    Logger.WriteLog("GetTargetLuns -------- Device Names -------------");
                    PrintDebugDevInfo(lLunCount, rgDeviceNames);
                    Logger.WriteLog("GetTargetLuns --------- Source LUNs -------------");
                    PrintDebugLunsInfo(lLunCount, 0, rgSourceLuns);
                    Logger.WriteLog("GetTargetLuns ------- Destination LUNs ----------");
                    PrintDebugLunsInfo(lLunCount, 0, rgDestinationLuns);
                }
                catch (Exception exception)
                {
                    Logger.WriteEventError(localeManager.GetString("PRV_Message49", exception.Message));
                    Logger.WriteLog("GetTargetLuns call exception: {0}", exception.ToString());
                    state = VSS_SNAPSHOT_STATE.VSS_SS_ABORTED;
                    DeleteAbortedSnapshots();
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to locate LUNs.
        /// </summary>
        public uint LocateLuns(int lLunCount, VDS_LUN_INFORMATION[] rgSourceLuns)
        {
            // Imports snapshot LUNs on this host. For each LUN it locates the storage center by
            // serial, then either uses the volume already carrying that SCSI serial or, when there
            // is none, finds the PITC whose app ID contains the serial, creates a view volume and
            // stamps it with that serial. The volume is then mapped to this host. Any failure
            // deletes the view volumes this call created and vetoes.
            lock (this)
            {
                // View volumes created in this call, each paired with its connection, for rollback
                // by CleanupCreatedVolume.
                List<KeyValuePair<StorageCenter, VolumeObject>> CreatedVolumes = new List<KeyValuePair<StorageCenter, VolumeObject>>();

                try
                {
                    Logger.WriteLog("METHOD CALL: LocateLuns");
                    Logger.WriteLog("Lun count [{0}], transportable flag [{1}]", lLunCount, this.snapshotTransportable);

                    EnsureRemoteServiceIsRunning();

                    //make sure we have the latest information before trying to mount
                    XmlConfig.Refresh();
                    string network = Environment.MachineName;

                    for (int i = 0; i < lLunCount; i++)
                    {
                        Logger.WriteLog("Locating Lun --------------------------------------");
                        PrintDebugLunInfo(rgSourceLuns[i]);

                        SnapshotInfo snapInfo = null;

                        // Every LUN must come from the expected vendor. A foreign LUN vetoes the
                        // whole request and rolls back the earlier ones.
                        if (rgSourceLuns[i].m_szVendorId == null ||
                            rgSourceLuns[i].m_szVendorId.CompareTo("COMPELNT") != 0)
                        {
                            Logger.WriteLog("VDS_LUN_INFORMATION SN [{0}] is NOT a Galnoren LUN",
                                              rgSourceLuns[i].m_szSerialNumber);
                            CleanupCreatedVolume(CreatedVolumes);
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        ////////////////////////////////////////////////////////////////////////
                        // parse serial number
                        ////////////////////////////////////////////////////////////////////////
                        string[] strSSN = rgSourceLuns[i].m_szSerialNumber.Split('-');
                        // Serials are two hex fields separated by one dash, system ID then device
                        // ID. Example: 0000ABCD-00000012 later parses to system ID 0xABCD and
                        // device ID 0x12. Any other number of fields vetoes.
                        if (strSSN.Length != 2)
                        {
                            Logger.WriteLog("Bad volume serial number format [{0}]", rgSourceLuns[i].m_szSerialNumber);
                            CleanupCreatedVolume(CreatedVolumes);
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // The storage center is found from the serial alone, independently of the
                        // current set.
                        StorageCenter currentStorageCenter = VolumeLocator.LocateVolume(rgSourceLuns[i].m_szSerialNumber);
                        if (currentStorageCenter == null)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message26", strSSN[0]));
                            CleanupCreatedVolume(CreatedVolumes);
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // This serial number is used in messages and as the configuration ordinal
                        // passed to GetMappingWwns.
                        uint currentStorageCenterSerialNumber = SystemObject.Get(currentStorageCenter).SerialNumber;

                        // lunInfo is a scratch record for this LUN; the set entry kept after this
                        // call is snapInfo.
                        SnapshotInfo lunInfo = new SnapshotInfo();
                        lunInfo.OriginalLunSSN = rgSourceLuns[i].m_szSerialNumber;
                        lunInfo.ProductRev = rgSourceLuns[i].m_szProductRevision;
                        lunInfo.Connection = currentStorageCenter;

                        Dictionary<string, string> scsiVolumeQuery = new Dictionary<string, string>();
                        scsiVolumeQuery.Add(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
                        // The serial is searched in lower case. A hit means the disk already
                        // exists and only needs mapping.
                        scsiVolumeQuery.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, rgSourceLuns[i].m_szSerialNumber.ToLower());
                        var scsiVols = SCSIVolumeObject.GetBulk(lunInfo.Connection, scsiVolumeQuery);

                        // No existing disk: treated as a transportable snapshot that has never
                        // been exposed.
                        if (scsiVols == null || scsiVols.Count == 0)
                        {
                            ///////////////////////////////////////////////////////////////////////////////
                            // if we can't find svol, might be transportable snap and volume has never been exposed before
                            // look for pitc (cvol no 2105) (w/svol ssn in 0062) but we need cvol ssn (0063) which isn't in pitc
                            // search it directly for pitc where appidstr ("0062" also in 9999) we have svol serial number
                            ///////////////////////////////////////////////////////////////////////////////
                            if (VolumeGlobalObject.Get(lunInfo.Connection) == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message28", strSSN[1], currentStorageCenterSerialNumber, rgSourceLuns[i].m_szSerialNumber));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // Version 5 and later first try a server-side regex match on AppIdStr.
                            // A null or empty result, and every older system, falls back to
                            // fetching all PITCs and filtering by substring.
                            List<PITCObject> pitcList = null;

                            // 5.0 the AppIdStr parameter will do a filtered search for the attribute by sending an "X=" before the request.
                            // 5.5 we changed to the new API in 5.5 which is compatible with this code and allows the "LIKE" clause search.
                            // 5.5 will also retrieve the pitc's by filtering the attribute with a domain qualified machineName_Timestamp pair in the Subsubsystem attribute
                            if (lunInfo.Connection.IsVer5AndHigher)
                            {
                                List<XMLFilter> filters = new List<XMLFilter>();

                                // The serial itself is passed as the regex pattern.
                                filters.Add(new XMLFilter(PITCObject.ATTRIBUTE_AppIdStr, rgSourceLuns[i].m_szSerialNumber, RegExEnum.RegexMatch));

                                pitcList = PITCObject.GetBulkRegEx(lunInfo.Connection, filters);
                            }

                            if (pitcList == null || pitcList.Count == 0)
                            {
                                List<PITCObject> pitcBulk = PITCObject.GetBulk(lunInfo.Connection);
                                string ssn = rgSourceLuns[i].m_szSerialNumber;
                                pitcList = new List<PITCObject>();
                                foreach (PITCObject pitc in pitcBulk)
                                {
                                    if (pitc.AppIdStr.Contains(ssn))
                                    {
                                        pitcList.Add(pitc);
                                    }
                                }
                            }

                            // Nothing found by either search vetoes.
                            if (pitcList == null || pitcList.Count == 0)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message27", strSSN[1], currentStorageCenterSerialNumber, rgSourceLuns[i].m_szSerialNumber));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            Logger.WriteLog("There were {0} pitcs returned", pitcList.Count);

                            //need to get specific pitc that is for this snap of this vol (serial number)
                            bool foundMatchPitc = false;
                            // The first PITC whose app ID contains the serial wins, in the order
                            // returned.
                            foreach (PITCObject pitc in pitcList)
                            {
                                if (pitc.AppIdStr.Contains(rgSourceLuns[i].m_szSerialNumber))
                                {
                                    Logger.WriteLog("Found PITC for serial number [{0}]", rgSourceLuns[i].m_szSerialNumber);
                                    lunInfo.PitcSnapshot = pitc;
                                    foundMatchPitc = true;
                                    break;
                                }
                            }

                            if (!foundMatchPitc)
                            {
                                Logger.WriteLog("PITC does not exist for serial number [{0}]", rgSourceLuns[i].m_szSerialNumber);
                            }

                            // Without a match PitcSnapshot stays null, and this check vetoes.
                            if (lunInfo.PitcSnapshot == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message27", strSSN[1], currentStorageCenterSerialNumber, rgSourceLuns[i].m_szSerialNumber));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            ///////////////////////////////////////////////////////////////////////////////
                            // get original volume for pitc
                            ///////////////////////////////////////////////////////////////////////////////
                            VolumeObject origVolume = VolumeObject.Get(lunInfo.Connection, lunInfo.PitcSnapshot.CreateVolumeIndex);
                            // A missing source volume is fatal only for a user with report-only
                            // privileges. Otherwise the view is still created and named as
                            // "Transportable".
                            if (origVolume == null)
                            {
                                Logger.WriteLog("Original volume not found for PITC CreateVolume index [{0}] on system [{1}]", lunInfo.PitcSnapshot.CreateVolumeIndex, currentStorageCenterSerialNumber);
                                UserObject user = UserObject.WhoAmI(currentStorageCenter);
                                if (user.UserPrivileges == UserPrivileges.REPORT_PRIVILEGE)
                                {
                                    //if report user can't get backing volume then it does not have access to it
                                    //continuing would result in unmanaged snapshot being created so just stop
                                    Logger.WriteLog("Volume user may not have access rights to original volume");
                                    CleanupCreatedVolume(CreatedVolumes);
                                    return HRESULT.VSS_E_PROVIDER_VETO;
                                }
                            }


                            ///////////////////////////////////////////////////////////////////////////////
                            // create volume from pitc
                            ///////////////////////////////////////////////////////////////////////////////

                            //clear out existing error string in the way
                            lunInfo.Connection.ErrorString = string.Empty;

                            // ErrorString was cleared just before, so any text read after a
                            // failure comes from this call.
                            var viewPitc = lunInfo.PitcSnapshot.CreateViewEx(lunInfo.Connection);

                            if (viewPitc == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message75", strSSN[1], currentStorageCenterSerialNumber, rgSourceLuns[i].m_szSerialNumber));
                                if (!string.IsNullOrEmpty(lunInfo.Connection.ErrorString))
                                {
                                    // IndexOf(...) > 0 requires the phrase to start after the
                                    // first character. The extra event names the controller host.
                                    if (lunInfo.Connection.ErrorString.IndexOf("History Volume Maximum Count", StringComparison.InvariantCultureIgnoreCase) > 0)
                                    {
                                        Logger.WriteEventError("The History Volume Maximum Count has been reached for controller '{0}'", lunInfo.Connection.Host);
                                    }
                                    Logger.WriteLogDebug(lunInfo.Connection.ErrorString);
                                }
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            lunInfo.PitcNew = viewPitc;

                            // create volume from pitc
                            lunInfo.Volume = VolumeObject.Get(lunInfo.Connection, viewPitc.ViewVolumeIndex);
                            // The view volume is loaded by the index the view PITC reports.
                            if (lunInfo.Volume == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message75", strSSN[1], currentStorageCenterSerialNumber, rgSourceLuns[i].m_szSerialNumber));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // Registered for rollback straight after creation, before the renaming
                            // and VPD steps that may fail.
                            var cornKey = new KeyValuePair<StorageCenter, VolumeObject>(lunInfo.Connection, lunInfo.Volume);
                            CreatedVolumes.Add(cornKey);

                            //change snap info back to something readable and make view volume has correct name
                            string existingFolderName = string.Format("VSS ({0})", ((origVolume == null) ? "Transportable" : origVolume.Name));
                            // The folder is "VSS (source name)" under the source's parent, or "VSS
                            // (Transportable)" without a parent filter when the source is unknown.
                            // An existing match is reused.
                            VolumeFolderObject folderObject = null;
                            Dictionary<string, string> queryParams = new Dictionary<string, string>();
                            queryParams.Add(VolumeFolderObject.ATTRIBUTE_Name, existingFolderName);

                            if (origVolume != null)
                            {
                                queryParams.Add(VolumeFolderObject.ATTRIBUTE_ParentFolder, origVolume.ParentFolder.ToString());
                            }

                            var folderList = VolumeFolderObject.GetBulk(lunInfo.Connection, queryParams);
                            if (folderList == null || folderList.Count == 0)
                            {
                                folderObject = VolumeFolderObject.Create(lunInfo.Connection, existingFolderName);
                                if (folderObject != null)
                                {
                                    folderObject.ParentFolder = ((origVolume == null) ? lunInfo.Volume.ParentFolder : origVolume.ParentFolder);
                                    folderObject.Notes = string.Format("VSS Snapshot Folder for Volume [{0}]", ((origVolume == null) ? "Transportable" : origVolume.Name));
                                    folderObject.ModifyObject(lunInfo.Connection);
                                }
                            }
                            else
                            {
                                folderObject = folderList[0];
                            }

                            // The name comes from the PITC's user string.
                            lunInfo.Volume.Name = string.Format("VSS ({0})", lunInfo.PitcSnapshot.UserString);
                            if (folderObject != null)
                            {
                                lunInfo.Volume.ParentFolder = folderObject.Index;
                            }
                            // Notes record the source name, the PITC's user string and its app ID
                            // in upper case.
                            lunInfo.Volume.Notes = string.Format("VSS [transportable] snapshot of Volume [{0}] [{1}], snapshot ID [{2}]", ((origVolume == null) ? "Transportable" : origVolume.Name), lunInfo.PitcSnapshot.UserString, lunInfo.PitcSnapshot.AppIdStr.ToUpper());
                            lunInfo.Volume.ModifyObject(lunInfo.Connection);

                            // add snapinfo object to list if it's not already there
                            if (this.snapshotInfo == null)
                            {
                                // A null list is replaced with an empty one and nothing is added
                                // in this branch; the snapInfo == null block below then adds the
                                // entry.
                                Logger.WriteLog("snapshotInfo is null.");
                                this.snapshotInfo = new List<SnapshotInfo>();
                            }
                            else if (this.snapshotInfo.Count == 0)
                            {
                                Logger.WriteLog("snapshotInfo is empty.");
                                snapInfo = new SnapshotInfo();
                                snapInfo.Connection = lunInfo.Connection;
                                snapInfo.PitcNew = viewPitc;
                                snapInfo.PitcSnapshot = lunInfo.PitcSnapshot;
                                snapInfo.Prepared = false;
                                snapInfo.ViewVolumeMapped = false;
                                snapInfo.Volume = origVolume;
                                snapInfo.VolumeNew = lunInfo.Volume;

                                this.snapshotInfo.Add(snapInfo);
                            }
                            else
                            {
                                // Existing set entries are matched first by snapshot PITC, then by
                                // source volume. The match receives the new view volume and view
                                // PITC so cleanup can remove them.
                                foreach (SnapshotInfo s in this.snapshotInfo)
                                {
                                    if (s.PitcSnapshot != null && s.PitcSnapshot.Equals(lunInfo.PitcSnapshot))
                                    {
                                        snapInfo = s;
                                        snapInfo.VolumeNew = lunInfo.Volume;
                                        snapInfo.PitcNew = viewPitc;

                                        Logger.WriteLog("Original snapinfo found via pitc snapshot");
                                        break;
                                    }
                                    else if (origVolume != null && s.Volume != null && s.Volume.Equals(origVolume))
                                    {
                                        snapInfo = s;
                                        snapInfo.VolumeNew = lunInfo.Volume;
                                        snapInfo.PitcNew = viewPitc;

                                        Logger.WriteLog("Original snapinfo found via original volume");
                                        break;
                                    }
                                }
                            }
                            // A path that found no existing entry, including the null-list and
                            // no-match cases, ends here and adds a fresh entry.
                            if (snapInfo == null)
                            {
                                Logger.WriteLog("snapshotInfoItem is null.");
                                snapInfo = new SnapshotInfo();
                                snapInfo.Connection = lunInfo.Connection;
                                snapInfo.PitcNew = viewPitc;
                                snapInfo.PitcSnapshot = lunInfo.PitcSnapshot;
                                snapInfo.Prepared = false;
                                snapInfo.ViewVolumeMapped = false;
                                snapInfo.Volume = origVolume;
                                snapInfo.VolumeNew = lunInfo.Volume;

                                this.snapshotInfo.Add(snapInfo);
                            }

                            // if no view volume reserved vpd report a veto
                            uint svrVpdSysId = 0;
                            uint svrVpdDevId = 0;

                            try
                            {
                                // The serial is parsed again into hex system and device IDs. A
                                // parse failure vetoes with an event naming the PITC's app ID.
                                string[] str = rgSourceLuns[i].m_szSerialNumber.Split('-');
                                svrVpdSysId = UInt32.Parse(str[0], System.Globalization.NumberStyles.HexNumber);
                                svrVpdDevId = UInt32.Parse(str[1], System.Globalization.NumberStyles.HexNumber);
                            }
                            catch
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message72", lunInfo.PitcSnapshot.AppIdStr));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // Stamping the view volume with the imported LUN's serial halves makes
                            // it present the identity VSS expects. A failure rolls back and
                            // vetoes.
                            if (!lunInfo.Volume.SetSCSIVPD(lunInfo.Connection, svrVpdDevId, svrVpdSysId))
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message52",
                                    new object[] { lunInfo.Volume.Name, rgSourceLuns[i].m_szSerialNumber }));

                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            Logger.WriteLog("View Volume created and fixed to serial number [{0}]", rgSourceLuns[i].m_szSerialNumber);
                        }
                        else
                        {
                            // Existing disk: its lower-level device ID serves as the volume index
                            // for loading the volume.
                            uint srcDevice = scsiVols[0].LLDeviceID;
                            Dictionary<string, string> queryParm = new Dictionary<string, string>();
                            queryParm.Add(VolumeObject.ATTRIBUTE_Index, srcDevice.ToString());

                            var orphanVol = VolumeObject.GetBulk(lunInfo.Connection, queryParm);
                            // No volume with that index rolls back and vetoes.
                            if (orphanVol == null || orphanVol.Count == 0)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message28",
                                    new object[] { strSSN[1], currentStorageCenterSerialNumber, rgSourceLuns[i].m_szSerialNumber }));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // This existing volume is the one mapped below.
                            lunInfo.Volume = orphanVol[0];

                            if (this.snapshotInfo == null)
                            {
                                Logger.WriteLog("snapshotInfo is null.");
                                this.snapshotInfo = new List<SnapshotInfo>();
                            }

                            bool matchFound = false;
                            if (this.snapshotInfo.Count == 0)
                            {
                                Logger.WriteLog("snapshotInfo is empty.");
                            }
                            else
                            {
                                foreach (SnapshotInfo s in this.snapshotInfo)
                                {
                                    // Set entries are matched by view volume. An unmatched disk
                                    // gets a new entry built from lunInfo, whose PITC and view
                                    // fields are null on this path.
                                    if (s != null && s.VolumeNew != null && s.VolumeNew.Equals(lunInfo.Volume))
                                    {
                                        snapInfo = s;
                                        Logger.WriteLog("Original snapinfo found via new view volume");
                                        matchFound = true;
                                        break;
                                    }
                                }
                            }
                            if (!matchFound)
                            {
                                snapInfo = new SnapshotInfo();
                                snapInfo.Connection = lunInfo.Connection;
                                snapInfo.PitcNew = lunInfo.PitcNew;
                                snapInfo.PitcSnapshot = lunInfo.PitcSnapshot;
                                snapInfo.Prepared = false;
                                snapInfo.ViewVolumeMapped = false;
                                snapInfo.Volume = lunInfo.Volume;
                                snapInfo.VolumeNew = lunInfo.VolumeNew;

                                this.snapshotInfo.Add(snapInfo);
                            }
                        }

                        lunInfo.VolumeNew = null;
                        lunInfo.ServerWWNames = null;
                        uint error = 0;

                        // No original volume is passed, so every WWN of the matching server is a
                        // candidate. systemSsn is the located system's serial number and must
                        // equal a configured system's Ordinal.
                        lunInfo.ServerWWNames = GetMappingWwns((int)currentStorageCenterSerialNumber, lunInfo.Connection, lunInfo.Volume, null, out error);
                        // Already mapped to this host's server counts as success and skips
                        // mapping. Mapped to another server, or no configured system or server,
                        // vetoes.
                        if (error != HRESULT.VSS_E_OBJECT_ALREADY_EXISTS)
                        {
                            if (error == HRESULT.VSS_E_VOLUME_IN_USE)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message51", lunInfo.Volume.Name));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }
                            if (error == HRESULT.VSS_E_OBJECT_NOT_FOUND)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message30", network, currentStorageCenterSerialNumber));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // An empty list without a special code still vetoes; there is nothing
                            // to map through.
                            if (lunInfo.ServerWWNames == null || lunInfo.ServerWWNames.Count == 0)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message31", network, currentStorageCenterSerialNumber));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            if (!this.MapServer(lunInfo.Connection, lunInfo.Volume, lunInfo.ServerWWNames))
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message32", lunInfo.Volume.Name, network));
                                CleanupCreatedVolume(CreatedVolumes);
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // Only the set entry's map state is kept; lunInfo is discarded after
                            // this iteration.
                            if (snapInfo != null)
                            {
                                snapInfo.ServerWWNames = new List<CommonServerWWNObject>(lunInfo.ServerWWNames);
                                snapInfo.ViewVolumeMapped = true;
                            }

                            lunInfo.ViewVolumeMapped = true;
                            Logger.WriteEvent(localeManager.GetString("PRV_Message33", lunInfo.Volume.Name, network));
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("LocateLuns call exception: {0}", exception);
                    CleanupCreatedVolume(CreatedVolumes);
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source when the target LUN is empty.
        /// </summary>
        public uint OnLunEmpty(string wszDeviceName, ref VDS_LUN_INFORMATION pInformation)
        {
            // Removes a snapshot LUN that VSS reports as no longer needed. It deletes all its
            // mappings, marks its volume for delete, deletes it, then deletes the parent of the
            // volume's active PITC. The volume index comes from the matching set entry or, failing
            // that, from the device's operating definition. Every outcome returns S_OK; problems
            // are only logged.
            lock (this)
            {
                try
                {
                    Logger.WriteLog("METHOD CALL: OnLunEmpty");
                    PrintDebugLunInfo(pInformation);

                    // LUNs from other vendors are ignored with S_OK.
                    if (pInformation.m_szVendorId == null || pInformation.m_szVendorId.CompareTo("COMPELNT") != 0)
                    {
                        Logger.WriteLog("Not a Galnoren volume. Exiting OnLunEmpty");
                        return HRESULT.S_OK;
                    }

                    bool found = false;
                    SnapshotInfo snapInfo = null;
                    // Matched by original serial against the current set.
                    foreach (SnapshotInfo info in snapshotInfo)
                    {
                        if (info.OriginalLunSSN == pInformation.m_szSerialNumber)
                        {
                            snapInfo = info;
                            found = true;
                            break;
                        }
                    }

                    // An unknown LUN without a device name can't be resolved, so nothing is done.
                    if (!found)
                    {
                        if (wszDeviceName == null || wszDeviceName.Length == 0)
                        {
                            Logger.WriteLog("No device name provided, no action taken.");
                            return HRESULT.S_OK;
                        }

                        snapInfo = new SnapshotInfo();
                        snapInfo.SnapshotLunID = Guid.NewGuid();
                        snapInfo.OriginalLunSSN = pInformation.m_szSerialNumber;
                        snapInfo.ProductRev = pInformation.m_szProductRevision;

                        VolumeUtil volUtil = new VolumeUtil();
                        string diskInfo = volUtil.GetDeviceOperDefinition(wszDeviceName);
                        Logger.WriteLog("Operating Definition on device name [{0}]", wszDeviceName);
                        Logger.WriteLog("Operating Definition for SN [{0}], [{1}]", pInformation.m_szSerialNumber, diskInfo);

                        // An empty operating definition gives an error event and S_OK with nothing
                        // deleted.
                        if (diskInfo.Length != 0)
                        {
                            snapInfo.AddOperDefiniton(diskInfo);
                            string ip = SnapshotInfo.ConvertToIP(snapInfo[SnapshotInfo.INFO_MIP]);
                            if (ip == SnapshotInfo.EmptyAddress)
                            {
                                ip = SnapshotInfo.ConvertToIP(snapInfo[SnapshotInfo.INFO_ETH0IP]);
                            }
                            snapInfo.SystemIP = ip;
                        }
                        else
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message34", pInformation.m_szSerialNumber));
                            return HRESULT.S_OK;
                        }
                    }

                    // Connects using the info's address fields. A failure is logged and S_OK
                    // returned.
                    StorageCenter sysConn = StorageConnections.Connect(snapInfo);
                    if (sysConn == null)
                    {
                        Logger.WriteEventError(localeManager.GetString("PRV_Message14", snapInfo.SystemIP));
                        return HRESULT.S_OK;
                    }

                    // uint.Parse of the info's volume field throws on a bad value, ending in the
                    // catch with S_OK. The first failed map deletion also returns, leaving the
                    // volume in place.
                    List<MappingObject> mapList = MappingObject.GetBulkByVolume(sysConn, uint.Parse(snapInfo[SnapshotInfo.INFO_VOL]));
                    foreach (MappingObject map in mapList)
                    {
                        Logger.WriteLogDebug("Deleting map {0}", map.ToString());

                        if (!map.DeleteObject(sysConn))
                        {
                            Logger.WriteEventWarning(localeManager.GetString("PRV_Message35",
                                new object[] {
                                snapInfo[SnapshotInfo.INFO_VOL].Trim(),
                                snapInfo[SnapshotInfo.INFO_SSN].Trim(),
                                snapInfo[SnapshotInfo.INFO_SYSNAME].Trim()}));
                            return HRESULT.S_OK;
                        }
                    }

                    VolumeObject volDelete = VolumeObject.Get(sysConn, uint.Parse(snapInfo[SnapshotInfo.INFO_VOL]));
                    volDelete.AdminStatus = AdminStatus.MarkedForDelete;
                    Logger.WriteLogDebug("Setting volume [{0}]:[{1}] AdminStatus to MarkedForDelete", volDelete.Index, volDelete.Name);
                    PITCObject pitcObject = null;
                    // The PITC to delete is the parent of the volume's active PITC, read before
                    // the volume is deleted. Without an active PITC, none is deleted.
                    PITCObject pitcActive = PITCObject.Get(sysConn, volDelete.SnapshotHistoryIndex, volDelete.ActivePITCIndex);
                    if (pitcActive != null)
                    {
                        pitcObject = PITCObject.Get(sysConn, volDelete.SnapshotHistoryIndex, pitcActive.ParentIndex);
                    }
                    else
                    {
                        Logger.WriteLogDebug("Warning - pitcActive is null");
                    }
                    // Marked-for-delete status is saved before deletion. A failure in either step
                    // is logged and the method carries on.
                    if (!volDelete.ModifyObject(sysConn))
                    {
                        Logger.WriteLogDebug("Error setting AdminStatus MarkedForDelete");
                    }
                    Logger.WriteLogDebug("Deleting volume {0}", volDelete.Index);
                    if (!volDelete.DeleteObject(sysConn))
                    {
                        Logger.WriteLogDebug("Error deleting volume");
                    }
                    if (pitcObject != null)
                    {
                        if (!pitcObject.DeleteObject(sysConn))
                        {
                            Logger.WriteLogDebug("Error expiring pitc");
                        }
                    }
                    else
                    {
                        Logger.WriteLogDebug("Warning - pitcDelete is null");
                    }

                    // Waits 40 seconds while still holding lock(this), so other locked calls on
                    // this instance block for that time.
                    Thread.Sleep(40000);
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("OnLunEmpty call exception: {0}", exception);
                }

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to load this provider.
        /// </summary>
        public uint OnLoad(Object pCallback)
        {
            // Resets the per-load state, applies the configured connection timeout and creates a
            // remote listener. snapshotInfo and the rule-group lookup are not cleared here.
            lock (this)
            {
                Logger.WriteLog("Replay Manager version {0} loading on {1}.", Assembly.GetExecutingAssembly().GetName().Version, Environment.MachineName);
                Logger.WriteLog("Windows version {0}", Environment.OSVersion.VersionString);
                objInstance = this;
                state = VSS_SNAPSHOT_STATE.VSS_SS_UNKNOWN;
                setId = Guid.Empty;
                // Transportable is the default until AreLunsSupported reads a context.
                snapshotTransportable = true;
                snapshotUserStr = "";

                this.SnapshotVolumeInfo.Clear();

                // The current timeout is passed to the configuration reader together with the
                // lookup.
                StorageCenter.ConnectionTimeout = XmlConfig.GetStorageCenterTimeout(StorageCenter.ConnectionTimeout);

                // Created unconditionally, replacing any existing reference.
                this.remoteService = new VssProviderRemote();

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Called by external source to unload this provider.
        /// </summary>
        public uint OnUnload(int bForceUnload)
        {
            // Cleans up a set that was interrupted, clears the static instance, closes all
            // connections and stops the listener, then waits 2 seconds, flushes the log and stops
            // the service. A failure to stop the service is logged; S_OK is always returned.
            lock (this)
            {
                Logger.WriteLog("{0} unload method call.", COMP_VSSPROV_NAME);

                // UNKNOWN, ABORTED and CREATED need no cleanup. Any other state means a set was
                // interrupted, and its objects are deleted.
                if (state == VSS_SNAPSHOT_STATE.VSS_SS_UNKNOWN ||
                    state == VSS_SNAPSHOT_STATE.VSS_SS_ABORTED ||
                    state == VSS_SNAPSHOT_STATE.VSS_SS_CREATED)
                {
                    Logger.WriteLog("OnUnload completed successfully.");
                }
                else
                {
                    Logger.WriteLog("OnUnload completed in wrong state. Deleting aborted snapshots");
                    DeleteAbortedSnapshots();
                }

                state = VSS_SNAPSHOT_STATE.VSS_SS_UNKNOWN;

                // Provider returns null from here on.
                objInstance = null;
                ConnectionHandler.CloseAll();
                this.SnapshotVolumeInfo.Clear();

                if (this.remoteService != null)
                {
                    this.remoteService.ShutdownListener();
                    this.remoteService = null;
                }

                //HAS TO GO LAST, OTHERWISE VSS CAN REMOVE THE DLL BEFORE REMOTING IS FINISHED
                //stop the service so that the dll will become unloaded eventually
                try
                {
                    Thread.Sleep(2000);

                    Logger.FlushLog();

                    using (ServiceController serviceController = new ServiceController("ReplayManagerProvider"))
                    {
                        serviceController.Stop();
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLogDebug("Error stopping service: {0}", ex);
                }

                Logger.FlushLog();

                return HRESULT.S_OK;
            }
        }

        /// <summary>
        /// Not implemented; reports E_NOTIMPL without touching any state.
        /// </summary>
        public uint GetProviderCapabilities(ref ulong pllOriginalCapabilityMask)
        {
            Logger.WriteLogDebug("Entered method");
            return HRESULT.E_NOTIMPL;
        }

        /// <summary>
        /// On the shadow-copy flag alone, unmaps each snapshot LUN of the expected vendor by
        /// deleting its mappings. A LUN that can't be located, or a mapping that can't be deleted,
        /// returns a veto, which keeps VDS from carrying on. Other flag values do nothing and
        /// return S_OK. This method takes no lock.
        /// </summary>
        public uint OnLunStateChange(VDS_LUN_INFORMATION[] pSnapshotLuns,
                                           VDS_LUN_INFORMATION[] pOriginalLuns,
                                           int lLunCount,
                                           int lFlags)
        {
            Logger.WriteLogDebug("Entered method, change flags: [0x{0:x}]", lFlags);

            // Exact equality: a flags value combining VDS_VSF_SHADOW_COPY with other bits takes no
            // action.
            if (lFlags == (int)Enums.VDSFlags.VDS_VSF_SHADOW_COPY)
            {
                Logger.WriteLog("DO_MASK_LUNS for {0} snapshot luns", lLunCount);
                foreach (VDS_LUN_INFORMATION info in pSnapshotLuns)
                {
                    // LUNs from other vendors are skipped, not vetoed.
                    if (info.m_szVendorId == null || info.m_szVendorId.CompareTo("COMPELNT") != 0)
                    {
                        Logger.WriteLog(@"Skipping non-Galnoren volume.");
                        continue;
                    }

                    // The serial must have exactly two dash-separated fields, otherwise the call
                    // vetoes.
                    string[] parsedSubSystemId = info.m_szSerialNumber.Split('-');
                    if (parsedSubSystemId.Length != 2)
                    {
                        Logger.WriteEventError(localeManager.GetString("PRV_Message65", info.m_szSerialNumber));
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }

                    StorageCenter currentStorageCenter = VolumeLocator.LocateVolume(info.m_szSerialNumber);
                    if (currentStorageCenter == null)
                    {
                        Logger.WriteEventError(localeManager.GetString("PRV_Message64", parsedSubSystemId[0]));
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }

                    uint storageCenterSerialNumber = SystemObject.Get(currentStorageCenter).SerialNumber;

                    //parsedSubSystemId has { 0 = vpd sys id, 1 = vpd dev id, }

                    Logger.WriteLog("Getting disk [{0}] by serial number...", info.m_szSerialNumber);

                    Dictionary<string, string> param = new Dictionary<string, string>(1);
                    param.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, info.m_szSerialNumber.ToLower());
                    // Looked up by lower-case serial only, without the subsystem filter LocateLuns
                    // adds.
                    List<SCSIVolumeObject> scsiVolumeList = SCSIVolumeObject.GetBulk(currentStorageCenter, param);

                    if (scsiVolumeList == null || scsiVolumeList.Count == 0)
                    {
                        Logger.WriteEventError(localeManager.GetString("PRV_Message63"));
                        return HRESULT.VSS_E_PROVIDER_VETO;
                    }

                    // The SCSI volume's lower-level device ID is used as the volume index for the
                    // mapping query.
                    uint diskNumber = scsiVolumeList[0].LLDeviceID;
                    Logger.WriteLog("Looking for maps for volume index {0}", diskNumber);

                    List<MappingObject> maps = MappingObject.GetBulkByVolume(currentStorageCenter, diskNumber);
                    Logger.WriteLog("Found {0} maps", maps.Count);

                    if (currentStorageCenter.IsVer5AndHigher)
                    {
                        // Profiles are collected by index, so each is deleted once even when
                        // several maps belong to it.
                        Dictionary<uint, MappingProfileObject> mappingProfiles = new Dictionary<uint, MappingProfileObject>();
                        //if we delete the mapping profile we will delete all map profiles that are part of it
                        //this way we don't delete map profiles twice
                        foreach (MappingObject map in maps)
                        {
                            if (map != null)
                            {
                                MappingProfileObject tempProfile = MappingProfileObject.Get(currentStorageCenter, map.ProfileIndex);
                                if (tempProfile != null && !mappingProfiles.ContainsKey(tempProfile.Index))
                                {
                                    mappingProfiles.Add(tempProfile.Index, tempProfile);
                                }
                            }
                        }

                        foreach (MappingProfileObject mappingProfile in mappingProfiles.Values)
                        {
                            Logger.WriteLogDebug("Deleting map profile {0}", mappingProfile.ToString());
                            if (!mappingProfile.DeleteObject(currentStorageCenter))
                            {
                                Logger.WriteEventWarning(localeManager.GetString("PRV_Message35",
                                                                new object[] {
                                                                        diskNumber,
                                                                        storageCenterSerialNumber,
                                    ""}));

                                Logger.WriteLog("Error deleting volume map. Returning provider veto.");
                                //returning S_OK tells VDS to continue to unmount.
                                //we need to veto unless we were able to delete the map.
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }
                        }
                        mappingProfiles.Clear();
                    }
                    else
                    {
                        // Older versions: maps are deleted one by one, and the first failure
                        // vetoes.
                        foreach (MappingObject map in maps)
                        {
                            Logger.WriteLogDebug("Deleting map {0}", map.ToString());

                            if (!map.DeleteObject(currentStorageCenter))
                            {
                                Logger.WriteEventWarning(localeManager.GetString("PRV_Message35",
                                                                new object[] {
                                                                        diskNumber,
                                                                        storageCenterSerialNumber,
                                    ""}));

                                Logger.WriteLog("Error deleting volume map. Returning provider veto.");
                                //returning S_OK tells VDS to continue to unmount.
                                //we need to veto unless we were able to delete the map.
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }
                        }
                    }
                }
            }

            return HRESULT.S_OK;
        }

        /// <summary>
        /// Validates each source/target pair and hands the list to a ResyncLunsAsyncProcess
        /// returned through ppAsync. A pair vetoes if either LUN is from another vendor, the source
        /// can't be found even after rebuilding a view from its PITC, the target can't be resolved,
        /// the two are active on different controllers, or the target is a source or destination of
        /// any CMMObject.
        /// </summary>
        public uint ResyncLuns(VDS_LUN_INFORMATION[] pSourceLuns,
                               VDS_LUN_INFORMATION[] pTargetLuns,
                               int dwLunCount,
                               out IVssAsync ppAsync)
        {
            Logger.WriteLogDebug("Entered method");
            ppAsync = null;

            //refresh this for local master
            List<SystemInfo> knownSystems = XmlConfig.EnumerateSystems();

            // Known systems are enumerated before taking the lock and passed to VolumeLocator.
            lock (this)
            {
                try
                {
                    // Local disk information is read once and used to resolve each target LUN.
                    VolumeUtilEx volInfo = VolumeUtilEx.CreateVolumeInfo();

                    List<LunResyncInfo> lunResyncs = new List<LunResyncInfo>(dwLunCount);

                    for (int i = 0; i < dwLunCount; i++)
                    {
                        Logger.WriteLog("Validating LUN [{0}] for resync to [{1}].", pSourceLuns[i].m_szSerialNumber, pTargetLuns[i].m_szSerialNumber);

                        // Both LUNs of each pair must come from the expected vendor.
                        if (pSourceLuns[i].m_szVendorId == null || pSourceLuns[i].m_szVendorId.CompareTo("COMPELNT") != 0)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message61"));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        if (pTargetLuns[i].m_szVendorId == null || pTargetLuns[i].m_szVendorId.CompareTo("COMPELNT") != 0)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message60"));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }
                        ////////////////////////////////////////////////////////////////////////
                        // parse serial numbers
                        ////////////////////////////////////////////////////////////////////////
                        string[] strSSNs = pSourceLuns[i].m_szSerialNumber.Split('-');
                        if (strSSNs.Length != 2)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message59", pSourceLuns[i].m_szSerialNumber));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // Locates the source's storage center among the systems enumerated above.
                        StorageCenter sysConn = VolumeLocator.LocateVolume(pSourceLuns[i].m_szSerialNumber, knownSystems);
                        if (sysConn == null)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message58", pSourceLuns[i].m_szSerialNumber));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        SystemObject sysObj = SystemObject.Get(sysConn);

                        // Stays null when the source disk exists. It is set only when a view is
                        // rebuilt from a PITC, and the LunResyncInfo then carries that PITC's
                        // index and history.
                        PITCObject pitcActive = null;

                        Dictionary<string, string> param = new Dictionary<string, string>(1);
                        param.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, pSourceLuns[i].m_szSerialNumber.ToLower());

                        List<SCSIVolumeObject> srcDiskList = SCSIVolumeObject.GetBulk(sysConn, param);

                        uint sourceDiskIndex;

                        // if we can't find svol, might be transportable snap and volume has never been exposed before
                        if (srcDiskList == null || srcDiskList.Count == 0)
                        {
                            // When no disk carries the source serial, the PITC is searched by app
                            // ID. Unlike LocateLuns, version 5 and later use only the regex
                            // search, without a substring fallback when it returns nothing.
                            Logger.WriteLog(String.Format("Can't Find SCSIVolume for [{0}]", pSourceLuns[i].m_szSerialNumber));

                            //look for pitc in history volumes, source is string for planned transportable volumes whose serial number is target volumes
                            List<PITCObject> pitcList = null;

                            // 5.0 the AppIdStr parameter will do a filtered search for the attribute by sending an "X=" before the request.
                            // 5.5 we changed to the new API in 5.5 which is compatible with this code and allows the "LIKE" clause search.
                            // 5.5 will also retrieve the pitc's by filtering the attribute with a domain qualified machineName_Timestamp pair in the Subsubsystem attribute
                            if (sysConn.IsVer5AndHigher)
                            {
                                List<XMLFilter> filters = new List<XMLFilter>();

                                filters.Add(new XMLFilter(PITCObject.ATTRIBUTE_AppIdStr, pSourceLuns[i].m_szSerialNumber, RegExEnum.RegexMatch));

                                pitcList = PITCObject.GetBulkRegEx(sysConn, filters);
                            }
                            else
                            {
                                List<PITCObject> pitcBulk = PITCObject.GetBulk(sysConn);
                                string ssn = pSourceLuns[i].m_szSerialNumber;
                                pitcList = new List<PITCObject>();
                                foreach (PITCObject pitc in pitcBulk)
                                {
                                    if (pitc.AppIdStr.Contains(ssn))
                                    {
                                        pitcList.Add(pitc);
                                    }
                                }
                            }

                            if (pitcList == null || pitcList.Count == 0)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message27", strSSNs[1], sysObj.SerialNumber, pSourceLuns[i].m_szSerialNumber));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            // The first matching PITC is taken, in the order returned.
                            pitcActive = pitcList[0];

                            Logger.WriteLog(String.Format("PITC Found (AppIdStr == \"{0}\").  Start Making View Volume.", pitcActive.AppIdStr));

                            //get original volume for the pitc
                            VolumeObject origVolume = VolumeObject.Get(sysConn, pitcActive.CreateVolumeIndex);
                            if (origVolume == null)
                            {
                                Logger.WriteLog("Original volume not found for PITC CreateVolume index [{0}] on system [{1}]", pitcActive.CreateVolumeIndex, sysObj.SerialNumber);
                            }

                            //create view volume from this pitc ** this takes a really long time because it has to rebuild a whole volume to view **
                            pitcActive = pitcActive.CreateViewEx(sysConn);
                            // pitcActive now refers to the view PITC; its index and history go
                            // into LunResyncInfo.
                            if (pitcActive == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message69", pSourceLuns[i].m_szSerialNumber));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            //get new view volume from the pitc
                            VolumeObject vol = VolumeObject.Get(sysConn, pitcActive.ViewVolumeIndex);
                            if (vol == null)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message75", strSSNs[1], sysObj.SerialNumber, pSourceLuns[i].m_szSerialNumber));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            //change view volume info so it's not throwing off mounts, names, or wrong vpd

                            //change snap info back to something readable and make view volume has correct name
                            string existingFolderName = string.Format("VSS ({0})", ((origVolume == null) ? "Transportable" : origVolume.Name));
                            // Folder handling follows LocateLuns: "VSS (source name)" under the
                            // source's parent, or "VSS (Transportable)" when the source is
                            // unknown.
                            VolumeFolderObject folderObject = null;
                            Dictionary<string, string> queryParams = new Dictionary<string, string>();
                            queryParams.Add(VolumeFolderObject.ATTRIBUTE_Name, existingFolderName);

                            if (origVolume != null)
                            {
                                queryParams.Add(VolumeFolderObject.ATTRIBUTE_ParentFolder, origVolume.ParentFolder.ToString());
                            }

                            var folderList = VolumeFolderObject.GetBulk(sysConn, queryParams);
                            if (folderList == null || folderList.Count == 0)
                            {
                                folderObject = VolumeFolderObject.Create(sysConn, existingFolderName);
                                if (folderObject != null)
                                {
                                    folderObject.ParentFolder = ((origVolume == null) ? vol.ParentFolder : origVolume.ParentFolder);
                                    folderObject.Notes = string.Format("VSS Snapshot Folder for Volume [{0}]", ((origVolume == null) ? "Transportable" : origVolume.Name));
                                    folderObject.ModifyObject(sysConn);
                                }
                            }
                            else
                            {
                                folderObject = folderList[0];
                            }

                            // Renamed after the PITC's user string and moved into the folder found
                            // or created above.
                            vol.Name = string.Format("VSS ({0})", pitcActive.UserString);
                            if (folderObject != null)
                            {
                                vol.ParentFolder = folderObject.Index;
                            }
                            // Notes text comes from a localized format string filled with the
                            // source name, user string and upper-case app ID.
                            vol.Notes = string.Format(localeManager.GetString("PRV_Message74"),
                                                        ((origVolume == null) ? "Transportable" : origVolume.Name),
                                                           pitcActive.UserString, pitcActive.AppIdStr.ToUpper());
                            vol.ModifyObject(sysConn);

                            //fix vpd back to what VDS/VSS expects otherwise we will experience errors "ntfs operation cannot handle mismatched volume signatures",fltmgr bug checks
                            uint svrVpdSysId = 0;
                            uint svrVpdDevId = 0;

                            try
                            {
                                // Source serial halves are hex: system ID, then device ID.
                                svrVpdSysId = UInt32.Parse(strSSNs[0], NumberStyles.HexNumber);
                                svrVpdDevId = UInt32.Parse(strSSNs[1], NumberStyles.HexNumber);
                            }
                            catch
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message72", pitcActive.AppIdStr));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            if (!vol.SetSCSIVPD(sysConn, svrVpdDevId, svrVpdSysId))
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message52", new object[] { vol.Name, pSourceLuns[i].m_szSerialNumber }));

                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            Logger.WriteLog(localeManager.GetString("PRV_Message73", pSourceLuns[i].m_szSerialNumber));

                            //try again to find scsivolume, should be there since we fixed to expected serial number
                            srcDiskList = SCSIVolumeObject.GetBulk(sysConn, param);
                        }

                        // Checked again after the VPD fix; still nothing found vetoes.
                        if (srcDiskList == null || srcDiskList.Count == 0)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message57"));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }
                        // Only the first SCSI volume's lower-level device ID is used as the source
                        // index.
                        sourceDiskIndex = srcDiskList[0].LLDeviceID;

                        uint destDiskIndex = 0;
                        // The target index comes from the local disk's operating definition when
                        // that has both SSN and volume fields, otherwise from a SCSI volume lookup
                        // by the target serial in lower case.
                        DiskInfoClass destDiskInfo = volInfo.GetDiskBySerialNumber(pTargetLuns[i].m_szSerialNumber);

                        if (destDiskInfo == null || string.IsNullOrEmpty(destDiskInfo[DiskInfoClass.INFO_SSN]) || string.IsNullOrEmpty(destDiskInfo[DiskInfoClass.INFO_VOL]))
                        {
                            param.Clear();
                            param.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, pTargetLuns[i].m_szSerialNumber.ToLower());

                            srcDiskList = SCSIVolumeObject.GetBulk(sysConn, param);
                            if (srcDiskList == null || srcDiskList.Count == 0)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message56"));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }
                            destDiskIndex = srcDiskList[0].LLDeviceID;
                        }
                        else
                        {
                            int ssn;
                            // The target must be on the source's system: its SSN must parse and
                            // equal the source system's serial number.
                            if (!int.TryParse(destDiskInfo[DiskInfoClass.INFO_SSN], out ssn) || ssn != sysObj.SerialNumber)
                            {
                                Logger.WriteLogDebug("Parts[0]=[{0}], ssn=[{1}], destDiskInfo[DiskInfoClass.INFO_SSN]=[{2}], destDiskInfo.DiskOperDefinition=[{3}]", strSSNs[0], ssn, destDiskInfo[DiskInfoClass.INFO_SSN], destDiskInfo.DiskOperDefinition );
                                Logger.WriteEventError(localeManager.GetString("PRV_Message55"));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }

                            if (!uint.TryParse(destDiskInfo[DiskInfoClass.INFO_VOL], out destDiskIndex))
                            {
                                Logger.WriteLogDebug("destDiskInfo[DiskInfoClass.INFO_VOL]=[{0}], out targetVolumeIndex=[{1}]", destDiskInfo[DiskInfoClass.INFO_VOL], destDiskIndex);
                                Logger.WriteEventError(localeManager.GetString("PRV_Message54", pTargetLuns[i].m_szSerialNumber));
                                return HRESULT.VSS_E_PROVIDER_VETO;
                            }
                        }

                        // Index 0 is treated as not found.
                        if (destDiskIndex == 0)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message53", pTargetLuns[i].m_szSerialNumber));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // ActiveController attributes of both volumes are compared
                        // case-insensitively.
                        if (string.Compare(VolumeObject.Get(sysConn, sourceDiskIndex)["ActiveController"],
                                               VolumeObject.Get(sysConn, destDiskIndex)["ActiveController"],
                                           true) != 0)
                        {
                            Logger.WriteEventError("The LUN resynchronization operation failed.  The source LUN and destination LUN are required to reside on the same controller.\n\nSource LUN: [{0}] Controller:[{2}]\nDestination LUN:[{1}] Controller:[{3}]",
                                                     pSourceLuns[i].m_szSerialNumber,
                                                    pTargetLuns[i].m_szSerialNumber,
                                       VolumeObject.Get(sysConn, sourceDiskIndex)["ActiveController"],
                                       VolumeObject.Get(sysConn, destDiskIndex)["ActiveController"]);
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // The target must be neither source nor destination of any CMMObject.
                        param.Clear();
                        param.Add(CMMObject.ATTRIBUTE_SourceVolume, destDiskIndex.ToString());
                        List<CMMObject> cmmList = CMMObject.GetBulk(sysConn, param);
                        if (cmmList != null && cmmList.Count > 0)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message62", destDiskIndex, "source"));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        param.Clear();
                        param.Add(CMMObject.ATTRIBUTE_DestVolume, destDiskIndex.ToString());
                        cmmList = CMMObject.GetBulk(sysConn, param);
                        if (cmmList != null && cmmList.Count > 0)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message62", destDiskIndex, "destination"));
                            return HRESULT.VSS_E_PROVIDER_VETO;
                        }

                        // Two LunResyncInfo forms: plain source and target indexes, or with the
                        // rebuilt view PITC's index and history as well.
                        if (pitcActive == null)
                        {
                            lunResyncs.Add(new LunResyncInfo(sourceDiskIndex, destDiskIndex, sysConn));
                        }
                        else
                        {
                            lunResyncs.Add(new LunResyncInfo(sourceDiskIndex, destDiskIndex, pitcActive.Index, pitcActive.History, sysConn));
                        }
                    }

                    // async call
                    ResyncLunsAsyncProcess resyncLunsAsyncObject = new ResyncLunsAsyncProcess(lunResyncs);
                    // Handed to the caller through ppAsync once every pair has passed validation.
                    ppAsync = resyncLunsAsyncObject;
                    return HRESULT.S_OK;
                }
                catch (Exception exception)
                {
                    Logger.WriteLog("ResyncLuns call exception: {0}", exception.ToString());
                    return HRESULT.VSS_E_PROVIDER_VETO;
                }
            }
        }

        /// <summary>
        /// Not implemented; reports E_NOTIMPL.
        /// </summary>
        public uint OnReuseLuns(VDS_LUN_INFORMATION[] pSnapshotLuns,
                                           VDS_LUN_INFORMATION[] pOriginalLuns,
                                           int lLunCount)
        {
            Logger.WriteLogDebug("Entered method");
            return HRESULT.E_NOTIMPL;
        }

        #endregion
        #region Private Provider Implementation

        /// <summary>
        /// Removes what this provider created for the current set, in order: rule groups, leftover
        /// group lookup entries, per-volume prepares, maps, view volumes and PITCs, then PITCs on
        /// each touched system whose app ID holds the set ID. Each step catches and logs its own
        /// exceptions, so one failure doesn't stop the rest. Ends with empty snapshotInfo and
        /// rule-group lookup; callers set the state.
        /// </summary>
        private void DeleteAbortedSnapshots()
        {
            lock (this)
            {
                Logger.WriteLog("METHOD CALL: DeleteAbortedSnapshots");

                // Counts work per connection. It serves as the upper bound on how many orphaned
                // PITCs may be deleted on that system.
                Dictionary<StorageCenter, int> snapshotCountPerSystem = new Dictionary<StorageCenter, int>();

                // deal with rule groups first if they exist
                foreach (var ruleGroup in this.GetRuleGroupsToSnap())
                {
                    try
                    {
                        StorageCenter sysConn = ruleGroup.Item1;
                        if (sysConn == null)
                        {
                            if (ruleGroup.Item3 != null && ruleGroup.Item3.Count > 0)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message14", ruleGroup.Item3[0].SystemIP));
                            }
                            continue;
                        }

                        if (!snapshotCountPerSystem.ContainsKey(sysConn))
                        {
                            snapshotCountPerSystem.Add(sysConn, 0);
                        }
                        // Each rule group adds one to its system's count, and each snapshot info
                        // below adds one more.
                        snapshotCountPerSystem[sysConn]++;

                        RemovePitcRuleGroup(sysConn, ruleGroup);
                        // Handled groups leave the lookup, so the next loop only sees groups
                        // skipped here, such as those without a connection.
                        this.ruleGroupLookupBySCHost.Remove(sysConn.Host);
                    }

                    catch (Exception e)
                    {
                        Logger.WriteLog("DeleteAbortedSnapshots exception during PitcRuleGroup cleanup: {0}", e);
                    }
                }

                foreach (var ruleGroupEntry in this.ruleGroupLookupBySCHost)
                {
                    // Leftover groups are reconnected by host key, unprepared, their members
                    // marked unprepared, then deleted, each step in its own try.
                    StorageCenter sysConn = ReplayManagerProvider.Utils.StorageConnections.Connect(ruleGroupEntry.Key);
                    try
                    {
                        ruleGroupEntry.Value.UnpreparePitc(sysConn);
                        foreach (SnapshotInfo ssInfo in this.snapshotInfo)
                        {
                            if (ssInfo.VolumeRuleGroup != null && ssInfo.VolumeRuleGroup.GroupIndex == ruleGroupEntry.Value.Index)
                            {
                                ssInfo.Prepared = false;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("DeleteAbortedSnapshots exception during PitcRuleGroup unprepare: {0}", e);
                    }
                    try
                    {
                        ruleGroupEntry.Value.DeleteObject(sysConn);
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("DeleteAbortedSnapshots exception during PitcRuleGroup deletion: {0}", e);
                    }
                }

                this.ruleGroupLookupBySCHost.Clear();

                // Per-entry cleanup, each entry in its own try so one failure doesn't stop the
                // others.
                foreach (SnapshotInfo info in snapshotInfo)
                {
                    try
                    {
                        StorageCenter sysConn = info.Connection;

                        if (sysConn == null)
                        {
                            Logger.WriteEventError(localeManager.GetString("PRV_Message14", info.SystemIP));

                            continue;
                        }

                        if (!snapshotCountPerSystem.ContainsKey(sysConn))
                        {
                            snapshotCountPerSystem.Add(sysConn, 0);
                        }
                        snapshotCountPerSystem[sysConn]++;

                        // Prepared single volumes are unprepared before their view and snapshot
                        // are deleted.
                        if (info.Prepared && info.Volume != null)
                        {
                            info.Volume.UnpreparePitc(sysConn);
                            info.Prepared = false;
                        }

                        // has view volume
                        if (info.VolumeNew != null)
                        {
                            // View PITC deletion sits inside this block, so a view PITC without a
                            // view volume is left to the orphan search.
                            Logger.WriteLog("Cleanup all server maps for [{0}], index [{1}]", info.VolumeNew.Name, info.VolumeNew.Index);
                            List<MappingObject> maps = MappingObject.GetBulkByVolume(sysConn, info.VolumeNew.Index);
                            if (maps != null && maps.Count != 0)
                            {
                                // On version 5 and later, maps belong to mapping profiles, and
                                // deleting the distinct profiles removes their maps. Older
                                // versions delete maps one by one.
                                if (sysConn.IsVer5AndHigher)
                                {
                                    Dictionary<uint, MappingProfileObject> mappingProfiles = new Dictionary<uint, MappingProfileObject>();
                                    //if we delete the mapping profile we will delete all map profiles that are part of it
                                    //this way we don't delete map profiles twice
                                    foreach (MappingObject map in maps)
                                    {
                                        if (map != null)
                                        {
                                            MappingProfileObject tempProfile = MappingProfileObject.Get(sysConn, map.ProfileIndex);
                                            if (tempProfile != null && !mappingProfiles.ContainsKey(tempProfile.Index))
                                            {
                                                mappingProfiles.Add(tempProfile.Index, tempProfile);
                                            }
                                        }
                                    }

                                    foreach (MappingProfileObject mappingProfile in mappingProfiles.Values)
                                    {
                                        mappingProfile.DeleteObject(sysConn);
                                    }
                                    mappingProfiles.Clear();
                                }
                                else
                                {
                                    foreach (MappingObject map in maps)
                                    {
                                        if (map != null)
                                        {
                                            map.DeleteObject(sysConn);
                                        }
                                    }
                                }
                            }
                            if (info.VolumeNew != null)
                            {
                                Logger.WriteLog("Cleanup all view volume for [{0}], index [{1}]", info.VolumeNew.Name, info.VolumeNew.Index);

                                // Status is set and saved before deletion, as in OnLunEmpty.
                                info.VolumeNew.AdminStatus = StorageCenterAPI.AdminStatus.MarkedForDelete;
                                info.VolumeNew.ModifyObject(sysConn);
                                info.VolumeNew.DeleteObject(sysConn);
                                info.VolumeNew = null;
                            }

                            // has view pitc
                            if (info.PitcNew != null)
                            {
                                Logger.WriteLog("Cleanup view volume pitc, history [{0}], index [{1}]", info.PitcNew.History, info.PitcNew.Index);
                                info.PitcNew.DeleteObject(sysConn);
                                info.PitcNew = null;
                            }
                        }

                        // has snapshot
                        if (info.PitcSnapshot != null)
                        {
                            // The snapshot PITC itself is deleted last for each entry.
                            Logger.WriteLog("Cleanup snapshot pitc, history [{0}], index [{1}]", info.PitcSnapshot.History, info.PitcSnapshot.Index);
                            info.PitcSnapshot.DeleteObject(sysConn);
                            info.PitcSnapshot = null;
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("DeleteAbortedSnapshots exception : {0}", e);
                    }
                }

                // Orphan search per touched system: a regex on the set ID in N format for version
                // 5 and later; otherwise, or when that finds nothing, a substring scan of all
                // PITCs. If that also finds none, a second scan uses the set ID minus its last
                // character.
                foreach (StorageCenter sysConn in snapshotCountPerSystem.Keys)
                {
                    try
                    {
                        //try and cleanup pitcs and leave orphaned snapshots behind.
                        List<PITCObject> orphanedPITCs = null;

                        if (sysConn.IsVer5AndHigher)
                        {
                            List<XMLFilter> filters = new List<XMLFilter>();

                            filters.Add(new XMLFilter(PITCObject.ATTRIBUTE_AppIdStr, setId.ToString("N"), RegExEnum.RegexMatch));

                            orphanedPITCs = PITCObject.GetBulkRegEx(sysConn, filters);
                        }

                        if (orphanedPITCs == null || orphanedPITCs.Count == 0)
                        {
                            List<PITCObject> pitcBulk = PITCObject.GetBulk(sysConn);
                            string ssid = setId.ToString("N");

                            orphanedPITCs = new List<PITCObject>();

                            foreach (PITCObject pitc in pitcBulk)
                            {
                                if (pitc.AppIdStr.Contains(ssid))
                                {
                                    orphanedPITCs.Add(pitc);
                                }
                            }

                            if (orphanedPITCs.Count == 0)
                            {
                                // Example: the 32-digit N-form set ID is searched as its first 31
                                // digits.
                                string s = ssid.Substring(0, ssid.Length - 1);
                                foreach (PITCObject pitc in pitcBulk)
                                {
                                    if (pitc.AppIdStr.Contains(s))
                                    {
                                        orphanedPITCs.Add(pitc);
                                    }
                                }
                            }
                        }

                        if (orphanedPITCs == null || orphanedPITCs.Count == 0)
                        {
                            continue;
                        }

                        // Guard against over-deleting: more matches than entries counted for that
                        // system skips deletion there. Example: a count of 2 with 3 matches
                        // deletes nothing on that system.
                        if (orphanedPITCs.Count > snapshotCountPerSystem[sysConn])
                        {
                            Logger.WriteLog("Attempt to clean up orphaned pitcs, expected no more than {0}, got {1}", snapshotCountPerSystem[sysConn], orphanedPITCs.Count);
                            continue;
                        }

                        // Each deletion result is logged; failures don't stop the loop.
                        foreach (PITCObject pitc in orphanedPITCs)
                        {
                            Logger.WriteLog("Found pitc {0}, delete result {1}", pitc, pitc.DeleteObject(sysConn));
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("DeleteAbortedSnapshots exception : {0}", e);
                    }
                }

                // The set's entries are dropped even when some storage-side deletions failed.
                snapshotInfo.Clear();
            }
        }

        /// <summary>
        /// Overload that uses the tuple's own connection.
        /// </summary>
        private static void RemovePitcRuleGroup(Tuple<StorageCenter, PitcRuleGroupObject, IList<SnapshotInfo>> ruleGroup)
        {
            RemovePitcRuleGroup(ruleGroup.Item1, ruleGroup);
        }

        /// <summary>
        /// Unprepares the group only if any member is still Prepared, marking members unprepared on
        /// success, then deletes the group whether or not the unprepare succeeded. Exceptions are
        /// logged by message and swallowed.
        /// </summary>
        private static void RemovePitcRuleGroup(StorageCenter sysConn, Tuple<StorageCenter, PitcRuleGroupObject, IList<SnapshotInfo>> ruleGroup)
        {
            try
            {
                if (ruleGroup.Item3.Any(s => s.Prepared))
                {
                    if (ruleGroup.Item2.UnpreparePitc(sysConn))
                    {
                        if (ruleGroup.Item3 != null)
                        {
                            foreach (SnapshotInfo ssInfo in ruleGroup.Item3)
                            {
                                ssInfo.Prepared = false;
                            }
                        }
                    }
                    else
                    {
                        Logger.WriteLogDebug("failed to unprepare pitcRuleGroup");
                    }
                }

                ruleGroup.Item2.DeleteObject(sysConn);
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception while cleaning up PitcRuleGroup: {0}", e.Message);
            }
        }

        /// <summary>
        /// Best-effort rollback for LocateLuns. Deletes each recorded view volume, skipping null
        /// pairs, and logs success with the VPD IDs as 8-digit hex or failure with the connection's
        /// error text.
        /// </summary>
        private static void CleanupCreatedVolume(List<KeyValuePair<StorageCenter, VolumeObject>> createdVolumes)
        {
            if (createdVolumes == null || createdVolumes.Count == 0)
            {
                return;
            }

            Logger.WriteLog("Cleaning up created volumes before returning from an error in LocateLuns");

            foreach (var createdVolume in createdVolumes)
            {
                try
                {
                    StorageCenter sysConn = createdVolume.Key;
                    VolumeObject volume = createdVolume.Value;

                    if (sysConn == null || volume == null)
                    {
                        continue;
                    }

                    if (volume.DeleteObject(sysConn))
                    {
                        Logger.WriteLog("Successfully deleted volume '{0}' ('{1:X8}-{2:X8}') on controller {3}.", volume.Index, volume.SCSIVPDSystemID, volume.SCSIVPDDeviceID, sysConn.Host);
                    }
                    else
                    {
                        Logger.WriteLog("ERROR - unable to delete volume '{0}' ('{1:X8}-{2:X8}') on controller {3}.  Error: {4}", volume.Index, volume.SCSIVPDSystemID, volume.SCSIVPDDeviceID, sysConn.Host, sysConn.ErrorString);
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Error during cleanup: {0}", e);
                }
            }
        }

        /// <summary>
        /// Entries without a rule group, returned as a read-only copy, so callers can't change the
        /// set through it and later list changes don't show in it.
        /// </summary>
        private IList<SnapshotInfo> GetSingleVolumesToSnap()
        {
            return this.snapshotInfo.Where(s => s.VolumeRuleGroup == null).ToList().AsReadOnly();
        }

        /// <summary>
        /// Builds one (connection, group, members) tuple per host in ruleGroupLookupBySCHost that
        /// has a non-null group. Members are entries whose connection host matches the key
        /// case-insensitively and whose VolumeRuleGroup points at the group's index. The connection
        /// comes from reconnecting by host, else from the first member; it stays null if neither
        /// exists, and a group may have no members.
        /// </summary>
        private IList<Tuple<StorageCenter, PitcRuleGroupObject, IList<SnapshotInfo>>> GetRuleGroupsToSnap()
        {
            IList<Tuple<StorageCenter, PitcRuleGroupObject, IList<SnapshotInfo>>> ruleGroups = new List<Tuple<StorageCenter, PitcRuleGroupObject, IList<SnapshotInfo>>>();

            foreach (KeyValuePair<string, PitcRuleGroupObject> ruleGroupEntry in this.ruleGroupLookupBySCHost)
            {
                string sysHost = ruleGroupEntry.Key;
                PitcRuleGroupObject ruleGroup = ruleGroupEntry.Value;

                if (ruleGroup != null)
                {
                    // Reconnect by host name; this may return null.
                    StorageCenter sysConn = ReplayManagerProvider.Utils.StorageConnections.Connect(sysHost);
                    List<SnapshotInfo> groupedSnapshotInfos = new List<SnapshotInfo>();

                    foreach (SnapshotInfo info in this.snapshotInfo)
                    {
                        if (info.Connection != null && 
                            string.Equals(info.Connection.Host, sysHost, StringComparison.InvariantCultureIgnoreCase) && 
                            info.VolumeRuleGroup != null && 
                            info.VolumeRuleGroup.GroupIndex == ruleGroup.Index)
                        {
                            if (sysConn == null && info.Connection != null)
                            {
                                sysConn = info.Connection;
                            }
                            groupedSnapshotInfos.Add(info);
                        }
                    }
                    // Member list is built fresh each call, so changing it doesn't change
                    // snapshotInfo.
                    ruleGroups.Add(Tuple.Create(sysConn, ruleGroup, (IList<SnapshotInfo>)groupedSnapshotInfos));
                }
            }
            return ruleGroups;
        }

        /// <summary>
        /// Logs count, context and each LUN. Exceptions while reading the array are logged and
        /// swallowed.
        /// </summary>
        private void PrintDebugLunsInfo(int lLunCount,
                                        int lContext,
                                        VDS_LUN_INFORMATION[] pLunInformation)
        {
            try
            {
                Logger.WriteLog("Number of LUNs   - {0}", lLunCount);
                Logger.WriteLog("Context          - {0}", lContext);

                for (int index = 0; index < lLunCount; index++)
                {
                    PrintDebugLunInfo(pLunInformation[index]);
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("PrintDebugLunsInfo exception : {0}", exception.Message);
            }
        }

        /// <summary>
        /// Dumps one VDS_LUN_INFORMATION. When the descriptor reports identifiers, only the first
        /// is read from the unmanaged pointer, and its bytes are printed as hex.
        /// </summary>
        private static void PrintDebugLunInfo(VDS_LUN_INFORMATION pLunInfo)
        {
            Logger.WriteLog("---------------------- LUN INFO -------------------- ");
            Logger.WriteLog("Version              : {0}", pLunInfo.m_version);
            Logger.WriteLog("DeviceType           : {0}", pLunInfo.m_DeviceType);
            Logger.WriteLog("DeviceTypeModifier   : {0}", pLunInfo.m_DeviceTypeModifier);
            Logger.WriteLog("CommandQueueing      : {0}", pLunInfo.m_bCommandQueueing);
            Logger.WriteLog("VendorId             : {0}", pLunInfo.m_szVendorId);
            Logger.WriteLog("ProductId            : {0}", pLunInfo.m_szProductId);
            Logger.WriteLog("ProductRevision      : {0}", pLunInfo.m_szProductRevision);
            Logger.WriteLog("SerialNumber         : {0}", pLunInfo.m_szSerialNumber);
            Logger.WriteLog("DiskSignature        : {0}", pLunInfo.m_diskSignature);
            Logger.WriteLog("BusType              : {0}", pLunInfo.m_BusType);
            Logger.WriteLog("Interconnects        : {0}", pLunInfo.m_cInterconnects);
            Logger.WriteLog("   ------------ DEVICE_ID_DESCRIPTOR -----------");
            Logger.WriteLog("   Version           : {0}", pLunInfo.m_deviceIdDescriptor.m_version);
            Logger.WriteLog("   Number of Idents  : {0}", pLunInfo.m_deviceIdDescriptor.m_cIdentifiers);

            // m_rgIdentifiers must point at a valid VDS_STORAGE_IDENTIFIER whenever the count is
            // positive.
            if (pLunInfo.m_deviceIdDescriptor.m_cIdentifiers > 0)
            {
                VDS_STORAGE_IDENTIFIER id = (VDS_STORAGE_IDENTIFIER)
                                            Marshal.PtrToStructure(pLunInfo.m_deviceIdDescriptor.m_rgIdentifiers,
                                                                   typeof(VDS_STORAGE_IDENTIFIER));

                Logger.WriteLog("      ----------Identifier--------------------");
                Logger.WriteLog("        CodeSet      : {0}", id.m_CodeSet);
                Logger.WriteLog("        Type         : {0}", id.m_Type);
                Logger.WriteLog("        Identifier   : {0}", id.m_cbIdentifier);

                string idStr = "";
                // Example: identifier bytes 0x01 and 0xAB print as 01AB.
                byte[] bId = new byte[(int)id.m_cbIdentifier];
                Marshal.Copy(id.m_rgbIdentifier, bId, 0, bId.Length);

                for (int i = 0; i < id.m_cbIdentifier; i++)
                {
                    idStr += string.Format("{0:X2}", bId[i]);
                }

                Logger.WriteLog("        IdentifierID : {0}", idStr);
            }
        }

        /// <summary>
        /// Copies identity fields except the serial and device ID descriptor. The serial gets a
        /// fixed placeholder, which both GetTargetLuns paths overwrite.
        /// </summary>
        private void CopyBasicLunInfo(ref VDS_LUN_INFORMATION destinationLun, VDS_LUN_INFORMATION sourceLun)
        {
            destinationLun.m_version = sourceLun.m_version;
            destinationLun.m_DeviceType = sourceLun.m_DeviceType;
            destinationLun.m_DeviceTypeModifier = sourceLun.m_DeviceTypeModifier;
            destinationLun.m_bCommandQueueing = sourceLun.m_bCommandQueueing;
            destinationLun.m_BusType = sourceLun.m_BusType;
            destinationLun.m_szVendorId = sourceLun.m_szVendorId;
            destinationLun.m_szProductId = sourceLun.m_szProductId;
            destinationLun.m_szProductRevision = sourceLun.m_szProductRevision;

            destinationLun.m_szSerialNumber = "00000000 - 00000000";

            destinationLun.m_diskSignature = sourceLun.m_diskSignature;
        }

        /// <summary>
        /// Builds the per-volume app ID from the info's full reserved serial number. A null info or
        /// empty set ID throws.
        /// </summary>
        private string GetAppIdStr(SnapshotInfo info, Guid snapshotSetId)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            if (Guid.Empty == snapshotSetId)
            {
                throw new ArgumentNullException("snapshotSetId");
            }

            string dashedNewVolumeSerialNumber = info.GetFullReservedSerialNumber();

            return GetAppIdStr(snapshotSetId, dashedNewVolumeSerialNumber);
        }

        /// <summary>
        /// Formats the set ID in N form (32 hex digits, no hyphens), adding "|serial" when a serial
        /// is given. Example: serial abc gives the 32 digits followed by |abc. An empty set ID
        /// throws ArgumentNullException.
        /// </summary>
        private string GetAppIdStr(Guid snapshotSetId, string newVolumeSerialNumber)
        {
            if (Guid.Empty == snapshotSetId)
            {
                throw new ArgumentNullException("snapshotSetId");
            }

            if (string.IsNullOrEmpty(newVolumeSerialNumber))
            {
                // No serial: the set ID alone in N form.
                return snapshotSetId.ToString("N");
            }

            //snapshotSetId in [N] format
            return string.Format("{0:N}|{1}", snapshotSetId, newVolumeSerialNumber);
        }

        /// <summary>
        /// Logs each device name with its index; rgDeviceNames must hold at least lLunCount
        /// entries.
        /// </summary>
        private void PrintDebugDevInfo(int lLunCount, string[] rgDeviceNames)
        {
            for (int i = 0; i < lLunCount; i++)
            {
                Logger.WriteLog(string.Format("Device: Index [{0}], Name [{1}]", i, rgDeviceNames[i]));
            }
        }

        /// <summary>
        /// Maps a volume to the servers owning the given WWNs, choosing a free LUN in the
        /// configured range. Version 5 and later create one mapping profile per server over all
        /// primary and SAS local ports. Older systems pick a controller and create one map per WWN
        /// per local port of its type. Returns false only for missing ports, failed map listing, no
        /// free LUN, no usable port type or no controller; individual create failures are logged
        /// and still return true.
        /// </summary>
        private bool MapServer(StorageCenter storageCenter, VolumeObject volumeToMap, List<CommonServerWWNObject> mappingWWNs)
        {
            // The range defaults to 1 to 254, is clamped into 1 to 254 and swapped when reversed.
            // Example: 0 and 300 become 1 and 254; 200 and 50 become 50 and 200.
            int lowMapLun = XmlConfig.GetServerLowMapLUN(1);
            int highMapLun = XmlConfig.GetServerHighMapLUN(254);
            int mapLun = -1;

            if (lowMapLun < 1)
            {
                lowMapLun = 1;
            }
            if (highMapLun < 1)
            {
                highMapLun = 1;
            }
            if (lowMapLun > 254)
            {
                lowMapLun = 254;
            }
            if (highMapLun > 254)
            {
                highMapLun = 254;
            }
            if (lowMapLun > highMapLun)
            {
                int value = lowMapLun;
                lowMapLun = highMapLun;
                highMapLun = value;
            }

            Logger.WriteLogDebug("Low LUN: {0}, High LUN: {1}", lowMapLun, highMapLun);

            // WWNs are grouped by server ID, so each server gets one LUN choice on the version 5
            // path.
            Dictionary<uint, List<CommonServerWWNObject>> mappingWWNsBySrvIndex = new Dictionary<uint, List<CommonServerWWNObject>>();

            foreach (CommonServerWWNObject wwn in mappingWWNs)
            {
                if (!mappingWWNsBySrvIndex.ContainsKey(wwn.ServerID))
                {
                    mappingWWNsBySrvIndex.Add(wwn.ServerID, new List<CommonServerWWNObject>());
                }
                mappingWWNsBySrvIndex[wwn.ServerID].Add(wwn);
            }

            if (storageCenter.IsVer5AndHigher)
            {
                List<RMLocalPortObject> locPorts = RMLocalPortObject.GetBulkPrimary(storageCenter);
                List<RMLocalPortObject> sasPorts = RMLocalPortObject.GetBulkSAS(storageCenter);

                // Primary ports are used with SAS ports appended; without primary ports, the SAS
                // list is used alone.
                if (locPorts == null || locPorts.Count < 1)
                {
                    locPorts = sasPorts;
                }
                else if (sasPorts != null && sasPorts.Count > 0)
                {
                    foreach (RMLocalPortObject sasPort in sasPorts)
                    {
                        locPorts.Add(sasPort);
                    }
                }

                // No usable ports at all gives a warning and false before any server is processed.
                if (locPorts == null || locPorts.Count == 0)
                {
                    Logger.WriteEventWarning(localeManager.GetString("PRV_Message41"));
                    return false;
                }

                foreach (uint pServer in mappingWWNsBySrvIndex.Keys)
                {
                    List<MappingObject> maps = MappingObject.GetBulkByServer(storageCenter, pServer);
                    if (maps == null)
                    {
                        Logger.WriteEventWarning(localeManager.GetString("PRV_Message41"));
                        return false;
                    }

                    if (lowMapLun == 0 && highMapLun > 0)
                    {
                        lowMapLun = 1;
                    }

                    // The LUN must be free across all these local ports for this server's WWNs.
                    mapLun = FindNextLunToUse(maps, lowMapLun, highMapLun, mappingWWNsBySrvIndex[pServer], locPorts);

                    if (mapLun == -1)
                    {
                        Logger.WriteEventError(localeManager.GetString("PRV_Message48", new object[] { "", lowMapLun, highMapLun }));
                        return false;
                    }

                    Logger.WriteLogDebug("New Mapping started for volume [{0}] to server [{1}]", volumeToMap.Index, pServer);
                    MappingProfileObject newMap = MappingProfileObject.Create(storageCenter,
                        volumeToMap.Index, // volume
                        pServer, // server
                        0, // read only
                        mapLun, // lun
                        null, // client local ports
                        false, // force lun
                        false, // use first available port
                        0, // map options
                        ProtocolTransportType.Invalid, // transport
                        VMConnectType.Invalid, // VM connect
                        LunPathManagementType.Invalid, // LUN path management
                        false); // create twice

                    // A failed profile create is reported but doesn't stop other servers or change
                    // the return value.
                    if (newMap == null)
                    {
                        Logger.WriteEventError(localeManager.GetString("PRV_Message42",
                                                            new object[] { pServer,
                                                            storageCenter.ErrorString }));
                    }
                }
            }
            else
            {
                // CheckRequirements returns true when no WWN is Fibre Channel or iSCSI, which
                // fails the mapping. It also reports which port types are needed.
                bool needFC;
                bool neediSCSI;

                //Determine a controller/port to use and create map
                if (CheckRequirements(mappingWWNs, out needFC, out neediSCSI))
                {
                    Logger.WriteEventError(
                        localeManager.GetString("PRV_Message37", new object[] { volumeToMap.Name }));
                    return false;
                }

                List<RMLocalPortObject> fcLocalPortsToUse = new List<RMLocalPortObject>();
                List<RMLocalPortObject> iSCSILocalPortsToUse = new List<RMLocalPortObject>();

                // Chooses a controller and fills the FC and iSCSI local port lists with its ports
                // of each needed type.
                ControllerObject controllerToUse = GetControllerToUse(storageCenter,
                                                                      volumeToMap.ActiveController,
                                                                      needFC,
                                                                      neediSCSI,
                                                                      fcLocalPortsToUse,
                                                                      iSCSILocalPortsToUse);

                if (controllerToUse == null)
                {
                    Logger.WriteEventError(localeManager.GetString("PRV_Message38"));
                    return false;
                }

                // Missing ports of a needed type only warn; WWNs of that type then loop over an
                // empty port list and create nothing.
                if (needFC && fcLocalPortsToUse.Count == 0)
                {
                    Logger.WriteEventWarning(localeManager.GetString("PRV_Message39"));
                }
                if (neediSCSI && iSCSILocalPortsToUse.Count == 0)
                {
                    Logger.WriteEventWarning(localeManager.GetString("PRV_Message40"));
                }

                foreach (uint pServer in mappingWWNsBySrvIndex.Keys)
                {
                    List<MappingObject> maps = MappingObject.GetBulkByServer(storageCenter, pServer);
                    if (maps == null)
                    {
                        Logger.WriteEventWarning(localeManager.GetString("PRV_Message41"));
                        return false;
                    }

                    // Each WWN is mapped through every local port of its type. The LUN is chosen
                    // per local port, so different ports may use different LUNs.
                    foreach (CommonServerWWNObject wwn in mappingWWNsBySrvIndex[pServer])
                    {
                        List<RMLocalPortObject> portsToUse = new List<RMLocalPortObject>();

                        // Any port type other than Fibre Channel uses the iSCSI ports.
                        if (wwn.PortType == ProtocolTransportType.FibreChannel)
                        {
                            portsToUse = fcLocalPortsToUse;
                            Logger.WriteLogDebug("Setting portsToUse to all fc frontend ports, count: {0}", portsToUse.Count);
                        }
                        else
                        {
                            portsToUse = iSCSILocalPortsToUse;
                            Logger.WriteLogDebug("Setting portsToUse to all iSCSI frontend ports, count: {0}", portsToUse.Count);
                        }

                        foreach (RMLocalPortObject localPort in portsToUse)
                        {
                            // One-element list, so FindNextLunToUse only considers maps on this
                            // local port.
                            List<RMLocalPortObject> localPortToUse = new List<RMLocalPortObject>(1);
                            localPortToUse.Add(localPort);

                            mapLun = FindNextLunToUse(maps, lowMapLun, highMapLun, mappingWWNsBySrvIndex[pServer], localPortToUse);

                            if (mapLun == -1)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message48", new object[] { wwn.PortWWN, lowMapLun, highMapLun }));
                                return false;
                            }

                            Logger.WriteLogDebug("Using LUN {0} for WWN {1}", mapLun, wwn.PortWWN);
                            Logger.WriteLogDebug("Mapping from lport {0} to rport {1} on controller {2}", localPort.NameStr, wwn.PortWWN, controllerToUse.Index);

                            // The LUN is cut to its low byte; the clamped range ends at 254, so it
                            // fits.
                            if (MappingObject.Create(storageCenter,
                                                       wwn.ServerID, //uint pServer
                                                       volumeToMap.Index, //uint pVolume,
                                                       (byte)(mapLun & 0x000000ff), //byte pLun,
                                                       wwn.PortWWN, //string remotePort,
                                                       localPort.NameStr, //string localPort,
                                                       controllerToUse.Index) == null) //uint activeController)
                            {
                                Logger.WriteEventError(localeManager.GetString("PRV_Message42",
                                                            new object[] { wwn.PortWWN,
                                                            storageCenter.ErrorString }));
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the lowest LUN in the range not used by any existing map joining one of the
        /// given local ports to one of the given WWNs, or -1. Bit i stands for LUN low + i.
        /// Example: range 1 to 5 with LUNs 1 and 2 taken gives F,F,T,T,T and returns 3; with all
        /// five taken mapLun stays -1, which is logged and returned.
        /// </summary>
        private int FindNextLunToUse(List<MappingObject> maps,
                                     int lowMapLun,
                                     int highMapLun,
                                     List<CommonServerWWNObject> mappingWWNs,
                                     List<RMLocalPortObject> rmLocalPorts)
        {
            int mapLun = -1;
            // Sized high − low + 1; a range of 1 to 254 gives 254 bits, all starting free.
            BitArray bitArray = new BitArray((highMapLun - lowMapLun) + 1);
            bitArray.SetAll(true);

            foreach (CommonServerWWNObject wwn in mappingWWNs)
            {
                foreach (RMLocalPortObject localPort in rmLocalPorts)
                {
                    foreach (MappingObject map in maps)
                    {
                        // Port names compare case-insensitively. The remote side matches the map's
                        // WWN string when present, or its RemotePort.
                        if (string.Compare(map.LocalPort, localPort.NameStr, true) == 0 &&
                            ((!string.IsNullOrEmpty(map.RemotePortWWNStr) && string.Compare(map.RemotePortWWNStr, wwn.PortWWN, true) == 0) ||
                                (string.Compare(map.RemotePort, wwn.PortWWN, true) == 0)))
                        {
                            if (map.LUN >= lowMapLun && map.LUN <= highMapLun)
                            {
                                bitArray.Set(map.LUN - lowMapLun, false);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < bitArray.Count; i++)
            {
                if (bitArray[i])
                {
                    mapLun = lowMapLun + i;
                    break;
                }
            }

            // Only -1 can fall outside the range here, since any free bit maps inside it.
            if (mapLun > highMapLun || mapLun < lowMapLun)
            {
                Logger.WriteEventError(localeManager.GetString("PRV_Message50", mapLun));
                return -1;
            }

            return mapLun;
        }

        /// <summary>
        /// Sets needFC or neediSCSI when any WWN has that port type. Returns true only when neither
        /// was found, for example with an empty list or only other types.
        /// </summary>
        private bool CheckRequirements(List<CommonServerWWNObject> mappingWWNs,
                                       out bool needFC,
                                       out bool neediSCSI)
        {
            needFC = false;
            neediSCSI = false;
            bool foundUnknownPortType = false;

            foreach (CommonServerWWNObject wwn in mappingWWNs)
            {
                switch (wwn.PortType)
                {
                    case ProtocolTransportType.FibreChannel: { needFC = true; break; }
                    case ProtocolTransportType.iSCSI: { neediSCSI = true; break; }
                    default:
                        break;
                }
            }

            if (!needFC && !neediSCSI)
            {
                foundUnknownPortType = true;
            }

            return foundUnknownPortType;
        }

        /// <summary>
        /// Chooses the controller for a pre-5 mapping and fills the two output lists with its
        /// primary local ports of the needed types. A volume already active stays on the controller
        /// whose HardwareSN matches. A single-controller system uses that controller. Otherwise the
        /// controller with the fewest virtualization maps active on it wins among those offering
        /// every needed type; none qualifying leaves the result null.
        /// </summary>
        private ControllerObject GetControllerToUse(StorageCenter storageCenter,
                                                    uint activeController,
                                                    bool needFC,
                                                    bool neediSCSI,
                                                    List<RMLocalPortObject> fcLocalPortsToUse,
                                                    List<RMLocalPortObject> iSCSILocalPortsToUse)
        {
            ControllerObject controllerToUse = null;

            List<ControllerObject> controllersByHardwareID = ControllerObject.GetBulk(storageCenter);

            if (activeController != 0)
            {
                Logger.WriteLogDebug("Volume is already active on controller {0}.", activeController);

                foreach (ControllerObject controller in controllersByHardwareID)
                {
                    // Controllers are matched on HardwareSN against the volume's ActiveController
                    // value.
                    if (controller.HardwareSN == activeController)
                    {
                        controllerToUse = controller;
                        break;
                    }
                }

                List<RMLocalPortObject> rmLocalPorts = RMLocalPortObject.GetBulkPrimary(storageCenter);

                foreach (RMLocalPortObject rmLocalPort in rmLocalPorts)
                {
                    // Ports belong to a controller when their GroupID equals the controller's
                    // Index, not its HardwareSN.
                    if (rmLocalPort.GroupID == controllerToUse.Index)
                    {
                        Logger.WriteLogDebug("Checking if we should use lport {0}:{1}.", rmLocalPort.NameStr, rmLocalPort.GroupID);
                        if (rmLocalPort.DevType == RMLocalPortDevType.FC)
                        {
                            if (needFC)
                            {
                                Logger.WriteLogDebug("Added fc local port {0}.", rmLocalPort.NameStr);
                                fcLocalPortsToUse.Add(rmLocalPort);
                            }
                        }
                        else if (rmLocalPort.DevType == RMLocalPortDevType.ISCSI)
                        {
                            if (neediSCSI)
                            {
                                Logger.WriteLogDebug("Added iscsi local port {0}.", rmLocalPort.NameStr);
                                iSCSILocalPortsToUse.Add(rmLocalPort);
                            }
                        }
                    }
                }

                // Missing ports only warn; the controller is still returned.
                if ((needFC && fcLocalPortsToUse.Count == 0) || (neediSCSI && iSCSILocalPortsToUse.Count == 0))
                {
                    Logger.WriteEventWarning(localeManager.GetString("PRV_Message43", new object[] { controllerToUse.Index, needFC, fcLocalPortsToUse.Count, neediSCSI, iSCSILocalPortsToUse.Count }));
                }
            }
            else
            {
                // volume is not active yet, spread maps across controllers
                if (controllersByHardwareID.Count == 1)
                {
                    // Single controller: no load comparison is needed.
                    Logger.WriteLogDebug("Single controller system, using {0}.", controllersByHardwareID[0].HardwareSN);
                    controllerToUse = controllersByHardwareID[0];

                    List<RMLocalPortObject> rmLocalPorts = RMLocalPortObject.GetBulkPrimary(storageCenter);

                    foreach (RMLocalPortObject rmLocalPort in rmLocalPorts)
                    {
                        if (rmLocalPort.GroupID == controllerToUse.Index)
                        {
                            Logger.WriteLogDebug("Checking if we should use lport {0}:{1}.", rmLocalPort.NameStr, rmLocalPort.GroupID);
                            if (rmLocalPort.DevType == RMLocalPortDevType.FC)
                            {
                                if (needFC)
                                {
                                    Logger.WriteLogDebug("Added fc local port {0}.", rmLocalPort);
                                    fcLocalPortsToUse.Add(rmLocalPort);
                                }
                            }
                            else if (rmLocalPort.DevType == RMLocalPortDevType.ISCSI)
                            {
                                if (neediSCSI)
                                {
                                    Logger.WriteLogDebug("Added iscsi local port {0}.", rmLocalPort);
                                    iSCSILocalPortsToUse.Add(rmLocalPort);
                                }
                            }
                        }
                    }

                    if ((needFC && fcLocalPortsToUse.Count == 0) || (neediSCSI && iSCSILocalPortsToUse.Count == 0))
                    {
                        Logger.WriteEventWarning(localeManager.GetString("PRV_Message43", new object[] { controllerToUse.Index, needFC, fcLocalPortsToUse.Count, neediSCSI, iSCSILocalPortsToUse.Count }));
                    }
                }
                else
                {
                    // Primary local ports and all virtualization maps are fetched once and reused
                    // for every controller.
                    List<RMLocalPortObject> rmLocalPorts = RMLocalPortObject.GetBulkPrimary(storageCenter);
                    List<RMLocalPortObject> fcCandidateLocalPorts = new List<RMLocalPortObject>();
                    List<RMLocalPortObject> iSCSICandidateLocalPorts = new List<RMLocalPortObject>();
                    List<MappingObject> mappingObjects = MappingObject.GetBulkVirtualization(storageCenter);
                    // Example: controllers A and B with 5 and 3 maps active on them give B. A tie
                    // keeps the controller seen first, because the comparison is strict.
                    int fewestVolumesOnController = int.MaxValue;

                    foreach (ControllerObject controller in controllersByHardwareID)
                    {
                        fcCandidateLocalPorts.Clear();
                        iSCSICandidateLocalPorts.Clear();

                        foreach (RMLocalPortObject lPort in rmLocalPorts)
                        {
                            if (lPort.GroupID == controller.Index)
                            {
                                Logger.WriteLogDebug("Checking if we should use lport {0}:{1}.", lPort.NameStr, lPort.GroupID);
                                if (lPort.DevType == RMLocalPortDevType.FC)
                                {
                                    if (needFC)
                                    {
                                        Logger.WriteLogDebug("Added fc local port {0}.", lPort);
                                        fcCandidateLocalPorts.Add(lPort);
                                    }
                                }
                                else if (lPort.DevType == RMLocalPortDevType.ISCSI)
                                {
                                    if (neediSCSI)
                                    {
                                        Logger.WriteLogDebug("Added iscsi local port {0}.", lPort);
                                        iSCSICandidateLocalPorts.Add(lPort);
                                    }
                                }
                            }
                        }

                        // Controllers lacking a needed port type are skipped entirely.
                        if ((needFC && fcCandidateLocalPorts.Count == 0) || (neediSCSI && iSCSICandidateLocalPorts.Count == 0))
                        {
                            Logger.WriteLogDebug(
                                "Skipping controller {0} because it does not meet requirements. NeedFC {1}, FCCount {2}. NeedISCSI {3}, iSCSICount {4}",
                                controller.Index, needFC,
                                fcCandidateLocalPorts.Count, neediSCSI,
                                iSCSICandidateLocalPorts.Count);

                            continue;
                        }

                        int volumesOnController = 0;
                        foreach (MappingObject volume in mappingObjects)
                        {
                            uint returnValue = 0;
                            try
                            {
                                // An unparsable ActiveController is logged and counts as 0.
                                returnValue = uint.Parse(volume[GalnorenObject.ATTRIBUTE_ActiveController]);
                            }
                            catch (Exception e)
                            {
                                Logger.WriteLog("Exception caught parsing active controller {0}.", e);
                            }

                            if (returnValue == controller.HardwareSN)
                            {
                                volumesOnController++;
                            }
                        }

                        Logger.WriteLogDebug("Controller {0} has a map count of {1}", controller, volumesOnController);
                        if (volumesOnController < fewestVolumesOnController)
                        {
                            fewestVolumesOnController = volumesOnController;
                            controllerToUse = controller;
                            // The output lists are replaced with the best controller's candidate
                            // ports each time a new best is found.
                            fcLocalPortsToUse.Clear();
                            fcLocalPortsToUse.AddRange(fcCandidateLocalPorts);
                            iSCSILocalPortsToUse.Clear();
                            iSCSILocalPortsToUse.AddRange(iSCSICandidateLocalPorts);

                            Logger.WriteLogDebug("Setting {0} as the controller to use.", controller);
                        }
                    }
                }
            }
            return controllerToUse;
        }

        /// <summary>
        /// Finds this host's server object and returns the WWNs to map the volume through, with a
        /// status in retError. No configured system with Ordinal equal to systemSsn, or no server,
        /// gives VSS_E_OBJECT_NOT_FOUND and null. An existing mapping gives an empty list with
        /// VSS_E_VOLUME_IN_USE if any map goes to another server, else VSS_E_OBJECT_ALREADY_EXISTS.
        /// Otherwise the server's WWNs are returned, narrowed to the original volume's mappings
        /// when one is given.
        /// </summary>
        private List<CommonServerWWNObject> GetMappingWwns(int systemSsn, StorageCenter storageCenter, VolumeObject volumeToMap, VolumeObject originalVolume, out uint retError)
        {
            SystemInfo systemInfo = null;
            CommonServerObject theServer = null;
            List<CommonServerWWNObject> mappingWWNs = null;
            bool alreadyMappedElsewhere;

            // Linear scan for the configured system whose Ordinal equals systemSsn.
            foreach (SystemInfo info in XmlConfig.EnumerateSystems())
            {
                if (info.Ordinal == systemSsn)
                {
                    systemInfo = info;
                    break;
                }
            }

            if (systemInfo == null)
            {
                retError = HRESULT.VSS_E_OBJECT_NOT_FOUND;
                return null;
            }

            // FindSCServer tries the configured index, then the configured name, then the machine
            // name.
            theServer = FindSCServer(storageCenter, systemInfo);

            if (theServer == null)
            {
                retError = HRESULT.VSS_E_OBJECT_NOT_FOUND;
                return null;
            }

            // see if mapping already exists
            if (CheckIfAlreadyMapped(storageCenter, theServer, volumeToMap, out alreadyMappedElsewhere))
            {
                if (alreadyMappedElsewhere)
                {
                    Logger.WriteLog("Mapping exists between volume {0}:'{1}' and another server.", volumeToMap.Index, volumeToMap.Name);
                    retError = HRESULT.VSS_E_VOLUME_IN_USE;
                    return new List<CommonServerWWNObject>(0); //empty list
                }

                Logger.WriteLog("Mapping already exists between volume {0}:'{1}' and server {2}:'{3}'",
                    volumeToMap.Index, volumeToMap.Name,
                    theServer.Index, theServer.Name);
                retError = HRESULT.VSS_E_OBJECT_ALREADY_EXISTS;
                return new List<CommonServerWWNObject>(0); //empty list
            }

            Dictionary<string, string> param = new Dictionary<string, string>(2);
            param.Add(CommonServerWWNObject.ATTRIBUTE_ServerID, theServer.Index.ToString());

            // Version 5 and later list the server's remote persons; older versions list server WWN
            // names.
            if (storageCenter.IsVer5AndHigher)
            {
                mappingWWNs = MappingRemotePersonObject.GetBulkBase(storageCenter, param);
            }
            else
            {
                mappingWWNs = ServerWWNameObject.GetBulkBase(storageCenter, param);
            }

            // The early return happens when the narrowed list is non-empty; otherwise this falls
            // through to the full list.
            if (originalVolume != null)
            {
                retError = HRESULT.ERROR_SUCCESS;
                // Example: server WWNs A, B and C with the original volume mapped only through B
                // return [B].
                List<CommonServerWWNObject> originalMappings = GetOriginalMappings(storageCenter, originalVolume.Index, theServer.Index, mappingWWNs);
                if (originalMappings != null && originalMappings.Count > 0)
                {
                    retError = HRESULT.ERROR_SUCCESS;
                    return originalMappings;
                }
            }

            //else use all wwns
            List<CommonServerWWNObject> candidateWwns = new List<CommonServerWWNObject>();
            // Returned as a copy, so callers may change it freely.
            candidateWwns.AddRange(mappingWWNs);
            retError = HRESULT.ERROR_SUCCESS;
            return candidateWwns;
        }

        /// <summary>
        /// Collects the upper-cased remote port WWNs of the original volume's virtualization maps
        /// to this server and keeps the server WWNs found among them. A null query result, or no
        /// overlap, returns the full serverWWNs list.
        /// </summary>
        private List<CommonServerWWNObject> GetOriginalMappings(StorageCenter storageCenter, uint originalVolumeIndex, uint serverIndex, List<CommonServerWWNObject> serverWWNs)
        {
            Dictionary<string, string> param = new Dictionary<string, string>(2);
            param.Add(MappingObject.ATTRIBUTE_VolumeId, originalVolumeIndex.ToString());
            param.Add(MappingObject.ATTRIBUTE_SubsystemId, Subsystem.Virtualization.ToString("d"));

            List<MappingObject> originalMappings = MappingObject.GetBulk(storageCenter, param);
            if (originalMappings == null)
            {
                return serverWWNs;
            }

            List<CommonServerWWNObject> retVal = new List<CommonServerWWNObject>();
            List<string> serverPortWwns = new List<string>();

            foreach (MappingObject originalMap in originalMappings)
            {
                if (originalMap.ServerID == serverIndex)
                {
                    // Only maps to this server count; remote ports are upper-cased so the
                    // comparison ignores case.
                    serverPortWwns.Add(originalMap.RemotePort.ToUpper());
                }
            }

            foreach (CommonServerWWNObject serverWWN in serverWWNs)
            {
                if (serverPortWwns.Contains(serverWWN.PortWWN.ToUpper()))
                {
                    retVal.Add(serverWWN);
                }
            }
            //if we didnt find any. then we need to pass on the server WWNs
            if (retVal.Count == 0)
            {
                return serverWWNs;
            }
            else
            {
                return retVal;
            }
        }

        /// <summary>
        /// Returns true when the volume has any map, and sets mappedElsewhere if any map goes to a
        /// server other than theServer. A query error is logged and reads as not mapped.
        /// </summary>
        private bool CheckIfAlreadyMapped(StorageCenter storageCenter, CommonServerObject theServer, VolumeObject volumeToMap, out bool mappedElsewhere)
        {
            bool retVal = false;
            mappedElsewhere = false;
            try
            {
                List<MappingObject> maps = MappingObject.GetBulkByVolume(storageCenter, volumeToMap.Index);
                // Any map at all counts as already mapped, whatever server it goes to.
                retVal = maps.Count > 0;

                foreach (MappingObject map in maps)
                {
                    if (map.ServerID != theServer.Index)
                    {
                        mappedElsewhere = true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error checking existing maps: {0}", e);
            }

            return retVal;
        }

        /// <summary>
        /// Resolves this host's server object on the storage center, refreshing version info first
        /// so the version-5 branches choose correctly. Order: a positive configured server index,
        /// falling through when that lookup fails; then, with a configured name, a case-insensitive
        /// name match; otherwise the machine name, exact first and then as a case-insensitive
        /// prefix. Returns null when nothing matches.
        /// </summary>
        private CommonServerObject FindSCServer(StorageCenter storageCenter, SystemInfo theServer)
        {
            storageCenter.ForceUpdateVersionInfo();

            // A positive ServerIndex in configuration is tried first.
            if (theServer.ServerIndex > 0)
            {
                CommonServerObject serverObject;
                if (storageCenter.IsVer5AndHigher)
                {
                    serverObject = MappingServerObject.Get(storageCenter, theServer.ServerIndex);
                }
                else
                {
                    serverObject = ServerObject.Get(storageCenter, theServer.ServerIndex);
                }

                if (serverObject != null)
                {
                    return serverObject;
                }
            }

            if (!string.IsNullOrEmpty(theServer.ServerName))
            {
                List<CommonServerObject> knownServers = null;
                if (storageCenter.IsVer5AndHigher)
                {
                    knownServers = MappingServerObject.GetBulkBase(storageCenter);
                }
                else
                {
                    knownServers = ServerObject.GetBulkBase(storageCenter);
                }

                foreach (CommonServerObject checkObject in knownServers)
                {
                    if (string.Compare(checkObject.Name, theServer.ServerName, true) == 0)
                    {
                        return checkObject;
                    }
                }
            }
            else
            {
                // just look for name
                string eMachine = System.Environment.MachineName;

                // first see if exact match
                List<CommonServerObject> knownServers = null;
                if (storageCenter.IsVer5AndHigher)
                {
                    knownServers = MappingServerObject.GetBulkBase(storageCenter);
                }
                else
                {
                    knownServers = ServerObject.GetBulkBase(storageCenter);
                }
                foreach (CommonServerObject checkObject in knownServers)
                {
                    if (string.Compare(checkObject.Name, eMachine, true) == 0)
                    {
                        return checkObject;
                    }
                }

                // now check if what we know starts with the machine name
                foreach (CommonServerObject checkObject in knownServers)
                {
                    // Prefix pass example: machine HOST1 matches a server named HOST1.corp.
                    if (checkObject.Name.ToUpper().StartsWith(eMachine.ToUpper()))
                    {
                        return checkObject;
                    }
                }
            }
            return null;
        }
        #endregion

    }
}
