/*
 * Gets and sets the subsystem's iSCSI import target name as a Unicode string, with each HRESULT
 * returned as a uint.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("83BFB87F-43FB-4903-BAA6-127F01029EEC")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSubSystemImportTarget {
        /// <summary>
        /// The marshaler converts the returned LPWStr into a managed string.
        /// </summary>
        [PreserveSig]
        uint GetImportTarget(
            [Out] [MarshalAs(UnmanagedType.LPWStr)]
            out string ppwszIscsiName);

        [PreserveSig]
        uint SetImportTarget(
            [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszIscsiName);
    }
}
