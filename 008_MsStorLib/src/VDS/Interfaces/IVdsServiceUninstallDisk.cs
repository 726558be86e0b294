/*
 * Maps LUN information to a disk id and uninstalls disks by id, reporting a result for each disk
 * and whether a reboot is needed.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.Security.Permissions;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("B6B22DA8-F903-4be7-B492-C09D875AC9DA")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsServiceUninstallDisk {
        [PreserveSig]
        uint GetDiskIdFromLunInfo(
            [In] VDS_LUN_INFORMATION pLunInfo,
            [Out] out Guid pDiskId);

        /// <summary>
        /// pDiskIdArray must hold ulCount contiguous 16-byte GUIDs in unmanaged memory, so 2 disks
        /// take 32 bytes; pResults must hold ulCount entries, the parameter that SizeParamIndex 1
        /// names.
        /// </summary>
        [PreserveSig]
        uint UninstallDisks(
            [In] IntPtr pDiskIdArray,
            [In] uint ulCount,
            [In] [MarshalAs(UnmanagedType.Bool)] bool bForce,
            [Out] [In] [MarshalAs(UnmanagedType.Bool)] ref bool pbReboot,
            [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] uint[] pResults);
    }
}
