/*
 * Version, then an identifier count that pairs with the m_rgIdentifiers pointer, which the caller
 * walks itself.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_STORAGE_DEVICE_ID_DESCRIPTOR
    {
        public uint m_version;
        public uint m_cIdentifiers;
        public System.IntPtr m_rgIdentifiers;
    }
}
