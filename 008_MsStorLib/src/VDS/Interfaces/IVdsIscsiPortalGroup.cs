/*
 * Declares the COM interface for an iSCSI portal group, which links back to its target and
 * enumerates its portals. Adding a portal, removing one and deleting the group each hand back an
 * IVdsAsync, through which the caller tracks completion.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [Guid("FEF5F89D-A3DD-4B36-BF28-E7DDE045C593")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(false)]
    public interface IVdsIscsiPortalGroup
    {
        [PreserveSig]
        uint GetProperties(out VDS_ISCSI_PORTALGROUP_PROP pPortalGroupProp);

        [PreserveSig]
        uint GetTarget(out IVdsIscsiTarget ppTarget);

        [PreserveSig]
        uint QueryAssociatedPortals(out IEnumVdsObject ppEnum);

        [PreserveSig]
        uint AddPortal(Guid portalId, out IVdsAsync ppAsync);

        [PreserveSig]
        uint RemovePortal(Guid portalId, out IVdsAsync ppAsync);

        [PreserveSig]
        uint Delete(out IVdsAsync ppAsync);
    }
}
