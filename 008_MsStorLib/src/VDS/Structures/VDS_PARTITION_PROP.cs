/*
 * Partition record. The three uints fill 12 bytes, so ullOffset is padded out to offset 16.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PARTITION_PROP
    {
        public uint PartitionStyle;
        public uint ulFlags;
        public uint ulPartitionNumber;
        public ulong ullOffset;
        public ulong ullSize;
        public VDS_PARTITION_INFO_UNION PartitionInfoUnion;
    }
}
