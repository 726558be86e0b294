/*
 * Names a disk, a size, a plex and a member index. The size marshals as an 8-byte unsigned value.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_INPUT_DISK
    {
        public Guid diskId;
        [MarshalAs(UnmanagedType.U8)] public ulong ullSize;
        public Guid plexId;
        public uint memberIdx;
    }
}
