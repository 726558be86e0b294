/*
 * Declares the COM interfaces through which a LUN is managed: the base LUN interface and companion
 * interfaces for plexes, newer hints, controller ports, iSCSI targets, multipath, naming and
 * numbering. Methods return the native HRESULT as a uint. Several hand back objects only as raw
 * IntPtr values, which the caller must wrap, while others are typed. Arrays pass as LPArray, with
 * SizeParamIndex naming the argument that holds their count.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [ComVisible(false)]
    [Guid("3540A9C7-E60F-4111-A840-8BBA6C2C83D8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLun
    {
        [PreserveSig]
        uint GetProperties([Out] out VDS_LUN_PROP pLunProp);

        /// <summary>
        /// The subsystem comes back as a raw interface pointer, not a typed IVdsSubSystem, so the
        /// caller wraps it, for example with Marshal.GetObjectForIUnknown, before use.
        /// </summary>
        [PreserveSig]
        uint GetSubSystem([Out] out IntPtr ppSubSystem);

        /// <summary>
        /// pLunInfo is a pointer to memory the caller provides; the pointer itself passes by value,
        /// and the caller reads the result from the memory it points to.
        /// </summary>
        [PreserveSig]
        uint GetIdentificationData([In][Out] IntPtr pLunInfo);

        [PreserveSig]
        uint QueryActiveControllers(out IntPtr ppEnum);

        /// <summary>
        /// SizeParamIndex 2 names lNumberOfDrives as the count of the drive-ID array, and the
        /// native side reads that count, so it should match the array length: three GUIDs go with
        /// lNumberOfDrives 3.
        /// </summary>
        [PreserveSig]
        uint Extend(UInt64 ullNumberOfBytesToAdd, [In][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] Guid[] pDriveIdArray, Int32 lNumberOfDrives, out IntPtr ppAsync);

        /// <summary>
        /// Unlike Extend, shrinking takes no drive list; its async object still comes back only as
        /// a raw pointer.
        /// </summary>
        [PreserveSig]
        uint Shrink(UInt64 uNumberOfBytesToRemove, out IntPtr ppAsync);

        [PreserveSig]
        uint QueryPlexes(out IntPtr ppEnum);

        [PreserveSig]
        uint AddPlex(Guid LunId, out IntPtr ppAsync);

        [PreserveSig]
        uint RemovePlex(Guid plexId, out IntPtr ppAsync);

        [PreserveSig]
        uint Recover(out IntPtr ppAsync);

        /// <summary>
        /// The unmasking list travels as a single null-terminated UTF-16 string, not as an array.
        /// </summary>
        [PreserveSig]
        uint SetMask([MarshalAs(UnmanagedType.LPWStr)] string pwszUnmaskingList);

        [PreserveSig]
        uint Delete();

        /// <summary>
        /// The active and inactive controller arrays each carry their own count, at argument
        /// indexes 1 and 3, so the two lists are sized independently.
        /// </summary>
        [PreserveSig]
        uint AssociateControllers([In][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] Guid[] pActiveControllerIdArray, Int32 lNumberOfActiveControllers, [In][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] Guid[] pInactiveControllerIdArray, Int32 lNumberOfInactiveControllers);

        [PreserveSig]
        uint QueryHints(out VDS_HINTS pHints);

        [PreserveSig]
        uint ApplyHints(VDS_HINTS pHints);

        /// <summary>
        /// Status is a plain Int32 here rather than an enum, so callers pass a numeric status
        /// value.
        /// </summary>
        [PreserveSig]
        uint SetStatus(Int32 status);

        /// <summary>
        /// Takes the same drive array and count as Extend and returns a byte figure in
        /// pullMaxBytesToBeAdded for that drive set.
        /// </summary>
        [PreserveSig]
        uint QueryMaxLunExtendSize([In][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] Guid[] pDriveIdArray, Int32 lNumberOfDrives, out UInt64 pullMaxBytesToBeAdded);
    }

    /// <summary>
    /// Interface on a LUN plex. GetLun returns the owning LUN only as a raw pointer.
    /// </summary>
    [ComImport]
    [ComVisible(false)]
    [Guid("0EE1A790-5D2E-4ABB-8C99-C481E8BE2138")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLunPlex
    {
        [PreserveSig]
        uint GetProperties([Out] out VDS_LUN_PLEX_PROP pPlexProp);

        [PreserveSig]
        uint GetLun([Out] out IntPtr ppLun);

        /// <summary>
        /// SizeParamIndex 1 gives the LPArray out parameter its size hint, so the marshaller takes
        /// the returned length from plNumberOfExtents.
        /// </summary>
        [PreserveSig]
        uint QueryExtents([Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] out VDS_DRIVE_EXTENT[] ppExtentArray, out Int32 plNumberOfExtents);

        [PreserveSig]
        uint QueryHints([Out] out VDS_HINTS pHints);

        [PreserveSig]
        uint ApplyHints(VDS_HINTS pHints);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("e5b3a735-9efb-499a-8071-4394d9ee6fcb")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLun2
    {
        /// <summary>
        /// Counterparts of QueryHints and ApplyHints that exchange VDS_HINTS2 instead of VDS_HINTS.
        /// </summary>
        [PreserveSig]
        uint QueryHints2([Out] out VDS_HINTS2 pHints2);

        [PreserveSig]
        uint ApplyHints2(VDS_HINTS2 pHints2);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("451FE266-DA6D-406A-BB60-82E534F85AEB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLunControllerPorts
    {
        /// <summary>
        /// Both controller-port arrays are marked In and Out, unlike the In-only arrays of
        /// AssociateControllers, so native changes to them are visible to the caller after the
        /// call.
        /// </summary>
        [PreserveSig]
        uint AssociateControllerPorts([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] Guid[] pActiveControllerPortIdArray, Int32 lNumberOfActiveControllerPorts, [In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] Guid[] pInactiveControllerPortIdArray, Int32 lNumberOfInactiveControllerPorts);

        [PreserveSig]
        uint QueryActiveControllerPorts(out IntPtr ppEnum);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("0D7C1E64-B59B-45AE-B86A-2C2CC6A42067")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLunIscsi
    {
        /// <summary>
        /// The target IDs pass as a ref to the first Guid, so the caller supplies the first element
        /// of a contiguous array, and lNumberOfTargets says how many GUIDs follow it.
        /// </summary>
        [PreserveSig]
        uint AssociateTargets(ref Guid pTargetIdArray, Int32 lNumberOfTargets);

        [PreserveSig]
        uint QueryAssociatedTargets([Out] out IEnumVdsObject ppEnum);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("7C5FBAE3-333A-48A1-A982-33C15788CDE3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLunMpio
    {
        /// <summary>
        /// The count is declared as an out Int32, so the path count produced natively is
        /// copied back to the caller.
        /// </summary>
        [PreserveSig]
        uint GetPathInfo([Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] out VDS_PATH_INFO[] ppPaths, [Out] out Int32 plNumberOfPaths);

        /// <summary>
        /// The policy comes back as an enum, and the per-path settings come back as an array sized
        /// by plNumberOfPaths at argument index 2.
        /// </summary>
        [PreserveSig]
        uint GetLoadBalancePolicy(out VDS_LOADBALANCE_POLICY_ENUM pPolicy, [Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] out VDS_PATH_POLICY[] ppPaths, [Out] out Int32 plNumberOfPaths);

        /// <summary>
        /// Mirrors GetLoadBalancePolicy in the other direction: a policy, plus an array of per-path
        /// settings and its count.
        /// </summary>
        [PreserveSig]
        uint SetLoadBalancePolicy(VDS_LOADBALANCE_POLICY_ENUM policy, [In][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] VDS_PATH_POLICY[] pPaths, Int32 lNumberOfPaths);

        [PreserveSig]
        uint GetSupportedLbPolicies([Out] out UInt32 pulLbFlags);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("907504CB-6B4E-4D88-A34D-17BA661FBB06")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLunNaming
    {
        [PreserveSig]
        uint SetFriendlyName([MarshalAs(UnmanagedType.LPWStr)] String pwszFriendlyName);
    }

    [ComImport]
    [ComVisible(false)]
    [Guid("d3f95e46-54b3-41f9-b678-0f1871443a08")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsLunNumber
    {
        [PreserveSig]
        uint GetLunNumber([Out] out UInt32 pulLunNumber);
    }
}
