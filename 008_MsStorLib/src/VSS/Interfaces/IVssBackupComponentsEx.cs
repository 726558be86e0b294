/*
 * Exposes the Volume Shadow Copy Service backup-components COM object to managed code, so one
 * object drives backups, restores and snapshot sets. Because of PreserveSig, each method returns
 * its native HRESULT as a uint instead of throwing, and callers must check every return value
 * themselves. Long operations return an IVssAsync that must complete before the next step reads
 * their results. Each indexed getter is paired with a count method that must be called first.
 * Members bind by position in the COM vtable, so their order here decides which native method each
 * call reaches, and reordering or inserting members misroutes calls.
 */
using MsStorLib.VSS.Structures;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Interfaces
{
    /// <summary>
    ///   <para>Extends the Shadow Copy backup component interface [IVssBackupComponents] with additional backup/restore methods.</para>
    /// </summary>
    [Guid("963F03AD-9E4C-4A34-AC15-E4B6174E5036")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
	[ComVisible(false)]
    public interface IVssBackupComponentsEx
    {
        /// <summary>
        /// Gives the bound for GetWriterComponents: with a count of 3, the valid iWriter values are
        /// 0, 1 and 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterComponentsCount(out uint pcComponents);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterComponents([In] uint iWriter, [MarshalAs(UnmanagedType.Interface), Out] out IVssWriterComponentsExt ppWriter);



        /// <summary>
        /// Must precede the other backup calls on this object. Passing XML from an earlier
        /// SaveAsXML reloads that document, while null starts a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint InitializeForBackup([MarshalAs(UnmanagedType.BStr)] [In] string bstrXML);

        /// <summary>
        /// UnmanagedType.Bool sends each flag as a 4-byte Win32 BOOL, which is the width the native
        /// signature expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupState([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bSelectComponents, [In][MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool bBackupBootableSystemState, 
            VSS_BACKUP_TYPE backupType, [In][MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool bPartialFileSupport);

        /// <summary>
        /// Takes the XML that SaveAsXML produced during backup, so the restore sees the same
        /// components and options.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint InitializeForRestore([MarshalAs(UnmanagedType.BStr)] [In] string bstrXML);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreState(VSS_RESTORE_TYPE restoreType);

        /// <summary>
        /// Metadata can be read only after pAsync finishes. After that, GetWriterMetadataCount and
        /// GetWriterMetadata return the gathered results.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GatherWriterMetadata([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync pAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterMetadataCount(out uint pcWriters);

        /// <summary>
        /// iWriter runs from 0 to one less than GetWriterMetadataCount. pidInstance tells apart
        /// several running instances of the same writer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterMetadata(uint iWriter, out Guid pidInstance, [MarshalAs(UnmanagedType.Interface), Out] out IVssExamineWriterMetadata ppMetadata);

        /// <summary>
        /// Releases the metadata gathered by GatherWriterMetadata. Indices from the earlier count
        /// should not be used after this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FreeWriterMetadata();

        /// <summary>
        /// A component is named by the writer pair, its type, its logical path and its name. The
        /// Set* methods below take the same tuple to address it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddComponent([In] Guid instanceId, [In] Guid writerId, VSS_COMPONENT_TYPE ct, 
            [ MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, [ MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName);

        /// <summary>
        /// The returned async must complete before DoSnapshotSet is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PrepareForBackup([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AbortBackup();

        /// <summary>
        /// Status is a fresh query, separate from metadata. Wait on pAsync before reading
        /// GetWriterStatusCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GatherWriterStatus([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync pAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterStatusCount(out uint pcWriters);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FreeWriterStatus();

        /// <summary>
        /// pidInstance and pidWriter are passed by ref and overwritten with the ids of writer
        /// iWriter. phResultFailure carries that writer's own failure code, separate from the
        /// call's return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterStatus(uint iWriter, ref Guid pidInstance, ref Guid pidWriter, 
            [MarshalAs(UnmanagedType.BStr), Out] out string pbstrWriter, out VSS_WRITER_STATE pnStatus, out uint phResultFailure);

        /// <summary>
        /// Records the per-component outcome after files are copied. It belongs before
        /// BackupComplete so writers learn which components were saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupSucceeded([In] Guid instanceId, [In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bSucceded);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupOptions([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.LPWStr), In] string wszBackupOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetSelectedForRestore([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bSelectedForRestore);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreOptions([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.LPWStr), In] string wszRestoreOptions);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetAdditionalRestores([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bAdditionalRestores);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetPreviousBackupStamp([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.LPWStr), In] string wszPreviousBackupStamp);

        /// <summary>
        /// With no MarshalAs, a string out-parameter on a COM interface defaults to BSTR, so the
        /// runtime frees the native copy after converting it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SaveAsXML(out string pbstrXML);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint BackupComplete([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        /// <summary>
        /// Maps files matching wszFilespec under wszPath, searching subdirectories when bRecursive
        /// is set, to wszDestination for the restore.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddAlternativeLocationMapping([In] Guid writerId, VSS_COMPONENT_TYPE componentType, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.LPWStr), In] string wszPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszFilespec, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bRecursive, [MarshalAs(UnmanagedType.LPWStr), In] string wszDestination);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddRestoreSubcomponent([In] Guid writerId, VSS_COMPONENT_TYPE componentType, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.LPWStr), In] string wszSubComponentLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszSubComponentName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bRepair);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetFileRestoreStatus([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, VSS_FILE_RESTORE_STATUS status);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddNewTarget([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszPath, [MarshalAs(UnmanagedType.LPWStr), In] string wszFileName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bRecursive, [MarshalAs(UnmanagedType.LPWStr), In] string wszAlternatePath);

        /// <summary>
        /// iPartialFile selects which partial file of the component the ranges file describes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRangesFilePath([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, uint iPartialFile, [MarshalAs(UnmanagedType.LPWStr), In] string wszRangesFile);

        /// <summary>
        /// Called before restored files are written so writers can prepare. PostRestore follows
        /// once the files are in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PreRestore([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PostRestore([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);



        /// <summary>
        /// lContext is a bit mask of snapshot context flags and is set before StartSnapshotSet.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetContext([In] int lContext);

        /// <summary>
        /// The new set id is written back through pSnapshotSetId and identifies the set in later
        /// calls such as BreakSnapshotSet.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint StartSnapshotSet(ref Guid pSnapshotSetId);

        /// <summary>
        /// With Guid.Empty as ProviderId, VSS picks the provider. pidSnapshot receives the id of
        /// this volume's snapshot, which is later used with GetSnapshotProperties or
        /// ExposeSnapshot.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddToSnapshotSet([MarshalAs(UnmanagedType.LPWStr), In] string pwszVolumeName, [In] Guid ProviderId, 
            ref Guid pidSnapshot);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DoSnapshotSet([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        /// <summary>
        /// plDeletedSnapshots receives how many snapshots were removed. pNondeletedSnapshotID names
        /// the one that could not be deleted when the call fails part way.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DeleteSnapshots(Guid SourceObjectId, VSS_OBJECT_TYPE eSourceObjectType, [In] bool bForceDelete, 
            ref int plDeletedSnapshots, [Out] out Guid pNondeletedSnapshotID);


        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ImportSnapshots([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint BreakSnapshotSet(Guid SnapshotSetId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetSnapshotProperties(Guid SnapshotId, [In, Out] VSS_SNAPSHOT_PROP pProp);

        /// <summary>
        /// Results come back as an enumerator. Each returned object has the type named by
        /// eReturnedObjectsType.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Query(Guid QueriedObjectId, VSS_OBJECT_TYPE eQueriedObjectType, VSS_OBJECT_TYPE eReturnedObjectsType, 
            [MarshalAs(UnmanagedType.Interface), Out] out IVssEnumObject ppEnum);

        /// <summary>
        /// The HRESULT reports whether the query ran, while pbSupportedByThisProvider holds the
        /// answer itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint IsVolumeSupported(Guid ProviderId, [MarshalAs(UnmanagedType.LPWStr), In] string pwszVolumeName, [MarshalAs(UnmanagedType.Bool), Out] out bool pbSupportedByThisProvider);

        /// <summary>
        /// The count argument tells the native side how many class ids to read starting at
        /// rgWriterClassId.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DisableWriterClasses([In] Guid rgWriterClassId, uint cClassId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint EnableWriterClasses([In] Guid rgWriterClassId, uint cClassId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DisableWriterInstances([In] Guid rgWriterInstanceId, uint cInstanceId);

        /// <summary>
        /// The exposed name comes back as a raw pointer rather than a string, so the caller must
        /// convert pwszExposed itself, for example with Marshal.PtrToStringUni.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ExposeSnapshot(Guid SnapshotId, [In, MarshalAs(UnmanagedType.LPWStr)] string wszPathFromRoot, int lAttributes, [In, MarshalAs(UnmanagedType.LPWStr)] string wszExpose, out IntPtr pwszExposed);

        /// <summary>
        /// bForceDismount decides whether the volume may be dismounted forcibly for the revert.
        /// Progress of the revert is read per volume through QueryRevertStatus.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint RevertToSnapshot([In] Guid SnapshotId, [MarshalAs(UnmanagedType.Bool)][In] bool bForceDismount);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryRevertStatus([MarshalAs(UnmanagedType.LPWStr), In] string pwszVolume, out IVssAsync ppAsync);

        /// <summary>
        /// Works like GetWriterMetadata with the same index range, but returns the extended
        /// metadata interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterMetadataEx(uint iWriter, out Guid pidInstance, [MarshalAs(UnmanagedType.Interface), Out] out IVssExamineWriterMetadataEx ppMetadata);

        /// <summary>
        /// instanceId narrows the selection to one writer instance when several instances share
        /// writerId, unlike SetSelectedForRestore.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetSelectedForRestoreEx(Guid writerId, VSS_COMPONENT_TYPE ct,
        [MarshalAs(UnmanagedType.LPWStr), In]
        string wszLogicalPath, [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [In] bool bSelectedForRestore, 
        [In]Guid instanceId);


    }
}
