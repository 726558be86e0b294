/*
 * Declares the managed binding for the VSS backup-components COM object at the
 * IVssBackupComponentsEx2 level, so one interface reference can drive shadow copy creation,
 * restore, exposure, breaking and fast recovery. Every method keeps PreserveSig, so the native
 * HRESULT comes back as a uint instead of being thrown, and each caller must test it. Long-running
 * steps return an IVssAsync, and anything that depends on that step must wait for it to finish. A
 * backup runs on the same object, which keeps the session between calls, in this order:
 * InitializeForBackup, SetContext and SetBackupState, GatherWriterMetadata, StartSnapshotSet and
 * AddToSnapshotSet, PrepareForBackup, DoSnapshotSet, then BackupComplete.
 */
using MsStorLib.VSS.Structures;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Interfaces
{
    /// <summary>
    ///   <para>Extends IVssBackupComponentsEx with unexposing, breaking and fast recovery of shadow copy sets.</para>
    ///   <para>A COM interface lists every slot of its native vtable, the inherited ones first and in
    ///   the Windows SDK's order; the declarations repeat those of IVssBackupComponentsEx.</para>
    /// </summary>
    [Guid("ACFE2B3A-22C9-4EF8-BD03-2F9CA230084E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
	[ComVisible(false)]
    public interface IVssBackupComponentsEx2
    {
        /// <summary>
        /// The runtime assigns vtable slots in declaration order after IUnknown's three slots (0 to
        /// 2), so this method is slot 3 and FastRecovery is slot 59. Inserting, removing or
        /// reordering any declaration moves every later call onto the wrong native function. A
        /// return of 0 is S_OK and 1 is S_FALSE, and any value of 0x80000000 or above has the
        /// failure bit set.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterComponentsCount(out uint pcComponents);

        /// <summary>
        /// iWriter runs from 0 to one less than the count from GetWriterComponentsCount, so a count
        /// of 3 allows the indexes 0, 1 and 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterComponents([In] uint iWriter, [MarshalAs(UnmanagedType.Interface), Out] out IVssWriterComponentsExt ppWriter);

        /// <summary>
        /// This must be the first call on a fresh object used for backup, because it sets up the
        /// session that every later call relies on.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint InitializeForBackup([MarshalAs(UnmanagedType.BStr)] [In] string bstrXML);

        /// <summary>
        /// UnmanagedType.Bool sends each flag as a four-byte Win32 BOOL of 1 or 0, which matches
        /// the native BOOL parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupState([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)][In] bool bSelectComponents, [In][MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool bBackupBootableSystemState, 
            VSS_BACKUP_TYPE backupType, [In][MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)] bool bPartialFileSupport);

        /// <summary>
        /// Takes the document that SaveAsXML produced during the matching backup, so restore starts
        /// from the components that backup recorded.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint InitializeForRestore([MarshalAs(UnmanagedType.BStr)] [In] string bstrXML);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreState(VSS_RESTORE_TYPE restoreType);

        /// <summary>
        /// GetWriterMetadataCount and GetWriterMetadata reflect the gather only after this
        /// IVssAsync reports completion.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GatherWriterMetadata([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync pAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterMetadataCount(out uint pcWriters);

        /// <summary>
        /// pidInstance receives the writer instance ID that AddComponent later takes as instanceId,
        /// which ties a selected component to the writer found here.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterMetadata(uint iWriter, out Guid pidInstance, [MarshalAs(UnmanagedType.Interface), Out] out IVssExamineWriterMetadata ppMetadata);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FreeWriterMetadata();

        /// <summary>
        /// A component is named by the pair of logical path and component name, and the same pair
        /// identifies it in the per-component Set calls below.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddComponent([In] Guid instanceId, [In] Guid writerId, VSS_COMPONENT_TYPE ct, 
            [ MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, [ MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName);

        /// <summary>
        /// Runs after every AddComponent and AddToSnapshotSet call and must complete before
        /// DoSnapshotSet.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PrepareForBackup([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AbortBackup();

        /// <summary>
        /// GetWriterStatusCount and GetWriterStatus report this gather only after the returned
        /// IVssAsync completes, and FreeWriterStatus releases it afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GatherWriterStatus([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync pAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterStatusCount(out uint pcWriters);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FreeWriterStatus();

        /// <summary>
        /// phResultFailure carries the writer's failure HRESULT as a uint, read with the same rule
        /// as the method's own return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterStatus(uint iWriter, ref Guid pidInstance, ref Guid pidWriter, 
            [MarshalAs(UnmanagedType.BStr), Out] out string pbstrWriter, out VSS_WRITER_STATE pnStatus, out uint phResultFailure);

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
        /// This string has no MarshalAs, and for COM interface methods the marshaler's default
        /// string type is BSTR, which matches the native output.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SaveAsXML(out string pbstrXML);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint BackupComplete([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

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

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRangesFilePath([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath, 
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, uint iPartialFile, [MarshalAs(UnmanagedType.LPWStr), In] string wszRangesFile);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PreRestore([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PostRestore([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        /// <summary>
        /// lContext is the VSS snapshot-context bit mask passed as a plain int, and it is set
        /// before StartSnapshotSet so the new set takes that context.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetContext([In] int lContext);

        /// <summary>
        /// pSnapshotSetId receives the new set ID, which DoSnapshotSet, BreakSnapshotSetEx,
        /// PreFastRecovery and FastRecovery later take.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint StartSnapshotSet(ref Guid pSnapshotSetId);

        /// <summary>
        /// pidSnapshot receives the per-volume snapshot ID, which GetSnapshotProperties,
        /// ExposeSnapshot and UnexposeSnapshot expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddToSnapshotSet([MarshalAs(UnmanagedType.LPWStr), In] string pwszVolumeName, [In] Guid ProviderId, 
            ref Guid pidSnapshot);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DoSnapshotSet([MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        /// <summary>
        /// plDeletedSnapshots receives how many snapshots were removed, and when deletion stops
        /// early pNondeletedSnapshotID names the snapshot that was not deleted.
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

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Query(Guid QueriedObjectId, VSS_OBJECT_TYPE eQueriedObjectType, VSS_OBJECT_TYPE eReturnedObjectsType, 
            [MarshalAs(UnmanagedType.Interface), Out] out IVssEnumObject ppEnum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint IsVolumeSupported(Guid ProviderId, [MarshalAs(UnmanagedType.LPWStr), In] string pwszVolumeName, [MarshalAs(UnmanagedType.Bool), Out] out bool pbSupportedByThisProvider);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DisableWriterClasses([In] Guid rgWriterClassId, uint cClassId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint EnableWriterClasses([In] Guid rgWriterClassId, uint cClassId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DisableWriterInstances([In] Guid rgWriterInstanceId, uint cInstanceId);

        /// <summary>
        /// pwszExposed comes back as a raw pointer to a native wide string that VSS allocated. The
        /// caller reads it with Marshal.PtrToStringUni and must free it with Marshal.FreeCoTaskMem,
        /// or the buffer leaks.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ExposeSnapshot(Guid SnapshotId, [In, MarshalAs(UnmanagedType.LPWStr)] string wszPathFromRoot, int lAttributes, [In, MarshalAs(UnmanagedType.LPWStr)] string wszExpose, out IntPtr pwszExposed);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint RevertToSnapshot([In] Guid SnapshotId, [MarshalAs(UnmanagedType.Bool)][In] bool bForceDismount);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryRevertStatus([MarshalAs(UnmanagedType.LPWStr), In] string pwszVolume, out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetWriterMetadataEx(uint iWriter, out Guid pidInstance, [MarshalAs(UnmanagedType.Interface), Out] out IVssExamineWriterMetadataEx ppMetadata);

        /// <summary>
        /// instanceId picks one instance among several writers of the same class, which the plain
        /// SetSelectedForRestore cannot tell apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetSelectedForRestoreEx(Guid writerId, VSS_COMPONENT_TYPE ct,
        [MarshalAs(UnmanagedType.LPWStr), In]
        string wszLogicalPath, [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [In] bool bSelectedForRestore, 
        [In]Guid instanceId);

        /// <summary>
        /// Takes the same snapshot ID that an earlier ExposeSnapshot call used.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint UnexposeSnapshot([In] Guid snapshotId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetAuthoritativeRestore([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.Bool), In] bool bAuth);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRollForward([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, VSS_ROLLFORWARD_TYPE rollType, [MarshalAs(UnmanagedType.LPWStr), In] string wszRollForwardPoint);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreName([In] Guid writerId, VSS_COMPONENT_TYPE ct, [MarshalAs(UnmanagedType.LPWStr), In] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr), In] string wszComponentName, [MarshalAs(UnmanagedType.LPWStr), In] string wszRestoreName);

        /// <summary>
        /// dwBreakFlags is a bit mask passed as int, and the set counts as broken only after the
        /// returned IVssAsync completes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint BreakSnapshotSetEx([In] Guid SnapshotSetID, [In] int dwBreakFlags, [MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        /// <summary>
        /// PreFastRecovery and FastRecovery take the same set ID, and this call's IVssAsync must
        /// complete before FastRecovery starts.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint PreFastRecovery([In] Guid SnapshotSetID, [In] int dwPreFastRecoveryFlags, [MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FastRecovery([In] Guid SnapshotSetID, [In] int dwFastRecoveryFlags, [MarshalAs(UnmanagedType.Interface), Out] out IVssAsync ppAsync);
    }
}
