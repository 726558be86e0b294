/*
 * Declares the calls a writer makes to describe what it backs up: include and exclude rules,
 * components with optional icons, database and log files, file groups, the restore method,
 * alternate location mappings, component dependencies and the backup schema. The result can be
 * read back as a document pointer or as XML text. Each method keeps its native signature and
 * returns the raw HRESULT as a uint, so failures show up only as return values. Strings go in as
 * UTF-16 pointers and flags as 4-byte BOOLs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Interfaces
{
    /// <summary>
    /// Declaration order fixes the slot each call reaches when this is used as a COM interface, and
    /// IVssCreateWriterMetadataEx repeats this list in the same order.
    /// </summary>
    [ComVisible(false)]
    public interface IVssCreateWriterMetadata
    {
        //IVssCreateWriterMetadata
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddIncludeFiles(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
            [MarshalAs(UnmanagedType.LPWStr)] string wszAlternateLocation);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddExcludeFiles(
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive);
        /// <summary>
        /// SizeParamIndex 5 points at cbIcon, counting ct as 0. The caller sets it to the array's
        /// byte count, for example 1024 for a 1024-byte icon. A null array goes as a null pointer,
        /// paired with 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddComponent(
            VSS_COMPONENT_TYPE ct,
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszComponentName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszCaption,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 5)] byte[] pbIcon,
            uint cbIcon,
            [MarshalAs(UnmanagedType.Bool)] bool bRestoreMetadata,
            [MarshalAs(UnmanagedType.Bool)] bool bNotifyOnBackupComplete,
            [MarshalAs(UnmanagedType.Bool)] bool bSelectable,
            [MarshalAs(UnmanagedType.Bool)] bool bSelectableForRestore,
            int dwComponentFlags);
        /// <summary>
        /// AddDatabaseFiles and AddDatabaseLogFiles share one signature, so the compiler cannot
        /// catch a call to the wrong one; the mask is passed through as an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddDatabaseFiles(
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDatabaseName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            int dwBackupTypeMask);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddDatabaseLogFiles(
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDatabaseName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            int dwBackupTypeMask);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddFilesToFileGroup(
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszGroupName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
             [MarshalAs(UnmanagedType.LPWStr)] string wszAlternateLocation,
            int dwBackupTypeMask);
        /// <summary>
        /// Both enums go by value as integers, and a null service or procedure string marshals as a
        /// null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetRestoreMethod(
            VSS_RESTOREMETHOD_ENUM method,
            [MarshalAs(UnmanagedType.LPWStr)] string wszService,
            [MarshalAs(UnmanagedType.LPWStr)] string wszUserProcedure,
            VSS_WRITERRESTORE_ENUM writerRestore,
            [MarshalAs(UnmanagedType.Bool)] bool bRebootRequired);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddAlternateLocationMapping(
             [MarshalAs(UnmanagedType.LPWStr)] string wszSourcePath,
             [MarshalAs(UnmanagedType.LPWStr)] string wszSourceFilespec,
             [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
             [MarshalAs(UnmanagedType.LPWStr)] string wszDestination);
        /// <summary>
        /// The writer Guid goes by value as a 16-byte struct, placed between the For pair and the
        /// On pair of logical path and component name.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AddComponentDependency(
            [MarshalAs(UnmanagedType.LPWStr)] string wszForLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszForComponentName,
            System.Guid onWriterId,
            [MarshalAs(UnmanagedType.LPWStr)] string wszOnLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszOnComponentName);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetBackupSchema(
            int dwSchemaMask);
        /// <summary>
        /// The result is a raw IntPtr, so the runtime neither wraps nor releases what it points to;
        /// the caller must manage it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetDocument(
            out System.IntPtr pDoc);
        /// <summary>
        /// The XML is returned to the caller through an output BSTR parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SaveAsXML(
            [MarshalAs(UnmanagedType.BStr)] out string pbstrXML);
    }

}
