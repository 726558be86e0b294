/*
 * Declares the COM interface for shrinking a volume. QueryMaxReclaimableBytes reports how many
 * bytes could be freed, and Shrink starts the shrink with a desired and a minimum byte count,
 * handing back an IVdsAsync. HRESULTs come back as uint, and declaration order fixes the vtable
 * slots.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [Guid("D68168C9-82A2-4f85-B6E9-74707C49A58F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsVolumeShrink
    {
        //
        // IVdsVolumeShrink Methods
        //
        [PreserveSig()]
        uint QueryMaxReclaimableBytes
         (
          out UInt64 pullMaxNumberOfReclaimableBytes
         );

        [PreserveSig()]
        uint Shrink
         (
          UInt64 ullDesiredNumberOfReclaimableBytes,
          UInt64 ullMinNumberOfReclaimableBytes,
          out IVdsAsync ppAsync
         );
    }
}
