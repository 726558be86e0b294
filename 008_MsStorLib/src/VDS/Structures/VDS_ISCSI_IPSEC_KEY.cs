using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Key and its size are read as a single byte and a count.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_ISCSI_IPSEC_KEY
    {
        public byte pKey;
        public uint ulKeySize;
    }
}
