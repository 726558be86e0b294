/*
 * Loads the VDS service on a given machine and hands back its IVdsService, with the HRESULT
 * returned as a uint.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System;
using System.Security;
using System.Security.Permissions;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("E0393303-90D4-4A97-AB71-E9B671EE2729")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsServiceLoader {
        /// <summary>
        /// Pass null as the machine name to load the local service.
        /// </summary>
        [PreserveSig]
        uint LoadService(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszMachineName,
            [Out] out IVdsService ppService);
    }
}
