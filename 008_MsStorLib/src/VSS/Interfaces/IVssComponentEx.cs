/*
 * Declares the extended VSS component COM interface: every method of the base component interface,
 * followed by accessors for failure messages, authoritative restore, roll-forward and restore
 * name. Interface inheritance in .NET does not extend a COM vtable, so the base methods are
 * repeated here in the same order. This places the extended members in the slots after them. As in
 * the base declaration, every method returns its HRESULT as a uint, and callers must check it
 * before trusting the out values.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VSS.Structures;
using FILETIME = MsStorLib.VSS.Structures.FILETIME;

namespace MsStorLib.VSS.Interfaces
{
    /// <summary>
    /// The Guid is the interface ID the runtime passes to QueryInterface when a component object is
    /// cast to this interface. If the native object does not support it, the cast throws
    /// InvalidCastException.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("156C8B5E-F131-4BD7-9C97-D1923BE7E1FA")]
    [ComVisible(false)]
    public interface IVssComponentEx
    {
        /// <summary>
        /// From here to GetDifferencedFile the members must match IVssComponent exactly in order
        /// and signature. A mismatch shifts every slot, including the extended methods below.
        /// </summary>
        [PreserveSig]
        uint GetLogicalPath(out string pbstrPath);

        [PreserveSig]
        uint GetComponentType(out VSS_COMPONENT_TYPE pct);

        [PreserveSig]
        uint GetComponentName(out string pbstrName);

        /// <summary>
        /// The Bool marshalling reads a 4-byte Win32 BOOL instead of the default 2-byte
        /// VARIANT_BOOL.
        /// </summary>
        [PreserveSig]
        uint GetBackupSucceeded([MarshalAs(UnmanagedType.Bool)] out bool pbSucceeded);

        [PreserveSig]
        uint GetAlternateLocationMappingCount(out int pcMappings);

        [PreserveSig]
        uint GetAlternateLocationMapping(uint iMapping, out IVssWMFiledesc ppFiledesc);

        /// <summary>
        /// The input string is marshalled as a null-terminated UTF-16 pointer, and a null string
        /// becomes a null pointer.
        /// </summary>
        [PreserveSig]
        uint SetBackupMetadata(
            [MarshalAs(UnmanagedType.LPWStr)] string wszData);
        /// <summary>
        /// The BSTR result is copied into a managed string and the native copy is freed.
        /// </summary>
        [PreserveSig]
        uint GetBackupMetadata(out string pbstrData);
        [PreserveSig]
        uint AddPartialFile(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilename,
            [MarshalAs(UnmanagedType.LPWStr)] string wszRanges,
            [MarshalAs(UnmanagedType.LPWStr)] string wszMetadata);

        [PreserveSig]
        uint GetPartialFileCount(out uint pcPartialFiles);
        /// <summary>
        /// The index pairs with the count from GetPartialFileCount, and each call returns the path,
        /// filename, range and metadata of one entry.
        /// </summary>
        [PreserveSig]
        uint GetPartialFile(
        uint iPartialFile,
        out string pbstrPath,
        out string pbstrFilename,
        out string pbstrRange,
        out string pbstrMetadata);

        [PreserveSig]
        uint IsSelectedForRestore(
            [MarshalAs(UnmanagedType.Bool)] out bool pbSelectedForRestore);

        [PreserveSig]
        uint GetAdditionalRestores(
        [MarshalAs(UnmanagedType.Bool)] out bool pbAdditionalRestores);

        [PreserveSig]
        uint GetNewTargetCount(out uint pcNewTarget);
        [PreserveSig]
        uint GetNewTarget(
        uint iNewTarget,
        out IVssWMFiledesc ppFiledesc);

        [PreserveSig]
        uint AddDirectedTarget(
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourcePath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourceFilename,
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourceRangeList,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestinationPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestinationFilename,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestinationRangeList);

        [PreserveSig]
        uint GetDirectedTargetCount(out uint pcDirectedTarget);
        [PreserveSig]
        uint GetDirectedTarget(
        uint iDirectedTarget,
        out string pbstrSourcePath,
        out string pbstrSourceFileName,
        out string pbstrSourceRangeList,
        out string pbstrDestinationPath,
        out string pbstrDestinationFilename,
        out string pbstrDestinationRangeList);

        [PreserveSig]
        uint SetRestoreMetadata(
            [MarshalAs(UnmanagedType.LPWStr)] string wszRestoreMetadata);
        [PreserveSig]
        uint GetRestoreMetadata(out string pbstrRestoreMetadata);

        /// <summary>
        /// The enum is passed by value as its underlying integer, so its size must match the native
        /// enumeration.
        /// </summary>
        [PreserveSig]
        uint SetRestoreTarget(VSS_RESTORE_TARGET target);
        [PreserveSig]
        uint GetRestoreTarget(out VSS_RESTORE_TARGET pTarget);

        [PreserveSig]
        uint SetPreRestoreFailureMsg(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPreRestoreFailureMsg);
        [PreserveSig]
        uint GetPreRestoreFailureMsg(out string pbstrPreRestoreFailureMsg);

        [PreserveSig]
        uint SetPostRestoreFailureMsg(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPostRestoreFailureMsg);
        [PreserveSig]
        uint GetPostRestoreFailureMsg(out string pbstrPostRestoreFailureMsg);

        [PreserveSig]
        uint SetBackupStamp(
            [MarshalAs(UnmanagedType.LPWStr)] string wszBackupStamp);
        [PreserveSig]
        uint GetBackupStamp(out string pbstrBackupStamp);

        [PreserveSig]
        uint GetPreviousBackupStamp(out string pbstrBackupStamp);

        [PreserveSig]
        uint GetBackupOptions(out string pbstrBackupOptions);

        [PreserveSig]
        uint GetRestoreOptions(out string pbstrRestoreOptions);
        /// <summary>
        /// This count is an int, while GetRestoreSubcomponent takes a uint index, so callers
        /// convert between the two.
        /// </summary>
        [PreserveSig]
        uint GetRestoreSubcomponentCount(out int pcRestoreSubcomponent);

        [PreserveSig]
        uint GetRestoreSubcomponent(uint iComponent, out string pbstrLogicalPath,
        out string pbstrComponentName, [MarshalAs(UnmanagedType.Bool)] out bool pbRepair);

        [PreserveSig]
        uint GetFileRestoreStatus(out VSS_FILE_RESTORE_STATUS pStatus);

        [PreserveSig]
        uint AddDifferencedFilesByLastModifyTime(
        [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
        [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
        [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
        FILETIME ftLastModifyTime);

        /// <summary>
        /// The LSN string has no MarshalAs attribute and therefore goes as a BSTR, while the path
        /// and filespec go as LPWStr pointers.
        /// </summary>
        [PreserveSig]
        uint AddDifferencedFilesByLastModifyLSN(
        [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
        [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
        [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
        string bstrLsnString);

        [PreserveSig]
        uint GetDifferencedFilesCount(out uint pcDifferencedFiles);

        [PreserveSig]
        uint GetDifferencedFile(
        uint iDifferencedFile,
        out string pbstrPath,
        out string pbstrFilespec,
        [MarshalAs(UnmanagedType.Bool)] out bool pbRecursive,
        out string pbstrLsnString,
        out FILETIME pftLastModifyTime);

        #region Extended Methods

        /// <summary>
        /// The extended members occupy the vtable slots right after GetDifferencedFile, so their
        /// order here must also match the native interface.
        /// </summary>
        [PreserveSig]
        uint SetPrepareForBackupFailureMsg(
            [MarshalAs(UnmanagedType.LPWStr)] string wszFailureMsg);
        [PreserveSig]
        uint SetPostSnapshotFailureMsg(
            [MarshalAs(UnmanagedType.LPWStr)] string wszFailureMsg);
        [PreserveSig]
        uint GetPrepareForBackupFailureMsg(out string pbstrFailureMsg);
        [PreserveSig]
        uint GetPostSnapshotFailureMsg(out string pbstrFailureMsg);
        [PreserveSig]
        uint GetAuthoritativeRestore([MarshalAs(UnmanagedType.Bool)] out bool pbAuth);
        /// <summary>
        /// A single call returns both the roll-forward type and the point string, and the string is
        /// marshalled as a BSTR.
        /// </summary>
        [PreserveSig]
        uint GetRollForward(out VSS_ROLLFORWARD_TYPE pRollType, out string pbstrPoint);
        /// <summary>
        /// The name comes back as a BSTR copied into a managed string. Like every method here,
        /// check the returned HRESULT before reading it.
        /// </summary>
        [PreserveSig]
        uint GetRestoreName(out string pbstrName);
        #endregion

    }
}
