/*
 * Embeds a VDS_PATH_ID by value, followed by a 4-byte BOOL and a weight.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PATH_POLICY
    {
        public VDS_PATH_ID pathId;
        [MarshalAs(UnmanagedType.Bool)] public bool bPrimaryPath;
        public uint ulWeight;
    }
}
