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
        /// Port and address are read as single bytes here, with their byte counts kept separately.
        /// </summary>
        public byte m_pbPort;
        public uint m_cbAddress;
        public byte m_pbAddress;
    }
}
