/*
 * Reads and writes the SAN policy as a VDS_SAN_POLICY value, returning each HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("FC5D23E8-A88B-41a5-8DE0-2D2F73C5A630")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsServiceSAN {
        /// <summary>
        /// The caller's variable is overwritten with the current policy.
        /// </summary>
        [PreserveSig]
        uint GetSANPolicy(
            [Out] [In] ref VDS_SAN_POLICY pSanPolicy);

        [PreserveSig]
        uint SetSANPolicy(
            [In] VDS_SAN_POLICY SanPolicy);
    }
}
