/*
 * Declares the extended writer-metadata COM interface, imported by its interface ID with an
 * IUnknown-based layout. Inheritance between imported COM interfaces does not carry over base
 * vtable slots, so every method of the base list is redeclared first, in the same order. The one
 * extra method, AddExcludeFilesFromSnapshot, follows last and has the same parameters as
 * AddExcludeFiles. Calls return raw HRESULTs as uint through PreserveSig, strings go as UTF-16
 * pointers, and flags go as 4-byte BOOLs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Interfaces
{
    /// <summary>
    /// ComImport marks the interface as implemented natively, and the Guid is the IID used when a
    /// COM object is cast to it. The cast throws InvalidCastException if the object's
    /// QueryInterface rejects that IID.
    /// </summary>
    [ComImport]
    [ComVisible(false)]
    [Guid("9F21981D-D469-4349-B807-39E64E4674E1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssCreateWriterMetadataEx
    {
        /// <summary>
        /// This slot and the eleven after it mirror IVssCreateWriterMetadata one for one; their
        /// order, not their names, decides which native method each call reaches.
        /// </summary>
        [PreserveSig]
        uint AddIncludeFiles(
             [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
             [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
             [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
             [MarshalAs(UnmanagedType.LPWStr)] string wszAlternateLocation);

        [PreserveSig]
        uint AddExcludeFiles(
             [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
             [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive);

        /// <summary>
        /// SizeParamIndex 5 names cbIcon, counting ct as 0. The managed array is sent whole, so
        /// cbIcon must equal its length.
        /// </summary>
        [PreserveSig]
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

        [PreserveSig]
        uint AddDatabaseFiles(
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDatabaseName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            int dwBackupTypeMask);

        [PreserveSig]
        uint AddDatabaseLogFiles(
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDatabaseName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            int dwBackupTypeMask);

        /// <summary>
        /// This takes seven parameters, the only one here with a recursion flag, an alternate
        /// location and a backup type mask together. Neighbouring strings share a type, so swapped
        /// arguments still compile.
        /// </summary>
        [PreserveSig]
        uint AddFilesToFileGroup(
            [MarshalAs(UnmanagedType.LPWStr)] string wszLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszGroupName,
            [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
            [MarshalAs(UnmanagedType.LPWStr)] string wszAlternateLocation,
            int dwBackupTypeMask);

        /// <summary>
        /// The restore method and writer-restore enums travel as their integer values, so their C#
        /// numbering must match the native enums.
        /// </summary>
        [PreserveSig]
        uint SetRestoreMethod(
            VSS_RESTOREMETHOD_ENUM method,
            [MarshalAs(UnmanagedType.LPWStr)] string wszService,
            [MarshalAs(UnmanagedType.LPWStr)] string wszUserProcedure,
            VSS_WRITERRESTORE_ENUM writerRestore,
            [MarshalAs(UnmanagedType.Bool)] bool bRebootRequired);

        [PreserveSig]
        uint AddAlternateLocationMapping(
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourcePath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszSourceFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive,
            [MarshalAs(UnmanagedType.LPWStr)] string wszDestination);

        [PreserveSig]
        uint AddComponentDependency(
            [MarshalAs(UnmanagedType.LPWStr)] string wszForLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszForComponentName,
            System.Guid onWriterId,
            [MarshalAs(UnmanagedType.LPWStr)] string wszOnLogicalPath,
            [MarshalAs(UnmanagedType.LPWStr)] string wszOnComponentName);

        /// <summary>
        /// The schema mask goes through unchanged as an int; this wrapper gives its bits no
        /// meaning.
        /// </summary>
        [PreserveSig]
        uint SetBackupSchema(
            int dwSchemaMask);

        /// <summary>
        /// The runtime does not wrap or release the IntPtr returned here.
        /// </summary>
        [PreserveSig]
        uint GetDocument(
            out System.IntPtr pDoc);

        /// <summary>
        /// The XML comes back through this parameter as a BSTR, which the runtime converts and releases.
        /// </summary>
        [PreserveSig]
        uint SaveAsXML(
            [MarshalAs(UnmanagedType.BStr)] out string pbstrXML);

        //IVssCreateWriterMetadataEx
        [PreserveSig]
        uint AddExcludeFilesFromSnapshot(
             [MarshalAs(UnmanagedType.LPWStr)] string wszPath,
             [MarshalAs(UnmanagedType.LPWStr)] string wszFilespec,
            [MarshalAs(UnmanagedType.Bool)] bool bRecursive);
    }
}
