// Stand-in for the Volume Shadow Copy service as a requestor sees it: the backup components object that
// vssapi.dll's CreateVssBackupComponents returns (IVssBackupComponents and its Ex2-Ex4 forms) with the objects
// it hands out (IVssAsync, IVssExamineWriterMetadata, IVssEnumObject). It gathers writers, keeps the snapshot
// set, drives the registered hardware provider through its calls in the order VSS makes them (file shares go to
// the File Share Shadow Copy provider instead: their shadow copies are folders of this machine), surfaces,
// imports, exposes, breaks, masks, resynchronizes and deletes shadow copies, writes and reads the backup
// components document, and at PostRestore hands each writer what the requestor set for its restored components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Galnoren.Common.Logging;
using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;
using MsStorLib.VSS.Structures;
using ReplayManagerCommon.Utils;

namespace WindowsVssStandIn
{
    /// <summary>
    /// Answers a requestor's IVssBackupComponents calls in-process. Writers come from WriterSource,
    /// snapshot records from BackupDocument and SnapshotStore, and the hardware provider from
    /// ProviderHost.Loaded, which DoSnapshotSet, ImportSnapshots, DeleteSnapshots,
    /// BreakSnapshotSetEx and RecoverSet drive in turn. VSS runs its asynchronous operations in the
    /// background; here every method finishes its work before it returns, so each IVssAsync it
    /// hands out already holds the final result. This class sends writers no PrepareForBackup,
    /// BackupComplete or Abort event; the only thing passed to them is the restore settings, at
    /// PostRestore.
    /// </summary>
    public class VssBackupComponents : IVssBackupComponents, IVssBackupComponentsEx, IVssBackupComponentsEx2, IVssBackupComponentsEx3, IVssBackupComponentsEx4
    {
        public const uint S_OK = 0, S_FALSE = 1, E_NOTIMPL = 0x80004001, E_INVALIDARG = 0x80070057;
        public const uint VSS_S_ASYNC_FINISHED = 0x0004230A;
        public const uint VSS_E_BAD_STATE = 0x80042301, VSS_E_PROVIDER_NOT_REGISTERED = 0x80042304, VSS_E_PROVIDER_VETO = 0x80042306;
        public const uint VSS_E_OBJECT_NOT_FOUND = 0x80042308, VSS_E_VOLUME_NOT_SUPPORTED = 0x8004230C, VSS_E_OBJECT_ALREADY_EXISTS = 0x8004230D;
        public const uint VSS_E_UNEXPECTED_PROVIDER_ERROR = 0x8004230F;
        // VSS's File Share Shadow Copy provider.
        private static readonly Guid FileShareProviderId = new Guid("89300202-3cec-4981-9171-19f59559e0f2");

        // VSS's OnLunStateChange notifications (vsprov.h).
        private const int NOTIFY_READ_WRITE = 0x1, NOTIFY_LUN_PRE_RECOVERY = 0x2, NOTIFY_LUN_POST_RECOVERY = 0x4, DO_MASK_LUNS = 0x8;
        private const int TRANSPORTABLE = (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_TRANSPORTABLE;

        private enum Mode { None, Backup, Import, Restore }

        private Mode mode = Mode.None;
        private int context = (int)VSS_SNAPSHOT_CONTEXT.VSS_CTX_BACKUP;
        private BackupDocument document = new BackupDocument();
        private List<WriterSource.Writer> writers = new List<WriterSource.Writer>();
        private bool snapshotSetCreated;
        private bool providerPreparing;
        private readonly List<KeyValuePair<SnapshotRecord, string>> recoverySet = new List<KeyValuePair<SnapshotRecord, string>>();
        // What the requestor sets for each component selected for restore, handed to its writer at PostRestore.
        private readonly Dictionary<BackupDocument.Component, XElement> restores = new Dictionary<BackupDocument.Component, XElement>();

        #region Initialization and writers

        public uint InitializeForBackup(string bstrXML)
        {
            if (mode != Mode.None)
                return VSS_E_BAD_STATE;
            if (string.IsNullOrEmpty(bstrXML))
            {
                mode = Mode.Backup;
                return S_OK;
            }
            try
            {
                document = BackupDocument.Load(bstrXML);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("VSS stand-in: unreadable backup components document: {0}", ex.Message);
                return E_INVALIDARG;
            }
            context = document.Context;
            snapshotSetCreated = document.Snapshots.Count > 0;
            mode = Mode.Import;
            return S_OK;
        }

        public uint InitializeForRestore(string bstrXML)
        {
            uint rval = InitializeForBackup(string.IsNullOrEmpty(bstrXML) ? null : bstrXML);
            if (rval == S_OK)
                mode = Mode.Restore;
            return rval;
        }

        /// <summary>
        /// VSS records bPartialFileSupport in the backup components document as well; this stub
        /// ignores that argument and keeps only the other three values.
        /// </summary>
        public uint SetBackupState(bool bSelectComponents, bool bBackupBootableSystemState, VSS_BACKUP_TYPE backupType, bool bPartialFileSupport)
        {
            document.SelectComponents = bSelectComponents;
            document.BootableSystemState = bBackupBootableSystemState;
            document.BackupType = (int)backupType;
            return S_OK;
        }

        public uint SetContext(int lContext)
        {
            if (snapshotSetCreated && mode == Mode.Backup)
                return VSS_E_BAD_STATE;
            context = lContext;
            return S_OK;
        }

        /// <summary>
        /// The restore type is ignored and nothing is stored, whereas VSS records it in the backup
        /// components document.
        /// </summary>
        public uint SetRestoreState(VSS_RESTORE_TYPE restoreType) { return S_OK; }

        /// <summary>
        /// VSS gathers metadata from running writers in the background; here the list is read from
        /// WriterSource before the call returns, so the returned async is already finished.
        /// </summary>
        public uint GatherWriterMetadata(out IVssAsync pAsync)
        {
            writers = WriterSource.Writers();
            pAsync = new VssAsync(VSS_S_ASYNC_FINISHED);
            return S_OK;
        }

        public uint GetWriterMetadataCount(out uint pcWriters)
        {
            pcWriters = (uint)writers.Count;
            return S_OK;
        }

        public uint GetWriterMetadata(uint iWriter, out Guid pidInstance, out IVssExamineWriterMetadata ppMetadata)
        {
            pidInstance = Guid.Empty;
            ppMetadata = null;
            if (iWriter >= writers.Count)
                return E_INVALIDARG;
            pidInstance = writers[(int)iWriter].InstanceId;
            ppMetadata = new ExamineWriterMetadata(writers[(int)iWriter].Document);
            return S_OK;
        }

        public uint FreeWriterMetadata() { return S_OK; }

        public uint GatherWriterStatus(out IVssAsync pAsync)
        {
            if (writers.Count == 0)
                writers = WriterSource.Writers();
            pAsync = new VssAsync(VSS_S_ASYNC_FINISHED);
            return S_OK;
        }

        public uint GetWriterStatusCount(out uint pcWriters)
        {
            pcWriters = (uint)writers.Count;
            return S_OK;
        }

        public uint GetWriterStatus(uint iWriter, ref Guid pidInstance, ref Guid pidWriter, out string pbstrWriter, out VSS_WRITER_STATE pnStatus, out uint phResultFailure)
        {
            pbstrWriter = null;
            pnStatus = VSS_WRITER_STATE.VSS_WS_UNKNOWN;
            phResultFailure = S_OK;
            if (iWriter >= writers.Count)
                return E_INVALIDARG;
            WriterSource.Writer writer = writers[(int)iWriter];
            pidInstance = writer.InstanceId;
            pidWriter = writer.WriterId;
            pbstrWriter = writer.Name;
            // Every writer is reported as VSS_WS_STABLE with no failure code, whereas VSS reports
            // the state each writer is actually in after the last event it handled.
            pnStatus = VSS_WRITER_STATE.VSS_WS_STABLE;
            return S_OK;
        }

        public uint FreeWriterStatus() { return S_OK; }

        public uint AddComponent(Guid instanceId, Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName)
        {
            if (!writers.Any(w => w.WriterId == writerId))
                return VSS_E_OBJECT_NOT_FOUND;
            if (FindComponent(writerId, wszLogicalPath, wszComponentName) != null)
                return VSS_E_OBJECT_ALREADY_EXISTS;
            document.Components.Add(new BackupDocument.Component { InstanceId = instanceId, WriterId = writerId, ComponentType = (int)ct, LogicalPath = wszLogicalPath, Name = wszComponentName });
            return S_OK;
        }

        private BackupDocument.Component FindComponent(Guid writerId, string logicalPath, string name)
        {
            return document.Components.FirstOrDefault(c => c.WriterId == writerId && string.Equals(c.LogicalPath ?? "", logicalPath ?? "", StringComparison.OrdinalIgnoreCase)
                && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private uint ComponentExists(Guid writerId, string logicalPath, string name)
        {
            return FindComponent(writerId, logicalPath, name) == null ? VSS_E_OBJECT_NOT_FOUND : S_OK;
        }

        public uint SetBackupSucceeded(Guid instanceId, Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, bool bSucceded)
        {
            BackupDocument.Component component = FindComponent(writerId, wszLogicalPath, wszComponentName);
            if (component == null)
                return VSS_E_OBJECT_NOT_FOUND;
            component.BackupSucceeded = bSucceded;
            return S_OK;
        }

        public uint SetSelectedForRestore(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, bool bSelectedForRestore)
        {
            return bSelectedForRestore ? Restore(writerId, wszLogicalPath, wszComponentName, r => { }) : ComponentExists(writerId, wszLogicalPath, wszComponentName);
        }

        public uint SetRestoreOptions(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, string wszRestoreOptions)
        {
            return Restore(writerId, wszLogicalPath, wszComponentName, r => r.SetAttributeValue("options", wszRestoreOptions));
        }

        public uint SetAdditionalRestores(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, bool bAdditionalRestores)
        {
            return Restore(writerId, wszLogicalPath, wszComponentName, r => r.SetAttributeValue("additionalrestores", bAdditionalRestores));
        }

        public uint AddNewTarget(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, string wszPath, string wszFileName, bool bRecursive, string wszAlternatePath)
        {
            return Restore(writerId, wszLogicalPath, wszComponentName, r => r.Add(new XElement("newtarget", new XAttribute("path", wszPath),
                new XAttribute("filespec", wszFileName), new XAttribute("recursive", bRecursive), new XAttribute("alternatepath", wszAlternatePath))));
        }

        public uint SetFileRestoreStatus(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, VSS_FILE_RESTORE_STATUS status)
        {
            return Restore(writerId, wszLogicalPath, wszComponentName, r => r.SetAttributeValue("filerestorestatus", status));
        }

        private uint Restore(Guid writerId, string logicalPath, string name, Action<XElement> set)
        {
            BackupDocument.Component component = FindComponent(writerId, logicalPath, name);
            if (component == null)
                return VSS_E_OBJECT_NOT_FOUND;
            XElement restore;
            if (!restores.TryGetValue(component, out restore))
                restores.Add(component, restore = new XElement("component", new XAttribute("logicalpath", component.LogicalPath ?? ""), new XAttribute("name", component.Name)));
            set(restore);
            return S_OK;
        }

        public uint SaveAsXML(out string pbstrXML)
        {
            document.Context = context;
            pbstrXML = document.Save();
            return S_OK;
        }

        /// <summary>
        /// Only the mode is checked here; VSS would also send every writer its PrepareForBackup
        /// event before the async completes.
        /// </summary>
        public uint PrepareForBackup(out IVssAsync ppAsync)
        {
            ppAsync = null;
            if (mode != Mode.Backup)
                return VSS_E_BAD_STATE;
            ppAsync = new VssAsync(VSS_S_ASYNC_FINISHED);
            return S_OK;
        }

        /// <summary>
        /// Nothing is checked or sent here, whereas VSS sends every writer a BackupComplete event
        /// and fails in the wrong state.
        /// </summary>
        public uint BackupComplete(out IVssAsync ppAsync)
        {
            ppAsync = new VssAsync(VSS_S_ASYNC_FINISHED);
            return S_OK;
        }

        public uint PreRestore(out IVssAsync ppAsync)
        {
            ppAsync = new VssAsync(mode == Mode.Restore ? VSS_S_ASYNC_FINISHED : VSS_E_BAD_STATE);
            return S_OK;
        }

        public uint PostRestore(out IVssAsync ppAsync)
        {
            if (mode == Mode.Restore)
            {
                foreach (KeyValuePair<BackupDocument.Component, XElement> restore in restores)
                    WriterSource.Restored(restore.Key.WriterId, restore.Value.ToString());
            }
            ppAsync = new VssAsync(mode == Mode.Restore ? VSS_S_ASYNC_FINISHED : VSS_E_BAD_STATE);
            return S_OK;
        }

        /// <summary>
        /// Only the provider is told, and only while a snapshot set is being prepared; VSS also
        /// sends writers an Abort event.
        /// </summary>
        public uint AbortBackup()
        {
            if (providerPreparing)
            {
                ProviderHost.Loaded.AbortSnapshots(document.SnapshotSetId);
                providerPreparing = false;
            }
            return S_OK;
        }

        #endregion

        #region Snapshot set creation

        public uint StartSnapshotSet(ref Guid pSnapshotSetId)
        {
            if (mode != Mode.Backup || document.SnapshotSetId != Guid.Empty)
                return VSS_E_BAD_STATE;
            pSnapshotSetId = Guid.NewGuid();
            document.SnapshotSetId = pSnapshotSetId;
            return S_OK;
        }

        public uint AddToSnapshotSet(string pwszVolumeName, Guid ProviderId, ref Guid pidSnapshot)
        {
            if (document.SnapshotSetId == Guid.Empty || snapshotSetCreated)
                return VSS_E_BAD_STATE;
            if (ProviderId != Guid.Empty && ProviderId != ProviderHost.ProviderId)
                return VSS_E_PROVIDER_NOT_REGISTERED;
            if (WindowsUtil.IsUNCPath(pwszVolumeName))
                return AddShareToSnapshotSet(pwszVolumeName, ref pidSnapshot);
            VolumeInfoClass volume = string.IsNullOrEmpty(pwszVolumeName) ? null : Vds.FindVolume(pwszVolumeName);
            if (volume == null)
                return VSS_E_OBJECT_NOT_FOUND;
            if (document.Snapshots.Any(s => string.Equals(s.OriginalVolumeName, volume.VolumeDeviceID, StringComparison.OrdinalIgnoreCase)))
                return VSS_E_OBJECT_ALREADY_EXISTS;

            // The volume goes to the hardware provider whose LUNs these are; there is no software provider here.
            List<KeyValuePair<string, Lun>> luns = Vds.SourceLuns(volume);
            if (luns.Count == 0)
                return VSS_E_VOLUME_NOT_SUPPORTED;
            string[] devices = luns.Select(l => l.Key).ToArray();
            Lun[] lunInfo = luns.Select(l => l.Value).ToArray();
            bool supported;
            uint rval = ProviderHost.Loaded.AreLunsSupported(context, devices, lunInfo, out supported);
            if (rval != S_OK || !supported)
                return VSS_E_VOLUME_NOT_SUPPORTED;

            pidSnapshot = Guid.NewGuid();
            document.Snapshots.Add(new SnapshotRecord
            {
                SnapshotId = pidSnapshot,
                SnapshotSetId = document.SnapshotSetId,
                OriginalVolumeName = volume.VolumeDeviceID,
                OriginatingMachine = Environment.MachineName,
                ServiceMachine = Environment.MachineName,
                ProviderId = ProviderHost.ProviderId,
                SourceDevices = devices.ToList(),
                SourceLuns = lunInfo.ToList()
            });
            return S_OK;
        }

        /// <summary>
        /// A file share (\\server\share\) is no volume of this machine: VSS hands it to the File Share Shadow Copy
        /// provider, whose agent on the file server takes the share's shadow copy; such shadow copies are never
        /// transportable. The share is the folder its UNC path names here (MONO_IOMAP=all reads \\server\share as
        /// /server/share).
        /// </summary>
        private uint AddShareToSnapshotSet(string share, ref Guid pidSnapshot)
        {
            share = share.TrimEnd('\\') + "\\";
            if ((context & TRANSPORTABLE) != 0)
                return VSS_E_VOLUME_NOT_SUPPORTED;
            if (!Directory.Exists(share))
                return VSS_E_OBJECT_NOT_FOUND;
            if (document.Snapshots.Any(s => string.Equals(s.OriginalVolumeName, share, StringComparison.OrdinalIgnoreCase)))
                return VSS_E_OBJECT_ALREADY_EXISTS;
            pidSnapshot = Guid.NewGuid();
            document.Snapshots.Add(new SnapshotRecord
            {
                SnapshotId = pidSnapshot,
                SnapshotSetId = document.SnapshotSetId,
                OriginalVolumeName = share,
                OriginatingMachine = Environment.MachineName,
                ServiceMachine = share.Split('\\')[2],
                ProviderId = FileShareProviderId
            });
            return S_OK;
        }

        public uint DoSnapshotSet(out IVssAsync ppAsync)
        {
            ppAsync = null;
            if (mode != Mode.Backup || document.Snapshots.Count == 0 || snapshotSetCreated)
                return VSS_E_BAD_STATE;
            // The whole snapshot set is created inside this call. VSS returns at once and
            // completes creation in the background, with Wait on the async blocking until that is
            // done.
            ppAsync = new VssAsync(CreateSnapshots());
            return S_OK;
        }

        /// <summary>
        /// The provider's part of DoSnapshotSet, in VSS's order: BeginPrepareSnapshot for each snapshot on its LUNs,
        /// EndPrepareSnapshots, PreCommitSnapshots, CommitSnapshots (writers frozen between the two),
        /// PostCommitSnapshots, GetTargetLuns for each snapshot, the non-transportable LUNs surfaced and
        /// checked with FillInLunInfo, then PreFinalCommitSnapshots and PostFinalCommitSnapshots. The provider is
        /// not called for a set of file shares only.
        /// </summary>
        private uint CreateSnapshots()
        {
            ProviderHost provider = ProviderHost.Loaded;
            Guid setId = document.SnapshotSetId;
            bool transportable = (context & TRANSPORTABLE) != 0;
            providerPreparing = true;
            List<SnapshotRecord> onLuns = document.Snapshots.Where(s => !WindowsUtil.IsUNCPath(s.OriginalVolumeName)).ToList();
            foreach (SnapshotRecord s in onLuns)
            {
                if (provider.BeginPrepareSnapshot(setId, s.SnapshotId, context, s.SourceDevices.ToArray(), s.SourceLuns.ToArray()) != S_OK)
                    return Abort(provider, VSS_E_PROVIDER_VETO);
            }
            if (onLuns.Count > 0 && (provider.EndPrepareSnapshots(setId) != S_OK || provider.PreCommitSnapshots(setId) != S_OK || provider.CommitSnapshots(setId) != S_OK
                || provider.PostCommitSnapshots(setId, onLuns.Count) != S_OK))
                return Abort(provider, VSS_E_PROVIDER_VETO);

            long created = DateTime.Now.ToFileTime();
            foreach (SnapshotRecord s in document.Snapshots.Except(onLuns))
            {
                // The share's shadow copy, taken by the file server's agent, is reached as the folder that holds it.
                s.SnapshotsCount = document.Snapshots.Count;
                s.CreationTimestamp = created;
                s.Attributes = context & 0xFFFF;
                Vds.Capture(s);
                s.SnapshotDeviceObject = Vds.SnapshotFolder(s) + "\\";
            }
            foreach (SnapshotRecord s in onLuns)
            {
                Lun[] destinations;
                if (provider.GetTargetLuns(s.SourceDevices.ToArray(), s.SourceLuns.ToArray(), out destinations) != S_OK)
                    return Abort(provider, VSS_E_PROVIDER_VETO);
                s.DestinationLuns = destinations.ToList();
                s.SnapshotsCount = document.Snapshots.Count;
                s.CreationTimestamp = created;
                Vds.Capture(s);
                s.Attributes = (context & 0xFFFF) | (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_HARDWARE_ASSISTED;
            }
            if (!transportable)
            {
                foreach (SnapshotRecord s in onLuns)
                {
                    if (!Surface(provider, s))
                        return Abort(provider, VSS_E_UNEXPECTED_PROVIDER_ERROR);
                }
            }
            if (onLuns.Count > 0 && (provider.PreFinalCommitSnapshots(setId) != S_OK || provider.PostFinalCommitSnapshots(setId) != S_OK))
                return Abort(provider, VSS_E_PROVIDER_VETO);
            providerPreparing = false;
            snapshotSetCreated = true;

            // Transportable shadow copies live only in the backup components document until imported.
            if (!transportable)
                SnapshotStore.Update(db => { db.AddRange(document.Snapshots); return 0; });
            return VSS_S_ASYNC_FINISHED;
        }

        private uint Abort(ProviderHost provider, uint reason)
        {
            Logger.WriteLog("VSS stand-in: snapshot set {0} aborted, 0x{1:x}", document.SnapshotSetId, reason);
            foreach (SnapshotRecord s in document.Snapshots.Where(s => s.ArrivedDisks.Count > 0))
                Vds.Depart(s);
            provider.AbortSnapshots(document.SnapshotSetId);
            providerPreparing = false;
            return reason;
        }

        /// <summary>
        /// Waits for the snapshot's LUNs to arrive and has the provider confirm each arrived disk.
        /// </summary>
        private static bool Surface(ProviderHost provider, SnapshotRecord s)
        {
            if (!Vds.Arrive(s))
            {
                Logger.WriteLog("VSS stand-in: snapshot LUNs of {0} did not arrive", s.SnapshotId);
                return false;
            }
            for (int i = 0; i < s.ArrivedDisks.Count; i++)
            {
                Lun lun = s.DestinationLuns[i].Copy();
                bool supported;
                if (provider.FillInLunInfo(s.ArrivedDisks[i], ref lun, out supported) != S_OK || !supported)
                {
                    Vds.Depart(s);
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Shadow copies on this machine

        public uint GetSnapshotProperties(Guid SnapshotId, VSS_SNAPSHOT_PROP pProp)
        {
            SnapshotRecord s = SnapshotStore.Snapshots().FirstOrDefault(r => r.SnapshotId == SnapshotId)
                ?? document.Snapshots.FirstOrDefault(r => r.SnapshotId == SnapshotId && snapshotSetCreated);
            if (s == null)
                return VSS_E_OBJECT_NOT_FOUND;
            pProp.m_SnapshotId = s.SnapshotId;
            pProp.m_SnapshotSetId = s.SnapshotSetId;
            pProp.m_lSnapshotsCount = s.SnapshotsCount;
            pProp.m_pwszSnapshotDeviceObject = s.SnapshotDeviceObject;
            pProp.m_pwszOriginalVolumeName = s.OriginalVolumeName;
            pProp.m_pwszOriginatingMachine = s.OriginatingMachine;
            pProp.m_pwszServiceMachine = s.ServiceMachine;
            pProp.m_pwszExposedName = s.ExposedName;
            pProp.m_pwszExposedPath = s.ExposedPath;
            pProp.m_ProviderId = s.ProviderId;
            pProp.m_lSnapshotAttributes = s.Attributes;
            pProp.m_tsCreationTimestamp = s.CreationTimestamp;
            pProp.m_eStatus = VSS_SNAPSHOT_STATE.VSS_SS_CREATED;
            return S_OK;
        }

        public uint Query(Guid QueriedObjectId, VSS_OBJECT_TYPE eQueriedObjectType, VSS_OBJECT_TYPE eReturnedObjectsType, out IVssEnumObject ppEnum)
        {
            ppEnum = null;
            if (eQueriedObjectType != VSS_OBJECT_TYPE.VSS_OBJECT_NONE || eReturnedObjectsType != VSS_OBJECT_TYPE.VSS_OBJECT_SNAPSHOT)
                return E_INVALIDARG;
            List<SnapshotRecord> snapshots = SnapshotStore.Snapshots();
            ppEnum = new SnapshotEnum(snapshots.Select(s => s.SnapshotId).ToList());
            return snapshots.Count == 0 ? S_FALSE : S_OK;
        }

        public uint DeleteSnapshots(Guid SourceObjectId, VSS_OBJECT_TYPE eSourceObjectType, bool bForceDelete, ref int plDeletedSnapshots, out Guid pNondeletedSnapshotID)
        {
            pNondeletedSnapshotID = Guid.Empty;
            Func<SnapshotRecord, bool> selected;
            if (eSourceObjectType == VSS_OBJECT_TYPE.VSS_OBJECT_SNAPSHOT_SET)
                selected = s => s.SnapshotSetId == SourceObjectId;
            else if (eSourceObjectType == VSS_OBJECT_TYPE.VSS_OBJECT_SNAPSHOT)
                selected = s => s.SnapshotId == SourceObjectId;
            else
                return E_INVALIDARG;

            List<SnapshotRecord> victims = SnapshotStore.Snapshots().Where(selected).ToList();
            if (victims.Count == 0)
                return VSS_E_OBJECT_NOT_FOUND;
            ProviderHost provider = ProviderHost.Loaded;
            int deleted = 0;
            foreach (SnapshotRecord s in victims)
            {
                // The snapshot LUNs hold nothing VSS needs any more: the provider is told, then they leave.
                for (int i = 0; i < s.DestinationLuns.Count; i++)
                {
                    if (provider.OnLunEmpty(s.ArrivedDisks.ElementAtOrDefault(i), s.DestinationLuns[i]) != S_OK)
                    {
                        pNondeletedSnapshotID = s.SnapshotId;
                        plDeletedSnapshots = deleted;
                        return VSS_E_PROVIDER_VETO;
                    }
                }
                if (s.ArrivedDisks.Count > 0)
                    Vds.Depart(s);
                Vds.Discard(s);
                SnapshotStore.Update(db => db.RemoveAll(r => r.SnapshotId == s.SnapshotId));
                deleted++;
            }
            plDeletedSnapshots = deleted;
            return S_OK;
        }

        public uint ImportSnapshots(out IVssAsync ppAsync)
        {
            ppAsync = null;
            if (mode != Mode.Import || document.Snapshots.Count == 0)
                return VSS_E_BAD_STATE;
            if ((context & TRANSPORTABLE) == 0)
                return VSS_E_BAD_STATE;
            ppAsync = new VssAsync(Import());
            return S_OK;
        }

        /// <summary>
        /// Import: the provider locates and presents the snapshot LUNs (LocateLuns), they arrive, the provider
        /// confirms each arrived disk, and the shadow copies join this machine's database as imported.
        /// </summary>
        private uint Import()
        {
            ProviderHost provider = ProviderHost.Loaded;
            List<SnapshotRecord> known = SnapshotStore.Snapshots();
            foreach (SnapshotRecord s in document.Snapshots)
            {
                if (known.Any(k => k.SnapshotId == s.SnapshotId))
                    return VSS_E_OBJECT_ALREADY_EXISTS;
                if (provider.LocateLuns(s.DestinationLuns.ToArray()) != S_OK)
                    return VSS_E_PROVIDER_VETO;
                if (!Surface(provider, s))
                    return VSS_E_UNEXPECTED_PROVIDER_ERROR;
                s.Attributes |= (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_IMPORTED;
                SnapshotStore.Update(db => { db.Add(s); return 0; });
            }
            return VSS_S_ASYNC_FINISHED;
        }

        public uint ExposeSnapshot(Guid SnapshotId, string wszPathFromRoot, int lAttributes, string wszExpose, out IntPtr pwszExposed)
        {
            pwszExposed = IntPtr.Zero;
            int exposeBits = (int)(VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY | VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY);
            if ((lAttributes & exposeBits) == 0 || string.IsNullOrEmpty(wszExpose))
                return E_INVALIDARG;
            uint rval = SnapshotStore.Update(db =>
            {
                SnapshotRecord s = db.FirstOrDefault(r => r.SnapshotId == SnapshotId);
                if (s == null)
                    return VSS_E_OBJECT_NOT_FOUND;
                if (string.IsNullOrEmpty(s.SnapshotDeviceObject) || (s.Attributes & exposeBits) != 0)
                    return VSS_E_BAD_STATE;
                s.ExposedName = wszExpose;
                s.ExposedPath = wszPathFromRoot;
                s.Attributes |= lAttributes & exposeBits;
                if ((lAttributes & (int)VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY) != 0)
                    Vds.SetMountPoint(s.SnapshotDeviceObject, wszExpose);
                return S_OK;
            });
            if (rval == S_OK)
                pwszExposed = Marshal.StringToCoTaskMemUni(wszExpose);
            return rval;
        }

        public uint UnexposeSnapshot(Guid snapshotId)
        {
            int exposeBits = (int)(VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_LOCALLY | VSS_VOLUME_SNAPSHOT_ATTRIBUTES.VSS_VOLSNAP_ATTR_EXPOSED_REMOTELY);
            return SnapshotStore.Update(db =>
            {
                SnapshotRecord s = db.FirstOrDefault(r => r.SnapshotId == snapshotId);
                if (s == null)
                    return VSS_E_OBJECT_NOT_FOUND;
                if ((s.Attributes & exposeBits) == 0)
                    return VSS_E_BAD_STATE;
                s.Attributes &= ~exposeBits;
                s.ExposedName = null;
                s.ExposedPath = null;
                Vds.SetMountPoint(s.SnapshotDeviceObject, null);
                return S_OK;
            });
        }

        public uint BreakSnapshotSet(Guid SnapshotSetId)
        {
            return Break(SnapshotSetId, 0);
        }

        public uint BreakSnapshotSetEx(Guid SnapshotSetID, int dwBreakFlags, out IVssAsync ppAsync)
        {
            ppAsync = null;
            uint rval = Break(SnapshotSetID, dwBreakFlags);
            if (rval == VSS_E_OBJECT_NOT_FOUND)
                return rval;
            ppAsync = new VssAsync(rval == S_OK ? VSS_S_ASYNC_FINISHED : rval);
            return S_OK;
        }

        /// <summary>
        /// The shadow copies leave VSS. Masking hands the snapshot LUNs back to the provider to unpresent them
        /// (and they leave the machine); otherwise they stay as plain disks, made read-write when asked.
        /// </summary>
        private uint Break(Guid setId, int flags)
        {
            List<SnapshotRecord> set = SnapshotStore.Snapshots().Where(s => s.SnapshotSetId == setId).ToList();
            if (set.Count == 0)
                return VSS_E_OBJECT_NOT_FOUND;
            bool mask = (flags & (int)VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_MASK_LUNS) != 0;
            int notify = mask ? DO_MASK_LUNS : (flags & (int)VSS_HARDWARE_OPTIONS.VSS_BREAKEX_FLAG_MAKE_READ_WRITE) != 0 ? NOTIFY_READ_WRITE : 0;
            ProviderHost provider = ProviderHost.Loaded;
            foreach (SnapshotRecord s in set)
            {
                if (notify != 0 && provider.OnLunStateChange(s.DestinationLuns.ToArray(), s.SourceLuns.ToArray(), notify) != S_OK)
                    return VSS_E_PROVIDER_VETO;
                if (mask)
                    Vds.Depart(s);
                SnapshotStore.Update(db => db.RemoveAll(r => r.SnapshotId == s.SnapshotId));
            }
            return S_OK;
        }

        public uint AddSnapshotToRecoverySet(Guid snapshotId, uint dwFlags, string pwszDestinationVolume)
        {
            if (mode != Mode.Restore)
                return VSS_E_BAD_STATE;
            SnapshotRecord s = SnapshotStore.Snapshots().FirstOrDefault(r => r.SnapshotId == snapshotId)
                ?? document.Snapshots.FirstOrDefault(r => r.SnapshotId == snapshotId);
            if (s == null)
                return VSS_E_OBJECT_NOT_FOUND;
            recoverySet.Add(new KeyValuePair<SnapshotRecord, string>(s, pwszDestinationVolume));
            return S_OK;
        }

        public uint RecoverSet(uint dwFlags, out IVssAsync ppAsync)
        {
            ppAsync = null;
            if (mode != Mode.Restore || recoverySet.Count == 0)
                return VSS_E_BAD_STATE;
            ppAsync = new VssAsync(Recover());
            return S_OK;
        }

        /// <summary>
        /// Resync: each snapshot's LUNs are copied back onto the original volume's LUNs (or those of the
        /// destination volume given), announced to the provider before and after; the volume then holds the
        /// snapshot's files.
        /// </summary>
        private uint Recover()
        {
            ProviderHost provider = ProviderHost.Loaded;
            foreach (KeyValuePair<SnapshotRecord, string> item in recoverySet)
            {
                SnapshotRecord s = item.Key;
                Lun[] targets = s.SourceLuns.ToArray();
                string targetVolume = s.OriginalVolumeName;
                if (!string.IsNullOrEmpty(item.Value))
                {
                    VolumeInfoClass destination = Vds.FindVolume(item.Value);
                    if (destination == null)
                        return VSS_E_OBJECT_NOT_FOUND;
                    targets = Vds.SourceLuns(destination).Select(l => l.Value).ToArray();
                    targetVolume = destination.VolumeDeviceID;
                }
                Lun[] sources = s.DestinationLuns.ToArray();
                if (targets.Length != sources.Length)
                    return E_INVALIDARG;
                if (provider.OnLunStateChange(sources, targets, NOTIFY_LUN_PRE_RECOVERY) != S_OK)
                    return VSS_E_PROVIDER_VETO;
                uint status = provider.ResyncLuns(sources, targets);
                if (status != S_OK && status != VSS_S_ASYNC_FINISHED)
                    return status;
                Vds.Resync(s, targetVolume);
                if (provider.OnLunStateChange(sources, targets, NOTIFY_LUN_POST_RECOVERY) != S_OK)
                    return VSS_E_PROVIDER_VETO;
            }
            return VSS_S_ASYNC_FINISHED;
        }

        public uint RevertToSnapshot(Guid SnapshotId, bool bForceDismount)
        {
            // Revert is a software provider's feature; hardware shadow copies are brought back by resync.
            return SnapshotStore.Snapshots().Any(s => s.SnapshotId == SnapshotId) ? VSS_E_VOLUME_NOT_SUPPORTED : VSS_E_OBJECT_NOT_FOUND;
        }

        public uint QueryRevertStatus(string pwszVolume, out IVssAsync ppAsync)
        {
            ppAsync = null;
            return VSS_E_OBJECT_NOT_FOUND;
        }

        public uint GetSessionId(out Guid idSession)
        {
            idSession = document.SnapshotSetId;
            return S_OK;
        }

        #endregion

        #region Not offered by this stand-in

        public uint GetWriterComponentsCount(out uint pcComponents) { pcComponents = 0; return E_NOTIMPL; }
        public uint GetWriterComponents(uint iWriter, out IVssWriterComponentsExt ppWriter) { ppWriter = null; return E_NOTIMPL; }
        public uint SetBackupOptions(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, string wszBackupOptions) { return E_NOTIMPL; }
        public uint SetPreviousBackupStamp(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, string wszPreviousBackupStamp) { return E_NOTIMPL; }
        public uint AddAlternativeLocationMapping(Guid writerId, VSS_COMPONENT_TYPE componentType, string wszLogicalPath, string wszComponentName, string wszPath, string wszFilespec, bool bRecursive, string wszDestination) { return E_NOTIMPL; }
        public uint AddRestoreSubcomponent(Guid writerId, VSS_COMPONENT_TYPE componentType, string wszLogicalPath, string wszComponentName, string wszSubComponentLogicalPath, string wszSubComponentName, bool bRepair) { return E_NOTIMPL; }
        public uint SetRangesFilePath(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, uint iPartialFile, string wszRangesFile) { return E_NOTIMPL; }
        public uint IsVolumeSupported(Guid ProviderId, string pwszVolumeName, out bool pbSupportedByThisProvider) { pbSupportedByThisProvider = false; return E_NOTIMPL; }
        public uint DisableWriterClasses(Guid rgWriterClassId, uint cClassId) { return E_NOTIMPL; }
        public uint EnableWriterClasses(Guid rgWriterClassId, uint cClassId) { return E_NOTIMPL; }
        public uint DisableWriterInstances(Guid rgWriterInstanceId, uint cInstanceId) { return E_NOTIMPL; }
        public uint GetWriterMetadataEx(uint iWriter, out Guid pidInstance, out IVssExamineWriterMetadataEx ppMetadata) { pidInstance = Guid.Empty; ppMetadata = null; return E_NOTIMPL; }
        public uint SetSelectedForRestoreEx(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, bool bSelectedForRestore, Guid instanceId) { return E_NOTIMPL; }
        public uint SetAuthoritativeRestore(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, bool bAuth) { return E_NOTIMPL; }
        public uint SetRollForward(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, VSS_ROLLFORWARD_TYPE rollType, string wszRollForwardPoint) { return E_NOTIMPL; }
        public uint SetRestoreName(Guid writerId, VSS_COMPONENT_TYPE ct, string wszLogicalPath, string wszComponentName, string wszRestoreName) { return E_NOTIMPL; }
        public uint PreFastRecovery(Guid SnapshotSetID, int dwPreFastRecoveryFlags, out IVssAsync ppAsync) { ppAsync = null; return E_NOTIMPL; }
        public uint FastRecovery(Guid SnapshotSetID, int dwFastRecoveryFlags, out IVssAsync ppAsync) { ppAsync = null; return E_NOTIMPL; }
        public uint GetWriterStatusEx(uint iWriter, out Guid pidInstance, out Guid pidWriter, out string pbstrWriter, out VSS_WRITER_STATE pnStatus, out uint phrFailureWriter, out uint phrApplication, out string pbstrApplicationMessage)
        {
            pidInstance = pidWriter = Guid.Empty; pbstrWriter = pbstrApplicationMessage = null; pnStatus = VSS_WRITER_STATE.VSS_WS_UNKNOWN; phrFailureWriter = phrApplication = 0;
            return E_NOTIMPL;
        }
        public uint GetRootAndLogicalPrefixPaths(string pwszFilePath, out string ppwszRootPath, out string ppwszLogicalPrefix, bool bNormalizeFQDNforRootPath) { ppwszRootPath = ppwszLogicalPrefix = null; return E_NOTIMPL; }

        #endregion
    }

    /// <summary>
    /// An asynchronous VSS operation; the stand-in finishes the work before handing it out.
    /// </summary>
    public class VssAsync : IVssAsync
    {
        private readonly uint result;

        public VssAsync(uint result)
        {
            this.result = result;
        }

        /// <summary>
        /// Both return S_OK at once, because the work ended before this object was created; VSS's
        /// Wait blocks until the operation has finished.
        /// </summary>
        public uint Cancel() { return VssBackupComponents.S_OK; }
        public uint Wait(int dwMilliseconds) { return VssBackupComponents.S_OK; }

        public uint QueryStatus(out uint pHrResult, ref int pReserved)
        {
            pHrResult = result;
            return VssBackupComponents.S_OK;
        }
    }

    /// <summary>
    /// Enumerates shadow copies as VSS_OBJECT_PROP records: the object type, then the snapshot id at offset 8.
    /// </summary>
    public class SnapshotEnum : IVssEnumObject
    {
        private readonly List<Guid> ids;
        private int next;

        public SnapshotEnum(List<Guid> ids)
        {
            this.ids = ids;
        }

        public uint Next(uint celt, IntPtr rgelt, out uint pceltFetched)
        {
            pceltFetched = 0;
            while (pceltFetched < celt && next < ids.Count)
            {
                // Each record is 24 bytes long, and only the object type and the snapshot id are
                // written into it. The VSS_OBJECT_PROP records VSS returns carry a full
                // VSS_SNAPSHOT_PROP instead, so a caller here has to take the id and call
                // GetSnapshotProperties for the rest.
                IntPtr record = rgelt + (int)pceltFetched * 24;
                Marshal.WriteInt64(record, (long)VSS_OBJECT_TYPE.VSS_OBJECT_SNAPSHOT);
                Marshal.Copy(ids[next++].ToByteArray(), 0, record + 8, 16);
                pceltFetched++;
            }
            return pceltFetched == celt ? VssBackupComponents.S_OK : VssBackupComponents.S_FALSE;
        }

        public uint Skip(uint celt)
        {
            next = Math.Min(ids.Count, next + (int)celt);
            return VssBackupComponents.S_OK;
        }

        public uint Reset()
        {
            next = 0;
            return VssBackupComponents.S_OK;
        }

        public uint Clone(out IVssEnumObject ppenum)
        {
            ppenum = new SnapshotEnum(ids) { next = next };
            return VssBackupComponents.S_OK;
        }
    }
}
