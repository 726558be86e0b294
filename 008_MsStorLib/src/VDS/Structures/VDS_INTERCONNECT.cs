using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// Field order sets native offsets.
    /// </summary>
    [ComVisible(false)]
    public struct VDS_INTERCONNECT
    {
        public VDS_INTERCONNECT_ADDRESS_TYPE m_addressType;
        public uint m_cbPort;
        /// <summary>
        /// Port and address are pointers to native byte buffers, with their byte counts kept separately.
        /// </summary>
        public System.IntPtr m_pbPort;
        public uint m_cbAddress;
        public System.IntPtr m_pbAddress;
    }
}
