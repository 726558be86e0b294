/*
 * Two 8-byte ids identifying a path, 16 bytes in total.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PATH_ID
    {
        public ulong ullSourceId;
        public ulong ullPathId;
    }
}
