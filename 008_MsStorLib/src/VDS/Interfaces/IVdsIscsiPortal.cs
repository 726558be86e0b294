/*
 * Declares the COM interface for an iSCSI target portal: it reads the portal's properties, walks
 * up to the owning subsystem, enumerates the portal groups it belongs to, sets its status and
 * configures IPsec. Each call returns the native HRESULT as a uint, with outputs in out
 * parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [Guid("7FA1499D-EC85-4A8A-A47B-FF69201FCD34")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsIscsiPortal
    {
        [PreserveSig]
        uint GetProperties(out VDS_ISCSI_PORTAL_PROP pPortalProp);

        [PreserveSig]
        uint GetSubSystem(out IVdsSubSystem ppSubSystem);

        [PreserveSig]
        uint QueryAssociatedPortalGroups(out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint SetStatus(VDS_ISCSI_PORTAL_STATUS status);

        [PreserveSig]
        uint SetIpsecTunnelAddress(VDS_IPADDRESS pTunnelAddress, VDS_IPADDRESS pDestinationAddress);

        /// <summary>
        /// Unlike the initiator-portal interface, these IPsec calls are keyed by the initiator
        /// portal's address rather than a portal GUID.
        /// </summary>
        [PreserveSig]
        uint GetIpsecSecurity(VDS_IPADDRESS pInitiatorPortalAddress, out UInt64 pullSecurityFlags);

        [PreserveSig]
        uint SetIpsecSecurity(VDS_IPADDRESS pInitiatorPortalAddress, UInt64 ullSecurityFlags, VDS_ISCSI_IPSEC_KEY pIpsecKey);
    }
}
