using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    /// <summary>
    /// HBA port properties; field order as the Windows SDK declares VDS_HBAPORT_PROP.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public struct VDS_HBAPORT_PROP
    {
        public Guid id;
        public VDS_WWN wwnNode;
        public VDS_WWN wwnPort;
        public VDS_HBAPORT_TYPE type;
        public VDS_HBAPORT_STATUS status;
        public uint ulPortSpeed;
        public uint ulSupportedPortSpeed;
    }
}
