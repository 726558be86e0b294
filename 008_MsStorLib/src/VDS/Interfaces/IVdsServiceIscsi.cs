/*
 * Exposes the service's iSCSI initiator operations: reading the initiator name, listing initiator
 * adapters, and setting IPsec keys, tunnel addresses and shared secrets. Failures come back as
 * HRESULT values rather than exceptions.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("14FBE036-3ED7-4e10-90E9-A5FF991AFF01")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsServiceIscsi {
        /// <summary>
        /// The marshaler turns the returned LPWStr into a managed string and frees the unmanaged
        /// copy.
        /// </summary>
        [PreserveSig]
        uint GetInitiatorName(
            [Out] [MarshalAs(UnmanagedType.LPWStr)]
            out string ppwszIscsiName);

        [PreserveSig]
        uint QueryInitiatorAdapters(
            [Out] out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint SetIpsecGroupPresharedKey(
            [In] VDS_ISCSI_IPSEC_KEY pIpsecKey);

        [PreserveSig]
        uint SetAllIpsecTunnelAddresses(
            [In] VDS_IPADDRESS pTunnelAddress,
            [In] VDS_IPADDRESS pDestinationAddress);

        [PreserveSig]
        uint SetAllIpsecSecurity(
            [In] Guid targetPortalId,
            [In] ulong ullSecurityFlags,
            [In] VDS_ISCSI_IPSEC_KEY pIpsecKey);

        /// <summary>
        /// The order here is secret first, then target id, which is the reverse of
        /// RememberTargetSharedSecret.
        /// </summary>
        [PreserveSig]
        uint SetInitiatorSharedSecret(
            [In] ref VDS_ISCSI_SHARED_SECRET pInitiatorSharedSecret,
            [In] Guid targetId);

        [PreserveSig]
        uint RememberTargetSharedSecret(
            [In] Guid targetId,
            [In] ref VDS_ISCSI_SHARED_SECRET pTargetSharedSecret);
    }
}
