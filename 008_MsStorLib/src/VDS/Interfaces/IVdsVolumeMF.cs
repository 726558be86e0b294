/*
 * Handles a volume's file-system side: reading file-system properties, formatting, mounting and
 * dismounting, setting file-system flags, and adding, listing and deleting access paths and
 * reparse points. Format returns an IVdsAsync for the running job, and every method returns its
 * HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("EE2D5DED-6236-4169-931D-B9778CE03DC6")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsVolumeMF {
        [PreserveSig]
        uint GetFileSystemProperties(
            [Out] out VDS_FILE_SYSTEM_PROP pFileSystemProp);

        [PreserveSig]
        uint Format(
            [In] VDS_FILE_SYSTEM_TYPE type,
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszLabel,
            [In] int dwUnitAllocationSize,
            [In]
            [MarshalAs(UnmanagedType.Bool)]
            bool bForce,
            [In]
            [MarshalAs(UnmanagedType.Bool)]
            bool bQuickFormat,
            [In]
            [MarshalAs(UnmanagedType.Bool)]
            bool bEnableCompression,
            [Out] out IVdsAsync ppAsync);

        [PreserveSig]
        uint AddAccessPath(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszPath);

        /// <summary>
        /// pwszPathArray points to plNumberOfAccessPaths string pointers. With 2 paths, read the
        /// pointers at offsets 0 and IntPtr.Size using Marshal.PtrToStringUni, then free each
        /// string and the array with Marshal.FreeCoTaskMem.
        /// </summary>
        [PreserveSig]
        uint QueryAccessPaths(
            [Out] out IntPtr pwszPathArray,
            [Out] [In] ref int plNumberOfAccessPaths);

        [PreserveSig]
        uint QueryReparsePoints(
            [Out] out IntPtr ppReparsePointProps,
            [Out] [In] ref int plNumberOfReparsePointProps);

        [PreserveSig]
        uint DeleteAccessPath(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszPath,
            [In]
            [MarshalAs(UnmanagedType.Bool)]
            bool bForce);

        [PreserveSig]
        uint Mount();

        /// <summary>
        /// bPermanent keeps the volume dismounted instead of letting the next access remount it.
        /// </summary>
        [PreserveSig]
        uint Dismount(
            [In]
            [MarshalAs(UnmanagedType.Bool)]
            bool bForce,
            [In]
            [MarshalAs(UnmanagedType.Bool)]
            bool bPermanent);

        [PreserveSig]
        uint SetFileSystemFlags(
            [In] uint ulFlags);

        [PreserveSig]
        uint ClearFileSystemFlags(
            [In] uint ulFlags);
    }
}
