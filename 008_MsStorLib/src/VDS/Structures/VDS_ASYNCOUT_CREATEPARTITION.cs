/*
 * Output of a partition creation: the new partition's byte offset and its volume Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ASYNCOUT_CREATEPARTITION
    {
        public ulong ullOffset;
        public Guid volumeId;
    }
}
