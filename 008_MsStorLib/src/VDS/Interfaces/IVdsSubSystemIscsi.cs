/*
 * Creates iSCSI targets, lists portals and targets, and sets the group IPsec key on a subsystem.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("0027346F-40D0-4B45-8CEC-5906DC0380C8")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSubSystemIscsi {
        /// <summary>
        /// These methods lack PreserveSig, so they return void and a failing HRESULT is raised as a
        /// COMException.
        /// </summary>
        void CreateTarget(
            [In] string pwszIscsiName,
            [In] string pwszFriendlyName,
            [Out] out IVdsAsync ppAsync);

        void QueryPortals(
            [Out] out IEnumVdsObject ppEnum);

        void QueryTargets(
            [Out] out IEnumVdsObject ppEnum);

        void SetIpsecGroupPresharedKey(
            [In] [Out] ref Structures.VDS_ISCSI_IPSEC_KEY pIpsecKey);
    }
}
