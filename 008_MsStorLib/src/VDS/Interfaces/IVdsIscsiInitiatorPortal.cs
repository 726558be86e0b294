/*
 * Declares the COM interface for an iSCSI initiator portal, bound by its GUID so that casting a
 * runtime COM object to it resolves to this vtable. Every method is PreserveSig, so the native
 * HRESULT comes back as the uint return and is not thrown as an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [Guid("38A0A9AB-7CC8-4693-AC07-1F28BD03C3DA")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsIscsiInitiatorPortal
    {
        [PreserveSig]
        uint GetProperties([In, Out] VDS_ISCSI_INITIATOR_PORTAL_PROP pInitiatorPortalProp);

        [PreserveSig]
        uint GetInitiatorAdapter(out IVdsIscsiInitiatorAdapter ppInitiatorAdapter);

        [PreserveSig]
        uint SetIpsecTunnelAddress(VDS_IPADDRESS pTunnelAddress, VDS_IPADDRESS pDestinationAddress);

        [PreserveSig]
        uint GetIpsecSecurity(Guid targetPortalId, out UInt64 pullSecurityFlags);

        [PreserveSig]
        uint SetIpsecSecurity(Guid targetPortalId, UInt64 ullSecurityFlags, VDS_ISCSI_IPSEC_KEY pIpsecKey);
    }
}
