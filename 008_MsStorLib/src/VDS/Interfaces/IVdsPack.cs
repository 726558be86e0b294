/*
 * Declares the COM interfaces for a disk pack. IVdsPack reads the pack's properties and its
 * provider, enumerates its volumes and disks, creates volumes, and adds, migrates, replaces or
 * removes disks. IVdsPack2 adds volume creation with an alignment argument. Volume creation, disk
 * replacement and recovery return IVdsAsync objects.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [ComVisible(false)]
    [Guid("3B69D7F5-9D94-4648-91CA-79939BA263BF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsPack
    {
        [PreserveSig]
        uint GetProperties([Out] out VDS_PACK_PROP pPackProp);

        [PreserveSig]
        uint GetProvider([Out] out IVdsProvider ppProvider);

        [PreserveSig]
        uint QueryVolumes(out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryDisks(out IEnumVdsObject ppEnum);

        /// <summary>
        /// The input disk array is a raw pointer to lNumberOfDisks entries, so the caller marshals
        /// the array into native memory before the call.
        /// </summary>
        [PreserveSig]
        uint CreateVolume(VDS_VOLUME_TYPE type, IntPtr pInputDiskArray, Int32 lNumberOfDisks, UInt32 ulStripeSize, [Out] out IVdsAsync ppAsync);

        [PreserveSig]
        uint AddDisk(Guid DiskId, VDS_PARTITION_STYLE PartitionStyle, [MarshalAs(UnmanagedType.Bool)] bool bAsHotSpare);

        /// <summary>
        /// pDiskArray is a ref to the first of lNumberOfDisks GUIDs. pResults and pbRebootNeeded
        /// are passed by reference, so native writes land in the caller's variables, with the flag
        /// marshalled as a four-byte BOOL.
        /// </summary>
        [PreserveSig]
        uint MigrateDisks(ref Guid pDiskArray, Int32 lNumberOfDisks, Guid TargetPack, [MarshalAs(UnmanagedType.Bool)] bool bForce, [MarshalAs(UnmanagedType.Bool)] bool bQueryOnly, ref UInt32 pResults, [MarshalAs(UnmanagedType.Bool)] ref bool pbRebootNeeded);

        [PreserveSig]
        uint ReplaceDisk(Guid OldDiskId, Guid NewDiskId, [Out] out IVdsAsync ppAsync);

        [PreserveSig]
        uint RemoveMissingDisk(Guid DiskId);

        [PreserveSig]
        uint Recover([Out] out IVdsAsync ppAsync);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("13B50BFF-290A-47DD-8558-B7C58DB1A71A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsPack2
    {
        [PreserveSig]
        uint CreateVolume2(VDS_VOLUME_TYPE type, IntPtr pInputDiskArray, Int32 lNumberOfDisks, UInt32 ulStripeSize, UInt32 ulAlign, [Out] out IVdsAsync ppAsync);
    }
}
