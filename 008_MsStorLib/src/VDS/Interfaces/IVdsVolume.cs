/*
 * Manages a volume: it reads properties, finds its pack and plexes, extends or shrinks it, adds,
 * breaks or removes plexes, deletes it, and sets or clears flags. Long-running changes hand back
 * an IVdsAsync whose completion carries the final outcome, while the uint only reports whether the
 * request was accepted.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("88306BB2-E71F-478C-86A2-79DA200A0F11")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsVolume {
        [PreserveSig]
        uint GetProperties(
            [Out] out VDS_VOLUME_PROP pVolumeProperties);

        [PreserveSig]
        uint GetPack(
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsPack ppPack);

        [PreserveSig]
        uint QueryPlexes([Out] [MarshalAs(UnmanagedType.Interface)]
            out IEnumVdsObject ppEnum);

        /// <summary>
        /// Each plex operation and the extend call in this group return at once; wait on ppAsync
        /// before relying on the new layout.
        /// </summary>
        [PreserveSig]
        uint Extend(
            [In] VDS_INPUT_DISK pInputDiskArray,
            [In] int lNumberOfDisks,
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsAsync ppAsync);

        [PreserveSig]
        uint Shrink(
            [In] long uNumberOfBytesToRemove,
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsAsync ppAsync);

        [PreserveSig]
        uint AddPlex(
            [In] Guid VolumeId,
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsAsync ppAsync);

        [PreserveSig]
        uint BreakPlex(
            [In] Guid plexId,
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsAsync ppAsync);

        [PreserveSig]
        uint RemovePlex(
            [In] Guid plexId,
            [Out] [MarshalAs(UnmanagedType.Interface)]
            out IVdsAsync ppAsync);

        /// <summary>
        /// bForce asks for deletion even when the volume is in use.
        /// </summary>
        [PreserveSig]
        uint Delete(
            [In] [MarshalAs(UnmanagedType.Bool)] bool bForce);

        /// <summary>
        /// With bRevertOnClose true, the flags are cleared again once the caller's reference to the
        /// volume is released.
        /// </summary>
        [PreserveSig]
        uint SetFlags(
            [In] uint ulFlags,
            [In] [MarshalAs(UnmanagedType.Bool)] bool bRevertOnClose);

        [PreserveSig]
        uint ClearFlags(
            [In] uint ulFlags);
    }
}
