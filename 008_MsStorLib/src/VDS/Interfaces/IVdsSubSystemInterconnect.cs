/*
 * Reports which interconnect types a subsystem supports, as VDS_INTERCONNECT_FLAG bits, with the
 * HRESULT returned as a uint.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    [ComImport]
    [Guid("9E6FA560-C141-477B-83BA-0B6C38F7FEBF")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsSubSystemInterconnect {
        [PreserveSig]
        uint GetSupportedInterconnects(
            [Out] out VDS_INTERCONNECT_FLAG pulSupportedInterconnectsFlag);
    }
}
