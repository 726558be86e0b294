/*
 * Declares a COM interop view of a backup component, through which callers read and set that
 * component's backup and restore data: logical path and name, partial files, new and directed
 * targets, differenced files, metadata and stamp strings, and failure details. Every method keeps
 * its native signature, so each call returns the raw HRESULT as a uint instead of throwing, and
 * callers must test that value themselves. Each indexed getter has a matching count getter. Out
 * strings come back as BSTRs, which the runtime converts to managed strings and frees.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Interfaces
{

    /// <summary>
    /// With an IUnknown-based layout, calls reach native methods by vtable position, which follows
    /// declaration order, so members must stay in the native interface's order; inserting, removing
    /// or reordering one sends every later call to the wrong native method.
    /// </summary>
    [ComVisible(false), Guid("3B5BE0F2-07A9-4E4B-BDD3-CFDC8E2C0D2D"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssComponentEx2
    {
        /// <summary>
        /// An HRESULT held as uint means failure when its top bit is set, so any return of
        /// 0x80000000 or above means the out value cannot be relied on.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetLogicalPath([MarshalAs(UnmanagedType.BStr)] out string pbstrPath);
        /// <summary>
        /// The type is passed by reference here, so the native side writes its result back through
        /// this parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetComponentType(out VSS_COMPONENT_TYPE pct);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetComponentName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetBackupSucceeded([MarshalAs(UnmanagedType.Bool)] out bool pbSucceeded);
        /// <summary>
        /// The count arrives as an int while GetAlternateLocationMapping takes a uint index, so a
        /// loop from 0 to count minus 1 converts each index; with a count of 0 the loop runs no
        /// times.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetAlternateLocationMappingCount(out int pcMappings);
        /// <summary>
        /// The descriptor arrives as a runtime callable wrapper around the native interface
        /// pointer, released when the wrapper is collected or passed to Marshal.ReleaseComObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetAlternateLocationMapping(uint iMapping, out IVssWMFiledesc ppFiledesc);
        /// <summary>
        /// The string is marshaled as a null-terminated UTF-16 copy that lives only for the call,
        /// and a null string goes as a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupMetadata([MarshalAs(UnmanagedType.LPWStr)] string wszData);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetBackupMetadata([MarshalAs(UnmanagedType.BStr)] out string pbstrData);
        /// <summary>
        /// Each value goes as its own UTF-16 string, and GetPartialFile's out parameters follow the
        /// same order: path, file name, range, metadata.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddPartialFile(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilename,
            [MarshalAs(UnmanagedType.LPWStr)] string wszRanges,
            [MarshalAs(UnmanagedType.LPWStr)] string wszMetadata);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPartialFileCount(out uint pcPartialFiles);
        /// <summary>
        /// These out strings carry no MarshalAs attribute, so the default string marshaling for
        /// interface methods applies, which is BSTR, and the runtime converts and frees each one.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPartialFile(
            uint iPartialFile,
            out string pbstrPath,
            out string pbstrFilename,
            out string pbstrRange,
            out string pbstrMetadata);
        /// <summary>
        /// UnmanagedType.Bool maps to a 4-byte Win32 BOOL, so any nonzero native value reads as
        /// true and zero reads as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint IsSelectedForRestore([MarshalAs(UnmanagedType.Bool)] out bool pbSelectedForRestore);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetAdditionalRestores([MarshalAs(UnmanagedType.Bool)] out bool pbAdditionalRestores);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetNewTargetCount(out uint pcNewTarget);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetNewTarget(uint iNewTarget, out IVssWMFiledesc ppFiledesc);
        /// <summary>
        /// Source and destination each take a path, a file name and a range list, six strings in
        /// all, and GetDirectedTarget returns them in the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddDirectedTarget(
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourcePath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourceFilename,
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourceRangeList,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestinationPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestinationFilename,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestinationRangeList);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetDirectedTargetCount(out uint pcDirectedTarget);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetDirectedTarget(
            uint iDirectedTarget,
            out string pbstrSourcePath,
            out string pbstrSourceFileName,
            out string pbstrSourceRangeList,
            out string pbstrDestinationPath,
            out string pbstrDestinationFilename,
            out string pbstrDestinationRangeList);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreMetadata([MarshalAs(UnmanagedType.LPWStr)] string wszRestoreMetadata);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRestoreMetadata([MarshalAs(UnmanagedType.BStr)] out string pbstrRestoreMetadata);
        /// <summary>
        /// The enum goes by value as its underlying integer, so its C# numbering must match the
        /// native values.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreTarget(VSS_RESTORE_TARGET target);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRestoreTarget(out VSS_RESTORE_TARGET pTarget);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetPreRestoreFailureMsg([MarshalAs(UnmanagedType.LPWStr)] string wszPreRestoreFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPreRestoreFailureMsg([MarshalAs(UnmanagedType.BStr)] out string pbstrPreRestoreFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetPostRestoreFailureMsg([MarshalAs(UnmanagedType.LPWStr)] string wszPostRestoreFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPostRestoreFailureMsg([MarshalAs(UnmanagedType.BStr)] out string pbstrPostRestoreFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupStamp([MarshalAs(UnmanagedType.LPWStr)] string wszBackupStamp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetBackupStamp([MarshalAs(UnmanagedType.BStr)] out string pbstrBackupStamp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPreviousBackupStamp([MarshalAs(UnmanagedType.BStr)] out string pbstrBackupStamp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetBackupOptions([MarshalAs(UnmanagedType.BStr)] out string pbstrBackupOptions);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRestoreOptions([MarshalAs(UnmanagedType.BStr)] out string pbstrRestoreOptions);
        /// <summary>
        /// The count is an int while GetRestoreSubcomponent takes a uint index, so callers convert
        /// between them; each entry yields a logical path, a component name and a repair flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRestoreSubcomponentCount(out int pcRestoreSubcomponent);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRestoreSubcomponent(
            uint iComponent,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrLogicalPath,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrComponentName,
            [MarshalAs(UnmanagedType.Bool)] out bool pbRepair);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetFileRestoreStatus(out VSS_FILE_RESTORE_STATUS pStatus);
        /// <summary>
        /// The FILETIME struct goes by value, so its declared layout must match the native
        /// struct's; the recursion flag goes as a 4-byte BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddDifferencedFilesByLastModifyTime(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
            Structures.FILETIME ftLastModifyTime);
        /// <summary>
        /// The LSN string has no MarshalAs attribute, so it uses the default interface marshaling,
        /// a BSTR allocated for the call, unlike the LPWStr path and filespec.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddDifferencedFilesByLastModifyLSN(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
            string bstrLsnString);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetDifferencedFilesCount(out uint pcDifferencedFiles);
        /// <summary>
        /// The time struct is passed by reference, so the value the native side writes to it
        /// reaches the caller. The recursion flag is received as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetDifferencedFile(
            uint iDifferencedFile,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrPath,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrFilespec,
            [MarshalAs(UnmanagedType.Bool)] out bool pbRecursive,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrLsnString,
            out Structures.FILETIME pftLastModifyTime);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetPrepareForBackupFailureMsg([MarshalAs(UnmanagedType.LPWStr)] string wszFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetPostSnapshotFailureMsg([MarshalAs(UnmanagedType.LPWStr)] string wszFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPrepareForBackupFailureMsg([MarshalAs(UnmanagedType.BStr)] out string pbstrFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPostSnapshotFailureMsg([MarshalAs(UnmanagedType.BStr)] out string pbstrFailureMsg);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetAuthoritativeRestore([MarshalAs(UnmanagedType.Bool)] out bool pbAuth);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRollForward(
            out VSS_ROLLFORWARD_TYPE pRollType,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrPoint);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetRestoreName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);
        /// <summary>
        /// Both HRESULTs are held as int, so failure codes are negative: E_FAIL, 0x80004005, is
        /// stored here as -2147467259.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetFailure(
            int hr,
            int hrApplication,
            [MarshalAs(UnmanagedType.LPWStr)] string wszApplicationMessage,
            uint dwReserved);
        /// <summary>
        /// Compare phr and phrApplication in the same signed form that SetFailure takes, not
        /// against this method's own uint return.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetFailure(
            out int phr,
            out int phrApplication,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrApplicationMessage,
            out uint pdwReserved);


    }
}
