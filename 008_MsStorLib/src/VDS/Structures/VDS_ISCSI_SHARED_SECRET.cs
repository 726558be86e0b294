using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Secret and its size are read as a single byte and a count.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_ISCSI_SHARED_SECRET
    {
        public byte pSharedSecret;
        public uint ulSharedSecretSize;
    }
}
