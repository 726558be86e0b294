/*
 * Declares the managed view of a VSS component COM interface, so .NET code can call a native
 * component object to read and write its backup and restore state. Because of PreserveSig, every
 * method hands back the raw HRESULT as a uint and never throws, so callers must check it before
 * using any out value. Most lists are read in two steps: a count getter first, then an indexed
 * getter.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VSS.Structures;
using FILETIME = MsStorLib.VSS.Structures.FILETIME;

namespace MsStorLib.VSS.Interfaces
{
    // IVssComponent Interface
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("D2C72C96-C121-4518-B627-E5A93D010EAD")]
    [ComVisible(false)]
    public interface IVssComponent
    {
        /// <summary>
        /// The runtime maps these methods to vtable slots strictly in declaration order, after the
        /// three IUnknown slots, so inserting, removing or reordering a member sends every later
        /// call to the wrong native function. A return of 0 means success; a value with the high
        /// bit set, 0x80000000 or above, means failure.
        /// </summary>
        [PreserveSig]
        uint GetLogicalPath(out string pbstrPath);

        [PreserveSig]
        uint GetComponentType(out VSS_COMPONENT_TYPE pct);

        [PreserveSig]
        uint GetComponentName(out string pbstrName);

        /// <summary>
        /// UnmanagedType.Bool marshals a 4-byte Win32 BOOL, where any nonzero value reads as true;
        /// without it, a bool on a COM interface method defaults to a 2-byte VARIANT_BOOL.
        /// </summary>
        [PreserveSig]
        uint GetBackupSucceeded(
        [MarshalAs(UnmanagedType.Bool)] out bool pbSucceeded);

        /// <summary>
        /// This count is declared as int, while the matching indexed getter takes a uint, so
        /// callers convert between the two when looping.
        /// </summary>
        [PreserveSig]
        uint GetAlternateLocationMappingCount(out int pcMappings);


        [PreserveSig]
        uint GetAlternateLocationMapping(uint iMapping, out IVssWMFiledesc ppFiledesc);

        [PreserveSig]
        uint SetBackupMetadata([MarshalAs(UnmanagedType.LPWStr)] string wszData);

        /// <summary>
        /// An out string on a COM interface defaults to BSTR marshalling: the native BSTR is copied
        /// into a managed string and then freed by the marshaller.
        /// </summary>
        [PreserveSig]
        uint GetBackupMetadata(out string pbstrData);

        /// <summary>
        /// With LPWStr, each argument goes in as a null-terminated UTF-16 pointer, and a null
        /// string becomes a null pointer.
        /// </summary>
        [PreserveSig]
        uint AddPartialFile(
        [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
        [MarshalAs(UnmanagedType.LPWStr)] string wszFilename,
        [MarshalAs(UnmanagedType.LPWStr)] string wszRanges,
        [MarshalAs(UnmanagedType.LPWStr)] string wszMetadata);

        [PreserveSig]
        uint GetPartialFileCount(out uint pcPartialFiles);

        /// <summary>
        /// Each call returns all four strings for one partial file. The index is taken together
        /// with the count from GetPartialFileCount.
        /// </summary>
        [PreserveSig]
        uint GetPartialFile(
            uint iPartialFile,
            out string pbstrPath,
            out string pbstrFilename,
            out string pbstrRange,
            out string pbstrMetadata);

        [PreserveSig]
        uint IsSelectedForRestore
        (
        [MarshalAs(UnmanagedType.Bool)] out bool pbSelectedForRestore);

        [PreserveSig]
        uint GetAdditionalRestores
        ([MarshalAs(UnmanagedType.Bool)] out bool pbAdditionalRestores);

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
        uint SetRestoreMetadata([MarshalAs(UnmanagedType.LPWStr)] string wszRestoreMetadata);

        [PreserveSig]
        uint GetRestoreMetadata(out string pbstrRestoreMetadata);

        [PreserveSig]
        uint SetRestoreTarget(VSS_RESTORE_TARGET target);

        [PreserveSig]
        uint GetRestoreTarget(out VSS_RESTORE_TARGET pTarget);

        [PreserveSig]
        uint SetPreRestoreFailureMsg([MarshalAs(UnmanagedType.LPWStr)] string wszPreRestoreFailureMsg);

        [PreserveSig]
        uint GetPreRestoreFailureMsg(out string pbstrPreRestoreFailureMsg);

        [PreserveSig]
        uint SetPostRestoreFailureMsg([MarshalAs(UnmanagedType.LPWStr)] string wszPostRestoreFailureMsg);

        [PreserveSig]
        uint GetPostRestoreFailureMsg(out string pbstrPostRestoreFailureMsg);

        [PreserveSig]
        uint SetBackupStamp([MarshalAs(UnmanagedType.LPWStr)] string wszBackupStamp);

        [PreserveSig]
        uint GetBackupStamp(out string pbstrBackupStamp);

        [PreserveSig]
        uint GetPreviousBackupStamp(out string pbstrBackupStamp);

        [PreserveSig]
        uint GetBackupOptions(out string pbstrBackupOptions);

        [PreserveSig]
        uint GetRestoreOptions(out string pbstrRestoreOptions);

        [PreserveSig]
        uint GetRestoreSubcomponentCount(out int pcRestoreSubcomponent);

        [PreserveSig]
        uint GetRestoreSubcomponent(uint iComponent, out string pbstrLogicalPath,
        out string pbstrComponentName, [MarshalAs(UnmanagedType.Bool)] out bool pbRepair);

        [PreserveSig]
        uint GetFileRestoreStatus
        (out VSS_FILE_RESTORE_STATUS pStatus);

        /// <summary>
        /// The FILETIME struct is passed by value, so its layout must match the native 64-bit
        /// structure.
        /// </summary>
        [PreserveSig]
        uint AddDifferencedFilesByLastModifyTime
        (
        [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
        [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
        [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
        FILETIME ftLastModifyTime);

        /// <summary>
        /// bstrLsnString has no MarshalAs attribute, so it is marshalled as a BSTR, unlike the
        /// LPWStr path and filespec arguments before it.
        /// </summary>
        [PreserveSig]
        uint AddDifferencedFilesByLastModifyLSN
        (
        [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
        [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
        [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
        string bstrLsnString);

        [PreserveSig]
        uint GetDifferencedFilesCount(
            out uint pcDifferencedFiles);

        [PreserveSig]
        uint GetDifferencedFile(
        uint iDifferencedFile,
        out string pbstrPath,
        out string pbstrFilespec,
        [MarshalAs(UnmanagedType.Bool)] out bool pbRecursive,
        out string pbstrLsnString,
        out FILETIME pftLastModifyTime);
    };

}
