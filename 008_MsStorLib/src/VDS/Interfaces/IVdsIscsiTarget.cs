/*
 * Declares the COM interface for an iSCSI target, from which its subsystem, portal groups and
 * associated LUNs are reached. Creating a portal group and deleting the target return IVdsAsync
 * objects. String arguments are marshalled as null-terminated UTF-16 pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [Guid("AA8F5055-83E5-4BCC-AA73-19851A36A849")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsIscsiTarget
    {
        [PreserveSig]
        uint GetProperties(out VDS_ISCSI_TARGET_PROP pTargetProp);

        [PreserveSig]
        uint GetSubSystem(out IVdsSubSystem ppSubSystem);

        [PreserveSig]
        uint QueryPortalGroups(out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint QueryAssociatedLuns(out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint CreatePortalGroup(out IVdsAsync ppAsync);

        [PreserveSig]
        uint Delete(out IVdsAsync ppAsync);

        [PreserveSig]
        uint SetFriendlyName([MarshalAs(UnmanagedType.LPWStr)] string pwszFriendlyName);

        [PreserveSig]
        uint SetSharedSecret(ref VDS_ISCSI_SHARED_SECRET pTargetSharedSecret, [MarshalAs(UnmanagedType.LPWStr)] string pwszInitiatorName);

        [PreserveSig]
        uint RememberInitiatorSharedSecret([MarshalAs(UnmanagedType.LPWStr)] string pwszInitiatorName, ref VDS_ISCSI_SHARED_SECRET pInitiatorSharedSecret);

        /// <summary>
        /// The initiator list comes back as a raw pointer with its count in a separate out value,
        /// so the caller reads that many native string pointers itself; no marshalling converts
        /// them.
        /// </summary>
        [PreserveSig]
        uint GetConnectedInitiators(out IntPtr pppwszInitiatorList, out Int32 plNumberOfInitiators);
    }
}
