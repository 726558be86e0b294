/*
 * Declares a one-method COM interface that sets IPsec security flags and a key on the local
 * portal; unlike the other portal calls, it takes no portal identifier or address.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [Guid("AD837C28-52C1-421D-BF04-FAE7DA665396")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsIscsiPortalLocal
    {
        [PreserveSig]
        uint SetIpsecSecurityLocal(UInt64 ullSecurityFlags, VDS_ISCSI_IPSEC_KEY pIpsecKey);
    }
}
