/*
 * Code set and type, then a byte buffer given by the pointer m_rgbIdentifier and the byte count
 * m_cbIdentifier; copy that many bytes out.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_STORAGE_IDENTIFIER
    {
        public VDS_STORAGE_IDENTIFIER_CODE_SET m_CodeSet;
        public VDS_STORAGE_IDENTIFIER_TYPE m_Type;
        public uint m_cbIdentifier;
        public System.IntPtr m_rgbIdentifier;
    }
}
