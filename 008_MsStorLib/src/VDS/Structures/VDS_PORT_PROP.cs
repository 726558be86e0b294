/*
 * Port id, two names read from wide-string pointers, and a status value.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PORT_PROP
    {
        public Guid id;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIdentification;
        public VDS_PORT_STATUS status;
    }
}
