/*
 * Extends volume file-system support with the file-system type name, the list of formats the
 * volume supports, and FormatEx. FormatEx picks the file system by name and revision and returns
 * an IVdsAsync.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("4DBCEE9A-6343-4651-B85F-5E75D74D983C")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsVolumeMF2 {
        [PreserveSig]
        uint GetFileSystemTypeName(
            [MarshalAs(UnmanagedType.LPWStr)]
            ref string ppwszFileSystemTypeName);

        /// <summary>
        /// The count here is out only, not ref as in other queries; the caller reads the returned
        /// array and then frees it.
        /// </summary>
        [PreserveSig]
        uint QueryFileSystemFormatSupport(
            out IntPtr ppFileSystemSupportProps,
            out int plNumberOfFileSystems);

        [PreserveSig]
        uint FormatEx(
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwszFileSystemTypeName,
            [In] ushort usFileSystemRevision,
            [In] uint ulDesiredUnitAllocationSize,
            [In] [MarshalAs(UnmanagedType.LPWStr)]
            string pwszLabel,
            [In] bool bForce,
            [In] bool bQuickFormat,
            [In] bool bEnableCompression,
            [Out] out IVdsAsync ppAsync);
    }
}
