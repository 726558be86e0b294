using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Key is read as a native pointer, and its size as a count.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_ISCSI_IPSEC_KEY
    {
        public System.IntPtr pKey;
        public uint ulKeySize;
    }
}
