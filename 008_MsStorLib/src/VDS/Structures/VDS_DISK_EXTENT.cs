/*
 * Describes one extent on a disk: its byte offset and size, plus the volume, plex and member index
 * it belongs to.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_DISK_EXTENT
    {
        public Guid diskId;
        public VDS_DISK_EXTENT_TYPE type;
        public ulong ullOffset;
        public ulong ullSize;
        public Guid volumeId;
        public Guid plexId;
        public uint memberIdx;
    }
}
