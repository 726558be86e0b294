/*
 * Controller properties in native field order. With CharSet.Unicode and LPWStr, both name fields
 * are read from wide-string pointers into managed strings, and the port count is a 16-bit signed
 * value.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VDS_CONTROLLER_PROP
    {
        public Guid id;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszFriendlyName;
        [MarshalAs(UnmanagedType.LPWStr)] public string pwszIdentification;
        public VDS_CONTROLLER_STATUS status;
        public VDS_HEALTH health;
        public Int16 sNumberOfPorts;
    }
}
