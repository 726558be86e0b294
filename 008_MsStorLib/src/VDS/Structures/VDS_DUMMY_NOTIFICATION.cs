/*
 * A 40-byte payload: an 8-byte event value followed by two 16-byte Guids.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_DUMMY_NOTIFICATION
    {
        public ulong ullEvent;
        public Guid volumeId;
        public Guid plexId;
    }
}
