/*
 * Declares the COM interface for a volume plex: callers read its properties, get its volume, list
 * its extents, or start a repair. PreserveSig makes every method return the raw HRESULT as uint,
 * so failures arrive as codes rather than exceptions. Method order must match the native vtable,
 * since the interface binds by slot.
 */
using System;
using MsStorLib.VDS.Structures;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [Guid("4DAA0135-E1D1-40F1-AAA5-3CC1E53221C3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsVolumePlex
    {
        //
        // IVdsVolumePlex Methods
        //
        [PreserveSig()]
        uint GetProperties
         (
          out VDS_VOLUME_PLEX_PROP pPlexProperties
         );

        [PreserveSig()]
        uint GetVolume
         (
          out IVdsVolume ppVolume
         );

        /// <summary>
        /// Receives a native array pointer and its element count. The entries sit in unmanaged
        /// memory, and the caller reads them from there.
        /// </summary>
        [PreserveSig()]
        uint QueryExtents
         (
          ref IntPtr ppExtentArray,
          ref int plNumberOfExtents
         );

        [PreserveSig()]
        uint Repair
         (
          IntPtr pInputDiskArray,
          Int32 lNumberOfDisks,
          out IVdsAsync ppAsync
         );
    }
}
