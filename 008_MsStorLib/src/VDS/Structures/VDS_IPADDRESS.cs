/*
 * IP address record held entirely inline: 16 single-byte IPv6 elements and a 257-character wide
 * text buffer, with no pointers.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct VDS_IPADDRESS
    {
        public VDS_IPADDRESS_TYPE type;
        public uint ipv4Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)] 
        public char[] ipv6Address;
        public uint ulIPv6FlowInfo;
        public uint ulIpv6ScopeId;
        /// <summary>
        /// 257 UTF-16 units take 514 bytes inline, and this fixes where ulPort lands.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 257, ArraySubType = UnmanagedType.U2)] 
        public char[] wszTextAddress;
        public uint ulPort;
    }
}
