/*
 * A drive extent's id, owning LUN and size. bUsed marshals as a 4-byte BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_DRIVE_EXTENT
    {
        public Guid id;
        public Guid LunId;
        public ulong ullSize;
        [MarshalAs(UnmanagedType.Bool)] public bool bUsed;
    }
}
