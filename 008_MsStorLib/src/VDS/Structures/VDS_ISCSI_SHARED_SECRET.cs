using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Points to the secret's bytes, ulSharedSecretSize of them.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_ISCSI_SHARED_SECRET
    {
        public IntPtr pSharedSecret;
        public uint ulSharedSecretSize;
    }
}
