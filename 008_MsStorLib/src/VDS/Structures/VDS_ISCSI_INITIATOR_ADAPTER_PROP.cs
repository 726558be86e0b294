/*
 * Adapter id plus its name, read from a native wide-string pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ISCSI_INITIATOR_ADAPTER_PROP
    {
        public Guid id;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszName;
    }
}
