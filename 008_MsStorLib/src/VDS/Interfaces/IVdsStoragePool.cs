/*
 * Describes a storage pool: its provider, properties and attributes, the drive extents behind it,
 * and the LUNs and pools allocated from it. Each call returns its HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("932CA8CF-0EB3-4BA8-9620-22665D7F8450")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsStoragePool {
        [PreserveSig]
        uint GetProvider(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsProvider ppProvider);

        [PreserveSig]
        uint GetProperties(
            [Out] out VDS_STORAGE_POOL_PROP pStoragePoolProp);

        [PreserveSig]
        uint GetAttributes(
            [Out] out VDS_POOL_ATTRIBUTES pStoragePoolAttributes);

        /// <summary>
        /// ppExtentArray points to plNumberOfExtents entries allocated by the callee. Read them
        /// with Marshal.PtrToStructure, stepping by the struct size, then release the block with
        /// Marshal.FreeCoTaskMem.
        /// </summary>
        [PreserveSig]
        uint QueryDriveExtents(
            [Out] out IntPtr ppExtentArray,
            [Out] [In] ref int plNumberOfExtents);

        [PreserveSig]
        uint QueryAllocatedLuns(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryAllocatedStoragePools(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);
    }
}
