/*
 * bUsed has no MarshalAs, so it marshals as the default 4-byte BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_STORAGE_POOL_DRIVE_EXTENT
    {
        public Guid id;
        public ulong ullSize;
        public bool bUsed;
    }
}
