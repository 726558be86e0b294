/*
 * Portal id, its inline VDS_IPADDRESS and a status value, in native order.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_ISCSI_PORTAL_PROP
    {
        public Guid id;
        public VDS_IPADDRESS address;
        public VDS_ISCSI_PORTAL_STATUS status;
    }
}
