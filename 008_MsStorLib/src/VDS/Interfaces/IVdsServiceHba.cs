using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Interfaces {
    /// <summary>
    /// With PreserveSig, a failing HRESULT is returned as the uint instead of being raised as a
    /// COMException.
    /// </summary>
    [ComImport]
    [Guid("0ac13689-3134-47c6-a17c-4669216801be")]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsServiceHba {
        [PreserveSig]
        uint QueryHbaPorts(
            [Out] out IEnumVdsObject ppEnum);
    }
}
